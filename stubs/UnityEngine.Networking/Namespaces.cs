// Stand-in for UNET's Match namespace (UnityEngine.Networking.Match), the type NetworkManager.matchMaker returns, and the Types and NetworkSystem namespaces that the game only imports.
namespace UnityEngine.Networking.Match
{
    // Unity's matchmaking service client. Nothing in this process serves matches.
    public class NetworkMatch : MonoBehaviour
    {
    }
}

namespace UnityEngine.Networking.Types
{
    // Exists only so that `using UnityEngine.Networking.Types;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    // Exists only so that `using UnityEngine.Networking.NetworkSystem;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}
