/*
 * Holds account-wide game state: the current and highest unlocked city, diamonds, slot pieces,
 * vehicle and cleaner ids, owned buildings, and several flags and time stamps kept as strings. The
 * counted values sit behind properties that raise change callbacks, so UI and scene code can react
 * without polling; GameCenter, for example, listens for car changes to reload the city. The
 * diamond and cleaner setters notify before storing the value, the car setter stores before
 * notifying, and the slot-pieces setter notifies on every assignment.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 通用数据
/// 账号 相关数据
/// </summary>
public class CommonData
{
    public int CurCityId = 1;
    public int UnlockedMaxCityId = 1;
    public Dictionary<string, object> CharacterUnlockInfo = new Dictionary<string, object>();

    /// <summary>
    /// 当前钻石数量
    /// </summary>
    private int diamondCount;
    /// <summary>
    /// 优惠宝箱获取 运筹券
    /// </summary>
    public Dictionary<string, object> SlotsCloseInfo;
    /// <summary>
    /// This is a plain delegate field, not an event, so any holder can replace or invoke it; the
    /// SlotsPiecesCount setter calls it after every assignment.
    /// </summary>
    public Action<int> OnSlotsPiecesCountChange;
    /// <summary>
    /// 运筹券
    /// </summary>
    private int slotsPiecesCount;

    /// <summary>
    /// 增益使用相关数据
    /// </summary>
    public float ADCoinMultyLeftTime;
    public int ADCoinMultyClickTime;
    /// <summary>
    /// 拥有建筑物显示特效
    /// </summary>

    public Action<string> OnWonBuildingsChanged;
    private int carId = 1;
    private int normalCleanerId = 1;
    public event Action<int> onDiamondCountChanged;
    public event Action<int> onCarIdChanged;
    public event Action<int> onNormalCleanerIdChanged;
    public List<string> OwnBuildings = new List<string>();
    public int wihtOutGetCityWindowDiammondCount = 0;
    public string withOutGetCityWindowDiamondRefreshTime = "";
    /// <summary>
    /// 是否解锁主界面优惠宝箱
    /// </summary>
    public int isUnlockMainWindowSlots ;
    /// <summary>
    /// 是否免广告
    /// </summary>
    public int isNoAds;
    /// <summary>
    /// 是否已经领取首次充值钻石
    /// </summary>
    public int isBuyOnceDiamond;
    /// <summary>
    /// 最后获取到免分钟钻石的时间
    /// </summary>
    public string LastGetFreeDiamondTime;
    /// <summary>
    /// 多次离开游戏时间需要累加
    /// </summary>
    public string LastGamesOnDisFocusTime = "";
   /// <summary>
   /// 拥有的钻石数量
   /// </summary>
    public int DiamondCount
    {
        get => diamondCount;
        set
        {
            // Handlers run only when the value changes, and they run before the field is written,
            // so a handler that reads DiamondCount still sees the old amount and must use its
            // argument instead.
            if (value != diamondCount)
            {
                
                onDiamondCountChanged?.Invoke(value);
            }
            diamondCount = value;
        }
    }

    #region 运筹券 

    public int SlotsPiecesCount
    {
        get => slotsPiecesCount;
        set
        {
            // There is no change check here, so assigning the same count again still fires
            // OnSlotsPiecesCountChange.
            slotsPiecesCount = value;
            OnSlotsPiecesCountChange?.Invoke(value);
        }
    }
    public int PromptSteps { get ;  set;}
    #endregion

    #region 载具相关
    /// <summary>
    /// 小车id
    /// </summary>
    public int CarId
    {
        get => carId;
        set
        {
            // The field is updated before onCarIdChanged fires, so handlers such as GameCenter's
            // scene reload read the new CarId.
            if (carId != value)
            {
                carId = value;
                onCarIdChanged?.Invoke(value);
            }
        }
    }
    /// <summary>
    /// 普通清理员id
    /// </summary>
    public int NormalCleanerId
    {
        get => normalCleanerId;
        set
        {
            // As with DiamondCount, the handler fires before normalCleanerId is stored.
            if (normalCleanerId != value)
            {
                onNormalCleanerIdChanged?.Invoke(value);
            }
            normalCleanerId = value;
        }
    }
    #endregion
}
