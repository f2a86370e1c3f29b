// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour (Unity engine): holds its parameters and the state last played; no state machine, clips or transitions.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const string BaseLayer = "Base Layer.";

        // Names seen by StringToHash or Play, so that a state played by hash can be named again.
        private static readonly Dictionary<int, string> stateNames = new Dictionary<int, string>();

        // Every parameter as a float (bools and triggers 0/1). Owned by one Animator: a copy made by Instantiate takes its own on first write.
        private Dictionary<int, float> parameters = new Dictionary<int, float>();
        private int parametersOwner;

        private string stateName = string.Empty;
        private float stateStartTime = Time.time;
        private float stateStartNormalized;
        private float playSpeed = 1f;

        // Time runs at speed through a state as if its clip lasted one second.
        public float speed
        {
            get { return playSpeed; }
            set
            {
                Rebase(NormalizedTime());
                playSpeed = value;
            }
        }

        // Unity's Animator.StringToHash: the CRC-32 of the name's UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            int hash = (int)~crc;
            lock (stateNames)
            {
                stateNames[hash] = name;
            }
            return hash;
        }

        public void SetBool(string name, bool value)
        {
            Set(StringToHash(name), value ? 1f : 0f);
        }

        public void SetBool(int id, bool value)
        {
            Set(id, value ? 1f : 0f);
        }

        public bool GetBool(string name)
        {
            return Get(StringToHash(name)) != 0f;
        }

        public bool GetBool(int id)
        {
            return Get(id) != 0f;
        }

        public void SetInteger(string name, int value)
        {
            Set(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            Set(id, value);
        }

        public int GetInteger(string name)
        {
            return (int)Get(StringToHash(name));
        }

        // No state machine consumes a trigger: it stays set until ResetTrigger.
        public void SetTrigger(string name)
        {
            Set(StringToHash(name), 1f);
        }

        public void SetTrigger(int id)
        {
            Set(id, 1f);
        }

        public void ResetTrigger(string name)
        {
            Set(StringToHash(name), 0f);
        }

        // normalizedTime negative infinity: start a new state at 0, keep the time of the state already playing.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(stateName ?? string.Empty, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(NameOf(stateNameHash), normalizedTime);
        }

        // No transitions: the new state starts at once.
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateNameHash, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateName, StringToHash(stateName), StringToHash(BaseLayer + stateName), NormalizedTime());
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        private void Enter(string name, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                normalizedTime = name == stateName ? NormalizedTime() : 0f;
            }
            stateName = name;
            Rebase(normalizedTime);
        }

        private void Rebase(float normalizedTime)
        {
            stateStartNormalized = normalizedTime;
            stateStartTime = Time.time;
        }

        private float NormalizedTime()
        {
            return stateStartNormalized + (Time.time - stateStartTime) * playSpeed;
        }

        private static string NameOf(int hash)
        {
            string name;
            lock (stateNames)
            {
                if (!stateNames.TryGetValue(hash, out name))
                {
                    return hash.ToString();
                }
            }
            return name.StartsWith(BaseLayer) ? name.Substring(BaseLayer.Length) : name;
        }

        private void Set(int id, float value)
        {
            if (parametersOwner != GetInstanceID())
            {
                parameters = new Dictionary<int, float>(parameters);
                parametersOwner = GetInstanceID();
            }
            parameters[id] = value;
        }

        private float Get(int id)
        {
            float value;
            return parameters.TryGetValue(id, out value) ? value : 0f;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name, int shortNameHash, int fullPathHash, float normalizedTime)
        {
            this.name = name;
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
        }

        public int shortNameHash { get; }
        public int fullPathHash { get; }
        public float normalizedTime { get; }

        // The state's own name or its path ("Base Layer.Name").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
