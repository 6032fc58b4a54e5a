/*
 * Runs a city play session: it builds the city scene, road path, car and camera, starts the
 * cleaner and pickup managers, and tears them down when the player jumps city, enters garbage
 * processing or reaches the road's end. StartGame is the entry point and loadGame is the shared
 * rebuild step; JumpCity, NextCity and JumpToGarbageDeal each destroy the scene and car and hand
 * loadGame to a window as a callback. IsGameFinished gates Update, so the car only moves while a
 * city is loaded and running. The camera helpers retarget one CameraFollow between the car,
 * building targets and the finish view.
 */
using PathCreation;
using System;
using System.Collections.Generic;
using AlbeRex;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using FennoDor;
using FennoDor.Window;
using FennoDor.cc;
using FennoDor.TimerTween;
using Random = UnityEngine.Random;

public class GameCenter : SingletonMonoBehaviour<GameCenter>
{

    public GameObject cityScene;
    public Player player;
    public PathCreator pathCreator;
    public GameObject canvas;
    public Camera mainCamera;
    public Camera UICamera;

    public Transform cameraNormalTrans;
    public Transform cameraFinishTrans;
    CameraFollow cameraFollow;
    private bool appActsRegistered;
    /// <summary>
    /// While true, Update skips ticking the player. The finish handler, JumpCity, JumpToGarbageDeal
    /// and the pending-garbage branch of StartGame set it; loadGame and NextCity clear it.
    /// </summary>
    public bool IsGameFinished;
    public bool duringBuidFinishShow;

