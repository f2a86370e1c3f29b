// Stand-in for UnityEngine.Matrix4x4 (Unity engine): the game only stores one in a field, so it holds nothing.
namespace UnityEngine
{
    public struct Matrix4x4
    {
    }
}
