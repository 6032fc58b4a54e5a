using FennoDor.Window;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The inspector wiring of the window prefabs beyond their plain prefab lines (src/Resources): field
/// values, references, click targets and clips. MainWindow: the two gift chests' kind and tap, and
/// the four boost areas that HintPanel hides during the tutorial; SlotsWindow: the three reels, the
/// reward image and the featured-skin animation; SkinWindow: the rows' tap and the car list's template.
/// </summary>
public static class WindowPrefabs
{
    public static void Complete()
    {
        var main = Resources.Load<GameObject>(WindowNames.MainWindow).transform;
        var chests = main.Find("LimitedRewardArea").GetComponent<LimitedRewardControl>();
        Chest(chests.mGold, RewardItemType.Gold);
        Chest(chests.mDiamond, RewardItemType.Diamond);
        var hint = main.Find("HintPanel").GetComponent<HintPanel>();
        hint.ADBuffDouble = main.Find("ADBufferDoubleCoinArea").gameObject;
        hint.ADBufferAre = main.Find("ADBufferArea").gameObject;
        hint.ADSpeedAre = main.Find("ADSpeedArea").gameObject;
        hint.ADTempAre = main.Find("ADTempArea").gameObject;

        var slots = Resources.Load<GameObject>(WindowNames.SlotsWindow).transform;
        var panl = slots.Find("Slots").GetComponent<SlotsPanl>();
        panl.mRewardInfo = slots.Find("RewardImg").GetComponent<SlotsRewardImg>();
        // The reveal of cleaner skin 2, the one skin that the slots feature; it runs while the window stops the game's time.
        EngineHost.Placeholder("Skin2", panl.mAnimationControl.transform).AddComponent<Spine.Unity.SkeletonGraphic>().unscaledTime = true;
        for (int r = 0; r < 3; r++) Reel(panl, r);

        var skins = Resources.Load<GameObject>(WindowNames.SkinWindow).transform;
        foreach (var list in new[] { "CleanerScrollView", "CrScrollView" })
        {
            var item = skins.Find(list).GetComponent<SkinListControl>().defaultItem;
            UnityEventTools.AddPersistentListener(item.GetComponent<Button>().onClick, item.OnItemClick);
        }
        skins.Find("CrScrollView").GetComponent<SkinListControl>().defaultItem.mItemType = SkinItemType.Car;
    }

    static void Chest(LimitedRewardArea chest, RewardItemType type)
    {
        chest.type = type;
        UnityEventTools.AddPersistentListener(chest.GetComponent<Button>().onClick, chest.OnButtonEvent);
    }

    /// <summary>A reel of four images over its stop; its bounce clip tells SLAnimationExtension its end, in unscaled time.</summary>
    static void Reel(SlotsPanl panl, int r)
    {
        var reel = EngineHost.Placeholder("Reel" + r, panl.transform);
        var item = reel.AddComponent<SlotsItem>();
        item.mParent = panl;
        for (int i = 0; i < 4; i++)
        {
            var image = EngineHost.Placeholder("Image" + i, reel.transform);
            image.transform.position = new Vector3(r * 100, i * 100, 0);
            item.mItems.Add(image.AddComponent<Image>());
        }
        item.mDestination.position = new Vector3(r * 100, -100, 0);
        var animator = reel.GetComponent<Animator>();
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        GarbageDealRig.Clips(animator, ("SlotsItemAni", null, "SlotsSlefAni"));
        panl.items.Add(item);
    }
}
