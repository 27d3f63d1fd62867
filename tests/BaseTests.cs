using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BaseTests : GameTest
{
    readonly ITestOutputHelper o;
    public BaseTests(ITestOutputHelper o) { this.o = o; }

    void BootReturning()
    {
        Boot();
        TutorialController.instance.tutorialPlayerData = new PlayerTutorialData { step = 2, tutorial_herreria_enabled = false, tutorial_helipuerto_enabled = false, tutorial_granja_enabled = false, tutorial_laboratorio_enabled = false };
        TutorialController.instance.SaveTutorialData();
        PlayerProperties.instance.playerData.levelData.level = 7;
        PlayerProperties.instance.playerData.levelData.rescueFarmerLevel = 1;
        PlayerProperties.instance.SavePlayerData();
        Boot();
    }

    [Fact]
    public void Probe2()
    {
        BootReturning();
        PlayerProperties.instance.playerData.currency = 1000;
        var pw = new PlayerWeapon(6, 6, System.DateTime.Now.AddMinutes(5), false, false);
        PlayerProperties.instance.playerData.weapons.Add(pw);
        PlayerProperties.instance.SavePlayerData();
        Boot();
        Run("wait 3", "call MenuManager OnClickPreviousWindow", "wait 1");
        foreach (var it in MarketManager.instance.items) o.WriteLine(it.data.weaponID + " " + it.state + " " + it.data.repairPrice + " " + it.gameObject.activeInHierarchy);
        var item = MarketManager.instance.items.Find(i => i.data.weaponID == 6);
        o.WriteLine("price " + item.data.repairPrice + " cur " + PlayerProperties.instance.playerData.currency);
        item.OnClickRepair();
        o.WriteLine("after cur " + PlayerProperties.instance.playerData.currency + " end " + PlayerProperties.instance.GetPlayerWeaponData(6).endRechargeTime + " now " + System.DateTime.Now);
        Run("wait 0.5");
        o.WriteLine("later cur " + PlayerProperties.instance.playerData.currency + " state " + item.state + " " + item.data.repairPrice);
    }

    [Fact]
    public void Probe()
    {
        BootReturning();
        o.WriteLine(Run("wait 12", "show").Split('\n')[0]);
        GameManager.instance.lastResult = LevelResult.WIN;
        GameManager.instance.lastLevelType = QuestType.RESCUE_FARMER;
        PlayerProperties.instance.playerData.levelData.rescueFarmerLevel = 2;
        FinishLevelManager.instance.OnBackToMenu();
        for (int i = 0; i < 12; i++)
        {
            Run("wait 1");
            var s = Object.FindObjectsOfType<SurvivorBehaviour>().FirstOrDefault();
            o.WriteLine(Time.time + " " + GameManager.instance.worldType + " player " + CrossyController.instance.currentBlock?.name + " surv " + (s == null ? "-" : s.currentBlock?.name + " " + s.mState));
        }
    }
}
