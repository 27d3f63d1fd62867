// Jobs 6 (actions) and 7 (combat), and the rules they rest on: target search, action timing and cancel, damage and
// armour, weapon uses, refill and broken weapon, what boxes give.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game as a player would, with taps and timed waits, and then checks the
/// state the game reached.
/// </summary>
public class ActionsCombatTests : ForestTest
{
    /// <summary>
    /// Invariant formatting keeps the decimal point a dot, so 1.5 is sent as "wait 1.5" even on a
    /// machine whose culture writes "1,5".
    /// </summary>
    void Wait(float s) => Run("wait " + s.ToString(CultureInfo.InvariantCulture));
    /// <summary>
    /// Tests set Paleto.life before creating a zombie and then compare that zombie's life points
    /// against it.
    /// </summary>
    static ZombieData Paleto => ZombiesManager.instance.zombies.First(z => z.type == ZombieType._PALETO);
    /// <summary>
    /// Reads the uses left on the player's own copy of the weapon, looked up by weaponID, not the
    /// useAmount stored on the WeaponData itself.
    /// </summary>
    static int Uses(WeaponData w) => PlayerProperties.instance.GetPlayerWeaponData(w.weaponID).useAmount;
    /// <summary>
    /// The cast throws InvalidCastException on a block whose helper is not an Action_Block, so call
    /// it only on action blocks.
    /// </summary>
    static ActionBehaviourBase ItemOn(Block b) => ((Action_Block)b.bHelper).actionItem;
    /// <summary>
    /// Tests treat this count as the number of action progress bars: 1 while an action runs and 0
    /// once it ends or is cancelled.
    /// </summary>
    static int ActionSliders => UIController.instance.widgetsPanel.GetComponentsInChildren<Slider>().Length;
    /// <summary>
    /// The pattern match fails on a null target, so this is false unless the player is performing
    /// exactly this action.
    /// </summary>
    static bool Performing(ActionBehaviourBase a) =>
        Player.mState == CharacterState.PerformingAction && Player.currentTarget is TargetDataAction t && t.action == a;

    // a zombie placed as the level places them, awake
    static ZombieBehaviour Zombie(Block b, bool quest)
    {
        ZombieBehaviour z = ZombiesManager.instance.CreateZombie(b, Paleto);
        // Only zombies in zombies_for_quest leave a DNA pickup when they die; the armour test
        // checks both cases.
        if (quest) ZombiesManager.instance.zombies_for_quest.Add(z);
        z.OnStartLevel();
        return z;
    }

    // a weapon lying on a block, laid as the level lays them
    static void FloorWeapon(Block b, WeaponData w, int uses)
    {
        // The cast to Action_Block below depends on the block having become an action block here.
        b.SetType(BlockType.ACTION);
        var p = Object.Instantiate(WeaponManager.instance.weaponPickupPrefab).GetComponent<WeaponPickUpBehaviour>();
        p.SetWeapon(w);
        p.Initialize(b);
        ((Action_Block)b.bHelper).actionItem = p;
        // The uses given here are read back later as floorWeapon.useAmount and, once the weapon is
        // taken, as the player's remaining uses.
        p.SetFloorWeapon(uses, true);
    }

    // a free ground block n steps straight from the player
    static Block Ahead(int n)
    {
        // The four directions are tried in this order, and the first one that fits wins.
        foreach (Direction d in new[] { Direction.Up, Direction.Left, Direction.Right, Direction.Down })
        {
            var line = GridUtilities.AvailableBlocksInDirection(d, n, Player.currentBlock, true);
            // The line must have exactly n blocks, all terrain or best path, and the farthest is
            // returned; with n = 2 that is the second block, two steps away. A line cut short by
            // the grid edge or by anything else falls through to the next direction.
            if (line.Count == n && line.All(b => b.type == BlockType.TERRAIN || b.type == BlockType.BEST_PATH)) return line[n - 1];
        }
        // Failing here with a message is clearer than letting a test go on with a null block.
        throw new Xunit.Sdk.XunitException("no free line of " + n);
    }

