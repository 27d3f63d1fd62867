// Jobs 12-17, the base's windows, and the rules they rest on: the store answering unpaid, repair with gold, settings and language.
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots a returning player with a day, an optional currency and an optional change to
/// the player data. It then drives the base's windows through console calls and direct clicks,
/// checking their texts and what is saved in PlayerPrefs.
/// </summary>
public class WindowsTests : ReturningPlayerTest
{
    /// <summary>
    /// Single fails unless exactly one market item has the weapon id.
    /// </summary>
    static WeaponUIItem Item(int weaponId) => MarketManager.instance.items.Single(i => i.data.weaponID == weaponId);
    static PlayerData Player => PlayerProperties.instance.playerData;
    /// <summary>
    /// Re-reads the player JSON string from PlayerPrefs on each call; the overload parses it and
    /// returns the children of one list, such as weapons or zombies.
    /// </summary>
    static string Saved() => PlayerPrefs.GetString("player");
    static SimpleJSON.JSONNode[] Saved(string list) => SimpleJSON.JSON.Parse(Saved())[list].Children.ToArray();
    /// <summary>
    /// Puts the weapon's recharge end five minutes ahead; Find gives null for a weapon the player
    /// does not own, so the id must already be owned at that day.
    /// </summary>
    static void Recharging(PlayerData pd, int id) => pd.weapons.Find(w => w.id == id).endRechargeTime = DateTime.Now.AddMinutes(5);

    /// <summary>
    /// After the previous-window button the market's items are read, so in these tests it leads
    /// from where a returning player starts to the market.
    /// </summary>
    void OpenMarket() => Run("call MenuManager OnClickPreviousWindow", "wait 0.5");

    [Fact]
    public void MarketShowsWeaponStatesInfoAndNewWeaponNotices()
    {
        BootReturning(7, 300, pd => Recharging(pd, 6));
        OpenMarket();
        // Ids are sorted before comparing, so the display order does not matter; the list holds 1
        // to 9 and not the starting id 0.
        Assert.Equal(Enumerable.Range(1, 9), MarketManager.instance.items.Select(i => i.data.weaponID).OrderBy(i => i));
        Assert.Equal(WeaponState.UNLOCKED, Item(2).state);
        Assert.True(Item(2).available_info.activeSelf);
        Assert.Equal(WeaponState.LOCKED_BY_TIME, Item(6).state);
        Assert.True(Item(6).repairButton.activeInHierarchy);
        // 300 seconds at 0.3 s a coin gives 1000; the lower bound allows for the seconds that pass
        // after boot.
        Assert.InRange(Item(6).data.repairPrice, 950, 1000);                // 5 minutes at 0.3 s a coin
        Assert.Equal(Item(6).data.repairPrice.ToString(), Item(6).repairPriceLabel.text);
        // Some seconds of the five minutes have passed, so the time left starts with 04.
        Assert.StartsWith("04:", Item(6).leftTimeTxt.text);
        Assert.Equal(WeaponState.LOCKED, Item(5).state);                    // not reached yet: the next one shows its day
        Assert.Equal("Day 30", Item(5).requireLevelTxt.text);
        // A weapon further ahead than the next one shows ??? instead of its day.
        Assert.Equal("???", Item(1).requireLevelTxt.text);
        Assert.True(Item(9).iapButton.activeSelf);                          // sold in the store, with its price
        Assert.Equal("4,99 $", Item(9).iapPriceLabel.text);

        // six days brought six weapons, all new; seeing one in the info window clears its notice
        Assert.Equal("6", MarketManager.instance.notificationAmountTxt.text);
        Assert.True(Item(7).notification.activeSelf);
        Item(7).OnClickIcon();
        WeaponInfoWindowController info = WeaponInfoWindowController.instance;
        Assert.True(info.window.activeSelf);
        Assert.Equal("Rifle", info.weaponNameLabel.text);
        Assert.Equal("5m 0s", info.labels.repairTime.text);
        Assert.False(Item(7).notification.activeSelf);
        Assert.Equal("5", MarketManager.instance.notificationAmountTxt.text);
        // The cleared notice is already saved: of the saved weapons past id 0, only the sixth has
        // new set to false.
        Assert.Equal(new[] { true, true, true, true, true, false }, Saved("weapons").Where(w => w["id"].AsInt != 0).Select(w => w["new"].AsBool));

        info.HideWindow();
        Run("wait 0.5");
        Item(5).OnClickIcon();                                              // locked: no info
        Assert.False(info.window.activeSelf);
    }

