// Stand-in for Unity Netcode: ownership only, and the host owns every object unless told otherwise.
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsOwner { get; set; } = true;
    }

    public class NetworkObject : MonoBehaviour
    {
    }
}
