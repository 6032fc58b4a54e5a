/*
 * Shows the current city's earning level and upgrade cost, and raises that level by spending coins
 * or, when coins fall short, through a confirm window followed by a video ad. refresh reads the
 * next level's price from config and caches it in upgradePrice. Both the click handler and Update
 * compare CoinCount against that cached price, so it stays 0 until refresh first runs. Init caches
 * cityId and earnMaxLv and registers two dispatcher events that feed into the same click handler.
 * Destroy removes those events and the level-changed subscription taken in the constructor.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;
using Window = FennoDor.Window;

public class EarningArea : Area
{
    public Button ui_UpgradeBtn;
    public Text ui_LevelDesTxt;
    public Text ui_CostDesTxt;
    public Text ui_TitleTxt;
    /// <summary>
    /// Cost of moving from the level last passed to refresh to the next one. It keeps its old value
    /// at max level, because that branch of refresh returns before setting it.
    /// </summary>
    private int upgradePrice;
    private int cityId;
    /// <summary>
    /// Read once in Init from the city's config. Any level at or above it blocks upgrades.
    /// </summary>
    private int earnMaxLv;
    /// <summary>
    /// Held in fields so Destroy can pass the same delegate instances to RemoveListener.
    /// </summary>
    private Action<string, object[]> onEarning, onEarning2;

    /// <summary>
    /// Subscribes before Init runs, so any level change refreshes the labels.
    /// </summary>
    public EarningArea(GameObject obj, Window.Window window) : base(obj, window)
    {
        // 监听赚金等级的改变
        Singleton<GameData>.Instance.curCityData.onEarningLvChanged += CityData_onEarningLvChanged;
    }

    /// <summary>
    /// 当赚金等级改变时刷新
    /// </summary>
    /// <param name="lv"></param>
    private void CityData_onEarningLvChanged(int lv)
    {
        refresh(lv);
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_UpgradeBtn.onClick.AddListener(onUpgradeBtnClicked);
    }

    private void onUpgradeBtnClicked()
    {
        if (Singleton<GameData>.Instance.curCityData.EarningLv >= earnMaxLv) return;
        // When coins do not cover the price, nothing is spent. The level only rises if the player
        // accepts the window and the ad callback then runs.
        if (Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
        {
            // 显示看视频弹框
            SingletonMonoBehaviour<Window.WindowManager>.Instance.ShowWindow(WindowNames.BuffAskWindow, true, Window.WindowLayer.Hud, null,new System.Action<bool>(isOK =>
                {
                    if (isOK)
                    {
                        // 只有成功才显示
                        SK.Instance.SKGet("levelClickUpAd", null);
                        AdTool.ShowVideoAd(async () =>
                        {
                            await Task.Delay(TimeSpan.FromSeconds(0.01f));
                            Singleton<GameData>.Instance.curCityData.EarningLv++;
                            SingletonMonoBehaviour<Window.WindowManager>.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "升级成功");
                        });
                    }
                }), 5
            );
            // Marks the earning button as the one that went down the ad path and clears the other
            // two hint flags.
            HintPanel.Instance.EarningClick = true;
            HintPanel.Instance.ClearClick = false;
            HintPanel.Instance.SpeedClick = false;
            return;
        }

        // 改为扣除金币升级
        Singleton<CoinPickedManager>.Instance.UseCoin(upgradePrice, () =>
        {
            // Checked again inside the UseCoin callback, so the level cannot pass earnMaxLv even
            // if it changed before the callback ran.
            if (Singleton<GameData>.Instance.curCityData.EarningLv < earnMaxLv)
            {
                Singleton<GameData>.Instance.curCityData.EarningLv++;
                Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Earning", Singleton<GameData>.Instance.curCityData.EarningLv, cityId);
            }
        });
    }

    public override void Destroy()
    {
        base.Destroy();
        Singleton<GameData>.Instance.curCityData.onEarningLvChanged -= CityData_onEarningLvChanged;
        Singleton<EventDispatcher>.Instance.RemoveListener("earning", onEarning);
        Singleton<EventDispatcher>.Instance.RemoveListener("earning2", onEarning2);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();
        cityId = Singleton<GameData>.Instance.curCityData.CityId;
        earnMaxLv = Singleton<BeanManager>.Instance.GetCityBean(cityId).EarnMaxLv;
        
        // Lets other code trigger the same path as pressing the button, including all of its
        // guards.
        Singleton<EventDispatcher>.Instance.AddListener("earning", onEarning = (string evtId, object[] paras) =>
        {
            onUpgradeBtnClicked();
        });
        
        Singleton<EventDispatcher>.Instance.AddListener("earning2", onEarning2 = (string evtId, object[] paras) =>
        {
            // Credits 1000 coins first, so the coin check in the click handler sees the larger
            // balance.
            Singleton<GameData>.Instance.curCityData.CoinCount += 1000;
            onUpgradeBtnClicked();
        });
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        ui_UpgradeBtn.onClick.RemoveAllListeners();
    }

    public override void Show()
    {
        base.Show();
        refresh(Singleton<GameData>.Instance.curCityData.EarningLv);
        ui_TitleTxt.text = LanguageType.EARNING.ToLanguageValue();
    }

    /// <summary>
    /// Picks the button state every frame. Below max but short on coins shows the ad icon, at max
    /// grays the button, and otherwise shows the normal icon. refresh runs in every case, keeping
    /// upgradePrice and the labels in step with the coin count. For example, at level 3 of 10 with
    /// price 500 and 200 coins, the ad icon shows and the cost label switches to the ad text.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (Singleton<GameData>.Instance.curCityData.EarningLv >= earnMaxLv
            || Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
        {
            //看视频
            if(Singleton<GameData>.Instance.curCityData.EarningLv < earnMaxLv && Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
            {
                ui_UpgradeBtn.transform.Find("ImageAd")!.gameObject.active = true;
                ui_UpgradeBtn.transform.Find("Image")!.gameObject.active = false;
            }
            else
            {
                // Reached only when the level is at or above earnMaxLv, because the outer
                // condition holds and the coin-shortage case was handled above.
                ui_UpgradeBtn.GrayButtonAndSubImages();
            }

            refresh(Singleton<GameData>.Instance.curCityData.EarningLv);
        }
        else
        {
            ui_UpgradeBtn.transform.Find("ImageAd")!.gameObject.active = false;
            ui_UpgradeBtn.transform.Find("Image")!.gameObject.active = true;
            ui_UpgradeBtn.ClearButtonGary();
            refresh(Singleton<GameData>.Instance.curCityData.EarningLv);
        }
    }

    public void refresh(int earnLv)
    {
        // Only an exact match with earnMaxLv shows the MAX state.
        if (earnLv == earnMaxLv)
        {
            ui_LevelDesTxt.text = $"Lv.{earnLv}";
            ui_CostDesTxt.text = "MAX";
            ui_UpgradeBtn.transform.Find("ImageAd")!.gameObject.active = false;
            return;
        }

        ui_LevelDesTxt.text = $"Lv.{earnLv}";
        // The price for the next level comes from the config row for this city and the current
        // level.
        var cityLvBean = Singleton<BeanManager>.Instance.GetCityLevelBean(cityId, earnLv);
        upgradePrice = cityLvBean.earn;
        ui_CostDesTxt.text = cityLvBean.earn.FormatKM();
        ui_CostDesTxt.fontSize = 46;

        // When coins fall short, the formatted price is replaced by the fixed ad-upgrade label in
        // a smaller font.
        if (Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
        {
            ui_CostDesTxt.text = "看视频升级";
            ui_CostDesTxt.fontSize = 35;
        }
    }
}
