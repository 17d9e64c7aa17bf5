/*
 * Checks the ladder and the stun grenade when a hoarder bug uses them: the ladder is dropped to
 * the floor unextended and the grenade's pin is pulled with no player. When a player holds the
 * item or the host does not own it, the stub items' own behaviour remains.
 */
using GameNetcodeStuff;
using Symbiosis.Extensions;
using UnityEngine;
using Xunit;

[Collection("Plugin")]
public class ItemTests
{
    [Fact]
    public void Ladder_ABugThatUsesItDropsItToTheFloorWithoutExtendingIt()
    {
        var ladder = Game.Item<ExtensionLadderItem>(new Vector3(400, 1, 0));
        var bug = Game.Bug(new Vector3(400, 0, 0), ladder);

        // The ladder is used as the bug is made, and the bug lets go of it before any time passes.
        Assert.Null(bug.heldItem);
        Assert.Equal(new Vector3(400, 0, 0), ladder.transform.position);
        Assert.False(ladder.ladderActivated);
    }

    [Fact]
    public void Ladder_HeldByAPlayerOrNotTheOwner_ActivatesNormally()
    {
        var held = Game.Item<ExtensionLadderItem>(new Vector3(410, 1, 0));
        held.playerHeldBy = new GameObject("Player").AddComponent<PlayerControllerB>();
        held.UseItemOnClient();
        Assert.True(held.ladderActivated);

        var notOwned = Game.Item<ExtensionLadderItem>(new Vector3(420, 1, 0));
        notOwned.IsOwner = false;
        var bug = Game.Bug(new Vector3(420, 0, 0), notOwned);
        // Called directly, as UseItemOnClient skips items the host does not own.
        notOwned.ItemActivate(true);
        Assert.True(notOwned.ladderActivated);
        Assert.NotNull(bug.heldItem);
    }

    /// <summary>
    /// Fills the animator, audio source and pin sound, which a bare item leaves null.
    /// </summary>
    private static StunGrenadeItem Grenade(Vector3 at)
    {
        var grenade = Game.Item<StunGrenadeItem>(at);
        grenade.itemAnimator = grenade.gameObject.AddComponent<Animator>();
        grenade.itemAudio = grenade.gameObject.AddComponent<AudioSource>();
        grenade.pullPinSFX = new AudioClip();
        return grenade;
    }

    [Fact]
    public void StunGrenade_ABugThatUsesItPullsThePinWithNoPlayer()
    {
        var grenade = Grenade(new Vector3(430, 1, 0));
        Game.Bug(new Vector3(430, 0, 0), grenade);
        Assert.True(grenade.inPullingPinAnimation);
        Assert.False(grenade.pinPulled);

        // One second finishes the pull the bug began.
        Time.Advance(1);

        Assert.False(grenade.inPullingPinAnimation);
        Assert.True(grenade.pinPulled);
        Assert.True(grenade.itemUsedUp);
    }

    [Fact]
    public void StunGrenade_ASecondUseDoesNothingAndAPlayerTakesTheNormalPath()
    {
        var grenade = Grenade(new Vector3(440, 1, 0));
        grenade.UseItemOnClient();
        var pull = grenade.GetPullPinCoroutine();
        Assert.NotNull(pull);
        // Using it again, during and after the pull, keeps the first coroutine and starts no
        // other.
        grenade.UseItemOnClient();
        Assert.Same(pull, grenade.GetPullPinCoroutine());
        Time.Advance(1);
        grenade.UseItemOnClient();
        Assert.Same(pull, grenade.GetPullPinCoroutine());
        Assert.False(grenade.inPullingPinAnimation);

        var held = Grenade(new Vector3(450, 1, 0));
        held.playerHeldBy = new GameObject("Player").AddComponent<PlayerControllerB>();
        held.UseItemOnClient();
        Assert.Null(held.GetPullPinCoroutine());
        Assert.False(held.inPullingPinAnimation);
    }
}
