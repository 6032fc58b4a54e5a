/*
 * Loading screen that makes sure three remote resource groups are present, then hands control to a
 * login callback. Show unloads unused assets, picks the logo by language and starts
 * DownloadAssets, whose callback sets progressDone. Update polls the network each frame. While it
 * is unreachable, it shows the "tips" child and blocks progress. When the network comes back, it
 * restarts the download. Once progressDone is set, it closes the window and runs onLoginFinish.
 * That callback must arrive first through HandleMessage with msgId 1.
 */
using System;
using FennoDor.Window;
using FennoDor.TimerTween;
using FennoDor;
using UnityEngine.UI;
using UnityEngine;
using AlbeRex;
using StarkMini;
using Task = System.Threading.Tasks.Task;

public class LoginWindow : Window {
    public Slider ui_Slider;
    public Image ui_logo;
    
    //GamePart

    Action onLoginFinish;
    /// <summary>
    /// Stays null when all three groups are already cached, and in that case the slider is never
    /// updated.
    /// </summary>
    LoadTaskList taskList;

    /// <summary>
    /// Set by the download callback and read by Update, which moves on only once this is true while
    /// online.
    /// </summary>
    bool progressDone = false;
    
    /// <summary>
    /// False after a frame with no network, which tells the next online frame to restart the
    /// download.
    /// </summary>
    bool canNext = true;
    public LoginWindow(GameObject obj, string windowName) : base(obj, windowName) {
        
    }
    public override void AddUIEventListener() {
        base.AddUIEventListener();
        
    }
    public override void Destroy() {
        base.Destroy();
    }
    public override void HandleMessage(int msgId, params object[] paras) {
        base.HandleMessage(msgId, paras);
        // Message 1 carries the Action to run when loading ends; other ids only go to the base
        // class.
        if(msgId==1) {
            onLoginFinish = paras[0] as Action;
        }
    }
    public override void Hide() {
        
        base.Hide();
    }
    
    public override void Init(string windowName) {
        base.Init(windowName);
        
    }

    public override void RemoveUIEventListener() {
        base.RemoveUIEventListener();
    }
    
    public override void Show(string layerName, params object[] datas) {
        base.Show(layerName, datas);
        Resources.UnloadUnusedAssets();
        if (SingletonMonoBehaviour<AppManager>.Instance.LanguageType.Equals("CN"))
        {
            ui_logo.sprite = Resources.Load<Sprite>("UI/Loading/logo");
        }
        else
        {
            ui_logo.sprite = Resources.Load<Sprite>("UI/Loading/Img-logo");
        }
        ui_logo.SetNativeSize();
        
        DownloadAssets(() =>
        {
            progressDone = true;
        });
        
    }
    
    void DoNextStep() {
        
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(name);
        // A missing callback is only logged, after the window has already been closed.
        if(onLoginFinish!=null) {
            onLoginFinish();
        }else {
            Debug.LogError("error!");
        }
    }


    private async void DownloadAssets(Action callback)
    {
        try
        {
            // The download runs only if at least one of the three groups is missing from ResCache;
            // otherwise the callback fires at once.
            if (ResCache.Has<UnityEngine.Object>("remote_preload") && ResCache.Has<UnityEngine.Object>("custom_cleaner") && ResCache.Has<UnityEngine.Object>("custom_remoteui"))
            {
                Debug.Log("ffffffffffffffffffffffff");
            }
            else
            {
                var remote_preload = ResLoader.PreDownloadAsync("remote_preload", false);
                var remote_cleaner = ResLoader.PreDownloadAsync("custom_cleaner", false);
                var remote_remoteui = ResLoader.PreDownloadAsync("custom_remoteui", false);
                taskList = LoadTaskList.Create();

                taskList.Add(remote_preload);
                taskList.Add(remote_cleaner);
                taskList.Add(remote_remoteui);
                // Waits for all three downloads added to the list to finish.
                await taskList.LoadAll();
            }
            
            callback?.Invoke();
		
        }
        catch (Exception e)
        {
            // On any exception it waits 1 s and starts again with the same callback, with no retry
            // limit, and the retry is not awaited.
            await Task.Delay(TimeSpan.FromSeconds(1));
            DownloadAssets(callback);
        }
        
    }

    public override void Update()
    {
        base.Update();
        // The "tips" child is looked up by name and shown or hidden on every frame.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            rootObj.transform.Find("tips").gameObject.active = true;
            canNext = false;
        }
        else
        {
            rootObj.transform.Find("tips").gameObject.active = false; 
            // On the first online frame after being offline, it clears progressDone and starts a
            // new download, and the early return skips the slider update for that frame.
            if (canNext == false)
            {
                canNext = true;
                progressDone = false;
                DownloadAssets(() =>
                {
                    progressDone = true;
                });
                return;
            }
            canNext = true;
            if (progressDone)
            {
                DoNextStep();
            }
            
        }

        if (taskList != null)
        {
            // The slider mirrors the task list's completion value.
            ui_Slider.value = taskList.PercentComplete;
        }
    }
}
