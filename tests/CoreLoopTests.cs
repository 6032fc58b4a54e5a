/*
 * These tests cover the cleaning loop. They check how garbage is assigned to cleaners and that
 * each piece pays a coin base times its weight, doubled during the coin boost. They also cover tap
 * speed-ups, the truck's dash, diamond finds and their per-minute cap, effects after a reload, and
 * the truck stopping once the city is cleared. Many tests change the street before start by
 * renaming, moving or removing pieces, and some dispatch the collect event "300" or the diamond
 * event "400" directly.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreLoopTests
{
    static void WaitUntil(TestGame game, Func<bool> done, float seconds)
    {
        // The test polls in 0.1-second steps and then asserts the condition, so a timeout fails
        // the test instead of returning quietly.
        for (float t = 0; t < seconds && !done(); t += 0.1f) game.Wait(0.1f);
        Assert.True(done());
    }

    /// <summary>
    /// First throws if no cleaner has id 1.
    /// </summary>
    static Cleaner Normal => CleanerManager.Instance.GetAllCleaners().First(c => c.id == 1);

    [Fact]
    public void ABagCarriedByTwoCleanersPaysCoinBaseTimesItsWeight()
    {
        // Renaming a bottle to Bag gives it the bag's weight of 2.
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1).transform.Find("GarbageRoot/Street/Bottle&Normal&1").name = "Bag&Normal&1");
        var city = GameData.Instance.curCityData;
        city.EarningLv = 2;
        city.CleanerLv = 2;

        // Two cleaners targeting the bag at once shows that its weight is shared between two
        // carriers.
        WaitUntil(game, () => CleanerManager.Instance.GetAllCleaners().Count(c => c.targetGarbageList?.Any(g => g.obj.name == "Bag&Normal&1") == true) == 2, 10);
        WaitUntil(game, () => city.GarbageCollected.Count > 0, 30);

        Assert.Equal("GarbageRoot/Street/Bag&Normal&1", city.GarbageCollected[0].path);
        // At earning level 2 the base is 15, times the bag weight of 2, which gives 30.
        Assert.Equal(15 * 2, city.CoinCount);
        Assert.Contains("CoinCountDesTxt: 30", game.Run("screen"));
        Assert.Equal(1 / 6f, Shell.Find("MainWindow/UnlockSliderArea/UnlockSlider").GetComponent<Slider>().value);
        game.Wait(5);
        // The per-minute rate is filled in only after some seconds of play.
        Assert.True(city.CointPM > 0);
        Assert.Contains($"PMCoin: {city.CointPM}/min", game.Run("screen"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ATapSpeedsUpAWalkingCleanerForItsSpeedTime()
    {
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        game.Run("tap");
        // A tap before any cleaner is walking gives no speed buff.
        Assert.Null(Normal.GetBuffer(BufferID.MouseClickSpeedUp));

        WaitUntil(game, () => Normal.fsm.CurStateType == StateType.CleanerMoveForthToTarget, 5);
        // A walking cleaner moves at speed 4, the tap buff doubles it to 8, and 3.1 seconds later
        // the buff is gone again.
        Assert.Equal(4f, Normal.GetAgentSpeed());
        game.Run("tap");
        Assert.NotNull(Normal.GetBuffer(BufferID.MouseClickSpeedUp));
        Assert.Equal(4f * 2, Normal.GetAgentSpeed());

        game.Wait(3.1f);
        Assert.Null(Normal.GetBuffer(BufferID.MouseClickSpeedUp));
        Assert.False(Normal.triggerClickMultySpeed);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheTruckDashesWhileNothingIsLeftToAssign()
    {
        var game = TestGame.Start(beforeStart: g =>
        {
            var street = TestWorld.ServeCity(1).transform.Find("GarbageRoot/Street");
            // Only one piece is left, moved far ahead, so at first nothing can be assigned and the
            // truck dashes.
            foreach (var name in new[] { "Bottle&Normal&1", "Can&Normal&2", "Bottle&Normal&3" }) UnityEngine.Object.DestroyImmediate(street.Find(name).gameObject);
            street.Find("Can&Normal&4").localPosition = new Vector3(-3, 0, 36);
        });
        var car = GameCenter.Instance.player;
        WaitUntil(game, () => car.GetBuffer(BufferID.CarDash) != null, 2);
        float z = car.obj.transform.position.z;
        game.Wait(0.5f);
        // Dash speed 15 over 0.5 s gives 7.5 units, checked to one decimal place.
        Assert.Equal(15f * 0.5f, car.obj.transform.position.z - z, 1);

        WaitUntil(game, () => car.GetBuffer(BufferID.CarDash) == null, 3);
        Assert.True(GarbageManager.Instance.ExistAssignerGarbage() || CleanerManager.Instance.ExistWorkingCleaner());
        z = car.obj.transform.position.z;
        game.Wait(0.5f);
        // Without the dash the truck covers at most 6 × 0.5 = 3 units, plus a 0.1 margin.
        Assert.InRange(car.obj.transform.position.z - z, 0f, 6f * 0.5f + 0.1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADiamondFoundAtAPieceFliesToTheCounterAndAddsOne()
    {
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        // A seed whose first roll is a find.
        UnityEngine.Random.InitState(Enumerable.Range(0, 100).First(seed => new System.Random(seed).NextDouble() < 0.2));
        EventDispatcher.Instance.DispatchEvent("400", new Vector3(0, 0, 12));
        // The diamond is not counted at once; it is added after its flight to the counter ends.
        Assert.Equal(0, GameData.Instance.commonData.DiamondCount);

        Assert.Contains("DiamondCountDesTxt: 1", game.Run("wait 3", "screen"));
        Assert.Equal(1, GameData.Instance.commonData.DiamondCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AtMostTenDiamondsAreFoundInAMinute()
    {
        var game = TestGame.Start();
        // 200 find events in one go pay only 10; the second batch, 61 seconds later, pays another
        // 10.
        for (int i = 0; i < 200; i++) EventDispatcher.Instance.DispatchEvent("400", Vector3.zero);
        game.Wait(3);
        Assert.Equal(10, GameData.Instance.commonData.DiamondCount);

        game.Wait(58);
        for (int i = 0; i < 200; i++) EventDispatcher.Instance.DispatchEvent("400", Vector3.zero);
        game.Wait(3);
        Assert.Equal(20, GameData.Instance.commonData.DiamondCount);
    }

    [Fact]
    public void APiecePaysCoinBaseTimesWeightAndTwiceThatDuringTheCoinBoost()
    {
        var game = TestGame.Start();
        var city = GameData.Instance.curCityData;
        city.EarningLv = 3;
        EventDispatcher.Instance.DispatchEvent("300", "GarbageRoot/Street/Bag&Normal&1", 2, "Normal");
        // Earning level 3 has base 20, times weight 2, which gives 40.
        Assert.Equal(20 * 2, city.CoinCount);

        GameData.Instance.commonData.ADCoinMultyLeftTime = 100;
        EventDispatcher.Instance.DispatchEvent("300", "GarbageRoot/Street/Bag&Normal&2", 2, "Normal");
        // With the boost time set, the next bag pays 80, so the total is 40 + 80 and DoubleCoin
        // records the extra 80.
        Assert.Equal(40 + 80, city.CoinCount);
        Assert.Equal(80, city.DoubleCoin);
        Assert.Equal(2, city.GarbageCollected.Count);
    }

    [Fact]
    public void GarbageGoesToACleanerThatCanCarryItAndToNormalCleanersOnlyInView()
    {
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1).transform.Find("GarbageRoot/Street/Bottle&Normal&1").name = "Bag&Normal&1");
        // Time scale 0 keeps cleaners from taking pieces on their own, so assignment can be called
        // directly.
        Time.timeScale = 0;
        game.Wait(0.1f);
        var manager = GarbageManager.Instance;
        var power = CleanerManager.Instance.GetAllCleaners().First(c => c.id == 300);
        var camera = GameCenter.Instance.mainCamera;
        // Camera following is turned off so that the rotations set below stay in place.
        camera.GetComponent<CameraFollow>().isEnable = false;

        // With the camera turned to face away, no piece is in view, so the normal cleaner gets
        // nothing.
        camera.transform.rotation = Quaternion.Euler(0, 180, 0);
        Assert.Null(manager.AssiginGarbageToCleaner(Normal));
        camera.transform.rotation = Quaternion.identity;
        Assert.Equal("Can&Normal&2", manager.AssiginGarbageToCleaner(Normal).obj.name);

        // The cleaner with id 300 gets the bag only while its power time is above zero; SuperCoin
        // then shows 10 × 2 = 20.
        Assert.Null(manager.AssiginGarbageToCleaner(power));
        GameData.Instance.curCityData.ADPowerCleanerLeftTime = 100;
        Assert.Equal("Bag&Normal&1", manager.AssiginGarbageToCleaner(power).obj.name);
        Assert.Equal(10 * 2, GameData.Instance.curCityData.SuperCoin);
        Time.timeScale = 1;
    }

    [Fact]
    public void AfterTheCityIsLoadedAgainAPieceVanishesWithOneEffectAndPaysOnce()
    {
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        // JumpCity reloads the city, and the player stays null until the reload is done.
        GameCenter.Instance.JumpCity(1);
        WaitUntil(game, () => GameCenter.Instance.player != null, 10);
        int effects = -1;
        // At the first collect event the listener counts the vanish effects under the truck's drop
        // point.
        EventDispatcher.Instance.AddListener("300", (e, p) => effects = GameCenter.Instance.player.garbageDropTran.Cast<Transform>().Count(t => t.name.StartsWith("effect_qjgxiaoshi")));

        WaitUntil(game, () => effects >= 0, 20);
        Assert.Equal(1, effects);
        // One piece paid once is 10 coins.
        Assert.Equal(10, GameData.Instance.curCityData.CoinCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ALoopingVanishEffectGoesBackToThePoolWhenItEnds()
    {
        var game = TestGame.Start(beforeStart: g =>
        {
            TestWorld.ServeCity(1);
            var prefab = new GameObject("effect_qjgxiaoshi");
            prefab.AddComponent<ParticleSystem>();
            EngineHost.ServeAsset("Prefabs/Effects/effect_qjgxiaoshi", prefab);
            prefab.SetActive(true);
        });
        GameObject effect = null;
        // ??= keeps the first effect found and ignores later collect events.
        EventDispatcher.Instance.AddListener("300", (e, p) => effect ??= GameCenter.Instance.player.garbageDropTran.Find("effect_qjgxiaoshi").gameObject);
        WaitUntil(game, () => effect != null, 20);

        WaitUntil(game, () => !effect.activeSelf, 3);
        // The pool hands back the very same object once it has turned inactive.
        Assert.Same(effect, AlbeRex.SLEffictManager.instance.GetEffectByName("effect_qjgxiaoshi"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheTruckStopsWhenTheCityIsCleared()
    {
        var game = TestGame.Start(beforeStart: g =>
        {
            // Every street piece is pushed 200 units ahead so the truck dashes with nothing near
            // it.
            foreach (Transform piece in TestWorld.ServeCity(1).transform.Find("GarbageRoot/Street")) piece.localPosition += new Vector3(0, 0, 200);
        });
        var car = GameCenter.Instance.player;
        WaitUntil(game, () => car.GetBuffer(BufferID.CarDash) != null, 2);
        // Six collected records are added directly to finish the city while the truck is dashing.
        for (int i = 0; i < 6; i++) GameData.Instance.curCityData.GarbageCollected.Add(new GarbageData("GarbageRoot/Street/Can&Normal&" + (10 + i), "Normal"));

        WaitUntil(game, () => GameCenter.Instance.IsGameFinished, 3);
        float z = car.obj.transform.position.z;
        game.Wait(1);
        // The truck's z position does not change once the game is finished.
        Assert.Equal(z, car.obj.transform.position.z);
    }
}
