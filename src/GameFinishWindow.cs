/*
 * End-of-city results window that shows the city's finish reward, plays a Spine cheer animation
 * and a firework effect, and leads into the garbage-deal mini-game. Next closes the window,
 * reports the finished area, pays the reward once, then opens GarbageDealWindow with the city's
 * deal type and a callback. That callback runs when the mini-game's own Next button is pressed. It
 * marks the city as dealt and saves it. It then either wipes all progress after the last city or
 * moves on to the next city, and finally calls GameCenter.NextCity. _effect is created in Show and
 * switched off in Hide.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class GameFinishWindow : Window
{
    public Button ui_NextBtn;
    public Text ui_DiamondCountTxt;
    public Spine.Unity.SkeletonGraphic ui_SpineAnimation;

    public Text ui_CongratulationText;
    public Text ui_NextText;
    
    private GameObject _effect;

    public GameFinishWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_NextBtn.onClick.AddListener(onNextBtnClicked);
    }
    
    private void onNextBtnClicked()
    {
        // The reward is paid here on tap, before the garbage-deal window opens, and its flag is
        // saved with it, so a quit during the mini-game does not pay it again.
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(name);
        // Sends the current city id and the local time as a string with the Finish_Area event.
        Singleton<EventDispatcher>.Instance.DispatchEvent("Finish_Area", Singleton<GameData>.Instance.commonData.CurCityId,System.DateTime.Now.ToString());
        //打开垃圾处理窗口
        var preCityData = Singleton<GameData>.Instance.curCityData;
        var cityBean =
            Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId);
        //发放奖励
        if (!preCityData.CoinRewardedAfterFinish)
        {
            Singleton<GameData>.Instance.commonData.DiamondCount+= cityBean.finishReward;
            preCityData.CoinRewardedAfterFinish = true;
            Singleton<Archive>.Instance.Save();
        }
        // The city table holds the deal type as an int, and this cast turns it into the enum value
        // GarbageDealWindow expects first in its data.
        var gDealType = (SLGarbageDealType) cityBean.garbageDealType;
        System.Action onNextBtnCallBack = () =>
        {
            // Setting this flag and saving the city data happen first, before any reset or city
            // change, so they always apply to the city just finished.
            preCityData.GarbageDealedAfterFinish = true;
            Singleton<Archive>.Instance.SaveCityData(preCityData);
            // A highest unlocked id of 5 starts the full reset; the delete loop below walks the
            // same ids from 1 to 5.
            if (Singleton<GameData>.Instance.commonData.UnlockedMaxCityId == 5)
            {

                Debug.LogError( "所有关卡完成清空所有数据");
                for (int i = 1; i <= 5; i++)
                {
                    // Each city's save file is named after its cityName under the Archive folder
                    // in persistentDataPath; missing files are skipped.
                    var filePath = Application.persistentDataPath + "/Archive/" +
                                   $"{Singleton<BeanManager>.Instance.GetCityBean(i).cityName}" + ".txt";
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }
                
                
                Singleton<GameData>.Instance.commonData.CurCityId = 1;
                Singleton<GameData>.Instance.commonData.UnlockedMaxCityId = 1;
                Singleton<GameData>.Instance.commonData.CurCityId = 1;
                Singleton<GameData>.Instance.commonData.OwnBuildings = new List<string>();
                Singleton<GameData>.Instance.commonData.CharacterUnlockInfo = new Dictionary<string, object>();
                
                
                Singleton<GameData>.Instance.commonData.SlotsCloseInfo = null;
                Singleton<GameData>.Instance.commonData.SlotsPiecesCount = 0;



                Singleton<GameData>.Instance.commonData.CarId = 1;
                Singleton<GameData>.Instance.commonData.NormalCleanerId = 1;

                Singleton<GameData>.Instance.commonData.ADCoinMultyLeftTime = 0;
                Singleton<GameData>.Instance.commonData.ADCoinMultyClickTime = 0;

                Singleton<GameData>.Instance.commonData.wihtOutGetCityWindowDiammondCount = 0;
                Singleton<GameData>.Instance.commonData.withOutGetCityWindowDiamondRefreshTime = "";
                
                Singleton<GameData>.Instance.commonData.isUnlockMainWindowSlots = 0;

                Singleton<GameData>.Instance.commonData.LastGamesOnDisFocusTime = "";
                
                // After the reset, current data is rebuilt as a fresh city 1 object rather than
                // read back from the deleted files, and everything is written with Save.
                Singleton<GameData>.Instance.curCityData = new CityData(Singleton<GameData>.Instance.commonData.CurCityId);
                Singleton<Archive>.Instance.Save();
            }
            else
            {
                // Otherwise both ids move up by one, for example finishing city 2 gives unlocked 3
                // and current 3, and the current city data is loaded from the archive for the new
                // id.
                Singleton<GameData>.Instance.commonData.UnlockedMaxCityId++;
                Singleton<GameData>.Instance.commonData.CurCityId++;
                Singleton<GameData>.Instance.curCityData = Singleton<Archive>.Instance.GetCityData(Singleton<GameData>.Instance.commonData.CurCityId);
            }
            //退出小游戏界面，重新载入数据
            SingletonMonoBehaviour<GameCenter>.Instance.NextCity();
        };
        // The deal type and callback are passed as datas, and GarbageDealWindow.InitUI reads them
        // back as datas[0] and datas[1].
        SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.GarbageDealWindow, false,
            WindowLayer.Hud, null,gDealType, onNextBtnCallBack);
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void HandleMessage(int msgId, params object[] paras)
    {
        base.HandleMessage(msgId, paras);
    }

    public override void Hide()
    {
        base.Hide();
        // Depends on Show having created _effect; hiding before any Show would find it unset.
        _effect.gameObject.SetActive(false);
    }

    public override void Init(string windowName)
    {
        base.Init(windowName);
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        ui_NextBtn.onClick.RemoveAllListeners();
        // Clears the Spine state's queued notifications alongside the button listeners when the
        // window's events are removed.
        this.ui_SpineAnimation.AnimationState.ClearListenerNotifications();
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        var cityBean =
            Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId);
        // Shows the same finishReward value that Next later adds to DiamondCount, formatted with
        // FormatKM.
        ui_DiamondCountTxt.text = cityBean.finishReward.FormatKM();
        // Plays "out" once on track 0; its Complete handler then loops "huanhu" on the same track,
        // and the null check guards the Spine component.
        ui_SpineAnimation.AnimationState.SetAnimation(0, "out", false).Complete +=
            (entry =>
            {
                ui_SpineAnimation?.AnimationState.SetAnimation(0, "huanhu", true);
                
            });
        // Takes the firework effect by name under ui_AniBg, resets its world position to zero and
        // its scale to one, then starts it.
        _effect = AlbeRex.Singleton<AlbeRex.SLEffictManager>.instance.GetEffectByName("effect_yanhua",base.ui_AniBg);
        _effect.transform.position = Vector3.zero;
        _effect.transform.localScale = Vector3.one;
        AlbeRex.Singleton<AlbeRex.SLEffictManager>.instance.PlayEff(_effect);
        
        ui_CongratulationText.text = LanguageType.CONGRATULATIONS.ToLanguageValue();
        ui_NextText.text = LanguageType.NEXT.ToLanguageValue();
    }

    public override void Update()
    {
        base.Update();
    }
}
