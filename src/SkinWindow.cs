/*
 * Skin selection window for cleaners and cars. Show reads a flag from its first data argument,
 * opens on the cleaner tab and fills the localized labels. Item clicks arrive as
 * OnSkinWindowSelectKey notifications carrying "type" and "id"; each click previews the model,
 * records the pick in _currentId or _currentCarId, and shows Get only for a locked skin. Get plays
 * a video ad, then unlocks the selected skin and deducts its fragments from SlotsPiecesCount.
 * Closing saves the picked cleaner and car to commonData, but only for id 1 or an unlocked skin.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FennoDor.Window;
using System;
using AlbeRex;
using FennoDor;
using Data.Beans;

public class SkinWindow : Window
{

    public Button ui_CloseBtn;
    public Button ui_GetBtn;
    public Button ui_ClearBtn;
    public Button ui_CarsBtn;
    public Transform ui_CleanerScrollView;
    public Transform ui_CrScrollView;
    public SkinModels ui_Models;
    public Image ui_ProgressBg;
    public Text ui_ProgressText;
    public Image ui_Progress;
    public Text ui_PiecesText;
    public Transform ui_NightLight;
    public Text ui_TitleText;
    public Text ui_GetText;
    public Text ui_CleanerText;
    public Text ui_CarText;

    /// <summary>
    /// Set from Show's first data argument; when true, closing sends MainWindow the HideModel
    /// message with false, the opposite of what SlotsPanl sends when a skin is won.
    /// </summary>
    private bool isGetNewSkin;
    public Camera ui_Camera;
    #region fields
    /// <summary>
    /// A value of -1 means no cleaner has been clicked yet. The close handler saves an id only when
    /// it is 1, or above 0 and unlocked, so -1 keeps the saved choice.
    /// </summary>
    private int _currentId = -1;
    /// <summary>
    /// Car counterpart of _currentId. Get uses it whenever the last click was not a Man item.
    /// </summary>
    private int _currentCarId = -1;
    private SkinItemType _currentType;
    private readonly Color UnSelectedColor = new Color(0.6862745f, 0.29411766f, 0.1764706f);
    private readonly Color selecetedColor = Color.white;
    #endregion
    public SkinWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        // ui_Camera is read inside the constructor, so it must already be bound when the base
        // constructor returns.
        MainCameraAdjust();

    }

    #region
    public override void AddUIEventListener()
    {
        base.AddUIEventListener();

        ui_CloseBtn.onClick.AddListener(OnCloseButtonClick);
        ui_GetBtn.onClick.AddListener(OnGetButtonClick);
        ui_ClearBtn.onClick.AddListener(OnCleanerButtonEvent);
        ui_CarsBtn.onClick.AddListener(OnCarButtonEvent);

        // Registered with this window as owner, so RemoveAllObserver(this) in
        // RemoveUIEventListener removes it again.
        EventManager.instance.AddObserver(NotificationKey.OnSkinWindowSelectKey, this, OnSkinItemClick);
    }
    //销毁

    public override void Destroy()
    {
        base.Destroy();

    }

    //消息
    public override void HandleMessage(int msgId, params object[] paras)
    {
        base.HandleMessage(msgId, paras);
    }


    public override void Hide()
    {
        base.Hide();
    }
    //初始化
    public override void Init(string windowName)
    {
        base.Init(windowName);
    }


    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        EventManager.instance.RemoveAllObserver(this);
    }


    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        // datas needs at least one element, and the first must be a boxed bool; otherwise the
        // index or the cast throws.
        isGetNewSkin = (bool)datas[0];
        RefreshUI();

    }

    public override void Update()
    {
        base.Update();
    }

    private void RefreshUI()
    {
        OnCleanerButtonEvent();

        ui_NightLight.gameObject.SetActive(Singleton<BeanManager>.Instance.CurrentCityIsNight());
        ui_TitleText.text = LanguageType.SKIN.ToLanguageValue();
        ui_GetText.text = LanguageType.GET.ToLanguageValue();
        ui_CleanerText.text = LanguageType.CLEANERS.ToLanguageValue();
        ui_CarText.text = LanguageType.CARS.ToLanguageValue();
    }
    #endregion
    #region UI

    private void OnCloseButtonClick()
    {
        WindowManager.Instance.CloseWindow(name, false);
        // Id 1 is accepted without an unlock check, so it can always be restored as the active
        // cleaner.
        if (Singleton<GameData>.Instance.commonData.NormalCleanerId != _currentId &&
            _currentId == 1)
        {
            Singleton<GameData>.Instance.commonData.NormalCleanerId = _currentId;
        }
        if (Singleton<GameData>.Instance.commonData.CarId != _currentCarId &&
            _currentCarId == 1)
        {
            Singleton<GameData>.Instance.commonData.CarId = _currentCarId;
        }
        // The _currentId > 0 test runs first, so GetCleanerBean is never called with -1. An id
        // counts as owned when its bean icon is a key in CharacterUnlockInfo. For example,
        // clicking locked cleaner 3 and closing without Get leaves NormalCleanerId unchanged.
        if (Singleton<GameData>.Instance.commonData.NormalCleanerId != _currentId &&
            _currentId > 0 &&
            Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(Singleton<BeanManager>.Instance.GetCleanerBean(_currentId).icon))
        {
            Singleton<GameData>.Instance.commonData.NormalCleanerId = _currentId;
        }
        if (Singleton<GameData>.Instance.commonData.CarId != _currentCarId &&
            _currentCarId > 0 &&
            Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(Singleton<BeanManager>.Instance.GetCarBean(_currentCarId).icon))
        {
            Singleton<GameData>.Instance.commonData.CarId = _currentCarId;
        }
        if (isGetNewSkin)
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, (int)WindowMessageType.MainWindow.HideModel, false);
        }

        Singleton<EventDispatcher>.Instance.DispatchEvent("Skin_BtnClick_Close", _currentCarId, _currentId);

    }

    private void OnGetButtonClick()
    {
        // The unlock runs inside the lambda passed to ShowVideoAd after a 0.1 second delay. It
        // acts on whichever item is selected at that moment.
        AdTool.ShowVideoAd(async () =>
        {
            await Task.Delay(TimeSpan.FromSeconds(0.1f));
            int piece = 0;
            ui_GetBtn.gameObject.SetActive(false);
            if (_currentType == SkinItemType.Man)
            {
                t_cleanerBean bean = Singleton<BeanManager>.Instance.GetCleanerBean(_currentId);
                piece = bean.fragments;
                // The icon key with value "1" is the unlock record that OnSkinItemClick and the
                // close handler test with ContainsKey.
                Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.Add(bean.icon, "1");

                EventManager.instance.PostNotification(NotificationKey.OnGetSKinKey,
                new Dictionary<string, object>() { { "type", _currentType }, { "id", _currentId } });

                Singleton<EventDispatcher>.Instance.DispatchEvent("Skin_BtnClick_Get", (int)_currentType, _currentId);
                SK.Instance.SKGet("cleanerSkinAd", null);

            }
            else
            {
                t_carBean bean = Singleton<BeanManager>.Instance.GetCarBean(_currentCarId);
                piece = bean.fragments;
                Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.Add(bean.icon, "1");

                EventManager.instance.PostNotification(NotificationKey.OnGetSKinKey,
                new Dictionary<string, object>() { { "type", _currentType }, { "id", _currentCarId } });

                Singleton<EventDispatcher>.Instance.DispatchEvent("Skin_BtnClick_Get", (int)_currentType, _currentCarId);
                SK.Instance.SKGet("carSkinAd", null);


            }

            // SlotsPiecesCount drops by the unlocked bean's fragments; for example, 10 pieces and
            // a 6-fragment skin leave 4.
            Singleton<GameData>.Instance.commonData.SlotsPiecesCount -= piece;

        }, null, null);
    }

    private void OnCleanerButtonEvent()
    {

        // The active tab gets the Img-yeqian1 sprite and white text, the other tab gets
        // Img-yeqian2 and UnSelectedColor; OnCarButtonEvent applies the mirror image.
        ui_ClearBtn.image.sprite = Resources.Load<Sprite>("UI/Skin/Img-yeqian1");
        ui_CarsBtn.image.sprite = Resources.Load<Sprite>("UI/Skin/Img-yeqian2");
        ui_CarsBtn.GetComponentInChildren<Text>().color = UnSelectedColor;
        ui_ClearBtn.GetComponentInChildren<Text>().color = selecetedColor;
        ui_CleanerScrollView.gameObject.SetActive(true);
        ui_CrScrollView.gameObject.SetActive(false);

    }



    private void OnCarButtonEvent()
    {
        ui_CarsBtn.GetComponentInChildren<Text>().color = selecetedColor;
        ui_ClearBtn.GetComponentInChildren<Text>().color = UnSelectedColor;
        ui_ClearBtn.image.sprite = Resources.Load<Sprite>("UI/Skin/Img-yeqian2");
        ui_CarsBtn.image.sprite = Resources.Load<Sprite>("UI/Skin/Img-yeqian1");
        ui_CleanerScrollView.gameObject.SetActive(false);
        ui_CrScrollView.gameObject.SetActive(true);

    }

    private void OnSkinItemClick(object obj)
    {
        // The payload must be a Dictionary<string, object> with a boxed int under "id" and a boxed
        // SkinItemType under "type", or the unboxing casts throw.
        Dictionary<string, object> data = obj as Dictionary<string, object>;
        int id = (int)data["id"];
        SkinItemType type = (SkinItemType)data["type"];
        ui_Models.ShowModelWithType(type, id);
        _currentType = type;

        bool getActive = false;

        // Any type other than Man is treated as a car, so each click changes only one of the two
        // ids.
        if (_currentType == SkinItemType.Man)
        {
            _currentId = id;
            t_cleanerBean bean = Singleton<BeanManager>.Instance.GetCleanerBean(_currentId);
            getActive = !Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(bean.icon);
        }
        else
        {
            _currentCarId = id;
            t_carBean bean = Singleton<BeanManager>.Instance.GetCarBean(_currentCarId);
            getActive = !Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(bean.icon);

        }
        // Id 1 never offers Get on either tab, which matches the close handler accepting id 1
        // without an unlock record.
        if (id == 1) { getActive = false; }
        ui_GetBtn.gameObject.SetActive(getActive);


    }

    private void RefreshProgress(SkinItemType type, int id)
    {
        ui_PiecesText.text = $"{Singleton<GameData>.Instance.commonData.SlotsPiecesCount}";
        if (id == 1)
        {
            ui_ProgressBg.gameObject.SetActive(false);
            ui_GetBtn.GrayButtonAndSubImages();
            ui_GetBtn.gameObject.SetActive(false);
        }
        else
        {
            ui_GetBtn.ClearButtonGary();
            ui_GetBtn.gameObject.SetActive(true);
            ui_GetBtn.enabled = true;

            ui_ProgressBg.gameObject.SetActive(false);
            float percent = 0;
            int oldCount = 0;
            int nowCount = Singleton<GameData>.Instance.commonData.SlotsPiecesCount;

            // With a nonzero oldCount the bar fills by nowCount / oldCount, capped at 1. For
            // example, 3 of 5 gives 0.6 with a grayed Get button, and 7 of 5 gives 1 with an
            // active one.
            if (oldCount != 0)
            {
                if (nowCount >= oldCount)
                {
                    percent = 1;
                    ui_GetBtn.ClearButtonGary();
                }
                else
                {
                    percent = nowCount * 1f / oldCount;
                    ui_GetBtn.GrayButtonAndSubImages();
                }
            }

            ui_Progress.fillAmount = percent;
            ui_ProgressText.text = string.Format("{0}/{1}", nowCount, oldCount);
        }


    }

    #endregion
    private void MainCameraAdjust()
    {
        // The ratio between the design aspect and the real aspect scales the camera: on a wider
        // screen aspectScale is below 1 and the clamps hold the minimum size and field of view.
        float screenRatio = AlbeRex.SLEffictManager.defaultWidth * 1f / AlbeRex.SLEffictManager.defaultHeight;
        float aspectScale = screenRatio / (Screen.width * 1f / Screen.height);


        if (ui_Camera.orthographic)
        {
            // Example: aspectScale 1.2 gives size 0.12 and near plane 0.25; aspectScale 0.8 gives size 0.1 and
            // near plane 0.3.
            ui_Camera.orthographicSize = Mathf.Max(0.1f, aspectScale * 0.1f);
            ui_Camera.nearClipPlane = Mathf.Min(0.3f, 0.3f / aspectScale);
        }
        else
        {
            // For a perspective camera the field of view grows with aspectScale from a 30 degree
            // floor; for example, 1.5 gives 45.
            ui_Camera.fieldOfView = Mathf.Max(30, aspectScale * 30);
        }
    }
}
