/*
 * Registers itself as the shared instance and wires the ad button so that a click grants a buff,
 * chosen by matching the panel's child Text against four fixed messages. Each match adds time to a
 * timer in GameData and dispatches events. Afterwards the prompt step is set, the ask window and
 * shade close, and HintPanel's ad indicators are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class HintBuff : MonoBehaviour
{
    public GameObject Panel;
    public GameObject ShadePanel;
    public Button adButton;

	public GameObject SpeedImg;
	public GameObject SuperImg;
	public GameObject ClearImg;
	public GameObject CoinDoubleImg;
	
    private Text text;

    public static HintBuff Instance;

    void Awake()
    {
        Instance = this;
        // Takes the first Text under Panel; the branch a click chooses depends on what that text
        // holds at that moment.
        text = Panel.GetComponentInChildren<Text>();
        adButton.onClick.AddListener(() =>
        {
			if (text.text.Equals("恭喜您获得三个清洁工\n(本次免费)"))
			{
				// 180 seconds is three minutes, added to any time still left rather than replacing
				// it.
				GameData.Instance.curCityData.ADTempCleanerLeftTime += 180;
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.Main_AD_BtnClick_MoreWorkers,GameData.Instance.curCityData.CurrentLevel+1);
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.ClickTempBuffer);

            }
			else if (text.text.Equals("恭喜您获得一个超级清洁工\n(本次免费)"))
			{
				GameData.Instance.curCityData.ADPowerCleanerLeftTime += 180;
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.Main_AD_BtnClick_SuperWorkers, GameData.Instance.curCityData.CurrentLevel + 1);
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.ShowBuffer);
            }
			else if (text.text.Equals("恭喜您获得速度翻倍三分钟\n(本次免费)"))
			{
				GameData.Instance.curCityData.ADSpeedingLeftTime += 180;
				EventDispatcher.Instance.DispatchEvent(EventConst.Speed_Ad_Start);
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.Main_AD_BtnClick_Speedup, GameData.Instance.curCityData.CurrentLevel + 1);
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.ClickSpeedBuffer);
            }
			else if (text.text.Equals("获得双倍金币5分钟\n(本次免费)"))
			{
				// Counts the click and adds 300 seconds (five minutes) of coin doubling to data
				// shared across cities.
				GameData.Instance.commonData.ADCoinMultyClickTime += 1;
				GameData.Instance.commonData.ADCoinMultyLeftTime += 300;
				EventDispatcher.Instance.DispatchEvent(UIEventEnum.Main_AD_BtnClick_GoldDouble_5m, GameData.Instance.curCityData.CurrentLevel + 1);
            }
			// Runs whether or not a message matched, so unrecognised text still closes the window.
			GameData.Instance.commonData.PromptSteps = 13;
            WindowManager.Instance.CloseWindow(WindowNames.BuffAskWindow);
            ShadePanel.SetActive(false);
            HintPanel.Instance.ADBuffDouble.SetActive(true);
            HintPanel.Instance.ADBufferAre.SetActive(true);
            HintPanel.Instance.ADSpeedAre.SetActive(true);
            HintPanel.Instance.ADTempAre.SetActive(true);
        });
    }
}
