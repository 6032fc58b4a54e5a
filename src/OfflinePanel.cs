/*
 * Handles the watch-ad button on the offline reward panel. It grants 1900 coins to the current
 * city and sets PromptSteps to 12, which ends HintPanel's hiding of the ad objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePanel : MonoBehaviour
{
    public static OfflinePanel Instance;
    public GameObject panel;
    public Button WatchAdBtn;

    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        WatchAdBtn.onClick.AddListener(() =>
        {
            // If dispatching watchadbtn throws, the window is closed directly and the same grant
            // is still applied once.
            try
            {
                EventDispatcher.Instance.DispatchEvent("watchadbtn");
                GameData.Instance.curCityData.CoinCount += 1900;
                GameData.Instance.commonData.PromptSteps = 12;
            }
            catch (Exception)
            {

                SingletonMonoBehaviour<FennoDor.Window.WindowManager>.Instance.CloseWindow(WindowNames.OfflineRewardsWindow, false);
                GameData.Instance.curCityData.CoinCount += 1900;
                GameData.Instance.commonData.PromptSteps = 12;
            }
        });
    }
}
