/*
 * Boots the game. Awake sets the asset root, starts pre-downloading asset groups in the
 * background, caps the frame rate at 60, initialises timers and the SDKs, and preloads
 * interstitial and video ads. Start loads the game tables from Resources, initialises the SDK
 * tools and shows the login window, which is handed a callback. That callback opens the tip,
 * currency-fly and GM windows and then starts the game.
 */
using System;
using UnityEngine;
using AnyThinkAds.Api;
using AlbeRex;
using FennoDor;
using Data;
using Data.Containers;
using Spine;
using FennoDor.Window;
using DG.Tweening.Core;
using FennoDor.SDK;
using PathCreation;
using StarkMini;
using System.Threading.Tasks;

public class Launcher : MonoBehaviour
{
    /// <summary>
    /// Only logs the ad SDK's init result; nothing else waits on it.
    /// </summary>
    class InitListener : ATSDKInitListener
    {
        public void initSuccess()
        {
            Debug.Log("Developer Develop callback SDK initSuccess");
        }

        public void initFail(string msg)
        {
            Debug.Log("Developer callback SDK initFail:" + msg);
        }

    }

    public static bool isSpeedUp = false;
    public static bool isApk = false;
    public static bool noad = false;
    public static Launcher Instance { get { return instance; } }
    

    /// <summary>
    /// Set in Awake, so Instance is null before that runs.
    /// </summary>
    static Launcher instance;
    void Awake()
    {
        instance = this;
        AddressableConfig.CdnRootUrl = "https://sf1-ttcdn-tos.pstatp.com/obj/lf-game-lf/gdl_app_YOUR_APP_ID";
        PreDownloadAssets();
        Application.targetFrameRate = 60;
        GetComponent<TimerSys>().InitSys();
        SK.Instance.Init("YOUR_APP_ID", "Unity", "Android", "3.0", "摸摸鱼");
        initSDK();
        AdTool.loadInterstitialAd();
        AdTool.loadVideo();
    }

    public void initSDK()
    {
        Debug.Log("Developer Version of the runtime: " + Application.unityVersion);
        Debug.Log("Developer init sdk");
        Debug.Log(" Developer Screen size : {" + Screen.width + ", " + Screen.height + "}");
        ATSDKAPI.setLogDebug(true);
        ATSDKAPI.initSDK("YOUR_APP_ID", "YOUR_APP_KEY", new InitListener());
    }

    /// <summary>
    /// Runs the six groups one after another, in a fixed order. Any failure waits one second and
    /// restarts the whole method; groups already cached are skipped on the retry, so it repeats
    /// until all six succeed.
    /// </summary>
    async void PreDownloadAssets()
    {
        try
        {
            // Groups already in ResCache are skipped, so a retry only requests the ones still
            // missing. Each download is awaited, so its failure reaches the catch below.
            if (!ResCache.Has<UnityEngine.Object>("custom_scenes"))
            {
                await ResLoader.PreDownloadAsync("custom_scenes").Task;
            }
            if (!ResCache.Has<UnityEngine.Object>("custom_building"))
            {
                await ResLoader.PreDownloadAsync("custom_building").Task;
            }
            if (!ResCache.Has<UnityEngine.Object>("custom_cars"))
            {
                await ResLoader.PreDownloadAsync("custom_cars").Task;
            }
            if (!ResCache.Has<UnityEngine.Object>("custom_garbage"))
            {
                await ResLoader.PreDownloadAsync("custom_garbage").Task;
            }
            if (!ResCache.Has<UnityEngine.Object>("custom_garbage2"))
            {
                await ResLoader.PreDownloadAsync("custom_garbage2").Task;
            }
            if (!ResCache.Has<UnityEngine.Object>("custom_effect"))
            {
                await ResLoader.PreDownloadAsync("custom_effect").Task;
            }
        }
        catch (Exception ex)
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
            PreDownloadAssets();

        }

    }

    void Start()
    {
        Application.runInBackground = true;
        Application.targetFrameRate = 60;
        AppManager.Instance.Init();

        // Expects a TextAsset at Resources/Data/data and hands its raw bytes to the data manager.
        GameDataManager.Instance.loadAll(Resources.Load<TextAsset>("Data/data").bytes);

        SDKTools.Init();

        // The message windows open before StartGame, so they exist once the game begins.
        Action loadEnd = () =>
        {
            WindowManager.Instance.ShowWindow(WindowNames.TipWindow, false, WindowLayer.Msg);
            WindowManager.Instance.ShowWindow(WindowNames.CurrencyFlyWindow, false, WindowLayer.Msg);
            WindowManager.Instance.ShowWindow(WindowNames.GMWindow, false, WindowLayer.Msg);
            GameCenter.Instance.StartGame();            
        };


        WindowManager.Instance.ShowWindow(WindowNames.LoginWindow, false, WindowLayer.SceneChange, () =>
        {
            // Sent from the show callback, so the login window exists when it receives loadEnd
            // under message id 1.
            WindowManager.Instance.SendWindowMessage(WindowNames.LoginWindow, 1, new object[1] { loadEnd });
        });

    }




}
