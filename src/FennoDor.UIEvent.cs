/// <summary>
/// 通知事件。
/// </summary>
public static class NotificationKey
{
    /// <summary>
    /// Each key's string value equals its own field name through nameof, so listeners and
    /// dispatchers match on that text; renaming a field changes the key and breaks any code that
    /// uses the old literal.
    /// </summary>
    public static string OnAnimationEndedKey = nameof(OnAnimationEndedKey);
    /// <summary>
    /// The grouped keys below are separate strings; nothing in this class ties a group's steps
    /// together or orders them.
    /// </summary>
    public static string OnGarbageBuriedDumpingSuccessKey = nameof(OnGarbageBuriedDumpingSuccessKey);
    public static string OnGarbageBuriedBridgeSuccessKey = nameof(OnGarbageBuriedBridgeSuccessKey);
    public static string OnGarbageBuriedSuccessEndKey = nameof(OnGarbageBuriedSuccessEndKey);

    /// <summary>
    /// Capitalization in the name, such as GarBage here, is copied into the value and must be
    /// matched exactly.
    /// </summary>
    public static string OnGarbageBurningGarBageSuccessKey = nameof(OnGarbageBurningGarBageSuccessKey);
    public static string OnGarbageBurningCloseDoorKey = nameof(OnGarbageBurningCloseDoorKey);
    public static string OnGarbageBurningFireEndedKey = nameof(OnGarbageBurningFireEndedKey);
    public static string OnGarbageBurningEndedKey = nameof(OnGarbageBurningEndedKey);

    public static string OnGarbageCompressDumpingSuccessKey = nameof(OnGarbageCompressDumpingSuccessKey);
    public static string OnGarbageCompressCarMoveEndKey = nameof(OnGarbageCompressCarMoveEndKey);

    /// <summary>
    /// 步骤 开始
    /// </summary>
    public static string OnGarbageDealStepStartKey = nameof(OnGarbageDealStepStartKey);
    /// <summary>
    /// 步骤 结束
    /// </summary>
    public static string OnGarbageDealStepEndKey = nameof(OnGarbageDealStepEndKey);
    /// <summary>
    /// 步骤回掉
    /// </summary>
    public static string OnGarbageDealStepKey = nameof(OnGarbageDealStepKey);
    /// <summary>
    /// 全步骤结束
    /// </summary>
    public static string OnGarbageDealAllStepEndedKey = nameof(OnGarbageDealAllStepEndedKey);

    public static string OnGarbageBurnLaughAnimationEndedKey = nameof(OnGarbageBurnLaughAnimationEndedKey);

    public static string OnSkinWindowSelectKey = nameof(OnSkinWindowSelectKey);

    public static string OnSlotsEndedKey = nameof(OnSlotsEndedKey);

    /// <summary>
    /// The same holds for the capital K in SKin.
    /// </summary>
    public static string OnGetSKinKey = nameof(OnGetSKinKey);

    /// <summary>
    /// This key and the three below drop the Key suffix, but their values are still just their
    /// field names.
    /// </summary>
    public static string OnGetDiamondAnimationEnd = nameof(OnGetDiamondAnimationEnd);

    public static string OnGetCoinAnimationEnd = nameof(OnGetCoinAnimationEnd);

    public static string OnShopItemBuyButtonTap = nameof(OnShopItemBuyButtonTap);

    /// <summary>
    /// Purches is part of the value exactly as written.
    /// </summary>
    public static string OnShopItemBuyPurchesEnd = nameof(OnShopItemBuyPurchesEnd);
}
