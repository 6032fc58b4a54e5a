/*
 * Checks the shop's once-a-day free diamond row and the music toggle's saved state.
 * ShowShopFreeRow opens the shop, lets its rows fill, and returns the single row titled "Free
 * Gems". Single throws unless exactly one row has that title.
 */
using System;
using System.Linq;
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class ShopSettingsTests
{
    // The placeholder prefab lacks what the real one holds: inactive row templates, and the buy
    // button's inspector call to OnBuyButtonEvent. Both are set here as the prefab has them.
    static ShopItemView ShowShopFreeRow(TestGame game)
    {
        var shop = (ShopWindow)WindowManager.Instance.ShowWindow(WindowNames.ShopWindow, false, WindowLayer.Hud);
        shop.ui_ShopTopScrollView.mNormalItem.gameObject.SetActive(false);
        shop.ui_ShopTopScrollView.mWithTextItem.gameObject.SetActive(false);
        shop.ui_ShopBottomScrollView.mDetaultItem.gameObject.SetActive(false);
        // The short wait lets the scroll views fill their rows from the templates.
        game.Wait(0.1f);
        var free = shop.rootObj.GetComponentsInChildren<ShopItemView>().Single(v => v.mTitle.text == "Free Gems");
        // Clearing the listeners first leaves only one listener, even if the same row comes back
        // on a later call.
        free.mBuyButton.onClick.RemoveAllListeners();
        free.mBuyButton.onClick.AddListener(free.OnBuyButtonEvent);
        return free;
    }

    [Fact]
    public void TheFreeRowPaysItsDiamondsOnceADay()
    {
        var game = TestGame.Start();
        var common = GameData.Instance.commonData;
        // The offline reward window is dismissed before the shop opens.
        game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton");
        var free = ShowShopFreeRow(game);
        Assert.Equal("FREE", free.mButtonText.text);

        EngineHost.Click(free.mBuyButton.gameObject);
        game.Wait(3);
        Assert.Equal(10, common.DiamondCount);
        // The countdown starts within ten seconds of a full day, and the button is disabled while
        // it runs.
        Assert.StartsWith("23:59:5", free.mButtonText.text);
        Assert.False(free.mBuyButton.interactable);

        // Back a day later: the row is free again.
        game.Run("click ShopWindow/CloseBtn", "wait 1");
        // One day and one second back is just past the day the row waits for.
        common.LastGetFreeDiamondTime = DateTime.Now.AddDays(-1).AddSeconds(-1).ToString();
        free = ShowShopFreeRow(game);
        Assert.Equal("FREE", free.mButtonText.text);
        Assert.True(free.mBuyButton.interactable);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AMusicToggleSwitchesTheMusicOffAndSurvivesARestart()
    {
        var game = TestGame.Start();
        var settings = (SettingWindow)WindowManager.Instance.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud);
        game.Run("click SettingWindow/MusicBtn");
        Assert.Equal("btn-musicguan", settings.ui_MusicBtn.image.sprite.name);
        var sources = AlbeRex.SoundsManger.Instance.GetComponentsInChildren<AudioSource>();
        // At least one audio source is muted once music is off.
        Assert.Contains(sources, s => s.volume == 0f);

        game = game.Restart();
        Assert.False(AlbeRex.SoundsManger.Instance.EnableMusic);
        // Only music was switched off; sound stays on after the restart.
        Assert.True(AlbeRex.SoundsManger.Instance.EnableSound);
        settings = (SettingWindow)WindowManager.Instance.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud);
        Assert.Equal("btn-musicguan", settings.ui_MusicBtn.image.sprite.name);
        Assert.Empty(EngineHost.Exceptions);
    }
}
