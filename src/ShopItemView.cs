/*
 * Shows one shop entry from a t_shopBean: title, icon, sale tag and a buy button that is either a
 * free-diamond claim with a 24-hour countdown or a dollar price. SetUIWithDataSource must run
 * before any tap, because every handler reads _data. Items and the shop window talk through two
 * notifications. A tap posts OnShopItemBuyButtonTap, which disables the buy button of every
 * subscribed item. OnPurchesShowEnd posts OnShopItemBuyPurchesEnd with the item id and result, and
 * each item then decides whether to re-enable its button. The free claim time is kept in the
 * shared commonData, so every free entry reads the same timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data.Beans;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

/// <summary>
/// 商品列表中某个商品的Model View一体
/// </summary>
public class ShopItemView : MonoBehaviour
{
    public Button mBuyButton;
    public Image mIcon;
    public Text mTitle;
    public Text mButtonText;
    public Text mCenterText;
    /// <summary>
    /// 所属的商店窗口
    /// </summary>
    [NonSerialized]
    public ShopWindow mParent;

    /// <summary>
    /// Shown only when the bean's isTag is 1; its text comes from TagLanId.
    /// </summary>
    public Image mSaleTag;

    public Text mSaleTagText;

    //商店表中获得的数据
    private t_shopBean _data;
    //免费领取倒计时剩余秒数
    private int countDownCount;
    
 
     private void Start()
     {
         // Every item subscribes to both notifications, so one item's tap or purchase result
         // reaches all items.
         AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver(NotificationKey.OnShopItemBuyPurchesEnd, this,
             OnPurchesEnd);
         
         AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver(NotificationKey.OnShopItemBuyButtonTap, this,
             OnBuyButtonTapped);
     }

    /// <summary>
    /// 从商店列表中获得设置UI的数据 
    /// Set the UI's data which from BeanManager's shop_Bean
    /// </summary>
    /// <param name="data"></param>
    public void SetUIWithDataSource(t_shopBean data)
    {
        _data = data;
        InitUI();
    }

    /// <summary>
    /// 点击BTN
    /// </summary>
    public void OnBuyButtonEvent()
    {
        // Posted before anything else, so every item and the window lock their buttons while this
        // purchase is in progress.
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.PostNotification(NotificationKey.OnShopItemBuyButtonTap,null);

        OnButtonTapAnalytics();

        // Only free entries get their reward here; for priced entries the method ends after the
        // notification and the analytics event.
        if (_data.price_dollar == 0)
        {
            OnPurchesShowEnd(true);

            return;
        }
    
    }
    
    private void InitUI()
    {
        if (_data == null)
        {
            return;
        }

        // Types below 3 show a localized name; other types show the bean's value cast to int as
        // the title.
        if (_data.type < 3)
        {
            mTitle.text = Singleton<BeanManager>.Instance.GetStringByLanguage(_data.languageId);
        }
        else
        {
            //显示角色的时候不是名字这里只显示一个金币的数据
            mTitle.text = $"{(int)_data.value}";
        }

        if (_data.isTag == 1)
        {
            mSaleTagText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(_data.TagLanId);
        }

        if (mCenterText != null)
        {
            mCenterText.text = string.Format("{0}", _data.value);
        }

        // The sprite is loaded from Resources at "UI/Shop/" plus the icon name, and SetNativeSize
        // then resizes the image to that sprite's pixel size.
        mIcon.sprite = Resources.Load<Sprite>("UI/Shop/" + _data.icon);
        mIcon.SetNativeSize();

        mSaleTag.gameObject.SetActive(_data.isTag == 1);

        if (_data.price_dollar == 0)
        {
            // A free item never claimed has no stored time, so it shows label 57 and returns
            // without touching the button state.
            if (Singleton<GameData>.Instance.commonData.LastGetFreeDiamondTime == null)
            {
                mButtonText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(57);
                
                return;
            }
            
            DateTime lastFreeTime = DateTime.MinValue;
            try
            {
                // If parsing fails, lastFreeTime stays at the earliest time, so the free reward can
                // be claimed.
                lastFreeTime = DateTime.Parse(Singleton<GameData>.Instance.commonData.LastGetFreeDiamondTime);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            //倒数结束时间
            TimeSpan countTime = lastFreeTime.AddDays(1) - DateTime.Now;
            // Example: the last claim was at 10:00 yesterday. At 11:00 today the span is -1 h, so
            // the claim is open; at 09:00 today it is +1 h and the countdown starts.
            if (countTime.TotalSeconds <= 0)
            {
                mButtonText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(57);

                mBuyButton.ClearButtonGary();
                mBuyButton.interactable = true;
            }
            else
            {
                // Rounds up so a partial second still counts; 3599.2 s becomes 3600.
                countDownCount = Mathf.CeilToInt((float)countTime.TotalSeconds);

                // Stopping by name only affects coroutines started by name, which is why both
                // calls use the string. Restarting prevents two loops from each decrementing the
                // shared countdown once per second.
                StopCoroutine("StartCountDown");
                StartCoroutine("StartCountDown");
            }
        }
        else
        {
            // Example: a price_dollar of 4.99 shows as "$4.99".
            mButtonText.text = string.Format("${0}", _data.price_dollar);

            //去广告和500钻都是单次购买
            if (_data.IAPType == 2)//非消耗道具
            {
                // Non-consumables are matched by substring of IAPID and greyed with label 58 once
                // the matching ownership flag in commonData is 1.
                if (_data.IAPID.Contains("diamonds500")&& Singleton<GameData>.Instance.commonData.isBuyOnceDiamond == 1)
                {
                    mBuyButton.GrayButtonAndSubImages();
                    mButtonText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(58);
                }else if (_data.IAPID.Contains("noads")&& Singleton<GameData>.Instance.commonData.isNoAds == 1)
                {
                    mBuyButton.GrayButtonAndSubImages();
                    mButtonText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(58);
                }
            }
        }
    }

    /// <summary>
    /// 购买结束
    /// </summary>
    /// <param name="obj"></param>
    private void OnPurchesEnd(object obj)
    {
        var dict = obj as Dictionary<string, object>;
        // The payload must be the dictionary built in OnPurchesShowEnd; if either key is missing,
        // the notification is ignored.
        if (!dict.ContainsKey("id") || !dict.ContainsKey("isSuccess")) return;
        var id = (int) dict["id"];
        //id匹配 && 成功
        if ((int)dict["isSuccess"] == 1 && id == _data.t_id&& _data.type < 3)
        {
            mBuyButton.interactable = false;
        }
        else
        {
            //失败重新开启
            mBuyButton.interactable = true;
        }
    }
    
    private void OnPurchesShowEnd(bool isSuccess)
    {
        if (isSuccess)
        {
            //免费钻石
            if (_data.price_dollar == 0)
            {      
                // The fly start point is converted into the shop root's local space, so mParent
                // must already be set.
                FennoDor.Window.WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START,
                    (int)CurrencyType.Diamond, mParent.rootObj.transform.InverseTransformPoint(this.transform.position), null, (int)_data.value);
            
                //记录刷新时间
                Singleton<GameData>.Instance.commonData.LastGetFreeDiamondTime = DateTime.Now.ToString();

                // This span is always one day, so the countdown starts at 86400 s.
                countDownCount = Mathf.CeilToInt((float)(DateTime.Now.AddDays(1) - DateTime.Now).TotalSeconds);
            
                StopCoroutine("StartCountDown");
                StartCoroutine("StartCountDown");
            }
            else if(_data.IAPType == 2)//非消耗道具
            {
                // A bought non-consumable is greyed at once, but only the diamonds500 entry also
                // plays the diamond fly.
                mBuyButton.GrayButtonAndSubImages();
                mButtonText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(58);
            
                if (_data.IAPID.Contains("diamonds500"))
                {
                    FennoDor.Window.WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START,
                        (int)CurrencyType.Diamond, mParent.rootObj.transform.InverseTransformPoint(this.transform.position),null, (int)_data.value);
                }
            }
            else//单次购买/可重复的金币类型购买   
            {         
                FennoDor.Window.WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START,
                    (int)CurrencyType.Diamond, mParent.rootObj.transform.InverseTransformPoint(this.transform.position),null, (int)_data.value);
            }

        }
        
        // Posted on success and on failure alike, so the window's close button and the other items
        // unlock in both cases.
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.PostNotification(NotificationKey.OnShopItemBuyPurchesEnd,
            new Dictionary<string, object>
            {
                {"id", _data.t_id},
                {"isSuccess", isSuccess?1:0}
            });
    }

    /// <summary>
    /// 点击购买按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnBuyButtonTapped(object obj)
    {
        // Runs on every item for any item's tap, because all items share the notification.
        mBuyButton.interactable = false;
    }
    
    /// <summary>
    /// 免费获得钻石倒数
    /// </summary>
    /// <returns></returns>
    IEnumerator StartCountDown()
    {
        // The label is drawn before the first wait so it does not show stale text for a second.
        // WaitForSecondsRealtime keeps ticking while ShopWindow has Time.timeScale at 0.
        mButtonText.text = countDownCount.FormatHHMMSS();
        mBuyButton.GrayButtonAndSubImages();
        
        while (countDownCount > 0)
        {
            yield return new WaitForSecondsRealtime(1);
            countDownCount -= 1;
            mButtonText.text = countDownCount.FormatHHMMSS();
        }
        
        // When the countdown hits zero the button is active again.
        mButtonText.text = Singleton<BeanManager>.Instance.GetStringByLanguage(57);
        mBuyButton.ClearButtonGary();
        mBuyButton.interactable = true;
    }
    
    /// <summary>
    /// 玩家点击某个特定索引的道具购买时行为上报分析
    /// </summary>
    private void OnButtonTapAnalytics()
    {
        // Maps the bean's t_id to an analytics event name; any id outside 1–5 falls through to the
        // default event.
        switch (_data.t_id)
        {
            case 1:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Shop_BtnClick_FreeGem");
                break;
            case 2:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Shop_BtnClick_Gem_500");
                break;
            case 3:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Shop_BtnClick_NOAD");
                break;
            case 4:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Shop_BtnClick_Gem_150");
                break;
            case 5:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Shop_BtnClick_Gem_2000");
                break;
            default:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Shop_BtnClick_Gem_15000");
                break;
        }
    }
}
