// The start: plays the host. It loads the mod as BepInEx does, then drives two hoarding bugs at one
// nest for 15 seconds of game time as the game would, kills the first and prints what became of them.
using System;
using Symbiosis.Extensions;
using Unity.Netcode;
using UnityEngine;

// Bug 1 is pinned to state 1 and waiting at the nest on every frame, so it is the one that may
// disperse, while Bug 2 runs on its own. Each of the 75 passes is a 0.2 s frame: the clock moves
// and due coroutines resume, then each bug runs its AI interval, is placed on its destination and
// has its held item kept one unit above it. The plugin is made before any bug or item so that its
// hooks are in place when they start.
new GameObject("BepInEx").AddComponent<Symbiosis.Plugin>();
new GameObject("StartOfRound").AddComponent<StartOfRound>();

var nest = new Vector3(10f, 0f, 10f);
var grenade = MakeItem<StunGrenadeItem>("Stun grenade");
grenade.itemAnimator = grenade.gameObject.AddComponent<Animator>();
grenade.itemAudio = grenade.gameObject.AddComponent<AudioSource>();
grenade.pullPinSFX = new AudioClip();
var ladder = MakeItem<ExtensionLadderItem>("Extension ladder");
HoarderBugAI[] bugs = { MakeBug("Bug 1", grenade), MakeBug("Bug 2", ladder) };

for (var frame = 0; frame < 75; frame++)
{
    Time.Advance(0.2f);
    bugs[0].currentBehaviourStateIndex = 1;
    bugs[0].SetWaitingAtNest(true);
    foreach (var bug in bugs)
    {
        bug.DoAIInterval();
        // Nothing in the stubs walks a bug, so it is put straight onto the destination its AI
        // chose.
        bug.transform.position = bug.destination;
        if (bug.heldItem != null)
        {
            bug.heldItem.itemGrabbableObject.transform.position = bug.transform.position + new Vector3(0f, 1f, 0f);
        }
    }
}

// The kill comes after the loop, so the death drop shows in the lines printed below.
bugs[0].KillEnemy();

foreach (var bug in bugs)
{
    Console.WriteLine($"{bug.name}: {(bug.isEnemyDead ? "dead" : "alive")}, holds {bug.heldItem?.itemGrabbableObject.name ?? "nothing"}, " +
                      $"destination {bug.destination}, {Vector3.Distance(bug.destination, nest):F2} from the nest");
}

foreach (GrabbableObject item in new GrabbableObject[] { grenade, ladder })
{
    var held = Array.Exists(bugs, bug => bug.heldItem?.itemGrabbableObject == item);
    Console.WriteLine($"{item.name}: {(held ? "held" : "dropped")} at {item.transform.position}");
}

Console.WriteLine($"Stun grenade: pinPulled {grenade.pinPulled}, itemUsedUp {grenade.itemUsedUp}");

T MakeItem<T>(string name) where T : GrabbableObject
{
    var item = new GameObject(name);
    item.AddComponent<NetworkObject>();
    var grabbable = item.AddComponent<T>();
    grabbable.itemProperties = new Item { name = name };
    grabbable.transform.position = nest + new Vector3(0f, 1f, 0f);
    return grabbable;
}

HoarderBugAI MakeBug(string name, GrabbableObject item)
{
    var bug = new GameObject(name).AddComponent<HoarderBugAI>();
    bug.nestPosition = nest;
    bug.transform.position = bug.destination = nest;
    bug.heldItem = new HoarderBugItem { itemGrabbableObject = item };
    // Called by hand because the stub's AddComponent runs only Awake; this call runs the mod's
    // start hook.
    bug.Start();
    return bug;
}
