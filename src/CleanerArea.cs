/*
 * Drives the cleaner upgrade button for the current city. refresh shows the level and cost from
 * the city-level bean and stores upgradePrice; it runs on Show, on every Update and on each
 * cleaner-level change. A click does nothing at the level cap. When coins are short, it opens
 * BuffAskWindow type 5 with a video upgrade and sets HintPanel.ClearClick; otherwise it spends the
 * price through CoinPickedManager and raises the level. The "cleaner" event triggers the same
 * click path.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;
using System;
using Data.Beans;
using AlbeRex;

public class CleanerArea : Area
{
    public Button ui_UpgradeBtn;
    
    public Text ui_LevelDesTxt;
    public Text ui_CostDesTxt;
    public Text ui_TitleTxt;

    /// <summary>
    /// Cost of the next level, taken from the bean by the last refresh; it is 0 before any refresh.
    /// </summary>
    private int upgradePrice;
    private int cityId;
    private int cleanerMaxLv;
    private Action<string, object[]> onCleaner;

    public CleanerArea(GameObject obj, Window window) : base(obj, window)
    {
        // Subscribed in the constructor and removed again in Destroy.
        GameData.Instance.curCityData.onCleanerLvChanged += CityData_onCleanerLvChanged;
    }

    private void CityData_onCleanerLvChanged(int lv)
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
        if (GameData.Instance.curCityData.CleanerLv >= cleanerMaxLv) return;
        if (GameData.Instance.curCityData.CoinCount < upgradePrice)
        {
            WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow,true,WindowLayer.Hud, null, (bool r) =>
            {
                if (r)
                {
                    SK.Instance.SKGet("levelClickUpAd");
                    AdTool.ShowVideoAd(async () =>
                    {
                        await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(0.01f));
                        GameData.Instance.curCityData.CleanerLv++;
                        WindowManager.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "升级成功");
                    });
                }
            }, 5);
            // Marks the cleaner as the upgrade that BuffAskWindow.ChangeBuffer reopens a type-5
            // prompt for; the other two flags are cleared so only one is set.
            HintPanel.Instance.ClearClick = true;
            HintPanel.Instance.EarningClick = false;
            HintPanel.Instance.SpeedClick = false;
            return;
        }

        CoinPickedManager.Instance.UseCoin(upgradePrice, () =>
        {
            // The cap is checked again when the spend completes, so this path never raises the
            // level past cleanerMaxLv.
            if(GameData.Instance.curCityData.CleanerLv < cleanerMaxLv)
            {
                GameData.Instance.curCityData.CleanerLv++;
                EventDispatcher.Instance.DispatchEvent("Main_BtnClick_Workers", GameData.Instance.curCityData.CleanerLv,cityId);
            }
        });


        

    }

  
    public override void Destroy()
    {
        base.Destroy();
        GameData.Instance.curCityData.onCleanerLvChanged -= CityData_onCleanerLvChanged;
        EventDispatcher.Instance.RemoveListener("cleaner", onCleaner);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();
        cityId = GameData.Instance.curCityData.CityId;
        // City and cap are read once in Init and kept for the life of the area.
        cleanerMaxLv = BeanManager.Instance.GetCityBean(cityId).CleanerMaxLv;
        EventDispatcher.Instance.AddListener("cleaner", onCleaner = (string evtId, object[] paras) => {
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
        refresh(GameData.Instance.curCityData.CleanerLv);
        ui_TitleTxt.text = LanguageType.WORKERS.ToLanguageValue();
    }

    public override void Update()
    {
        base.Update();
        
        // There are three states: below the cap without enough coins shows the ad icon, at the cap
        // grays the button, and otherwise shows the coin icon and ungrays it.
        if (GameData.Instance.curCityData.CleanerLv >= cleanerMaxLv || GameData.Instance.curCityData.CoinCount < upgradePrice)
        {
            if (GameData.Instance.curCityData.CleanerLv < cleanerMaxLv && GameData.Instance.curCityData.CoinCount < upgradePrice)
            {
                ui_UpgradeBtn.transform.Find("ImageAd").gameObject.active = true;
                ui_UpgradeBtn.transform.Find("Image").gameObject.active = false;
            }
            else
            {
                ui_UpgradeBtn.GrayButtonAndSubImages();
            }
            // refresh runs every frame, so the price and cost text follow coin changes.
            refresh(GameData.Instance.curCityData.CleanerLv);
            return;
        }
        else
        {
            ui_UpgradeBtn.transform.Find("ImageAd").gameObject.active = false;
            ui_UpgradeBtn.transform.Find("Image").gameObject.active = true;
        }
        ui_UpgradeBtn.ClearButtonGary();
        refresh(GameData.Instance.curCityData.CleanerLv);
        
        
    }

    private void refresh(int cleanerLv)
    {
        // At the cap no bean is read, so upgradePrice keeps the value from the last level.
        if (cleanerLv == cleanerMaxLv)
        {
            ui_LevelDesTxt.text = "Lv." + cleanerLv;
            ui_CostDesTxt.text = "MAX";
            ui_UpgradeBtn.transform.Find("ImageAd").gameObject.active = false;
            return;
        }
        
        ui_LevelDesTxt.text = "Lv." + cleanerLv;

        t_cityLevelBean bean = BeanManager.Instance.GetCityLevelBean(cityId, cleanerLv);

        this.upgradePrice = bean.cleaner;

        ui_CostDesTxt.text = NumberExt.FormatKM(bean.cleaner, 2);
        ui_CostDesTxt.fontSize = 46;
        // When coins are short, the formatted cost is replaced by the video-upgrade text at a
        // smaller font, 35 instead of 46.
        if (GameData.Instance.curCityData.CoinCount < upgradePrice)
        {
            ui_CostDesTxt.text = "看视频升级";
            ui_CostDesTxt.fontSize = 35;
        }
    }
}
