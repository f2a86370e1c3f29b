// Stands in for the UnityEditor namespace: RelicEditorUIController.cs imports it but calls no editor API, so it holds only a placeholder.
namespace UnityEditor
{
    // Exists only so that `using UnityEditor;` resolves.
    internal static class NamespacePlaceholder
    {
    }
}
