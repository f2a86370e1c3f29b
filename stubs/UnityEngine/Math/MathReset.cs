// Stand-in support for the Unity value types (not a Unity type): clears their static state when UnityStandIn.PlayerLoop resets.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class MathReset
    {
        [ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += Reset;
        }

        private static void Reset()
        {
            Random.Reset();
            LayerMask.ResetTable();
        }
    }
}
