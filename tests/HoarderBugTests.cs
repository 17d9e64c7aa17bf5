/*
 * Checks the hoarder bug's item use timing, dispersion at the nest, death drop and drop handling:
 * each test builds bugs and items through Game, moves the stub clock with Time.Advance and asserts
 * on item uses, destinations, positions and the mod component's flags. Every test works at its own
 * coordinates, because the stub's object list keeps what earlier tests made. Settings a test
 * changes go through Game.With or are put back in a finally block, since Config is one object
 * shared by all tests.
 */
using System;
using System.Reflection;
using Symbiosis;
using Symbiosis.Extensions;
using Symbiosis.ModBehaviours;
using Symbiosis.Utils;
using Unity.Netcode;
using UnityEngine;
using Xunit;

[Collection("Plugin")]
public class HoarderBugTests
{
    private static readonly ConfigManager.HoarderBugConfig Config = Plugin.ConfigManager.HoarderBug;

    [Fact]
    public void ItemUse_UsesTheHeldItemAtOnceAndAfterEachWait()
    {
        var item = Game.Item<TestItem>(new Vector3(0, 1, 100));
        Game.With(Config.MinItemUseInterval, 2, () => Game.With(Config.MaxItemUseInterval, 2, () =>
        {
            Game.Bug(new Vector3(0, 0, 100), item);
            Assert.Single(item.Uses);
            // With both intervals at 2 the wait is 2 s: 1.9 s is short of it, and another 0.2 s
            // makes 2.1 s, which passes it.
            Time.Advance(1.9f);
            Assert.Single(item.Uses);
            Time.Advance(0.2f);
            Assert.Equal(2, item.Uses.Count);
        }));
    }

    /// <summary>A roll that always lands on the highest value it may return.</summary>
    private sealed class HighestRandom : System.Random
    {
        /// <summary>
        /// The upper bound of Next is exclusive, so maxValue - 1 is its largest result, for example
        /// 2 for Next(1, 3).
        /// </summary>
        public override int Next(int minValue, int maxValue) => maxValue - 1;
    }

