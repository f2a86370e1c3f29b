// Stands in for Steamworks.NET's Callback<T>: a handler registered for every callback of type T that SteamAPI.RunCallbacks delivers.
namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            CallbackDispatcher.Register(callback);
            return callback;
        }

        // Answers false when the handler's owner is gone, so that it is unregistered.
        internal bool Dispatch(T param)
        {
            if (CallbackDispatcher.OwnerIsGone(func))
            {
                return false;
            }
            CallbackDispatcher.Invoke(() => func(param));
            return true;
        }
    }
}
