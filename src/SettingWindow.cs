/*
 * Settings popup in which the music, sound and vibration buttons each invert a SoundsManger flag
 * and then call RefreshUI. RefreshUI loads the on or off sprite for every button from the path
 * pairs and rewrites the localized labels. Show runs the same refresh, so the buttons match the
 * current flags each time the window opens. The close button closes the window by name, and the
 * privacy button hands the policy page to the platform.
 */
using AlbeRex;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.UI;

public class SettingWindow : Window
{
    public Button ui_SoundBtn, ui_VibrationBtn, ui_Close,ui_MusicBtn;
    public Text ui_MusicText, ui_SoundText, ui_VibrationText, ui_TitleText;
    public Button ui_RestoreBtn;
    public Button ui_Privacy;

    /// <summary>
    /// Resources-relative sprite paths, one open and one closed path per toggle. Resources.Load
    /// returns null for a missing path, which leaves that button with no sprite.
    /// </summary>
    private readonly string MusicOpenPath = "UI/Setting/btn-musickai";
    private readonly string MusicClosePath = "UI/Setting/btn-musicguan";

    private readonly string SoundOpenPath = "UI/Setting/btn-soundkai";
    private readonly string SoundClosePath = "UI/Setting/btn-soundguan";

    private readonly string VibrationOpenPath = "UI/Setting/btn-zhendongkai";
    private readonly string VibrationClosePath = "UI/Setting/btn-zhendongguan";

    public SettingWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
    }


    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_SoundBtn.onClick.AddListener(OnSoundButtonEvent);
        ui_VibrationBtn.onClick.AddListener(OnVibrationButtonEvent);
        ui_MusicBtn.onClick.AddListener(OnMusicButtonEvent);
        ui_Close.onClick.AddListener(OnCloseButtonClick);
        ui_RestoreBtn.onClick.AddListener(OnRestoreButtonEvent);
        ui_Privacy.onClick.AddListener(OnPrivacyButtonTapped);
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
    }

    public override void Init(string windowName)
    {
        base.Init(windowName);
    }

    /// <summary>
    /// Only the base handler runs, so the listeners added in AddUIEventListener are not removed
    /// here.
    /// </summary>
    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        RefreshUI();
    }

    public override void Update()
    {
        base.Update();
    }


    private void OnSoundButtonEvent()
    {
        // Writes the inverted flag back through the property, then redraws all three buttons, not
        // just this one.
        SoundsManger.Instance.EnableSound = !SoundsManger.Instance.EnableSound;
        RefreshUI();
    }

    private void OnVibrationButtonEvent()
    {
        SoundsManger.Instance.EnableShake = !SoundsManger.Instance.EnableShake;
        RefreshUI();
    }
    private void OnMusicButtonEvent()
    {
        SoundsManger.Instance.EnableMusic = !SoundsManger.Instance.EnableMusic;
        RefreshUI();
    }
    void RefreshUI()
    {
        // Each button image is read from the live flag rather than from any state cached in the
        // window, so a flag changed elsewhere is picked up on the next refresh.
        ui_SoundBtn.image.sprite = Resources.Load<Sprite>(SoundsManger.Instance.EnableSound
            ? SoundOpenPath
            : SoundClosePath);
        ui_VibrationBtn.image.sprite = Resources.Load<Sprite>(SoundsManger.Instance.EnableShake
            ? VibrationOpenPath
            : VibrationClosePath);
        ui_MusicBtn.image.sprite = Resources.Load<Sprite>(SoundsManger.Instance.EnableMusic
            ? MusicOpenPath
            : MusicClosePath);
        ui_MusicText.text = LanguageType.Music.ToLanguageValue();
        ui_SoundText.text = LanguageType.Sound.ToLanguageValue();
        ui_VibrationText.text = LanguageType.Vibration.ToLanguageValue();
        ui_TitleText.text = LanguageType.SETTINGS.ToLanguageValue();
        ui_RestoreBtn.gameObject.SetActive(false);
    }
    void OnCloseButtonClick()
    {
        WindowManager.Instance.CloseWindow(name);
    }

 private void OnRestoreButtonEvent()
    {
    }

 
#region 隐私条约
 private void OnPrivacyButtonTapped()
 {
     // Application.OpenURL opens the policy page outside the game through the platform.
     Application.OpenURL("https://www.game-studio.example/privacy_policy.html");
 }
#endregion
}
