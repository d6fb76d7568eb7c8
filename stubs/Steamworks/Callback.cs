// Stand-in for Steamworks.Callback<T> and Steamworks.CallResult<T> of the Steam client library's
// C# binding: objects that receive Steam's broadcast callbacks and the result of one API call.
// Deliveries come from SteamAPI.RunCallbacks, i.e. from the frame loop, never synchronously.
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Receives every callback of type T that is delivered while it is registered.
    /// </summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private DispatchDelegate func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        public Callback(DispatchDelegate func)
        {
            Register(func);
        }

        public void Register(DispatchDelegate func)
        {
            lock (CallbackDispatcher.Sync)
            {
                this.func = func;
                if (!registered.Contains(this))
                {
                    registered.Add(this);
                }
            }
        }

        public void Unregister()
        {
            lock (CallbackDispatcher.Sync)
            {
                registered.Remove(this);
            }
        }

        public void Dispose()
        {
            Unregister();
        }

        /// <summary>
        /// Hands param to every Callback&lt;T&gt; registered now. Called from queued deliveries only.
        /// </summary>
        internal static void Deliver(T param)
        {
            Callback<T>[] targets;
            lock (CallbackDispatcher.Sync)
            {
                targets = registered.ToArray();
            }
            foreach (Callback<T> target in targets)
            {
                DispatchDelegate handler = target.func;
                if (handler != null)
                {
                    CallbackDispatcher.Invoke(() => handler(param));
                }
            }
        }

        /// <summary>
        /// Queues param for the next SteamAPI.RunCallbacks.
        /// </summary>
        internal static void Post(T param)
        {
            CallbackDispatcher.Post(() => Deliver(param));
        }
    }

    /// <summary>
    /// Receives the result of the one API call it was Set to; Set again replaces the call.
    /// </summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private static readonly List<CallResult<T>> active = new List<CallResult<T>>();

        private APIDispatchDelegate func;

        private ulong call = 0;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            this.func = func;
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            lock (CallbackDispatcher.Sync)
            {
                if (func != null)
                {
                    this.func = func;
                }
                call = hAPICall.m_SteamAPICall;
                if (!active.Contains(this))
                {
                    active.Add(this);
                }
            }
        }

        public bool IsActive()
        {
            lock (CallbackDispatcher.Sync)
            {
                return call != 0;
            }
        }

        public void Cancel()
        {
            lock (CallbackDispatcher.Sync)
            {
                active.Remove(this);
                call = 0;
            }
        }

        public void Dispose()
        {
            Cancel();
        }

        /// <summary>
        /// Hands param to the CallResult&lt;T&gt; waiting for hAPICall, if any, and ends its wait.
        /// Called from queued deliveries only.
        /// </summary>
        internal static void Deliver(SteamAPICall_t hAPICall, T param)
        {
            List<APIDispatchDelegate> handlers = new List<APIDispatchDelegate>();
            lock (CallbackDispatcher.Sync)
            {
                foreach (CallResult<T> target in active.ToArray())
                {
                    if (target.call == hAPICall.m_SteamAPICall)
                    {
                        active.Remove(target);
                        target.call = 0;
                        if (target.func != null)
                        {
                            handlers.Add(target.func);
                        }
                    }
                }
            }
            foreach (APIDispatchDelegate handler in handlers)
            {
                CallbackDispatcher.Invoke(() => handler(param, false));
            }
        }

        /// <summary>
        /// Queues param as the result of the call hAPICall.
        /// </summary>
        internal static void Post(SteamAPICall_t hAPICall, T param)
        {
            CallbackDispatcher.Post(() => Deliver(hAPICall, param));
        }
    }
}