    // tap an action until the player stands beside it doing it (a closed door on the way is opened first)
    void Reach(ActionBehaviourBase a)
    {
        // At most three taps are made, each followed by a wait until the player is idle or
        // performing, because a walk can end at something else on the way.
        for (int i = 0; i < 3 && !Performing(a); i++)
        {
            Tap(a.block);
            Until(() => Idle || Performing(a), 30);
        }
        Assert.True(Performing(a));
        // Performing is not enough on its own: the player must also stand exactly one step from
        // the action's block.
        Assert.Equal(1, Steps(Player.currentBlock, a.block));
    }

    [Fact]
    public void BoxesAreOpenedFromBesideThemInTheirTimeCoinsArePaidAndAFloorWeaponTaken()
    {
        QuietLevel();
        var coins = Object.FindObjectsOfType<SurprisePickUpBehaviour>().First(b => b.pickUpType == PickUpType.Coins);
        Block box = coins.block;
        int currency = PlayerProperties.instance.playerData.currency;
        Reach(coins);
        Assert.Equal(1, ActionSliders);
        // Halfway through the opening time nothing has been paid yet, so the coins arrive only
        // when the box finishes.
        Wait(coins.openTime * 0.5f);
        Assert.Equal(currency, PlayerProperties.instance.playerData.currency);
        // The rest of the opening time plus half a second of margin.
        Wait(coins.openTime * 0.5f + 0.5f);
        // A positive amount makes the equality below prove that a payment actually happened.
        Assert.True(coins.amountValue > 0);
        Assert.Equal(currency + coins.amountValue, PlayerProperties.instance.playerData.currency);
        // The label may update later than the stored currency, so the test polls for it.
        Until(() => UIController.instance.currencyAmountTxt.text == (currency + coins.amountValue).ToString(), 1);
        Assert.True(box.isWalkable && ItemOn(box) == null);
        Assert.Equal(0, ActionSliders);

        var floor = Object.FindObjectsOfType<WeaponPickUpBehaviour>().First();
        Reach(floor);
        Until(() => Idle, 3);
        Assert.Same(floor.weapon, Player.selectedWeapon);
        Assert.Equal(floor.floorWeapon.useAmount, Uses(floor.weapon));
        // A destroyed Unity object compares equal to null, so this checks that the pickup is gone
        // once taken.
        Assert.True(floor == null);
    }

    [Fact]
    public void TheZombieIsTargetedBothSidesHitTillItFallsAndItsDnaIsPickedUp()
    {
        QuietLevel();
        Paleto.life = 6;                                                 // enough to land a hit before it falls
        // A quest zombie, so that it leaves DNA when it dies.
        ZombieBehaviour z = Zombie(Ahead(2), true);
        Until(() => Player.targetSelected != null, 1);
        Assert.Same(z, Player.targetSelected.target);
        Assert.True(z.isTargetMarket.activeSelf);
        Until(() => z.mState == CharacterState.Attacking, 5);
        Assert.Equal(1, Steps(z.currentBlock, Player.currentBlock));   // it came beside the player
        Until(() => z.life.lifePoints < Paleto.life, 5);
        // One hit takes exactly the weapon's force; with force 2, life 6 becomes 4.
        Assert.Equal(Paleto.life - Player.selectedWeapon.force, z.life.lifePoints);
        Assert.Equal(z.life.lifePoints.ToString(), z.life.text.text);
        Until(() => Player.life.lifePoints < Player.life.maxLife, 5);
        Assert.Equal(Player.life.maxLife - Paleto.attackForce, Player.life.lifePoints);
        // The stored life count must follow the life shown on the player.
        Assert.Equal(PlayerProperties.instance.lifes, Player.life.lifePoints);
        // The block is read before the death, because the zombie leaves the scene afterwards.
        Block fell = z.currentBlock;
        Until(() => ZombiesManager.instance.zombies_in_scene.Count == 0, 10);
        Assert.Null(Player.targetSelected);
        // Single fails on zero or several pickups, so exactly one DNA must drop, and it must lie
        // where the zombie fell.
        var dna = Object.FindObjectsOfType<ADNPickUpBehaviour>().Single();
        Assert.Same(fell, dna.block);
        Reach(dna);
        Until(() => Gm.adnAmount == 1, 3);
        Assert.True(fell.isWalkable && ItemOn(fell) == null);
    }

