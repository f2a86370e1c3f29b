// The UNET stand-in's reset between tests (UnityStandIn.PlayerLoop.Reset): clears the server, client and manager state. The delegate and CRC tables filled by static constructors stay.
namespace UnityEngine.Networking
{
    internal static class NetworkReset
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += () =>
            {
                NetworkServer.ResetStatics();
                NetworkClient.ResetStatics();
                ClientScene.ResetStatics();
                NetworkManager.ResetStatics();
                NetworkIdentity.ResetStatics();
            };
        }
    }
}
