// Stands in for the namespaces that the game only imports and never uses (Rewired, Behavior Bricks, TextTyper, UI Extensions, Unity Analytics, Unity AI): one internal placeholder type each, which exists only so that `using X;` resolves.
namespace Rewired
{
    // Exists only so that `using Rewired;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Rewired.Integration.UnityUI
{
    // Exists only so that `using Rewired.Integration.UnityUI;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace BBUnity.Actions
{
    // Exists only so that `using BBUnity.Actions;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace RedBlueGames.Tools.TextTyper
{
    // Exists only so that `using RedBlueGames.Tools.TextTyper;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    // Exists only so that `using UnityEngine.UI.Extensions;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Analytics
{
    // Exists only so that `using UnityEngine.Analytics;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.AI
{
    // Exists only so that `using UnityEngine.AI;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}
