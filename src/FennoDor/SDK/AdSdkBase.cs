namespace FennoDor.SDK
{
    // Base of the ad SDK managers; the game calls none of its members.
    public class AdSdkBase
    {
    }
}
