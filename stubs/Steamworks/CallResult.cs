// Stands in for Steamworks.NET's CallResult<T>: waits for the result of one asynchronous call, set by its handle, and hands it to the handler.
namespace Steamworks
{
    public sealed class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private readonly APIDispatchDelegate func;

        private CallResult(APIDispatchDelegate func)
        {
            this.func = func;
        }

        internal ulong Handle { get; private set; }

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T>(func);
        }

        // Waits for this call instead of any earlier one.
        public void Set(SteamAPICall_t hAPICall)
        {
            Handle = hAPICall.m_SteamAPICall;
            if (Handle == 0)
            {
                CallbackDispatcher.StopWaiting(this);
                return;
            }
            CallbackDispatcher.Wait(this);
        }

        internal void Complete(T param)
        {
            Handle = 0;
            CallbackDispatcher.StopWaiting(this);
            if (!CallbackDispatcher.OwnerIsGone(func))
            {
                CallbackDispatcher.Invoke(() => func(param, false));
            }
        }
    }
}
