// Stand-in for UnityEngine.ScriptableObject (Unity engine): the base of StateMachineBehaviour, a data object that lives outside any GameObject.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
