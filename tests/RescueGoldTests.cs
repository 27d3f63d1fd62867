// Jobs 10 (rescue level) and 11 (gold level), and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots a returning player with BootReturning(1), starts a rescue or gold level through
/// console calls, and checks the quest counter, the finish banner and the saved PlayerLevel.
/// </summary>
public class RescueGoldTests : LevelTest
{
    /// <summary>
    /// Expression-bodied, so it is read again on each use and follows whichever FinishLevelManager
    /// instance is current after a scene load.
    /// </summary>
    static FinishLevelManager Finish => FinishLevelManager.instance;

    [Fact]
    public void RescuedSurvivorFollowsThePlayerAndComesHomeToTheBase()
    {
        BootReturning(1);
        Play("call MenuManager PlayRescueLevel 3");
        SurvivorBehaviour survivor = SurvivorManager.instance.current_survivor;
        // Before the rescue the survivor waits in a bunker on an action block, and the quest
        // counter reads 0/1.
        Assert.Equal(SurvivorBehaviour.SurvivorState.WaitingForRescue, survivor.survivorState);
        Assert.Equal(BlockType.ACTION, survivor.startBlock.type);
        Assert.NotNull(GridUtilities.GetBunkerForBlock(survivor.startBlock));
        Assert.Equal("0/1", UIController.instance.currentQuestInfoTxt.text);

        TapUntil(survivor.startBlock, () => Gm.survivorAmount == 1, 25);   // walks to the bunker, opens it, frees the survivor
        // Two more seconds of the frame loop pass before the counter and the survivor's state are
        // read.
        Run("wait 2");
        Assert.Equal("1/1", UIController.instance.currentQuestInfoTxt.text);
        Assert.Equal(SurvivorBehaviour.SurvivorState.Following, survivor.survivorState);

        // Walking back to the level's start point checks the following: once the player stands
        // there, the survivor must be between 0.5 and 2.1 units away, near but not on the player's
        // spot.
        Block away = WorldGenerator.instance.startPointBlock;
        TapUntil(away, () => CrossyController.instance.currentBlock == away, 25);
        Run("wait 2");
        Assert.InRange(Vector3.Distance(survivor.fixedPosition, CrossyController.instance.fixedPosition), 0.5f, 2.1f);

        // Reaching the trap door completes the level; the finish window is only read once its
        // tap-to-continue text shows.
        TapUntil(WorldGenerator.instance.trapDoorBlock, () => Gm.state == GameManager.GameState.Completed, 25);
        Until(() => Finish.tapToContinueText.gameObject.activeSelf, 8);
        Assert.True(Shown(Finish.rescueBanner));
        Assert.Equal("New rescue: Blacksmith", Finish.rescuedTypeLabel.text);
        Assert.Equal("Repairs take 1 min less", Finish.rescuedDescription.text);
        // Saved is read once into a local so all three checks see one snapshot: only the
        // blacksmith counter and the day reach 1, gold and the other rescues stay at 0.
        PlayerLevel saved = Saved;
        Assert.Equal(1, saved.rescueBlacksmithLevel);
        Assert.Equal(1, saved.level);
        Assert.Equal(0, saved.goldLevel + saved.rescueFarmerLevel + saved.rescueScientistLevel);

        // Continuing goes back to the base; Single requires exactly one survivor there, and it
        // must reach its place within 20 seconds.
        Run("call FinishLevelManager TapToContinue");
        Until(() => Gm.worldType == WorldType.BASE && Object.FindObjectsOfType<SurvivorBehaviour>().Any(), 20);
        SurvivorBehaviour home = Object.FindObjectsOfType<SurvivorBehaviour>().Single();
        Until(() => home.currentBlock == WorldGenerator.instance.grid[4, 7], 20);   // the blacksmith's place
    }

