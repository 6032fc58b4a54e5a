/*
 * Registers window classes with the WindowManager singleton, each under its WindowNames key, so
 * windows can later be created by name. Nineteen windows are listed, one call each, and every
 * entry pairs its name with the class of the same name. Adding a window takes a field in
 * WindowNames, its class, and a matching line here.
 */
using FennoDor.Window;

public class WindowRegister
{
    /// <summary>
    /// The third argument passed each time is the same string as the key; a new entry should follow
    /// that pattern unless its prefab or resource differs.
    /// </summary>
    public static void Regist()
    {
        WindowManager windowManager = SingletonMonoBehaviour<WindowManager>.Instance;
        windowManager.RegisterWindowType(WindowNames.BuildWindow, typeof(BuildWindow), "BuildWindow");
        windowManager.RegisterWindowType(WindowNames.CityWindow, typeof(CityWindow), "CityWindow");
        windowManager.RegisterWindowType(WindowNames.CoinPickedWindow, typeof(CoinPickedWindow), "CoinPickedWindow");
        windowManager.RegisterWindowType(WindowNames.CurrencyFlyWindow, typeof(CurrencyFlyWindow), "CurrencyFlyWindow");
        windowManager.RegisterWindowType(WindowNames.DiamondPickedWindow, typeof(DiamondPickedWindow), "DiamondPickedWindow");
        windowManager.RegisterWindowType(WindowNames.GMWindow, typeof(GMWindow), "GMWindow");
        windowManager.RegisterWindowType(WindowNames.GameFinishWindow, typeof(GameFinishWindow), "GameFinishWindow");
        windowManager.RegisterWindowType(WindowNames.GarbageDealWindow, typeof(GarbageDealWindow), "GarbageDealWindow");
        windowManager.RegisterWindowType(WindowNames.LoginWindow, typeof(LoginWindow), "LoginWindow");
        windowManager.RegisterWindowType(WindowNames.BuffAskWindow, typeof(BuffAskWindow), "BuffAskWindow");
        windowManager.RegisterWindowType(WindowNames.MainWindow, typeof(MainWindow), "MainWindow");
        windowManager.RegisterWindowType(WindowNames.MessageBoxWindow, typeof(MessageBoxWindow), "MessageBoxWindow");
        windowManager.RegisterWindowType(WindowNames.OfflineRewardsWindow, typeof(OfflineRewardsWindow), "OfflineRewardsWindow");
        windowManager.RegisterWindowType(WindowNames.SettingWindow, typeof(SettingWindow), "SettingWindow");
        windowManager.RegisterWindowType(WindowNames.ShopWindow, typeof(ShopWindow), "ShopWindow");
        windowManager.RegisterWindowType(WindowNames.SkinCollectWindow, typeof(SkinCollectWindow), "SkinCollectWindow");
        windowManager.RegisterWindowType(WindowNames.SkinWindow, typeof(SkinWindow), "SkinWindow");
        windowManager.RegisterWindowType(WindowNames.SlotsWindow, typeof(SlotsWindow), "SlotsWindow");
        windowManager.RegisterWindowType(WindowNames.TipWindow, typeof(TipWindow), "TipWindow");
    }
}
