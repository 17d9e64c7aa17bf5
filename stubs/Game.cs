// Stand-in for the game's own types that the mod uses. Each member does the least that lets the mod
// run: there is no level, so the floor lies at height 0, and killing, dropping and moving only set state.
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

public class EnemyAI : NetworkBehaviour
{
    public bool isEnemyDead;
    public int currentBehaviourStateIndex;
    public bool inSpecialAnimation;
    public Vector3 destination;

    public virtual void Start()
    {
    }

    public virtual void DoAIInterval()
    {
    }

    public virtual void KillEnemy(bool destroy = false)
    {
        isEnemyDead = true;
    }

    /// <summary>
    /// Always succeeds and ignores checkForPath here; the game can return false when its path check
    /// finds no route.
    /// </summary>
    public bool SetDestinationToPosition(Vector3 position, bool checkForPath = false)
    {
        destination = position;
        return true;
    }
}

public class HoarderBugAI : EnemyAI
{
    public HoarderBugItem heldItem;
    public Vector3 nestPosition;
    private bool waitingAtNest;

    public void DropItem(NetworkObject item, Vector3 targetFloorPosition, bool droppingInNest = true)
    {
        heldItem = null;
        item.transform.position = targetFloorPosition;
    }

    public void DropItemAndCallDropRPC(NetworkObject dropItemNetworkObject, bool droppedInNest = true)
    {
        DropItem(dropItemNetworkObject, dropItemNetworkObject.GetComponent<GrabbableObject>().GetItemFloorPosition(), droppedInNest);
    }
}

public class HoarderBugItem
{
    public GrabbableObject itemGrabbableObject;
}

public class Item : Object
{
}

public class GrabbableObject : NetworkBehaviour
{
    public PlayerControllerB playerHeldBy;
    public Item itemProperties;
    public bool itemUsedUp;

    public void UseItemOnClient(bool buttonDown = true)
    {
        if (IsOwner)
        {
            ItemActivate(buttonDown, buttonDown);
        }
    }

    public virtual void ItemActivate(bool used, bool buttonDown = true)
    {
    }

    /// <summary>
    /// Drops straight to height 0 under the item; the game finds the floor below with a raycast.
    /// </summary>
    public Vector3 GetItemFloorPosition()
    {
        var position = transform.position;
        return new Vector3(position.x, 0f, position.z);
    }
}

public class StunGrenadeItem : GrabbableObject
{
    public bool inPullingPinAnimation;
    public bool pinPulled;
    public Animator itemAnimator;
    public AudioSource itemAudio;
    public AudioClip pullPinSFX;
    private Coroutine pullPinCoroutine;
}

public class ExtensionLadderItem : GrabbableObject
{
    public bool ladderActivated;

    public override void ItemActivate(bool used, bool buttonDown = true)
    {
        ladderActivated = true;
    }
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance { get; private set; }

    public bool allPlayersDead;

    private void Awake()
    {
        Instance = this;
    }
}

public class WalkieTalkie : GrabbableObject
{
    /// <summary>Relays a sound to the walkie-talkies in use; there are none here.</summary>
    public static void TransmitOneShotAudio(AudioSource audioSource, AudioClip clip, float vol = 1f)
    {
    }
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
    }
}