    /// <summary>
    /// If the previous city's garbage has not been processed yet, the garbage processing window
    /// comes first and loadGame runs only from its completion callback; otherwise loadGame runs at
    /// once. Either way, the offline gold reward is computed after loading only once PromptSteps
    /// has reached 14.
    /// </summary>
    public void StartGame()
    {
        // appActsRegistered makes the focus and exit save handlers register once, even if
        // StartGame runs again.
        if (!appActsRegistered)
        {
            AppManager.Instance.RegisterAppFocusAct(focused =>
            {
                // The game saves on both focus gain and focus loss. On loss, the current time is
                // stored as a string; on regain, the offline gold reward is computed.
                Archive.Instance.Save();
                if (focused)
                {
                    CityBuildRewardManager.Instance.CalculateOffLineGoldReward();
                }
                else
                {
                    GameData.Instance.commonData.LastGamesOnDisFocusTime = DateTime.Now.ToString();
                }
            });
              
             AppManager.Instance.RegisterAppExitAct(() => { Archive.Instance.Save(); });
            appActsRegistered = true;
        }
        //根据eventManager机制通知
        Singleton<EventDispatcher>.Instance.AddListener("500", onCurCityCollectGarbageFinished);
        // GameData has to be initialised before CurCityId is read below; loadGame calls Init again
        // when it rebuilds.
        Singleton<GameData>.Instance.Init();
        CityBuildRewardManager.Instance.Start();
        // A later CarId change reloads the current city through JumpCity, so the new car model
        // gets built.
        Singleton<GameData>.Instance.commonData.onCarIdChanged += CommonData_onCarIdChanged;
        bool garbageDealPending = false;
        // Example: with CurCityId 3, the archive record of city 2 is checked. City 1 has no
        // predecessor, so it always loads straight away.
        if (Singleton<GameData>.Instance.commonData.CurCityId > 1)
        {
            CityData preCityData = Singleton<Archive>.Instance.GetCityData(Singleton<GameData>.Instance.commonData.CurCityId - 1);
            if (!preCityData.GarbageDealedAfterFinish)
            {
                garbageDealPending = true;
                // This keeps Update from ticking while the garbage window is open; loadGame clears
                // it again.
                IsGameFinished = true;
                var dealType = (SLGarbageDealType)Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId - 1).garbageDealType;
                Debug.LogError("要进入的dealType:" + dealType.ToString());
                var onDealFinished = new Action(() =>
                {
                    preCityData.GarbageDealedAfterFinish = true;
                    Singleton<Archive>.Instance.SaveCityData(preCityData);
                    loadGame();
                    if (Singleton<GameData>.Instance.commonData.PromptSteps >= 14)
                    {
                        CityBuildRewardManager.Instance.CalculateOffLineGoldReward();
                    }
                });
                SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(WindowNames.BuffAskWindow, false);
                SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.GarbageDealWindow, false, FennoDor.Window.WindowLayer.Hud, null, dealType, onDealFinished);
            }
        }
        if (!garbageDealPending)
        {
            this.loadGame();
            if (Singleton<GameData>.Instance.commonData.PromptSteps >= 14)
            {
                CityBuildRewardManager.Instance.CalculateOffLineGoldReward();
            }
        }
        SingleBehaviour<SoundsManger>.Instance.PlayMusic(AudioSourceType.bgm_garbage1);
    }

    /// <summary>
    /// 进入垃圾处理
    /// </summary>
    /// <param name="dealType"></param>
    public void JumpToGarbageDeal(int dealType)
    {
        // The game is saved before teardown. Then the scene and car are destroyed and the garbage
        // processing window is shown; its completion callback rebuilds the same city with
        // loadGame. Unlike the StartGame path, no archive flag is set here.
        IsGameFinished = true;
        Archive.Instance.Save();
        //关闭主界面
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(WindowNames.MainWindow, true);
        SingletonMonoBehaviour<CleanerManager>.Instance.Clear();
        SingletonMonoBehaviour<GarbageManager>.Instance.Clear();
        GameObject.DestroyImmediate(this.cityScene);
        GameObject.DestroyImmediate(this.player.obj);
        this.player = null;
        var type = (SLGarbageDealType)dealType;
        var onDealFinished = new Action(() =>
        {
            loadGame();
        });
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(WindowNames.BuffAskWindow, false);
        SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.GarbageDealWindow, false, FennoDor.Window.WindowLayer.Hud, null, type, onDealFinished);
        // The BuffAskWindow close is repeated inside a try, and any exception it throws is only
        // logged.
        try
        {
            SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(WindowNames.BuffAskWindow, false);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void CommonData_onCarIdChanged(int carId)
    {
        Debug.Log("changed car,so we need change scene ");
        // The unchanged city id is passed, so this is a full reload of the current city with the
        // new car.
        JumpCity(Singleton<GameData>.Instance.commonData.CurCityId);
    }

    private void loadGame()
    {
        // Order matters here. The scene must exist before the path, which reads its pathRoot. The
        // path must exist before the car, whose FollowPath uses pathCreator. The car must exist
        // before the camera, which targets the car's cameraTarget child. GarbageManager also needs
        // the scene before it can start.
        IsGameFinished = false;
        Singleton<GameData>.Instance.Init();
        this.loadBattleScene();
        this.loadRoadPath();
        this.loadCar();
        Debug.Log("load game, cur cityID:" + Singleton<GameData>.Instance.commonData.CurCityId);
        if (Singleton<GameData>.Instance.commonData.CurCityId > 1)
        {
            int preCityId = Singleton<GameData>.Instance.commonData.CurCityId - 1;
            CityData preCityData = Singleton<Archive>.Instance.GetCityData(preCityId);
            // The previous city's finishReward is granted only once, because
            // CoinRewardedAfterFinish blocks a second grant on later loads. Example: entering city
            // 3 adds city 2's finishReward to DiamondCount, which fires onDiamondCountChanged if
            // the reward is non-zero; then both records are saved.
            if (!preCityData.CoinRewardedAfterFinish)
            {
                preCityData.CoinRewardedAfterFinish = true;
                Singleton<GameData>.Instance.commonData.DiamondCount += Singleton<BeanManager>.Instance.GetCityBean(preCityId).finishReward;
                Singleton<Archive>.Instance.SaveCommonData();
                Singleton<Archive>.Instance.SaveCityData(preCityData);
            }
        }
        SingletonMonoBehaviour<GarbageManager>.Instance.Init(this.cityScene);
        SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.MainWindow, false, FennoDor.Window.WindowLayer.Basic);
        SingletonMonoBehaviour<DiamondPickedManager>.Instance.Init();
        Singleton<CoinPickedManager>.Instance.Init();
        this.loadCamera();
        SingletonMonoBehaviour<CleanerManager>.Instance.RegisterCleanerLvChangedEvent();
        // The three cleaner kinds are produced 0.1 s apart. At 0.4 s, Speed_Ad_Start is
        // dispatched, but only if more than one second of ADSpeedingLeftTime remains in the city
        // data.
        TimerTween.Delay(0.1f, ()=> { SingletonMonoBehaviour<CleanerManager>.Instance.ProduceNormalCleaner(); }).Start();
        TimerTween.Delay(0.2f, ()=> { SingletonMonoBehaviour<CleanerManager>.Instance.ProduceTempCleaner(); }).Start();
        TimerTween.Delay(0.3f, ()=> { SingletonMonoBehaviour<CleanerManager>.Instance.ProducePowerCleaner(); }).Start();
        TimerTween.Delay(0.4f, ()=>
        {
            if (Singleton<GameData>.Instance.curCityData.ADSpeedingLeftTime > 1f)
            {
                Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Speed_Ad_Start);
            }
        }).Start();
    }
    //通过点击 下一个城市
    public void  NextCity()
    {
        // Start_Area is dispatched with CurCityId as it stands. This method never changes
        // CurCityId, so loadGame builds whatever city CurCityId names when the callback runs.
        Singleton<EventDispatcher>.Instance.DispatchEvent("Start_Area", Singleton<GameData>.Instance.commonData.CurCityId, DateTime.Now.ToString());
        // The flag is cleared here, but player is set to null below, so Update still does nothing
        // until loadGame creates a new car.
        IsGameFinished = false;
        //先移除 场景以及小汽车的-具体战斗场景
        SingletonMonoBehaviour<CleanerManager>.Instance.Clear();
        SingletonMonoBehaviour<GarbageManager>.Instance.Clear();
       
        //印射垃圾场景
        if (this.cityScene != null)
        {
            GameObject.DestroyImmediate(this.cityScene);
        }
        if (this.player != null && this.player.obj != null)
        {
            GameObject.DestroyImmediate(this.player.obj);
        }
        this.player = null;
        var onLoadNextScene = new Action(() =>
        {
            loadGame();
        });
      
        // The LoginWindow on the SceneChange layer serves as the transition. It receives
        // onLoadNextScene with message id 1, so loadGame runs only when that window invokes it.
        SingletonMonoBehaviour< WindowManager>.Instance.ShowWindow(WindowNames.LoginWindow, false,FennoDor.Window.WindowLayer.SceneChange);
        SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.LoginWindow,1, onLoadNextScene);
        // Any exception from the call below is caught and logged, so the transition that has
        // already started is unaffected.
        try
        {
            //sk api接口
            SK.Instance.SKGet("nextCity", "id:" + Singleton<GameData>.Instance.commonData.CurCityId.ToString());
        }
        catch (Exception)
        {
            Debug.Log("统计参数出错");
        }
    }
    /// <summary>
    /// 当前城市 走到头啦 
    /// </summary>
    /// <param name="evtId"></param>
    /// <param name="param"></param>
    private void onCurCityCollectGarbageFinished(string evtId, object[] param)
    {
        // This handles event "500". It saves, closes the main window, stops the car, and runs the
        // five-second camera move to the finish view. GameFinishWindow appears only from the
        // move's completion callback.
        IsGameFinished = true;
        Debug.LogError("游戏结束！！！");
        //结束后保存游戏
        Archive.Instance.Save();
        //关闭主界面
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(WindowNames.MainWindow, true);
        // The car is held in place while the camera moves to the finish view; after that
        // GameFinishWindow is shown. Update no longer runs the car, so its speed is zeroed here.
        player.AddBuffer(BufferID.TemporaryStop);
        player.obj.GetComponent<FollowPath>().SetSpeed(0);
        SwitchCameraToFinish(
            () =>
            {
                SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.GameFinishWindow,false,FennoDor.Window.WindowLayer.Hud);
            });
    }
    //通过点击 重生城市 进入 其它城市
    public void JumpCity(int cityId)
    {
        // This also handles car changes, with the current id. Unlike NextCity, it does not
        // dispatch Start_Area.
        IsGameFinished = true;
        //先移除 场景以及小汽车的-具体战斗场景
        Archive.Instance.Save();
        //关闭主界面
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(WindowNames.MainWindow, true);
        SingletonMonoBehaviour<CleanerManager>.Instance.Clear();
        SingletonMonoBehaviour<GarbageManager>.Instance.Clear();
       
        //印射垃圾场景
        if (this.cityScene != null)
        {
            GameObject.DestroyImmediate(this.cityScene);
        }
        if (this.player != null && this.player.obj != null)
        {
            GameObject.DestroyImmediate(this.player.obj);
        }
        this.player = null;
        // CurCityId and curCityData are switched before the transition, because loadGame and its
        // helpers read them to decide which city to build.
        Singleton<GameData>.Instance.commonData.CurCityId = cityId;
        Singleton<GameData>.Instance.curCityData = Singleton<Archive>.Instance.GetCityData(cityId);
        var onLoadNextScene = new Action(() =>
      {
          
          loadGame();
      });
      
        SingletonMonoBehaviour< WindowManager>.Instance.ShowWindow(WindowNames.LoginWindow, false,FennoDor.Window.WindowLayer.SceneChange);
        SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.LoginWindow,1, onLoadNextScene);
    }


    void Update()
    {
        if (IsGameFinished)
            return;
        if (this.player != null)
        {
            this.player.Update(Time.deltaTime);
        }
    }

    void loadCamera()
    {
        // The car model must have a child named cameraTarget. It becomes the follow target that
        // SwitchCameraToNormal returns to.
        this.cameraNormalTrans = this.player.obj.transform.Find("cameraTarget");
        this.cameraFollow = Launcher.Instance.gameObject.transform.Find("Camera").GetComponent<CameraFollow>();
        this.cameraFollow.speed = 3.0f;
        this.cameraFollow.target = this.cameraNormalTrans;
        this.cameraFollow.Init();
        this.cameraFollow.isEnable = true;
        mainCamera = this.cameraFollow.GetComponent<Camera>();
        mainCamera.fieldOfView = 70;
        //camera 重设 以及显示
        this.cameraFollow.gameObject.SetActive(false);
        this.cameraFollow.gameObject.SetActive(true);
        //camera color
        var cityBean = Singleton<BeanManager>.Instance.GetCityBean(
            Singleton<GameData>.Instance.curCityData.CityId);
    
        // BgColor holds at least three 0–255 integers separated by colons. Example: "255:128:0"
        // gives the colour (1, 0.502, 0).
        var bgColors = cityBean.BgColor.Split(':');
        mainCamera.backgroundColor = new Color((Int32.Parse(bgColors[0])/255f),Int32.Parse(bgColors[1])/255f,Int32.Parse(bgColors[2])/255f);
        UICamera = Launcher.Instance.gameObject.transform.Find("UICamera").GetComponent<UnityEngine.Camera>();
        //相机处理
        RenderSettings.fog = false;
        PostProcessLayer postProcessLayer = this.mainCamera.transform.GetComponent<PostProcessLayer>();
        if (postProcessLayer != null)
        {
            postProcessLayer.enabled = false;
        }
        if (this.cityScene.name.Contains("Scene_004")|| this.cityScene.name.Contains("Scene_005"))
        {
           RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
           RenderSettings.ambientSkyColor = new Color(0.0470588244f,0.117647059f,0.247058824f);
           RenderSettings.ambientEquatorColor = new Color(0.0313725509f,0.0470588244f,0.227450982f);
           RenderSettings.ambientGroundColor = new Color(0.0705882385f,0.03137255f,0.149019614f);
        }
        else if (this.cityScene.name.Contains("Scene_006"))
        {
            RenderSettings.fog = true;
            // postProcessLayer is dereferenced without the null check used above.
            postProcessLayer.enabled = true;
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = new Color(0.047058824f, 0.117647059f, 0.247058824f);
            RenderSettings.ambientEquatorColor = new Color(0.03137255f, 0.047058824f, 0.227450982f);
            RenderSettings.ambientGroundColor = new Color(0.0705882385f, 0.03137255f, 0.149019614f);
        }
        else 
        {
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            RenderSettings.ambientSkyColor =
                new Color(0.694117665f, 0.694117665f, 0.694117665f);
        }
    }

    void loadRoadPath()
    {
        // WayStartIndex selects which pathRoot child the path begins at, and the waypoints are
        // rotated so that child comes first. Example: 5 children and start index 2 give the order
        // 2, 3, 4, 0, 1. A negative index, or one above the child count, falls back to 0. An index
        // equal to the count fills nothing in the first loop and every child in the second, the
        // same result as 0.
        int startIndex =
            Singleton<BeanManager>.Instance.GetCityBean(
                    Singleton<GameData>.Instance.curCityData.CityId)
                .WayStartIndex;
        //创建 BezierPath 需要的数据依赖 
        GameObject pathObj = new GameObject("pathCreator");

        //创建 路径 navmesh
        pathCreator = pathObj.GetOrAddComponent<PathCreator>();
        Transform pathRoot = this.cityScene.transform.Find("pathRoot");
        int len = pathRoot.childCount;
        if (startIndex > len || startIndex < 0)
        {
            Debug.LogError("error startIndex:"+startIndex +", we aotomatically change it to 0");  
            startIndex = 0;
        }
        Transform[] waypoints = new Transform[len];
        int filled = 0;
        for (int i = startIndex,j=0; i < len; i++,j++)
        {
            waypoints[j] = pathRoot.GetChild(i);
            filled++;
        }
        for (int k = 0; k < startIndex; k++)
        {
            waypoints[filled] = pathRoot.GetChild(k);
            filled++;
        }
        // With no path children the array is empty and no bezier path is assigned.
        if (waypoints.Length != 0)
        {
            // In PathCreation the true argument makes the path closed, so the last waypoint links
            // back to the first and the rotation only moves the start point.
            var bezierPath = new BezierPath(waypoints, true);
            bezierPath.GlobalNormalsAngle = 90;
            this.pathCreator.bezierPath = bezierPath;
            this.pathCreator.bezierPath.GlobalNormalsAngle = 90;
        }
    }
    void loadCar()
    {
        //取得小车数据
        var carBean = Singleton<BeanManager>.Instance.GetCarBean(Singleton<GameData>.Instance.commonData.CarId);
        //创建小车
        this.player = new Player(ResHelper.Instance.LoadModel(carBean.modelPath));
        //设置小车参数
        this.player.obj.GetOrAddComponent<FollowPath>().Init(this.pathCreator,  Singleton<GameData>.Instance.curCityData.DistanceTravelled);
    }

    void loadBattleScene()
    {
        // This Start_Area dispatch happens only while the PlayerPrefs key is absent; the key is
        // set right after.
        if (!PlayerPrefs.HasKey("SlLoadFirstScene"))
        {
            Singleton<EventDispatcher>.Instance.DispatchEvent("Start_Area", Singleton<GameData>.Instance.commonData.CurCityId, DateTime.Now.ToString());
            PlayerPrefs.SetInt("SlLoadFirstScene", 1);
        }
        var curCityId = Singleton<GameData>.Instance.commonData.CurCityId;
        var cityBean = Singleton<BeanManager>.Instance.GetCityBean(curCityId);
        // If the city has no bean, nothing is loaded here.
        if (cityBean == null)
        {
            return;
        }
        string sceneName = cityBean.modelPath;
        //场景测试
        this.cityScene = ResHelper.Instance.LoadModel(sceneName);
        this.cityScene.transform.position = Vector3.zero;
        this.cityScene.transform.rotation = Quaternion.identity;
        // The scene's cityCamera child supplies the pose used by SwitchCameraToFinish.
        this.cameraFinishTrans = this.cityScene.transform.Find("cityCamera");
        //读取map 里的 已完成的 building 显示那些已经完成的 字段信息 
        List<string> buildNames = Singleton<GameData>.Instance.commonData.OwnBuildings;
        // Buildings listed in OwnBuildings are shown in their finished state with
        // StartAnimation(true), and their build triggers are hidden. Names not found under
        // DIY_Building are skipped, but any building that is found must also have a matching
        // _trigger child.
        for (int i = 0; i < buildNames.Count; i++)
        {
            var tran = this.cityScene.transform.Find("DIY_Building/" + buildNames[i]);
            if (tran != null)
            {
                tran.GetComponent<BuildingAnimBase>().StartAnimation(true);
                //默认不用 显示他上面的碰撞区域啦
                this.cityScene.transform.Find("DIY_Building/" + buildNames[i] + "_trigger").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 激活场景建筑状态
    /// </summary>
    /// <param name="buildName"></param>
    public void TriggerBuildFinished(string buildName,Action AnimationEed =null)
    {
        // The name is appended without a duplicate check, so a repeated name is stored and
        // replayed again on the next scene load. OnWonBuildingsChanged is invoked directly, so it
        // must be assigned.
        Singleton<GameData>.Instance.commonData.OwnBuildings.Add(buildName);
        //媒介传递state 
        Singleton<GameData>.Instance.commonData.OnWonBuildingsChanged.Invoke(buildName);
        //根据 已拥有building 确定在 地图上的位置坐标
        Transform build = this.cityScene.transform.Find("DIY_Building/" + buildName);
        if (build == null)
        {
            Debug.LogError("error, can not find:" + "DIY_Building/" + buildName);
        }

        // When the build animation ends, the trigger is hidden and the player's target building is
        // cleared, so the preview and building cameras stop pointing at it. Then AnimationEed
        // runs.
        build.gameObject.GetComponent<BuildingAnimBase>()?.StartAnimation(false, () =>
        {
           this.cityScene.transform.Find("DIY_Building/" + buildName + "_trigger").gameObject.SetActive(false);
            this.player.targetBuidingName = "";
            this.player.targetBuildingCollider = null;
            AnimationEed?.Invoke();
        });
    }

    /// <summary>
    /// 显示建筑物预览
    /// </summary>
    /// <returns></returns>
    public GameObject ShowBuildingYuLan()
    {
        // This only works while the player targets a building. The preview is the sibling of the
        // target collider named targetBuidingName plus "_yulan"; it is activated and returned so
        // the caller can hide it later.
        var name = this.player.targetBuidingName;
        var yulan = this.player.targetBuildingCollider.transform.parent.Find(name + "_yulan");
        yulan.gameObject.SetActive(true);
        return yulan.gameObject;
    }
    /// <summary>
    /// 显示窗口提示是否安建造建筑物
    /// </summary>
    /// <param name="buildingName"></param>
    /// <param name="onConfirm"></param>
    /// <param name="onCancel"></param>
    public void ShowBuildingWindowTip(string buildingName,Action onConfirm,Action onCancel)
    {
        SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.BuildWindow, false, FennoDor.Window.WindowLayer.Hud, null, buildingName, onConfirm, onCancel);
    }
    
    public void SwitchCameraToSide()
    {
        // The follow speed is lower here, 1.2 against the 3.0 set in loadCamera, and the target is
        // the cameraSideTarget child of the building collider.
        cameraFollow.speed=1.2f;
        var trans = this.player.targetBuildingCollider.gameObject.transform.Find("cameraSideTarget");
        cameraFollow.target = trans;
        cameraFollow.isEnable = true;
    }

    public void SwitchCameraToBuildingFinish()
    {
        // At 1.8 the camera moves faster than in the side view, toward the building's
        // cameraFinishTarget child.
        cameraFollow.speed=1.8f;
        var trans = this.player.targetBuildingCollider.gameObject.transform.Find("cameraFinishTarget");
        if (trans == null)
        {
            Debug.LogError("error ,no cameraFinishTarget");
        }
        cameraFollow.target = trans;
        cameraFollow.isEnable = true;
    }

    public void SwitchCameraToNormal()
    {
        // Speed is not reset here, so returning from a side or finish view follows at 1.2 or 1.8
        // rather than 3.0.
        this.cameraFollow.target = this.cameraNormalTrans;
        this.cameraFollow.isEnable = true;
    }

    /// <summary>
    /// Following is switched off so it does not fight the tweens. Rotation, move and a
    /// field-of-view widening of 10 all take 5 seconds, for example 70 to 80, and onComplete fires
    /// when the move tween completes.
    /// </summary>
    public void SwitchCameraToFinish(Action onComplete)
    {
        //关闭跟随
        cameraFollow.isEnable = false;
        //当城市  走到 最后时 缩放镜头
        this.mainCamera.gameObject.RunTween(
            new RotateTo(5f, this.cameraFinishTrans.eulerAngles, Space.World)); 
        //镜头放大
        TimerTween.Value(mainCamera.fieldOfView,mainCamera.fieldOfView+10,5,(f=>mainCamera.fieldOfView=f), () => { }).Start();
        this.mainCamera.gameObject.RunTween(new MoveTo(5,this.cameraFinishTrans.position).OnComplete(args =>
        {
            onComplete?.Invoke();
        }));
    }
}
