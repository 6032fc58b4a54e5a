// Ids and enums shared across the game. Where one value is set under one name and read under
// another (event ids, window messages, tutorial steps), the values are equal.

// Each name is also the clip name SoundsManger loads.
public enum AudioSourceType
{
    bgm_garbage1,
    sound_slots_rolling,
    sound_throwgarbage
}

public enum BuriedStep
{
    None,
    StartDumping,
    StartBridge,
    StartSuc
}

public enum CurrencyType
{
    Gold = 1,
    Diamond = 2
}

// Event ids sent through EventDispatcher.
public static class EventConst
{
    public const string Speed_Ad_Start = "320";
    public const string Speed_Ad_Buffer = "321";
    public const string ShowBuffer = "ShowBuffer";
    public const string ClickSpeedBuffer = "ClickSpeedBuffer";
    public const string Main_AD_BtnClick_SuperWorkers = "Main_AD_BtnClick_SuperWorkers";
    public const string Main_AD_BtnClick_GoldDouble_5m = "Main_AD_BtnClick_GoldDouble_5m";
    public const string Main_AD_BtnClick_GoldDouble_15m = "Main_AD_BtnClick_GoldDouble_15m";
}

public static class EvtID
{
    public const string OnTriggerADSpeedingUp = EventConst.Speed_Ad_Start;
    public const string OnADSpeedingUpEnd = EventConst.Speed_Ad_Buffer;
}

public static class UIEventEnum
{
    public const string ShowBuffer = EventConst.ShowBuffer;
    public const string ClickSpeedBuffer = EventConst.ClickSpeedBuffer;
    public const string ClickTempBuffer = "ClickTempBuffer";
    public const string Main_AD_BtnClick_SuperWorkers = EventConst.Main_AD_BtnClick_SuperWorkers;
    public const string Main_AD_BtnClick_GoldDouble_5m = EventConst.Main_AD_BtnClick_GoldDouble_5m;
    public const string Main_AD_BtnClick_MoreWorkers = "Main_AD_BtnClick_MoreWorkers";
    public const string Main_AD_BtnClick_Speedup = "Main_AD_BtnClick_Speedup";
}

public enum GenStyle
{
}

// Tutorial steps (CommonData.PromptSteps) of the ad offers.
public enum HintNode
{
    SuperManAdClick = 15,
    SpeedAdClick = 16,
    DoubleGoldAdClick = 18
}

// MainWindow message ids: shop red dot on / off.
public static class MessageType
{
    public const int freeDiamond = 200;
    public const int updateFreeDiamond = 201;
}

// TipWindow message ids.
public enum MsgId
{
    ShowTip = 1
}

public enum OffLineRewardType
{
    Offline,
    GiftDiamond,
    GigtCoin,
    LevelUp,
    NovicesReward
}

// Equals t_city.garbageDealType.
public enum SLGarbageDealType
{
    buried = 0,
    Burn = 1,
    compress = 2
}

public static class WindowMessageType
{
    public enum CurrencyFlyWindow
    {
        FLY_START = 1
    }

    public enum MainWindow
    {
        HideModel = 2
    }
}
