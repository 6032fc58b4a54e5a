/*
 * Hidden cheat panel for jumping to a level or a garbage-deal type, plus a panel that adds typed
 * amounts of coins, diamonds and fragments to the save data. Taps on the left and right buttons
 * collect in hackList, and three identical taps in a row open the input panel: three lefts set
 * mode 1 (level jump), three rights set mode 2 (garbage-deal jump). Confirm parses the number and
 * routes it to GameCenter by that mode. Show hides the panel each time the window opens, so the
 * sequence has to be tapped again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class GMWindow : Window
{
    //GamePart
    public Button ui_LeftBtn;
    public Button ui_RightBtn;
    public Transform ui_Content;
    public InputField ui_InputField;
    public Button ui_ConfirmBtn;
    public Button ui_CancelBtn;
    public Text ui_DesTxt; 
    
    public Button ui_ConfirmAddCurrencyBtn;
    public InputField ui_CoinInputField;
    public InputField ui_DiamondInputField;
    public InputField ui_FragmentInputField;

    
    public GMWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
    }
    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_LeftBtn.onClick.AddListener(onLeftBtnClicked);
        ui_RightBtn.onClick.AddListener(onRightBtnClicked);
        ui_ConfirmBtn.onClick.AddListener(onConfirmBtnClicked);
        ui_CancelBtn.onClick.AddListener(onCancelBtnClicked);
        ui_ConfirmAddCurrencyBtn.onClick.AddListener(onConfirmAddCurrencyBtnClicked);

    }

    /// <summary>
    /// The three fields are parsed and added in order with int.Parse, which throws on empty or
    /// non-numeric text; if the diamond field fails, the coin amount has already been added.
    /// </summary>
    private void onConfirmAddCurrencyBtnClicked()
    {
        Singleton<GameData>.Instance.curCityData.CoinCount += int.Parse(ui_CoinInputField.text);
        Singleton<GameData>.Instance.commonData.DiamondCount += int.Parse(ui_DiamondInputField.text);
        Singleton<GameData>.Instance.commonData.SlotsPiecesCount += int.Parse(ui_FragmentInputField.text);
    }

    private void onCancelBtnClicked()
    {
        hackList.Clear();
        ui_Content.gameObject.SetActive(false);
    }

    private void onConfirmBtnClicked()
    {
        int number;
        // When the text is not an integer, nothing happens and the panel stays open with the taps
        // kept.
        if (int.TryParse(ui_InputField.text,out number))
        {
            hackList.Clear();
            ui_Content.gameObject.SetActive(false);
            if (type == 1)
            {
                SingletonMonoBehaviour<GameCenter>.Instance.JumpCity(number);
            }else if (type ==2)
            {
                SingletonMonoBehaviour<GameCenter>.Instance.JumpToGarbageDeal(number);
            }
        }
    }
    
    /// <summary>
    /// Mode chosen by the last completed tap sequence: 1 routes Confirm to JumpCity, 2 to
    /// JumpToGarbageDeal; it starts at 1.
    /// </summary>
    private int type = 1;
    
    /// <summary>
    /// Holds the last taps, 1 for left and 2 for right; it never grows past three because every
    /// third tap clears it.
    /// </summary>
    private List<int> hackList = new List<int>();
    private void onRightBtnClicked()
    {
        hackList.Add(2);
        if (hackList.Count == 3)
        {
            // A mixed sequence such as right, right, left reaches three entries, fails this check
            // and is cleared without opening the panel.
            if (hackList[0] == 2 && hackList[1] == 2 && hackList[2] == 2)
            {
                ui_Content.gameObject.SetActive(true);
                ui_DesTxt.text = "输入你想到要的垃圾处理类型（0为填埋，1为焚烧，2为压缩）:";
                type = 2;
            }
            hackList.Clear();
        }
    }

    private void onLeftBtnClicked()
    {
        hackList.Add(1);
        if (hackList.Count == 3)
        {
            if (hackList[0] == 1 && hackList[1] == 1 && hackList[2] == 1)
            {
                ui_Content.gameObject.SetActive(true);
                ui_DesTxt.text = "输入你想到的关卡：";
                type = 1;
            }
            hackList.Clear();
        }
    }

    public override void Destroy()
    {
        base.Destroy();
    }
    public override void DoShowAniamtion()
    {
        base.DoShowAniamtion();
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

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        ui_Content.gameObject.SetActive(false);
    }

    public override void Update()
    {
        base.Update();
    }
}
