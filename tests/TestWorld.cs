using System.Linq;
using Data.Containers;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A small city, truck and cleaners served at the tables' model paths, built as GameCenter,
/// GarbageManager, Player and Cleaner read them. Call it in TestGame.Start's beforeStart; the
/// returned city prefab may still be changed there (its pieces are plain objects).
/// The road runs straight along +z from the start (0,0,0) to z=90, then loops back round x=40.
/// Garbage (6 pieces, as t_city.garbageCount): Normal ones at z 12, 16, 22, 26 (guids 1-4; 1 and 3 on the road,
/// where they stop the truck), and two pieces of the city's first building (guids 5, 6) beside its site at z=48.
/// The site's trigger lies across the road at z=44. Every piece has workerPos/pos0..2 and a NavMeshAgent, to be carried by a team.
/// </summary>
public static class TestWorld
{
    public const float SiteZ = 44f;

    public static GameObject ServeCity(int cityId)
    {
        // The tables are read here as Launcher.Start reads them (a second load replaces the rows).
        GameDataManager.Instance.loadAll(Resources.Load<TextAsset>("Data/data").bytes);
        var bean = GameDataManager.Instance.t_cityContainer.GetBean(cityId);
        var building = GameDataManager.Instance.t_buildingContainer.getList().First(b => b.belongCityId == cityId).name;
        var city = New(bean.modelPath.Substring(bean.modelPath.LastIndexOf('/') + 1), null, Vector3.zero);
        var path = New("pathRoot", city.transform, Vector3.zero);
        var points = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 30), new Vector3(0, 0, 60), new Vector3(0, 0, 90),
            new Vector3(40, 0, 90), new Vector3(40, 0, -30), new Vector3(0, 0, -30) };
        for (int i = 0; i < points.Length; i++) New("point" + i, path.transform, points[i]);
        New("cityCamera", city.transform, new Vector3(20, 40, -20));

        var root = New("GarbageRoot", city.transform, Vector3.zero);
        var street = New("Street", root.transform, Vector3.zero);
        Piece(street, "Bottle&Normal&1", new Vector3(0, 0, 12));
        Piece(street, "Can&Normal&2", new Vector3(3, 0, 16));
        Piece(street, "Bottle&Normal&3", new Vector3(0, 0, 22));
        Piece(street, "Can&Normal&4", new Vector3(-3, 0, 26));
        var site = New("Site", root.transform, Vector3.zero);
        Piece(site, "Bottle&" + building + "&5", new Vector3(5, 0, 48));
        Piece(site, "Can&" + building + "&6", new Vector3(-5, 0, 48));

        var diy = New("DIY_Building", city.transform, Vector3.zero);
        var house = New(building, diy.transform, new Vector3(12, 0, 48));
        New("Part1", house.transform, Vector3.zero);
        New("Part2", house.transform, Vector3.up * 2);
        house.SetActive(false);
        house.AddComponent<BuildingAnim1_1>();
        var trigger = Box(New(building + "_trigger", diy.transform, new Vector3(0, 0, SiteZ)), LayerConfig.buildingTrigger, new Vector3(8, 4, 2));
        New("cameraSideTarget", trigger.transform, new Vector3(10, 6, 0));
        New("cameraFinishTarget", trigger.transform, new Vector3(12, 10, -6));
        New(building + "_yulan", diy.transform, new Vector3(12, 0, 48)).SetActive(false);
        Serve(bean.modelPath, city);

        ServeCar();
        foreach (var cleaner in GameDataManager.Instance.t_cleanerContainer.getList()) ServeCleaner(cleaner.modelPath);
        return city;
    }

    /// <summary>The truck of the current car id: triggers on their layers, drop and fly points, camera target.</summary>
    static void ServeCar()
    {
        var car = New("Car", null, Vector3.zero);
        Box(New("ObsTrigger", car.transform, new Vector3(0, 1, 3)), 0, new Vector3(2, 2, 2));
        Box(New("cleanerDismissTrigger", car.transform, new Vector3(0, 1, 0)), 0, new Vector3(3, 3, 5));
        Box(New("activeTrigger", car.transform, new Vector3(0, 1, 10)), LayerConfig.garbageActiveTriggerLayer, new Vector3(16, 4, 36));
        Box(New("assignerTrigger", car.transform, new Vector3(0, 1, 6)), LayerConfig.garbageAssignerLayer, new Vector3(16, 4, 16));
        New("cameraTarget", car.transform, new Vector3(0, 4, -12));
        New("effect_speedline", car.transform, Vector3.zero).SetActive(false);
        New("efect_carspeed_up", car.transform, Vector3.zero).SetActive(false);
        New("garbageDropPos", car.transform, new Vector3(0, 2, -3));
        New("birthCenter", car.transform, new Vector3(0, 2, 0));
        New("flyPosLeft", car.transform, new Vector3(-3, 0, 0));
        New("flyPosRight", car.transform, new Vector3(3, 0, 0));
        for (int i = 1; i <= 3; i++)
        {
            New("rolePosLeft" + i, car.transform, new Vector3(-2.5f, 0, -1.5f * i));
            New("rolePosRight" + i, car.transform, new Vector3(2.5f, 0, -1.5f * i));
        }
        foreach (var bean in GameDataManager.Instance.t_carContainer.getList()) Serve(bean.modelPath, Object.Instantiate(car));
        Object.DestroyImmediate(car);
    }

    static void ServeCleaner(string modelPath)
    {
        var man = New("Cleaner", null, Vector3.zero);
        Box(man, LayerConfig.cleanerLayer, new Vector3(0.6f, 1.8f, 0.6f)).center = new Vector3(0, 0.9f, 0);
        man.AddComponent<Rigidbody>();
        man.AddComponent<NavMeshAgent>();
        New("Model", New("Wiggle", man.transform, Vector3.zero).transform, Vector3.zero).AddComponent<Animator>();
        New("posHeadTop", man.transform, new Vector3(0, 2, 0));
        New("posLeftHand", man.transform, new Vector3(-0.4f, 1, 0));
        New("posRightHand", man.transform, new Vector3(0.4f, 1, 0));
        New("posLeftShoulder", man.transform, new Vector3(-0.3f, 1.5f, 0));
        New("posRightShoulder", man.transform, new Vector3(0.3f, 1.5f, 0));
        New("effect_speedup", man.transform, Vector3.zero).SetActive(false);
        Serve(modelPath, man);
    }

    static void Piece(GameObject group, string name, Vector3 at)
    {
        var piece = New(name, group.transform, at);
        Box(piece, LayerConfig.garbageLayer, Vector3.one).center = new Vector3(0, 0.5f, 0);
        piece.AddComponent<NavMeshAgent>();
        New("wiggle", piece.transform, Vector3.zero);
        var slots = New("workerPos", piece.transform, Vector3.zero);
        New("pos0", slots.transform, new Vector3(-0.8f, 0, 0));
        New("pos1", slots.transform, new Vector3(0.8f, 0, 0));
        New("pos2", slots.transform, new Vector3(0, 0, 0.8f));
    }

    /// <summary>A root is made inactive at once, so nothing of a prefab runs in the scene.</summary>
    static GameObject New(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        else go.SetActive(false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static BoxCollider Box(GameObject go, int layer, Vector3 size)
    {
        go.layer = layer;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return box;
    }

    /// <summary>Built inactive and served; then marked active, so its instances are.</summary>
    static void Serve(string path, GameObject prefab)
    {
        EngineHost.ServeAsset(path, prefab);
        prefab.SetActive(true);
    }
}
