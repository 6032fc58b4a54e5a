using System.Linq;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests
{
    // The placeholder prefab lacks what the real one holds: the car list's template is a car item,
    // and each item's button calls OnItemClick through the inspector. Both are set here.
    static void CompleteSkinPrefab() =>
        Resources.Load<GameObject>(WindowNames.SkinWindow).transform.Find("CrScrollView/defaultItem").GetComponent<SkinItem>().mItemType = SkinItemType.Car;

    static GameObject Item(SkinItemType type, int id)
    {
        var item = WindowManager.Instance.GetWindow(WindowNames.SkinWindow).rootObj.GetComponentsInChildren<SkinItem>()
            .Single(i => i.name.Contains("Clone") && i.mItemType == type && i.id == id);
        var button = item.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(item.OnItemClick);
        return item.gameObject;
    }

    static void WaitFor(TestGame game, System.Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++) { game.Wait(0.05f); System.Threading.Thread.Sleep(10); }
    }

    [Fact]
    public void AVideoUnlocksASkinAndTheNewCarReloadsTheCity()
    {
        var game = TestGame.Start(beforeStart: g => CompleteSkinPrefab());
        var common = GameData.Instance.commonData;
        common.SlotsPiecesCount = 25;
        game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton", "click MainWindow/ClothBtn");
        var skins = (SkinWindow)WindowManager.Instance.GetWindow(WindowNames.SkinWindow);

        EngineHost.Click(Item(SkinItemType.Man, 2));
        Assert.True(skins.ui_GetBtn.gameObject.activeSelf);
        game.Run("click SkinWindow/GetBtn");
        WaitFor(game, () => common.CharacterUnlockInfo.ContainsKey("cleaner_002"));
        Assert.Equal(15, common.SlotsPiecesCount);
        Assert.False(skins.ui_GetBtn.gameObject.activeSelf);

        game.Run("click SkinWindow/CarsBtn");
        EngineHost.Click(Item(SkinItemType.Car, 2));
        game.Run("click SkinWindow/GetBtn");
        WaitFor(game, () => common.CharacterUnlockInfo.ContainsKey("car_002"));
        Assert.Equal(5, common.SlotsPiecesCount);

        game.Run("click SkinWindow/CloseBtn", "wait 5");
        Assert.Equal(2, common.NormalCleanerId);
        Assert.Equal(2, common.CarId);
        Assert.Equal("Car_002(Clone)", GameCenter.Instance.player.obj.name);
        Assert.Contains("\"CarId\":2", System.IO.File.ReadAllText(game.SaveDir + "/Archive/CommonData.txt"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