    [Fact]
    public void TheAutoTargetSkipsZombiesBehindClosedDoorsAndZombiesChaseOnlyWhatTheySee()
    {
        QuietLevel();
        var (zone, door, outside, inside) = FirstDoor();
        Walk(outside);
        // The walkable best-path block farthest in steps from the door's outside.
        Block far = World.grid.Cast<Block>().Where(b => b.type == BlockType.BEST_PATH && b.IsWalkable)
            .OrderByDescending(b => Steps(b, outside)).First();
        ZombieBehaviour shut = Zombie(inside, false), open = Zombie(far, false);
        Wait(1.5f);
        Assert.Same(open, Player.targetSelected.target);                 // the nearer one is behind a closed door
        Assert.Same(inside, shut.currentBlock);
        // Neither zombie has moved: the one behind the door is shut in, and the far one has not
        // seen the player.
        Assert.Same(far, open.currentBlock);                             // too far to see the player
        Assert.Equal(CharacterState.None, open.mState);
        Tap(far);                                                        // a tap on the targeted zombie: the player goes to hit it
        Until(() => open.life.lifePoints < Paleto.life, 20);
        // The hit lands from within the weapon's attack distance, counted in steps.
        Assert.True(Steps(Player.currentBlock, open.currentBlock) <= Player.selectedWeapon.attackDistance);
        // Damage equal to its remaining life kills the far zombie, so that only the shut-in one is
        // left.
        open.OnGetAttacked(open.life.lifePoints);
        Walk(outside);

        // The door is opened by calling its action directly, without the player walking to it.
        DoorOf(door).OnStartAction();
        Until(() => DoorOf(door).isOpened, 2);
        Until(() => Player.targetSelected.target == shut, 1);
        Until(() => shut.mState == CharacterState.Attacking, 5);
        // The zombie attacks from the door block itself, so it walked through the opened doorway.
        Assert.Same(door, shut.currentBlock);
    }

    [Fact]
    public void AnActionTakesItsTimeAndATapElsewhereOrAHitCancelsIt()
    {
        QuietLevel();
        var (zone, door, outside, inside) = FirstDoor();
        DoorBehaviour d = DoorOf(door);
        Block start = Player.currentBlock;
        Walk(outside);
        Tap(door);
        // At 60% of the opening time the action is still running.
        Wait(d.openTime * 0.6f);
        Assert.True(Performing(d));
        Assert.False(d.isOpened);
        Assert.Equal(1, ActionSliders);
        // A tap elsewhere cancels the action; waiting a full opening time afterwards shows it
        // never completes.
        Tap(start);
        Wait(d.openTime);
        Assert.False(d.isOpened);
        Assert.Equal(0, ActionSliders);

        Walk(outside);
        Tap(door);
        Wait(d.openTime * 0.6f);
        // A hit stops the action at once, with no wait in between.
        Player.OnGetAttacked(1);
        Assert.Equal(CharacterState.None, Player.mState);
        Wait(d.openTime);
        Assert.False(d.isOpened);

        Tap(door);
        // A margin of 0.1 s on each side of openTime shows the door opens at its time and not
        // before; opening it also opens its zone.
        Wait(d.openTime - 0.1f);
        Assert.False(d.isOpened);
        Wait(0.2f);
        Assert.True(d.isOpened && zone.isOpened);
        Assert.True(Idle);
    }

