/*
 * Runs a first game on city one and changes its coins, levels, diamonds, an owned building and a
 * skin unlock. Losing focus writes the save files. The test then restarts on the same save folder,
 * serving the city again, and checks that the second run restores each value, the collected
 * garbage and the distance.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void AFirstRunStartsCityOneAndTheNextRunContinuesFromItsSaves()
    {
        var first = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        Assert.Equal(1, GameData.Instance.commonData.CurCityId);
        var city = GameData.Instance.curCityData;
        // The loop waits up to 200 × 0.1 = 20 s of game time for the first garbage pickup.
        for (int i = 0; i < 200 && city.GarbageCollected.Count == 0; i++) first.Wait(0.1f);
        Assert.NotEmpty(city.GarbageCollected);
        city.CoinCount = 321;
        city.EarningLv = 2;
        city.SpeedLv = 3;
        city.CleanerLv = 2;
        GameData.Instance.commonData.DiamondCount = 12;
        GameData.Instance.commonData.OwnBuildings.Add("Building_1_1");
        GameData.Instance.commonData.CharacterUnlockInfo["cleaner_002"] = "1";
        first.Run("focus false");
        Assert.True(File.Exists(Path.Combine(first.SaveDir, "Archive", "CommonData.txt")));
        Assert.True(File.Exists(Path.Combine(first.SaveDir, "Archive", "Street1.txt")));
        var collected = city.GarbageCollected[0].path;
        var distance = city.DistanceTravelled;
        // A distance above 5 makes the later bound of 0 to 5 meaningful: a distance reset to zero
        // would fail it.
        Assert.True(distance > 5);

        var second = first.Restart(g => TestWorld.ServeCity(1));
        var screen = second.Run("screen");

        Assert.Contains("CoinCountDesTxt: 321", screen);
        Assert.Contains("DiamondCountDesTxt: 12", screen);
        Assert.Contains("EarningArea/LevelDesTxt: Lv.2", screen);
        Assert.Contains("SpeedArea/LevelDesTxt: Lv.3", screen);
        Assert.Contains("CleanerArea/LevelDesTxt: Lv.2", screen);
        Assert.Equal(collected, GameData.Instance.curCityData.GarbageCollected[0].path);
        // Garbage saved as collected does not come back into the loaded scene.
        Assert.Null(GameCenter.Instance.cityScene.transform.Find(collected));
        Assert.InRange(GameData.Instance.curCityData.DistanceTravelled - distance, 0f, 5f);
        // An owned building shows in the scene, and its trigger object stays hidden.
        Assert.True(GameCenter.Instance.cityScene.transform.Find("DIY_Building/Building_1_1").gameObject.activeSelf);
        Assert.False(GameCenter.Instance.cityScene.transform.Find("DIY_Building/Building_1_1_trigger").gameObject.activeSelf);
        Assert.True(GameData.Instance.commonData.CharacterUnlockInfo.ContainsKey("cleaner_002"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
