// Stand-in for NATTraversal.NATHelper (NAT Traversal asset): holds its port-forwarding setting; no router is asked.
using UnityEngine;

namespace NATTraversal
{
    public class NATHelper : MonoBehaviour
    {
        public bool portForwardingEnabled = true;

        public virtual void Awake()
        {
        }
    }
}