    [Fact]
    public void GoldContainersOpenTheirFurnitureAndAVideoDoublesTheReward()
    {
        BootReturning(1);
        Play("call FinishLevelManager PlayGoldLevel");
        GoldContainerObstacleBehaviour[] containers = Containers();
        int total = WorldGenerator.instance.totalGoldPickUpsAmount;
        Assert.True(total > 0);
        // The level must hold as many gold containers as totalGoldPickUpsAmount, and the counter
        // starts at 0 of that total.
        Assert.Equal(total, containers.Length);
        Assert.Equal("0/" + total, UIController.instance.currentQuestInfoTxt.text);

        // Each container is opened in turn: Parts snapshots the furniture before and after, and
        // the container component must then be destroyed, which Unity's overloaded == reports as
        // equal to null.
        foreach (GoldContainerObstacleBehaviour c in containers)
        {
            FurnitureBehaviour furniture = c.GetComponent<FurnitureBehaviour>();
            string before = Parts(furniture);
            Enter(c);
            c.OnStartAction();                                  // the player in the bunker opens it
            // The wait is openTime plus one second, so the opening has run its whole time before
            // the snapshot is compared.
            Run("wait " + (c.openTime + 1));
            Assert.NotEqual(before, Parts(furniture));          // its doors/lid/drawer moved or it broke
            Assert.True(c == null);                             // opened: no action left on it
        }
        GoldPickUpBehaviour[] piles = Object.FindObjectsOfType<GoldPickUpBehaviour>();
        // The piles together must hold exactly the total; piles of 2 and 1 would satisfy a total
        // of 3 as well as three piles of 1.
        Assert.Equal(total, piles.Sum(p => p.goldAmount));
        foreach (GoldPickUpBehaviour p in piles) p.OnStartAction();
        Run("wait 2");
        Assert.Equal(total, Gm.goldAmount);
        Assert.Equal(total + "/" + total, UIController.instance.currentQuestInfoTxt.text);

        TapUntil(WorldGenerator.instance.trapDoorBlock, () => Gm.state == GameManager.GameState.Completed, 25);
        Until(() => Shown(Finish.goldBanner), 8);
        // The banner offers the plain reward of 50 and the doubled 100; the doubled collect shows
        // the waiting window and the currency must rise by 100.
        Assert.Equal("50", Finish.gold_reward_txt.text);
        Assert.Equal("100", Finish.duplicateAmountLabel.text);
        Run("wait 1");
        int currency = PlayerProperties.instance.playerData.currency;
        Run("call FinishLevelManager CollectGoldQuestDuplicatedReward", "wait 0.1");
        Assert.True(Shown(WaitingGeneralWindowController.instance.window));
        Until(() => PlayerProperties.instance.playerData.currency == currency + 100, 5);
        PlayerLevel saved = Saved;
        Assert.Equal(1, saved.goldLevel);
        Assert.Equal(1, saved.level);
        Assert.Equal(0, saved.rescueBlacksmithLevel + saved.rescueFarmerLevel + saved.rescueScientistLevel);
        // The saved player JSON keeps currency as a quoted string, so the exact text is built: 20
        // before and 100 added gives "currency":"120".
        Assert.Contains("\"currency\":\"" + (currency + 100) + "\"", PlayerPrefs.GetString("player"));
        // After collecting, the game returns by itself to the base in the menu state within 8
        // seconds.
        Until(() => Gm.worldType == WorldType.BASE && Gm.state == GameManager.GameState.Menu, 8);
    }

    // the furniture in the bunkers (hidden until the player enters) that holds gold
    static GoldContainerObstacleBehaviour[] Containers() => WorldGenerator.instance.zones.SelectMany(z => z.obstacle_instances)
        .Select(o => o.GetComponent<GoldContainerObstacleBehaviour>()).Where(c => c != null).ToArray();

