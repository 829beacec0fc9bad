// Stand-in for the Mirror networking library: the client's state and the networked behaviour.
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        public static bool active { get; set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; set; }
    }
}