    [Fact]
    public void HitsCostForceLessArmourOnlyQuestZombiesLeaveDnaAndThePlayerDyingLoses()
    {
        QuietLevel();
        // An armoured weapon that still has uses, so the damage arithmetic below can be checked.
        WeaponData armoured = WeaponManager.instance.weapons.First(w => w.armor > 0 && w.useAmount > 0);
        Block spot = Ahead(1);
        FloorWeapon(spot, armoured, armoured.useAmount);
        Tap(spot);
        Until(() => Idle && Player.selectedWeapon == armoured, 3);

        Block far = World.grid.Cast<Block>().Where(b => b.type == BlockType.BEST_PATH && b.IsWalkable)
            .OrderByDescending(b => Steps(b, Player.currentBlock)).First();
        ZombieBehaviour plain = Zombie(far, false);
        int life = Player.life.lifePoints;
        plain.attackForce = armoured.armor + 2;
        // Calling the attack directly applies one hit at once; damage is force minus armour, so
        // with armour 3 and force 5 the player loses 2.
        plain.OnFinishAttackPlayer(null, Player);
        Assert.Equal(life - 2, Player.life.lifePoints);
        Assert.Equal(Player.life.lifePoints, PlayerProperties.instance.lifes);
        plain.attackForce = armoured.armor - 1;                          // weaker than the armour: no harm, no healing
        plain.OnFinishAttackPlayer(null, Player);
        Assert.Equal(life - 2, Player.life.lifePoints);

        // The player's hit ignores armour on the zombie's side and removes the weapon's force.
        Player.OnFinishAttackZombie(null, plain);
        Assert.Equal(Paleto.life - armoured.force, plain.life.lifePoints);
        plain.OnGetAttacked(plain.life.lifePoints);
        Run("wait 1");
        Assert.Empty(Object.FindObjectsOfType<ADNPickUpBehaviour>());
        ZombieBehaviour quest = Zombie(far, true);
        // Damage equal to the zombie's full life kills the quest zombie in one call.
        quest.OnGetAttacked(Paleto.life);
        Run("wait 1");
        Assert.Single(Object.FindObjectsOfType<ADNPickUpBehaviour>());

        // The extra armour cancels the armour reduction, so the damage equals the remaining life
        // and brings it to exactly 0.
        Player.OnGetAttacked(Player.life.lifePoints + armoured.armor);
        Assert.Equal(0, Player.life.lifePoints);
        Assert.Equal(GameManager.GameState.Lost, Gm.state);
        Assert.Equal(CharacterState.Finished, Player.mState);
        Until(() => Shown(FinishLevelManager.instance.failedText), 8);
    }

