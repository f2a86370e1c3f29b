// Stands in for UnityEngine.WWW (Unity engine): a GET handed on to the UnityWebRequest stand-in; yielding it waits until the exchange ends.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !request.isDone; }
        }

        public string error
        {
            get { return request.isDone ? request.error : null; }
        }
    }
}
