/*
 * Shows an ad-or-skip prompt opened through WindowManager, with datas[0] an Action<bool> callback
 * and datas[1] an ask type. Types 1 to 4 describe a buff, and type 5 offers a video upgrade when
 * coins run short. Show sets the text and activates one HintBuff image, adding a free note and the
 * shade panel at prompt step 12. Only the ad button calls the callback, with true. Both buttons
 * close the window and call ChangeBuffer, which reopens it as type 5 for the upgrade flagged in
 * HintPanel when isShow5 is set, and clears those flags otherwise.
 */
using AlbeRex;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class BuffAskWindow : Window
{
    private Button adBtn;
    private Button noAdBtn;
    private Text discText;
    /// <summary>
    /// Set on each Show from datas[0]; the as-cast leaves it null for any other type, which
    /// OnAdClick checks.
    /// </summary>
    private Action<bool> callback;
    /// <summary>
    /// Only x is used: the text's starting x plus 100, which is where the text sits for buff types.
    /// </summary>
    private Vector3 posChange;
    public BuffAskWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void DoShowAniamtion()
    {
        base.DoShowAniamtion();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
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
        adBtn = rootObj.transform.Find("Panel/adButton").GetComponent<Button>();
        noAdBtn = rootObj.transform.Find("Panel/noAdButton").GetComponent<Button>();
        discText = rootObj.transform.Find("Panel/Text").GetComponent<Text>();
        adBtn.onClick.AddListener(OnAdClick);
        noAdBtn.onClick.AddListener(OnNoAdClick);
        // Read once in Init, so a text at x = -40 gives posChange.x = 60 for every later Show.
        posChange.x = discText.transform.localPosition.x;
        posChange.x += 100;
    }
    private int buffType = 1;
    private void OnAdClick()
    {
        if(callback != null)
        {
            callback(true);
        }
        // Closing before ChangeBuffer lets a type-5 prompt reopen this window. isShow5 is reset
        // afterwards, so when the reopened prompt closes, it takes the flag-clearing branch.
        WindowManager.Instance.CloseWindow(WindowNames.BuffAskWindow, false);
        ChangeBuffer();
        HintPanel.Instance.isShow5 = false;
    }

    public void ChangeBuffer()
    {
        // isShow5 is set only by Show for a buff type at prompt step 12 or later, so a type-5
        // prompt follows a buff prompt only then.
        if(HintPanel.Instance.isShow5)
        {
            // The flags are checked in the order earnings, speed, cleaner, and the first one set
            // picks which level the video upgrade raises.
            if (HintPanel.Instance.EarningClick)
            {
                WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow,true, WindowLayer.Hud, null, (bool r) =>
                {
                    // The level is raised only when the callback gets true, which comes from the
                    // ad button; the skip button never calls it.
                    if (r)
                    {
                        SK.Instance.SKGet("levelClickUpAd");
                        AdTool.ShowVideoAd(async () =>
                        {
                            await Task.Delay(TimeSpan.FromSeconds(0.01f));
                            GameData.Instance.curCityData.EarningLv++;
                            WindowManager.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "升级成功");
                        });
                    }
                }, 5);
            }
            else if (HintPanel.Instance.SpeedClick)
            {
                WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null, (bool r) =>
                {
                    if (r)
                    {
                        SK.Instance.SKGet("levelClickUpAd");
                        AdTool.ShowVideoAd(async () =>
                        {
                            await Task.Delay(TimeSpan.FromSeconds(0.01f));
                            GameData.Instance.curCityData.SpeedLv++;
                            WindowManager.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "升级成功");
                        });
                    }
                }, 5);
            }
            else if (HintPanel.Instance.ClearClick)
            {
                WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null, (bool r) =>
                {
                    if (r)
                    {
                        SK.Instance.SKGet("levelClickUpAd");
                        AdTool.ShowVideoAd(async () =>
                        {
                            await Task.Delay(TimeSpan.FromSeconds(0.01f));
                            GameData.Instance.curCityData.CleanerLv++;
                            WindowManager.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "升级成功");
                        });
                    }
                }, 5);
            }

        }
        else
        {
            // Without a pending type-5 prompt, the upgrade flags set by the level areas are
            // dropped.
            HintPanel.Instance.ClearClick = false;
            HintPanel.Instance.SpeedClick = false;
            HintPanel.Instance.EarningClick = false;
        }
    }
    private void OnNoAdClick()
    {
        // Skipping closes the window without calling the callback, so the caller's reward code
        // does not run.
        WindowManager.Instance.CloseWindow(WindowNames.BuffAskWindow, false);
        ChangeBuffer();
        HintPanel.Instance.isShow5 = false;
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }
    void ClearImg()
    {
        HintBuff.Instance.ClearImg.SetActive(false);
        HintBuff.Instance.SuperImg.SetActive(false);
        HintBuff.Instance.CoinDoubleImg.SetActive(false);
        HintBuff.Instance.SpeedImg.SetActive(false);
    }
    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        // datas[1] must be a boxed int; the unboxing cast throws for any other type.
        int askType = (int)datas[1];
        callback = datas[0] as Action<bool>;
        // Before prompt step 12, a buff prompt closes itself at once, but the rest of Show still
        // runs on the closed window.
        if (GameData.Instance.commonData.PromptSteps < 12 && askType < 5)
            WindowManager.Instance.CloseWindow(WindowNames.BuffAskWindow, false);
        if (askType<5&&GameData.Instance.commonData.PromptSteps>11)
        {
            HintPanel.Instance.isShow5 = true;
        }
        // All four images are hidden first, so at most one is active for the chosen type.
        ClearImg();
        // At exactly step 12 the buff prompt is free: the text gets a note line and the shade
        // panel is shown.
        if (askType < 5 && GameData.Instance.commonData.PromptSteps == 12)
        {
            string desc = "(" + "本次免费" + ")";
            HintBuff.Instance.ShadePanel.SetActive(true);
            if (askType == 1)
            {
                discText.text = "恭喜您获得三个清洁工" + "\n" + desc;
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y,0);
                HintBuff.Instance.ClearImg.SetActive(true);
            }
            else if (askType == 2)
            {
                discText.text = "恭喜您获得一个超级清洁工" + "\n" + desc;
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                HintBuff.Instance.SuperImg.SetActive(true);
            }
            else if (askType == 3)
            {
                discText.text = "恭喜您获得速度翻倍三分钟" + "\n" + desc;
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                HintBuff.Instance.SpeedImg.SetActive(true);
            }
            else if (askType == 4)
            {
                discText.text = "获得双倍金币5分钟" + "\n" + desc;
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                HintBuff.Instance.CoinDoubleImg.SetActive(true);
                // The coin-double image carries its own label with the 5-minute duration.
                HintBuff.Instance.CoinDoubleImg.GetComponentInChildren<Text>().text
                    = "<size=30>" + "金币x2" + "</size>" + "\n" + LanguageType.FOR.ToLanguageValue() + " "
                    + 5 + " " + LanguageType.MINS.ToLanguageValue();

            }
        }
        else
        {
            if (askType == 1)
            {
                discText.text = "恭喜您获得三个清洁工";
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                HintBuff.Instance.ClearImg.SetActive(true);
            }
            else if (askType == 2)
            {
                discText.text = "恭喜您获得一个超级清洁工";
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                HintBuff.Instance.SuperImg.SetActive(true);
            }
            else if (askType == 3)
            {
                discText.text = "恭喜您获得速度翻倍三分钟";
                discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                HintBuff.Instance.SpeedImg.SetActive(true);
            }
            else if (askType == 4)
            {
                // The duration follows ADCoinMultyClickTime: 0 gives 5 minutes and 1 gives 15. Any
                // other value leaves the text and images as they were cleared.
                if (GameData.Instance.commonData.ADCoinMultyClickTime == 0)
                {
                    discText.text = "获得双倍金币5分钟";
                    discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                    HintBuff.Instance.CoinDoubleImg.SetActive(true);
                    HintBuff.Instance.CoinDoubleImg.GetComponentInChildren<Text>().text
                        = "<size=30>" + "金币x2" + "</size>" + "\n" + LanguageType.FOR.ToLanguageValue() + " "
                        + 5 + " " + LanguageType.MINS.ToLanguageValue();
                }
                else if (GameData.Instance.commonData.ADCoinMultyClickTime == 1)
                {
                    discText.text = "获得双倍金币15分钟";
                    discText.transform.localPosition = new Vector3(posChange.x, discText.transform.localPosition.y, 0);
                    HintBuff.Instance.CoinDoubleImg.SetActive(true);
                    HintBuff.Instance.CoinDoubleImg.GetComponentInChildren<Text>().text
                        = "<size=30>" + "金币x2" + "</size>" + "\n" + LanguageType.FOR.ToLanguageValue() + " "
                        + 15 + " " + LanguageType.MINS.ToLanguageValue();
                }
            }
            else if(askType == 5)
            {
                // The type-5 text is centred at x = 0 instead of using the buff offset, and no
                // image is shown.
                discText.transform.localPosition = new Vector3(0, discText.transform.localPosition.y, 0);
                discText.text = "您的金币不够，可看视频直接升级";
            }
        }
    }
    public override string ToString()
    {
        return base.ToString();
    }

    public override void Update()
    {
        base.Update();
    }
}
