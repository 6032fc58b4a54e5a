/// <summary>
/// Holds the string name of each window as a public static field; WindowRegister uses these as the
/// keys under which window types are registered with WindowManager. Each value spells the same text
/// as its field name. The fields are mutable statics, so reassigning one changes the key seen by
/// any code that reads it afterward.
/// </summary>
public class WindowNames
{
    public static string BuildWindow = "BuildWindow";

    public static string CityWindow = "CityWindow";

    public static string CoinPickedWindow = "CoinPickedWindow";

    public static string CurrencyFlyWindow = "CurrencyFlyWindow";

    public static string DiamondPickedWindow = "DiamondPickedWindow";

    public static string GMWindow = "GMWindow";

    public static string GameFinishWindow = "GameFinishWindow";

    public static string GarbageDealWindow = "GarbageDealWindow";

    public static string LoginWindow = "LoginWindow";

    public static string BuffAskWindow = "BuffAskWindow";

    public static string MainWindow = "MainWindow";

    public static string MessageBoxWindow = "MessageBoxWindow";

    public static string OfflineRewardsWindow = "OfflineRewardsWindow";

    public static string SettingWindow = "SettingWindow";

    public static string ShopWindow = "ShopWindow";

    public static string SkinCollectWindow = "SkinCollectWindow";

    public static string SkinWindow = "SkinWindow";

    public static string SlotsWindow = "SlotsWindow";

    public static string TipWindow = "TipWindow";
}
