// Stand-in for UnityEngine.Networking.NetworkStartPosition (UNET): a place where the manager may put a new player.
namespace UnityEngine.Networking
{
    public class NetworkStartPosition : MonoBehaviour
    {
        private void Awake()
        {
            NetworkManager.RegisterStartPosition(transform);
        }

        private void OnDestroy()
        {
            NetworkManager.UnRegisterStartPosition(transform);
        }
    }
}