    [Fact]
    public void FloorWeaponsAreTakenRefilledOrSwappedAndAWeaponBreaksWhenItsUsesRunOut()
    {
        QuietLevel();
        WeaponData fists = Player.minWeapon;
        // A melee weapon other than the fists that has uses, and below a distance weapon that
        // fires bullets.
        WeaponData melee = WeaponManager.instance.weapons.First(w => w != fists && w.weaponType == WeaponType.Melee && w.useAmount > 0);
        WeaponData gun = WeaponManager.instance.weapons.First(w => w.weaponType == WeaponType.Distance && w.bulletPrefab != null);
        Block spot = Ahead(1);
        void Take(WeaponData w, int uses)
        {
            FloorWeapon(spot, w, uses);
            Tap(spot);
            // Without this short wait, the Idle check could pass at once, while the player is
            // still idle from before the tap.
            Run("wait 0.1");
            Until(() => Idle, 3);
            Run("wait 0.6");
        }

        Take(melee, 3);
        Assert.Same(melee, Player.selectedWeapon);
        Assert.Equal(3, Uses(melee));
        Assert.True(spot.isWalkable && ItemOn(spot) == null);
        // 3 uses plus 2 gives 5.
        Take(melee, 2);                                                  // the same weapon: refilled
        Assert.Equal(5, Uses(melee));
        Take(gun, 2);                                                    // another: swapped, the old one left with its uses
        Assert.Same(gun, Player.selectedWeapon);
        Assert.Equal(2, Uses(gun));
        // Swapping gives the whole count back to the floor: the player's melee uses drop to 0 and
        // the pickup carries 5.
        Assert.Equal(0, Uses(melee));
        var left = (WeaponPickUpBehaviour)ItemOn(spot);
        Assert.Same(melee, left.weapon);
        Assert.Equal(5, left.floorWeapon.useAmount);

        // each shot is a bullet and spends a use; the last one breaks the gun and the fists come back, which never wear
        Paleto.life = 50;
        // With 50 life the zombie survives both gun hits and a fist hit.
        ZombieBehaviour z = Zombie(Ahead(2), false);
        bool bullet = false;
        // Up to 300 steps of 0.034 s, about 10 s, stopping once the gun breaks and the fists are
        // selected again.
        for (int f = 0; f < 300 && Player.selectedWeapon != fists; f++)
        {
            Run("wait 0.034");
            // The flag collects a sighting from any frame, since a bullet may live only a few
            // frames.
            bullet |= Object.FindObjectsOfType<BulletBehaviour>().Any(b => b.owner == Player);
        }
        Assert.True(bullet);
        Assert.Same(fists, Player.selectedWeapon);
        Assert.Equal(0, Uses(gun));
        // Two uses give exactly two hits; with force 5 the zombie drops from 50 to 40.
        Until(() => z.life.lifePoints <= 50 - 2 * gun.force, 2);
        Assert.Equal(50 - 2 * gun.force, z.life.lifePoints);
        int fistUses = Uses(fists);
        Until(() => z.life.lifePoints < 50 - 2 * gun.force, 5);
        Assert.Equal(50 - 2 * gun.force - fists.force, z.life.lifePoints);
        // A fist hit leaves the fists' uses unchanged, since the fists never wear.
        Assert.Equal(fistUses, Uses(fists));
    }

    [Fact]
    public void ALifeBoxGivesBackHalfTheLifeAndAWeaponBoxLeavesALevelWeaponOnItsBlock()
    {
        QuietLevel();
        // This leaves the player at 2 life points, which the heal below starts from.
        Player.OnGetAttacked(Player.life.maxLife - 2);
        var heal = Object.FindObjectsOfType<SurprisePickUpBehaviour>().First(b => b.pickUpType == PickUpType.Life);
        Block healBlock = heal.block;
        Reach(heal);
        Until(() => Player.life.lifePoints > 2, heal.openTime + 3);
        // The heal is half the total life rounded half to even, capped at maxLife; with totalLife
        // 9, 4.5 rounds to 4 and 2 becomes 6.
        Assert.Equal(Mathf.Min(2 + Mathf.RoundToInt(PlayerProperties.instance.totalLife * 0.5f), Player.life.maxLife), Player.life.lifePoints);
        Assert.True(healBlock.isWalkable && ItemOn(healBlock) == null);

        var box = Object.FindObjectsOfType<SurprisePickUpBehaviour>().First(b => b.pickUpType == PickUpType.Weapon);
        Block boxBlock = box.block;
        Reach(box);
        Until(() => ItemOn(boxBlock) is WeaponPickUpBehaviour, box.openTime + 2);
        var found = (WeaponPickUpBehaviour)ItemOn(boxBlock);
        // Single makes the found weapon match exactly one of the level's weapon entries, whose
        // uses it must carry.
        LevelEditorWeapon entry = World.currentLevel.weapons.Single(w => w.data == found.weapon);
        Assert.Equal(entry.useAmount, found.floorWeapon.useAmount);
        Assert.True(boxBlock.isWalkable);
    }
}
