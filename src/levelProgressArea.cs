/*
 * Fills the level progress bar to match CurrentLevelLeftTime and writes that value back as the bar
 * fills. When the bar is full, the button is enabled, the label shows the level-up text and the
 * bar pulses. Pressing the button, or the "Upgrade" event, opens the rewards window. Closing that
 * window raises CurrentLevel, reloads the remaining time from config and restarts the fill. The
 * fill starts on Show when PromptSteps is at least 10, or on the "Click" event.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FennoDor;
using FennoDor.Window;
using Window = FennoDor.Window;
using TimerTween = FennoDor.TimerTween;
using Ease = DG.Tweening.Ease;

public class LevelProgressArea : Area
{
    public Button ui_Btn;
    public Text ui_LevelUp;
    public Slider ui_LevelProgress;
    /// <summary>
    /// _tweener is the short catch-up fill, animTimer is the timed fill, and _ScaleAnimation is the
    /// pulse loop, which is created once and reused.
    /// </summary>
    private Tweener _tweener;
    private TimerTween.Timer animTimer;
    private Tweener _ScaleAnimation;
    private Action<string, object[]> onUpgrade, onClick;

    void Start()
    {

    }

    public LevelProgressArea(GameObject obj, Window.Window window) : base(obj, window)
    {

    }
    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_Btn.onClick.AddListener(OnLevelUpButtonClick);
    }

    public override void Destroy()
    {
        base.Destroy();
        animTimer?.Cancel();
        _tweener?.Kill();
        _ScaleAnimation?.Kill();
        Singleton<EventDispatcher>.Instance.RemoveListener("Upgrade", onUpgrade);
        Singleton<EventDispatcher>.Instance.RemoveListener("Click", onClick);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();

        ui_LevelProgress.value = 0;
        ui_Btn.enabled = false;
        Singleton<EventDispatcher>.Instance.AddListener("Upgrade", onUpgrade = (string evtId, object[] paras) =>
        {
            OnLevelUpButtonClick();
        });
        Singleton<EventDispatcher>.Instance.AddListener("Click", onClick = (string evtId, object[] paras) =>
        {
            StartCountDown();
        });
    }
    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show()
    {
        base.Show();
        if (Singleton<GameData>.Instance.commonData.PromptSteps >= 10)
        {
            StartCountDown();
        }
    }
    public override void Update()
    {
        base.Update();
        // When PromptSteps is exactly 10 and the bar is full, the hint panel and its upgrade
        // button are turned on every frame.
        if (ui_LevelProgress.value >= 1 && Singleton<GameData>.Instance.commonData.PromptSteps == 10)
        {
            HintPanel.Instance.Panel.SetActive(true);
            HintPanel.Instance.UpgradeBtn.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The bar resets and the button is disabled before filling, so the button enables only when a
    /// fill reaches the ready state.
    /// </summary>
    private void StartCountDown()
    {
        ui_LevelProgress.value = 0;
        ui_Btn.enabled = false;
        FillAnimation();
    }


    private void OnLevelUpButtonClick()
    {
        int bonus = Singleton<BeanManager>.Instance.GetCurrentLimitRewardBean().bonus;
        Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Levelup", Singleton<GameData>.Instance.curCityData.CurrentLevel + 1);
        SingletonMonoBehaviour<Window.WindowManager>.Instance.ShowWindow(WindowNames.OfflineRewardsWindow, false, Window.WindowLayer.Hud, null, OffLineRewardType.LevelUp, bonus, new System.Action<bool>(OnCloseLevelUpWindow));
    }
    private void FillAnimation()
    {
        // Stops any earlier fill, so two fills never write the bar or the stored time at once.
        _tweener?.Kill();
        animTimer?.Cancel();
        float time = Singleton<GameData>.Instance.curCityData.CurrentLevelLeftTime;
        // A stored time of 0 means the level is already ready, so the bar is set full with no
        // animation.
        if (time == 0)
        {
            ui_Btn.enabled = true;
            ui_LevelProgress.value = 1;
            if (AppManager.Instance.LanguageType.Equals("CN"))
            {
                ui_LevelUp.text = $"<size=48>{LanguageType.LEVEL_UP.ToLanguageValue()}</size>";
            }
            else
            {
                ui_LevelUp.text = $"<size=36>{LanguageType.LEVEL_UP.ToLanguageValue()}</size>";
            }
            DoScalAniamtion();

        }
        else
        {
            float levelTime = Singleton<BeanManager>.Instance.GetCurrentNextLevelBean().time;
            // When part of the time is already spent, the bar first tweens over 0.5 s to the
            // matching fill, then the timed fill continues from there. For example, with levelTime
            // 120 and 90 left, it tweens to 0.25, then fills from 0.25 to 1 over 90 s.
            if (time < levelTime)
            {
                _tweener = ui_LevelProgress.DOValue(1 - time / levelTime, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    DoAnimationWithTime(time, 1 - time / levelTime);
                });
            }
            else
            {
                // A remaining time at or above the level's full time starts from an empty bar.
                DoAnimationWithTime(time, 0);
            }
        }
    }

    private void DoAnimationWithTime(float time, float start)
    {
        ui_LevelUp.text = String.Format("<size=40>LV.{0}</size>", Singleton<GameData>.Instance.curCityData.CurrentLevel + 1);
        // Interpolates from start to 1 over time seconds. Completion stores 0 so a later
        // FillAnimation goes straight to the ready state.
        animTimer = TimerTween.TimerTween.Value(start, 1, time, (float value) =>
        {
            ui_LevelProgress.value = value;
            // Saves remaining seconds as the fill goes, e.g. value 0.5 from 0 over 120 s stores 60,
            // and value 0.875 from 0.75 over 30 s stores 15.
            Singleton<GameData>.Instance.curCityData.CurrentLevelLeftTime = (int)((1 - value) / (1 - start) * time);

        }, () =>
        {
            Singleton<GameData>.Instance.curCityData.CurrentLevelLeftTime = 0;
            ui_Btn.enabled = true;
            ui_LevelProgress.value = 1;
            // The level-up label uses size 48 for the CN language and 36 for all others, matching
            // the ready branch in FillAnimation.
            if (AppManager.Instance.LanguageType.Equals("CN"))
            {
                ui_LevelUp.text = $"<size=48>{LanguageType.LEVEL_UP.ToLanguageValue()}</size>";
            }
            else
            {
                ui_LevelUp.text = $"<size=36>{LanguageType.LEVEL_UP.ToLanguageValue()}</size>";
            }
            DoScalAniamtion();
        });
        animTimer.Start();
    }
    private void OnCloseLevelUpWindow(bool isWatchAD)
    {
        // Pauses the pulse rather than killing it, so DoScalAniamtion can resume the same tween
        // later.
        _ScaleAnimation?.Pause();

        Singleton<GameData>.Instance.curCityData.CurrentLevel++;
        

        // Resets the remaining time to the full duration from config, so the restarted fill begins
        // from an empty bar.
        Singleton<GameData>.Instance.curCityData.CurrentLevelLeftTime = Singleton<BeanManager>.Instance.GetCurrentNextLevelBean().time;
        StartCountDown();
    }
    private void DoScalAniamtion()
    {
        // The tween is built once, looping forever in yoyo between the current scale and 0.9.
        // Later calls only resume it.
        if (_ScaleAnimation != null)
        {
            _ScaleAnimation.Play();
        }
        else
        {
            _ScaleAnimation?.Kill();
        
            _ScaleAnimation = ui_LevelProgress.transform.DOScale(Vector3.one * 0.9f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }
}
