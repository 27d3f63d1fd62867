/*
 * Checks that player and tutorial progress survive a reboot. The first test changes data through
 * PlayerProperties and TutorialController calls, saves both, and reads the JSON from PlayerPrefs.
 * It then boots again, compares each field, saves once more and requires the identical string. The
 * second test saves a tutorial step, a day and gold, reboots, and checks the base world, life and
 * the shown texts.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
    static PlayerData Data => PlayerProperties.instance.playerData;
    static PlayerTutorialData Tutorial => TutorialController.instance.tutorialPlayerData;

    // Progress made through the game's own calls is saved as JSON in PlayerPrefs and read back alike by the next boot.
    [Fact]
    public void PlayerAndTutorialDataAreSavedAsJsonAndReadBack()
    {
        Boot();
        Assert.Equal(new[] { 0 }, Data.weapons.Select(w => w.id));     // a new player owns the starting weapon
        Assert.True(Data.weapons[0].bought);
        GameManager.instance.currentLvlType = QuestType.COLLECT_ADN;
        PlayerProperties.instance.OnCompleteLevel();                     // day 1: its weapon and its zombie
        PlayerProperties.instance.OnCompleteLevel();                     // day 2
        GameManager.instance.currentLvlType = QuestType.RESCUE_FARMER;
        PlayerProperties.instance.OnCompleteLevel();
        PlayerProperties.instance.OnAddCurrency(250);
        // A fixed recharge time can be compared exactly after the reload.
        DateTime recharge = new DateTime(2031, 5, 6, 7, 8, 9);
        Data.weapons[1].endRechargeTime = recharge;
        Data.weapons[1].useAmount = 3;
        PlayerProperties.instance.SavePlayerData();
        Tutorial.step = 2;
        Tutorial.tutorial_granja_enabled = false;
        TutorialController.instance.SaveTutorialData();
        string saved = PlayerPrefs.GetString("player");

        JSONNode json = JSON.Parse(saved);
        Assert.Equal(250, json["currency"].AsInt);
        Assert.Equal(2, json["level"]["level"].AsInt);
        // Three completes give three weapons, the starting one plus two, and one zombie, yet level
        // is 2: the rescue complete raises only rescueFarmerLevel.
        Assert.Equal(3, json["weapons"].AsArray.Count);
        Assert.Equal(1, json["zombies"].AsArray.Count);

        Boot();
        Assert.Equal(250, Data.currency);
        Assert.Equal(2, Data.levelData.level);
        Assert.Equal(1, Data.levelData.rescueFarmerLevel);
        // Weapons won from days come back unbought and marked new; only the starting weapon is
        // bought.
        Assert.Equal(new[] { 0, 2, 3 }, Data.weapons.Select(w => w.id));
        Assert.Equal(new[] { true, false, false }, Data.weapons.Select(w => w.bought));
        Assert.Equal(new[] { false, true, true }, Data.weapons.Select(w => w.isNew));
        Assert.Equal(3, Data.weapons[1].useAmount);
        Assert.Equal(recharge, Data.weapons[1].endRechargeTime);
        Assert.Equal((int)ZombieType._PALETO, Data.zombies.Single().id);
        Assert.True(Data.zombies[0].isNew);
        Assert.Equal(2, Tutorial.step);
        Assert.False(Tutorial.tutorial_granja_enabled);
        Assert.True(Tutorial.tutorial_herreria_enabled);
        PlayerProperties.instance.SavePlayerData();
        Assert.Equal(saved, PlayerPrefs.GetString("player"));            // nothing lost on the way
    }

    // A returning player: its tutorial state is kept (not started again) and its day drives the base and the stats.
    [Fact]
    public void ReturningPlayerBootsIntoTheBaseWithItsProgress()
    {
        Boot();
        Tutorial.step = 2;
        TutorialController.instance.SaveTutorialData();
        Data.levelData.level = 3;
        PlayerProperties.instance.OnAddCurrency(40);

        Boot();
        // With a saved step the tutorial is off and no step runs.
        Assert.False(TutorialController.instance.tutorial_enabled);
        Assert.Null(TutorialController.instance.currentStep);
        Assert.Equal(WorldType.BASE, GameManager.instance.worldType);
        Assert.Equal(2, Tutorial.step);
        Assert.Equal(3, Data.level);
        // Life is 20 plus 5 a day: day 3 gives 35.
        Assert.Equal(20 + 5 * 3, PlayerProperties.instance.totalLife);
        Run("wait 2");
        string shown = Run("show");
        // The console's show output must contain the day label and the 40 gold added before the
        // reboot.
        Assert.Contains("DIA 3", shown);
        Assert.Contains("[currency] 40", shown);
    }
}
