/*
 * Wraps a GameObject in a struct implementing IBBValue so it can be passed wherever that interface
 * is expected.
 */
using BBUnity.Actions;
using UnityEngine;
using UnityEngine.Networking;



public abstract partial class NPC_Module : NetworkBehaviour
{
    public partial struct BBGameObject : IBBValue
    {
        public GameObject val;

        public BBGameObject(GameObject val)
        {
            this.val = val;
        }
    }
}
