// Stand-in for the Steam client library's API entry point (Steamworks.SteamAPI) and its callback
// pump. Nothing here talks to Steam: the other stand-in classes queue their answers here, and
// RunCallbacks (called each frame by SteamManager.Update) hands them to the registered
// Callback<T> and CallResult<T> objects, never inside the call that started them.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// Delivers every callback and call result queued before this call. Answers queued while
        /// delivering wait for the next call.
        /// </summary>
        public static void RunCallbacks()
        {
            CallbackDispatcher.RunPending();
        }
    }

    /// <summary>
    /// Queue of deliveries that the stand-in's Steam calls produce, run by SteamAPI.RunCallbacks.
    /// </summary>
    internal static class CallbackDispatcher
    {
        internal static readonly object Sync = new object();

        private static readonly List<Action> pending = new List<Action>();

        private static ulong lastCall = 0;

        internal static SteamAPICall_t NewCall()
        {
            lock (Sync)
            {
                lastCall++;
                return new SteamAPICall_t(lastCall);
            }
        }

        internal static void Post(Action delivery)
        {
            lock (Sync)
            {
                pending.Add(delivery);
            }
        }

        internal static void RunPending()
        {
            Action[] batch;
            lock (Sync)
            {
                batch = pending.ToArray();
                pending.Clear();
            }
            foreach (Action delivery in batch)
            {
                delivery();
            }
        }

        /// <summary>
        /// Runs one handler; an exception in it is logged and the other handlers still run.
        /// </summary>
        internal static void Invoke(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.ToString());
            }
        }
    }
}