    [Fact]
    public void GoldShopShowsItsOffersAndAnUnpaidPurchaseGrantsNoGold()
    {
        BootReturning(2, 120);
        Run("call IapsWindowController ShowWindow", "wait 0.5");
        IapsWindowController shop = IapsWindowController.instance;
        Assert.True(shop.window.activeSelf);
        // Three gold offers with their amounts and prices, in the window's order.
        Assert.Equal(new[] { "500", "1500", "5000" }, shop.iapOptions.Select(o => o.amountLabel.text));
        Assert.Equal(new[] { "0,99 $", "2,99 $", "7,99 $" }, shop.iapOptions.Select(o => o.priceLabel.text));

        string saved = Saved();
        // Index 2 buys the third offer; once the waiting window closes after a second, neither the
        // gold nor the saved JSON may have changed.
        Run("call IapsWindowController OnClickBuyIAP 2", "wait 0.5");
        WaitingGeneralWindowController waiting = WaitingGeneralWindowController.instance;
        Assert.True(waiting.window.activeSelf);
        Assert.Equal("Waiting for the store...", waiting.text.GetComponent<UnityEngine.UI.Text>().text);
        Run("wait 1");
        Assert.False(waiting.window.activeSelf);
        Assert.Equal(120, Player.currency);
        Assert.Equal(saved, Saved());
    }

    // The store answers unpaid: the weapon sold there is not given, nothing is saved, the waiting window comes and goes.
    [Fact]
    public void StoreAnsweringUnpaidGrantsNoWeapon()
    {
        BootReturning(3, 50);
        OpenMarket();
        string saved = Saved();
        Item(9).OnClickBuy();
        Run("wait 0.5");
        Assert.True(WaitingGeneralWindowController.instance.window.activeSelf);
        Run("wait 1");
        Assert.False(WaitingGeneralWindowController.instance.window.activeSelf);
        // GetPlayerWeaponData gives null for a weapon the player does not own, which is required
        // for 9 after the unpaid answer.
        Assert.Null(PlayerProperties.instance.GetPlayerWeaponData(9));
        Assert.Equal(WeaponState.LOCKED, Item(9).state);
        Assert.True(Item(9).iapButton.activeSelf);
        Assert.Equal(50, Player.currency);
        Assert.Equal(saved, Saved());
    }

    // Repairing a recharging weapon costs its price in gold; without enough gold the gold shop opens and nothing changes.
    [Fact]
    public void RepairWithGoldNeedsEnoughGold()
    {
        BootReturning(3, 500, pd => Recharging(pd, 6));
        OpenMarket();
        WeaponUIItem shotgun = Item(6);
        int price = shotgun.data.repairPrice;
        // The repair price, near 1000 for five minutes, is more than the 500 held, so the click
        // opens the gold shop and leaves gold and state alone.
        shotgun.OnClickRepair();
        Run("wait 0.5");
        Assert.Equal(500, Player.currency);
        Assert.Equal(WeaponState.LOCKED_BY_TIME, shotgun.state);
        Assert.True(IapsWindowController.instance.window.activeSelf);

        Run("call IapsWindowController HideWindow", "wait 0.5");
        PlayerProperties.instance.OnAddCurrency(1000);
        shotgun.OnClickRepair();
        Run("wait 0.5");
        // After 1000 more, the second repair takes the price from 1500 and saves it at once; a
        // price of 990 would leave 510.
        Assert.Equal(1500 - price, Player.currency);
        Assert.Equal(1500 - price, SimpleJSON.JSON.Parse(Saved())["currency"].AsInt);
        Assert.Equal(WeaponState.UNLOCKED, shotgun.state);
        Assert.False(shotgun.repairButton.activeSelf);
        Assert.False(IapsWindowController.instance.window.activeSelf);
    }