    [Fact]
    public void ItemUse_TheWaitReachesTheMaxInterval()
    {
        var item = Game.Item<TestItem>(new Vector3(0, 1, 125));
        Game.With(Config.MinItemUseInterval, 1, () => Game.With(Config.MaxItemUseInterval, 1, () =>
        {
            var bug = Game.Bug(new Vector3(0, 0, 125), item);
            // Swaps the mod's private random source by reflection; if _rand is renamed, GetField
            // returns null and this line throws.
            typeof(Mod_HoarderBug).GetField("_rand", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(bug.GetComponent<Mod_HoarderBug>(), new HighestRandom());
            // The first wait is 1 s whatever the roll; the next one rolls the highest in 1..2.
            Config.MaxItemUseInterval.Value = 2;
            Time.Advance(1);
            // The second use came at 1 s and the next wait is 2 s, so the third would fall at 3 s;
            // at 2.5 s there are still two uses, where a roll of 1 would have given three.
            Time.Advance(1.5f);
            Assert.Equal(2, item.Uses.Count);
        }));
    }

    [Fact]
    public void ItemUse_WithNoHeldItemTheLoopGoesOnUntilTheBugHoldsOne()
    {
        // Item Use off is the settings test's case.
        var item = Game.Item<TestItem>(new Vector3(0, 1, 120));
        Game.With(Config.MinItemUseInterval, 1, () => Game.With(Config.MaxItemUseInterval, 1, () =>
        {
            var bug = Game.Bug(new Vector3(0, 0, 120));
            // One wait passes with nothing held and no use; the item given next is used on the
            // following pass.
            Time.Advance(1);
            bug.heldItem = new HoarderBugItem { itemGrabbableObject = item };
            Assert.Empty(item.Uses);
            Time.Advance(1);
            Assert.Single(item.Uses);
        }));
    }

    /// <summary>
    /// Puts the bug in state 1, waiting at the nest, about 0.42 from its centre, with a marker
    /// destination, so a test can see whether DoAIInterval moved it.
    /// </summary>
    private static HoarderBugAI WaitingBug(Vector3 nest)
    {
        var bug = Game.Bug(nest);
        bug.currentBehaviourStateIndex = 1;
        bug.SetWaitingAtNest(true);
        bug.transform.position = nest + new Vector3(0.3f, 0, 0.3f);
        bug.destination = new Vector3(-1, -1, -1);
        return bug;
    }

    [Fact]
    public void Dispersion_SendsAWaitingBugToASpotWithinTheNestSize()
    {
        var nest = new Vector3(200, 0, 0);
        // A second bug at the same nest, so that together with the waiting one GetNestSize gives
        // 2.
        Game.Bug(nest);
        var bug = WaitingBug(nest);
        Assert.Equal(2f, Util_HoarderBug.GetNestSize(bug));

        bug.DoAIInterval();

        Assert.NotEqual(new Vector3(-1, -1, -1), bug.destination);
        Assert.True(Vector3.Distance(bug.destination, nest) <= 2f);
    }

    [Fact]
    public void Dispersion_OtherwiseTheDestinationStays()
    {
        // Each case breaks one condition for dispersal; the one at 0.6 from the nest shows that
        // distance matters.
        var cases = new Action<HoarderBugAI>[]
        {
            bug => bug.SetWaitingAtNest(false),
            bug => bug.currentBehaviourStateIndex = 2,
            bug => bug.transform.position = bug.nestPosition + new Vector3(0.6f, 0, 0),
            bug => bug.isEnemyDead = true,
            bug => Config.Dispersion.Value = false,
        };
        try
        {
            for (var i = 0; i < cases.Length; i++)
            {
                // Nests at 210 to 250 on the x axis keep the five cases apart.
                var bug = WaitingBug(new Vector3(210 + i * 10, 0, 0));
                cases[i](bug);
                bug.DoAIInterval();
                Assert.Equal(new Vector3(-1, -1, -1), bug.destination);
            }
        }
        finally
        {
            Config.Dispersion.Value = true;
        }
    }

    [Fact]
    public void DeathDrop_TheOwnerDropsTheHeldItemToTheFloor()
    {
        var item = Game.Item<TestItem>(new Vector3(0, 1, 130));
        var bug = Game.Bug(new Vector3(0, 0, 130), item);

        bug.KillEnemy();

        Assert.True(bug.isEnemyDead);
        Assert.Null(bug.heldItem);
        // The item started at height 1 and lands straight below it at height 0.
        Assert.Equal(new Vector3(0, 0, 130), item.transform.position);
    }

    [Fact]
    public void DeathDrop_OffOrNotTheOwner_TheBugKeepsItsItem()
    {
        var off = Game.Bug(new Vector3(0, 0, 140), Game.Item<TestItem>(new Vector3(0, 1, 140)));
        Game.With(Config.ItemDeathDrop, false, () => off.KillEnemy());
        Assert.NotNull(off.heldItem);

        var notOwner = Game.Bug(new Vector3(0, 0, 150), Game.Item<TestItem>(new Vector3(0, 1, 150)));
        notOwner.IsOwner = false;
        notOwner.KillEnemy();
        Assert.NotNull(notOwner.heldItem);
    }

    [Fact]
    public void DropItem_StopsTheItemInUseAndResetsTheFlagsOnEveryDrop()
    {
        var first = Game.Item<TestItem>(new Vector3(0, 1, 160));
        var second = Game.Item<TestItem>(new Vector3(0, 1, 160));
        HoarderBugAI bug = null;
        // Item Use is off, so no use starts with the bug and Uses stays empty until the drop.
        Game.With(Config.ItemUse, false, () => bug = Game.Bug(new Vector3(0, 0, 160), first));
        var mod = bug.GetComponent<Mod_HoarderBug>();

        // Marks an item as in use, so the drop must stop it with one use call of false.
        mod.activatingItem = true;
        bug.DropItem(first.GetComponent<NetworkObject>(), new Vector3(0, 0, 160));
        Assert.Equal(new[] { false }, first.Uses);
        Assert.False(mod.activatingItem);
        Assert.Null(mod.lastItem);

        bug.heldItem = new HoarderBugItem { itemGrabbableObject = second };
        bug.DropItem(second.GetComponent<NetworkObject>(), new Vector3(0, 0, 160));
        // activatingItem is already false, so this drop makes no use call.
        Assert.Empty(second.Uses);
        Assert.Null(mod.lastItem);
    }
}