    // the player walks to the furniture's bunker and opens its door (the bunker shows inside)
    void Enter(Component furniture)
    {
        // The container's block gives its bunker and the bunker's first door block; both casts
        // assume the container stands inside a bunker.
        Block doorBlock = ((BunkerZone)GridUtilities.GetBunkerForBlock(furniture.GetComponent<GoldContainerObstacleBehaviour>().block)).doorBlocks[0];
        DoorBehaviour door = ((Bunker_Door_Block)doorBlock.bHelper).door;
        // No tap is made when the door is already open, so a second container in the same bunker
        // needs no walk.
        if (!door.isOpened) TapUntil(doorBlock, () => door.isOpened, 25);
        Assert.True(furniture.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Joins every child transform's rotation, position and active flag, inactive children
    /// included, into one string, so any moved, hidden or shown part changes it.
    /// </summary>
    static string Parts(Component furniture) =>
        string.Join(";", furniture.GetComponentsInChildren<Transform>(true).Select(t => t.localEulerAngles + " " + t.localPosition + " " + t.gameObject.activeSelf));

    // A container gives its gold once (a tap on the opened furniture does nothing) and the reward is taken once,
    // whichever button the player presses after.
    [Fact]
    public void AContainerGivesItsGoldOnceAndTheRewardIsTakenOnce()
    {
        BootReturning(1);
        Play("call FinishLevelManager PlayGoldLevel");
        GoldContainerObstacleBehaviour c = Containers().First();
        Block at = c.block;
        Enter(c);
        c.OnStartAction();
        Run("wait " + (c.openTime + 1));
        Assert.True(c == null);
        // A tap on the block of the destroyed container must add nothing: the piles still sum to
        // 1, the gold this container gave.
        Tap(at);
        Run("wait 3");
        Assert.Equal(1, Object.FindObjectsOfType<GoldPickUpBehaviour>().Sum(p => p.goldAmount));

        // The level is won directly through OnFinishLevel instead of walking to the trap door.
        Gm.OnFinishLevel(LevelResult.WIN);
        Until(() => Shown(Finish.goldBanner), 8);
        int currency = PlayerProperties.instance.playerData.currency;
        // Two plain collects and one doubled collect run back to back; the currency rises by
        // goldPerLevelMultiplier only once and goldLevel ends at 1, not 2 or 3.
        Run("call FinishLevelManager CollectGoldQuestReward", "call FinishLevelManager CollectGoldQuestReward",
            "call FinishLevelManager CollectGoldQuestDuplicatedReward", "wait 5");
        Assert.Equal(currency + VariablesGlobales.goldPerLevelMultiplier, PlayerProperties.instance.playerData.currency);
        Assert.Equal(1, Saved.goldLevel);
    }

    // A doubling video that is not watched takes nothing: the plain reward is still there to collect.
    [Fact]
    public void AnUnwatchedVideoLeavesThePlainRewardToCollect()
    {
        BootReturning(1);
        Play("call FinishLevelManager PlayGoldLevel");
        Gm.OnFinishLevel(LevelResult.WIN);
        Until(() => Shown(Finish.goldBanner), 8);
        int currency = PlayerProperties.instance.playerData.currency;
        // The video callback receives the duplicate-reward type and 0; the plain collect
        // afterwards must still add goldPerLevelMultiplier exactly once.
        Run("call FinishLevelManager CollectGoldQuestDuplicatedReward", "wait 0.2",
            "call AdsManager OnVideoFinished " + (int)VideoType.DUPLICATE_REWARD + " 0", "wait 0.5");   // the network: not watched
        Run("call FinishLevelManager CollectGoldQuestReward");
        Assert.Equal(currency + VariablesGlobales.goldPerLevelMultiplier, PlayerProperties.instance.playerData.currency);
    }

    // The rescue banner tells what each rescued survivor improves in the base.
    [Theory]
    [InlineData(QuestType.RESCUE_FARMER, "New rescue: Farmer", "The farm gives 25% more")]
    [InlineData(QuestType.RESCUE_SCIENTIST, "New rescue: Scientist", "Research takes 1 min less")]
    public void RescueBannerTellsWhatTheSurvivorImproves(QuestType type, string title, string improvement)
    {
        BootReturning(1);
        // Both the current and the last level type are set so the banner reads the chosen rescue,
        // and OnCompleteLevel runs before ConfigureRescueBanner as it would after a real finish.
        Gm.currentLvlType = Gm.lastLevelType = type;
        PlayerProperties.instance.OnCompleteLevel();
        Finish.ConfigureRescueBanner();
        Assert.Equal(title, Finish.rescuedTypeLabel.text);
        Assert.Equal(improvement, Finish.rescuedDescription.text);
        // Only the rescued human's name is checked for being filled, not for its wording.
        Assert.False(string.IsNullOrEmpty(Finish.rescuedHumanLabel.text));
    }
}