    [Fact]
    public void LaboratoryShowsZombiesInfoAndNewZombieNotices()
    {
        BootReturning(3, 0, pd => pd.zombies[0].isNew = false);            // day 1's zombie seen, day 3's new
        Assert.True(Shown(LaboratoryManager.instance.notificationAmountTxt));   // the count shows on the bar's badge
        // Two next-window clicks reach the laboratory, which Open(3) must report as showing.
        Run("call MenuManager OnClickNextWindow", "call MenuManager OnClickNextWindow", "wait 0.5");
        Assert.True(Open(3));
        ZombieUIItem[] items = LaboratoryManager.instance.items.ToArray();
        Assert.Equal(new[] { "Hillbilly", "Farmer", "Skeleton archer", "Pumpkin thrower" }, items.Select(i => i.zombieNameTxt.text));
        // By day 3 only the first two zombies show their info; the third shows its day and the
        // fourth shows ???.
        Assert.Equal(new[] { true, true, false, false }, items.Select(i => i.available_info.activeSelf));
        Assert.Equal("Day 5", items[2].requireLevelTxt.text);
        Assert.Equal("???", items[3].requireLevelTxt.text);
        // Only the farmer is new, so the badge counts 1.
        Assert.Equal(new[] { false, true, false, false }, items.Select(i => i.notification.activeSelf));
        Assert.Equal("1", LaboratoryManager.instance.notificationAmountTxt.text);
        Assert.True(LaboratoryManager.instance.notificationImage.activeSelf);

        // Opening the farmer's info clears its notice, drops the badge to 0 and hides it, and
        // saves both owned zombies as not new.
        items[1].OnClickIcon();
        ZombieInfoWindowController info = ZombieInfoWindowController.instance;
        Assert.True(info.window.activeSelf);
        Assert.Equal(new[] { "Farmer", "Ranged attack", "3", "1.2 m/s" },
            new[] { info.zombieNameLabel.text, info.zombieAttackTypeText.text, info.labels.alcance.text, info.labels.movSpeed.text });
        Assert.Equal("0", LaboratoryManager.instance.notificationAmountTxt.text);
        Assert.False(LaboratoryManager.instance.notificationImage.activeSelf);
        Assert.Equal(new[] { false, false }, Saved("zombies").Select(z => z["new"].AsBool));

        items[2].OnClickIcon();                                             // not met yet: no info
        // A click on a zombie not yet met leaves the info window on the last data shown, the
        // second entry of GameData.Zombies.
        Assert.Same(GameData.Zombies[1], info.lastData);
    }

    [Fact]
    public void FarmGivesGoldForTheHoursSinceLastTaken()
    {
        BootReturning(5, 10, pd => { pd.farmData.lastTakenDateTime = DateTime.Now.AddHours(-2); pd.levelData.rescueFarmerLevel = 1; });
        Run("call MenuManager OnClickNextWindow", "wait 0.5");
        Assert.True(Open(2));
        // The product is 37.5 and the label shows 37.
        Assert.Equal("37", GiftManager.instance.goldAmountTxt.text);        // 2 h x 15 gold an hour x 1.25 for one farmer
        Run("call GiftManager OnClickTake", "wait 0.5");
        // Taking adds the 37 to the 10 the player had: 47, shown in the currency label too.
        Assert.Equal(47, Player.currency);
        Assert.Equal("47", UIController.instance.currencyAmountTxt.text);
        Assert.Equal("0", GiftManager.instance.goldAmountTxt.text);
        // A second take right after adds nothing, and after a reboot the farm still holds 0, so
        // the take time was saved.
        Run("call GiftManager OnClickTake");
        Assert.Equal(47, Player.currency);
        Boot();
        Assert.Equal(47, Player.currency);
        Assert.Equal(0, GiftManager.instance.GetGoldAmount());
    }

