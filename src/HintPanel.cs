/*
 * Drives the step-by-step tutorial from commonData.PromptSteps. Start resumes the saved step.
 * Steps 3, 5, 7 and 9 open the highlight panel on one button, and steps 1 or below and 4, 6 and 8
 * open the novice offline-reward window. Each button's listener fires its event and moves
 * PromptSteps on. Update hides the ad buff objects before step 12 and, from step 13, runs a
 * pointing-hand prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class HintPanel : MonoBehaviour
{
    public Button EarningBtn;
    public Button SpeedBtn;
    public Button CleanerBtn;
    public Button UpgradeBtn;
    public Button EarningBtn2;
    public GameObject Panel;

    public GameObject hand;

    /// <summary>
    /// This is assigned in Start, not Awake, so scripts reading it earlier see null.
    /// </summary>
    public static HintPanel Instance;

    public GameObject ADBuffDouble;
    public GameObject ADBufferAre;
    public GameObject ADSpeedAre;
    public GameObject ADTempAre;

    private int ClickCount = 0;

    /// <summary>
    /// This guards Invoke so ShowHand is scheduled only once. StopHand does not clear it, so Update
    /// never schedules the hand again after that.
    /// </summary>
    private bool isHandScheduled = false;

    public bool isShow5 = false;

    public bool isSuperHint = true;

    public bool isTempHint = true;

    public bool isDoubleCoin = true;

    public bool isSpeedHint = true;

    public bool EarningClick = false;
    public bool SpeedClick = false;
    public bool ClearClick = false;

    public void Update()
    {
        // This runs every frame, so the four ad objects stay hidden until PromptSteps reaches 12,
        // which OfflinePanel's watch-ad button sets.
        if (GameData.Instance.commonData.PromptSteps < 12)
        {
            ADBuffDouble.SetActive(false);
            ADBufferAre.SetActive(false);
            ADSpeedAre.SetActive(false);
            ADTempAre.SetActive(false);
        }
        if (GameData.Instance.commonData.PromptSteps>= 13&&isHandDone==false)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ClickCount++;
            }
            // On the tenth click, CancelInvoke drops every pending Invoke on this component,
            // including ShowHand. The step then becomes 14 and isHandDone closes this branch.
            if (ClickCount >= 10)
            {
                CancelInvoke();
                HideHand();
                GameData.Instance.commonData.PromptSteps = 14;
                isHandDone = true;
            }
            if (isHandScheduled == false)
            {
                Invoke("ShowHand", 5f);
                isHandScheduled = true;
            }
        }
    }

    /// <summary>
    /// 显示手势
    /// </summary>
    void ShowHand()
    {
        hand.SetActive(true);
    }

    /// <summary>
    /// 关闭手势
    /// </summary>
    void HideHand()
    {
        hand.SetActive(false);
    }

    /// <summary>
    /// 关闭手势
    /// </summary>
    public void StopHand()
    {
        // The hand's current visibility is left as it is.
        CancelInvoke();
    }

    /// <summary>
    /// 提示光圈
    /// </summary>
    /// <param name="name"></param>
    public void ShowHint(string name)
    {
        Panel.SetActive(true);
        // Any other name opens only the panel, with no button shown.
        if (name.Equals("EarningBtn"))
        {
            EarningBtn.gameObject.SetActive(true);
        }
        else if (name.Equals("SpeedBtn"))
        {
            SpeedBtn.gameObject.SetActive(true);
        }
        else if (name.Equals("CleanerBtn"))
        {
            CleanerBtn.gameObject.SetActive(true);
        }
        else if (name.Equals("EarningBtn2"))
        {
            EarningBtn2.gameObject.SetActive(true);

        }
    }
    public GameObject LucePanel;
    float checkDuration = 1.0f;
    public bool tempTime=false;
    public bool superTime=false;
    public bool speedTime=false;
    private bool isHandDone;
    private Data.Containers.t_idleContainer idleContainer;

    void Start()
    {
        Instance = this;
        if (GameData.Instance.commonData.PromptSteps > 13)
        {
            isHandDone = true;
        }
        TimerSys.Instance.AddTimeTask(() => {
            if (RandomExt.Ratio(0.05f))
            {
                int value = RandomExt.GenerateValue(1, 4);
                // && binds tighter than ||, so each value is tested only against its own timer.
                // For example, value 2 is paired with ADPowerCleanerLeftTime. Nothing in this file
                // clears the flags again.
                if (value == 1 && GameData.Instance.curCityData.ADTempCleanerLeftTime <= 0 || value == 2 && GameData.Instance.curCityData.ADPowerCleanerLeftTime <= 0 || value == 3 && GameData.Instance.curCityData.ADSpeedingLeftTime <= 0)
                {
                    if (value == 1)
                    {
                        tempTime = true;
                    }
                    else if (value == 2)
                    {
                        superTime = true;
                    }
                    else if (value == 3)
                    {
                        speedTime = true;

                    }
                }
            }
        }, 1f, PETimeUnit.Second, -1);
        // Steps 2 and 10, and anything from 12 up, match no branch here.
        if (GameData.Instance.commonData.PromptSteps <= 1)
        {
            ShowPanel(0);


        }
        else if (GameData.Instance.commonData.PromptSteps == 3)
        {
            Panel.SetActive(true);
            EarningBtn.gameObject.SetActive(true);
        }
        else if (GameData.Instance.commonData.PromptSteps == 4)
        {
                ShowPanel(0);
        }
        else if (GameData.Instance.commonData.PromptSteps == 5)
        {
            Panel.SetActive(true);
            SpeedBtn.gameObject.SetActive(true);
        }
        else if (GameData.Instance.commonData.PromptSteps == 6)
        {
            ShowPanel(0);
        }
        else if (GameData.Instance.commonData.PromptSteps == 7)
        {
            Panel.SetActive(true);
            CleanerBtn.gameObject.SetActive(true);
        }
        else if (GameData.Instance.commonData.PromptSteps == 8)
        {
            ShowPanel(0);
        }
        else if (GameData.Instance.commonData.PromptSteps == 9)
        {
            Panel.SetActive(true);
            EarningBtn2.gameObject.SetActive(true);
        }
        else if (GameData.Instance.commonData.PromptSteps == 11)
        {
            EventDispatcher.Instance.DispatchEvent("Upgrade");
        }

        if (GameData.Instance.commonData.PromptSteps > 9)
        {
            LucePanel.SetActive(false);
        }
        // Each highlight button moves the step to an even value that reopens the reward window in
        // Start. A game quit after the click therefore resumes at that window.
        EarningBtn.onClick.AddListener(() =>
        {
            EventDispatcher.Instance.DispatchEvent("earning");
            GameData.Instance.commonData.PromptSteps = 4;
            EarningBtn.gameObject.SetActive(false);
            ShowPanel(0);
        });

        SpeedBtn.onClick.AddListener(() =>
        {
            EventDispatcher.Instance.DispatchEvent("speed");
            GameData.Instance.commonData.PromptSteps = 6;
            SpeedBtn.gameObject.SetActive(false);
            ShowPanel(0);
        });

        CleanerBtn.onClick.AddListener(() =>
        {
            EventDispatcher.Instance.DispatchEvent("cleaner");
            GameData.Instance.commonData.PromptSteps = 8;
            CleanerBtn.gameObject.SetActive(false);
            ShowPanel(0);
        });

        EarningBtn2.onClick.AddListener(() =>
        {
            EventDispatcher.Instance.DispatchEvent("earning2");
            GameData.Instance.commonData.PromptSteps = 10;
            EarningBtn2.gameObject.SetActive(false);
            Panel.SetActive(false);
            EventDispatcher.Instance.DispatchEvent("Click");
            LucePanel.SetActive(false);
        });

        // Step 11 matches the Start branch that re-sends Upgrade, so a restart repeats this
        // button's event.
        UpgradeBtn.onClick.AddListener(() =>
        {
            UpgradeBtn.gameObject.SetActive(false);
            Panel.SetActive(false);
            GameData.Instance.commonData.PromptSteps = 11;
            EventDispatcher.Instance.DispatchEvent("Upgrade");
        });
    }
    public void ShowPanel(int coin = 0)
    {
        SingletonMonoBehaviour<FennoDor.Window.WindowManager>.Instance.ShowWindow(WindowNames.OfflineRewardsWindow, false, FennoDor.Window.WindowLayer.Hud, null,
                        OffLineRewardType.NovicesReward, coin, null);
    }
   
}
