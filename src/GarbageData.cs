/// <summary>
/// Pairs a path string with the name of what it belongs to.
/// </summary>
public class GarbageData
{
    public string path;
    public string belongName;

    public GarbageData(string path,string belongName)
    {
        this.path = path;
        this.belongName = belongName;
    }
}