    [Fact]
    public void SettingsSwitchSoundMusicShadowsAndOpenLinks()
    {
        BootReturning(1);
        SettingsManager s = SettingsManager.instance;
        Run("call SettingsManager Show", "wait 0.5");
        Assert.True(s.window.activeSelf);
        // All three settings start on for this player.
        Assert.Equal(new[] { "Yes", "Yes", "Yes" }, new[] { s.soundTxt.text, s.musicTxt.text, s.shadowsTxt.text });
        Run("call SettingsManager ClickSound", "call SettingsManager ClickMusic", "call SettingsManager ClickShadows");
        Assert.Equal(new[] { "No", "No", "No" }, new[] { s.soundTxt.text, s.musicTxt.text, s.shadowsTxt.text });
        Assert.True(AudioManager.instance.source.mute);
        Assert.True(MusicManager.instance.source.mute);
        // Shadows off sets the main light to no shadows.
        Assert.Equal(LightShadows.None, s.mainLight.shadows);
        Run("call SettingsManager ClickSound");
        Assert.False(AudioManager.instance.source.mute);

        Run("call SettingsManager ClickRate", "call SettingsManager ClickMoreGames", "call SettingsManager ClickPrivacy");
        // The three link buttons open their URLs in this order; TakeLast(3) compares only the last
        // three opened.
        Assert.Equal(new[] { s.rateURL, s.moregamesURL, s.privacyURL }, Application.OpenedURLs.TakeLast(3));
        Run("call SettingsManager Hide", "wait 0.5");
        Assert.False(s.window.activeSelf);
    }

    [Fact]
    public void SettingsAreKeptAcrossAReboot()
    {
        BootReturning(2);
        // Music and shadows are switched off and Spanish is chosen; after the reboot sound stays
        // on, shown as Sí, and the other two stay off.
        Run("call SettingsManager ClickMusic", "call SettingsManager ClickShadows", "call SettingsManager ClickSpanish", "wait 2");
        Boot();
        SettingsManager s = SettingsManager.instance;
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Equal(new[] { "Sí", "No", "No" }, new[] { s.soundTxt.text, s.musicTxt.text, s.shadowsTxt.text });
        Assert.False(AudioManager.instance.source.mute);
        Assert.True(MusicManager.instance.source.mute);
        Assert.Equal(LightShadows.None, s.mainLight.shadows);
        Assert.Equal("Cuchillo", Item(1).weaponNameTxt.text);               // built before the settings were read
    }

    // During the tutorial the language changes in place; in the base the scene is built again in the new language.
    [Fact]
    public void LanguageSwitchChangesTexts()
    {
        Boot();
        // In the tutorial Spanish applies while the world stays the tutorial.
        Run("call SettingsManager ClickSpanish", "wait 1.5");
        Assert.Equal(WorldType.TUTORIAL, GameManager.instance.worldType);
        Assert.Equal("Sí", SettingsManager.instance.soundTxt.text);
        PlayerPrefs.DeleteAll();                                            // a start with nothing saved: the first language
        Boot();
        // After the saved data is wiped the next boot shows the section name in English again.
        Assert.Equal("Blacksmith", MarketManager.instance.sectionNameLabel.text);

        BootReturning(1);
        Run("call SettingsManager ClickSpanish", "wait 2");
        // In the base the choice is saved under the idioma key and the rebuilt scene shows Spanish
        // names; English renames the weapons back.
        Assert.Equal("Spanish", PlayerPrefs.GetString("idioma"));
        Assert.Equal(WorldType.BASE, GameManager.instance.worldType);
        Assert.Equal("Sí", SettingsManager.instance.soundTxt.text);
        Assert.Equal("Bate de béisbol", Item(2).weaponNameTxt.text);
        Assert.Equal("Herrería", MarketManager.instance.sectionNameLabel.text);
        Run("call SettingsManager ClickEnglish", "wait 2");
        Assert.Equal("Baseball bat", Item(2).weaponNameTxt.text);
    }

    [Fact]
    public void InfoWindowsShowPlayerDataStatsAndModes()
    {
        BootReturning(4, 2000);
        Run("call PlayerInfoWindowController ShowWindow");
        PlayerInfoWindowController player = PlayerInfoWindowController.instance;
        Assert.True(player.window.activeSelf);
        Assert.Equal("40", player.labels.life.text);                       // 20 + 5 a day
        // Speed is 2.5 plus 0.07 a day: day 4 gives 2.78, written with float ToString as the label
        // is.
        Assert.Equal((2.5f + 0.07f * 4).ToString() + " m/s", player.labels.velocity.text);
        Run("call PlayerInfoWindowController HideWindow", "wait 0.5");
        Assert.False(player.window.activeSelf);

        PlayerStatsManager stats = PlayerStatsManager.instance;
        Assert.Equal("Life", stats.statNameSelectedTxt.text);
        // Selecting speed twice leaves it selected, the second of the two options.
        Run("call PlayerStatsManager OnSelectSpeed", "call PlayerStatsManager OnSelectSpeed");
        Assert.Equal("Speed", stats.statNameSelectedTxt.text);
        Assert.Equal(new[] { false, true }, stats.statOptions.Select(o => o.selected));

        Assert.True(FinishLevelManager.instance.historyButton.available);
        Assert.False(FinishLevelManager.instance.historyButton.timerBanner.activeSelf);
        FinishLevelManager finish = FinishLevelManager.instance;         // locked for 5 minutes: its time, price and pay button show
        // The lock is set on the unbiased clock; UpdateState then shows the time left and a pay
        // price near 1000, the same range as five minutes of repair.
        PlayerProperties.instance.playerData.levelData.unlockLevelDateTime = UnbiasedTime.Instance.Now().AddMinutes(5);
        Run("call FinishLevelManager UpdateState", "wait 0.1");
        Assert.True(Shown(finish.historyButton.timeLeftLabel) && Shown(finish.pricePayQuestTimeLabel) && !Shown(finish.playButton));
        Assert.InRange(int.Parse(finish.pricePayQuestTimeLabel.text), 950, 1000);
        // Paying the time brings back the play button, hides the pay button and the time left, and
        // keeps the history button available.
        Run("call FinishLevelManager PayTime", "wait 0.1");
        Assert.True(Shown(finish.playButton) && !Shown(finish.payTimeButton) && !Shown(finish.historyButton.timeLeftLabel));
        Assert.True(finish.historyButton.available);
        // Both mode info windows can be open at the same time.
        Run("call HistoryModeInfoWindowController ShowWindow 0", "call PlundeModeInfoWindowController ShowWindow");
        Assert.True(HistoryModeInfoWindowController.instance.window.activeSelf && PlundeModeInfoWindowController.instance.window.activeSelf);
        string[] lines = HistoryModeInfoWindowController.instance.windowContent.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToArray();
        // The history window lists its description, then a tip, then what the next day brings.
        Assert.Equal("Collect what the day asks for and reach the trap door before the helicopter leaves.", lines[0]);
        Assert.StartsWith("Tip: ", lines[1]);
        Assert.Equal(new[] { "- New weapon available", "- New zombie discovered" }, lines.Skip(2));   // day 5 brings both
        Run("call HistoryModeInfoWindowController HideWindow", "call PlundeModeInfoWindowController HideWindow", "wait 0.5");
        Assert.False(HistoryModeInfoWindowController.instance.window.activeSelf || PlundeModeInfoWindowController.instance.window.activeSelf);
    }
}
