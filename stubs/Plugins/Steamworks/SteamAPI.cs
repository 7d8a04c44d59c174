// Stand-in for Steamworks.NET's SteamAPI and its callback plumbing (Callback<T>, CallResult<T>): the
// answers of the client stand-in are queued and delivered to the registered Callback and CallResult
// objects when RunCallbacks runs (SteamManager.Update), never inside the call that asked.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static readonly List<KeyValuePair<ulong, object>> pending = new List<KeyValuePair<ulong, object>>();
        internal static readonly List<ICallbackTarget> callbacks = new List<ICallbackTarget>();
        internal static readonly Dictionary<ulong, ICallbackTarget> callResults = new Dictionary<ulong, ICallbackTarget>();
        private static ulong lastCall;

        static SteamAPI()
        {
            EngineLoop.OnReset += delegate
            {
                pending.Clear();
                callbacks.Clear();
                callResults.Clear();
            };
        }

        public static void RunCallbacks()
        {
            KeyValuePair<ulong, object>[] due = pending.ToArray();
            pending.Clear();
            foreach (KeyValuePair<ulong, object> result in due)
            {
                ICallbackTarget target;
                if (result.Key == 0)
                {
                    foreach (ICallbackTarget callback in callbacks.ToArray())
                    {
                        callback.Deliver(result.Value);
                    }
                }
                else if (callResults.TryGetValue(result.Key, out target))
                {
                    callResults.Remove(result.Key);
                    target.Deliver(result.Value);
                }
            }
        }

        /// <summary>
        /// Queues the answer to a new call and returns the call's handle.
        /// </summary>
        internal static SteamAPICall_t Answer(object result)
        {
            pending.Add(new KeyValuePair<ulong, object>(++lastCall, result));
            return new SteamAPICall_t(lastCall);
        }

        /// <summary>
        /// Queues a result for every Callback of its type.
        /// </summary>
        internal static void Broadcast(object result)
        {
            pending.Add(new KeyValuePair<ulong, object>(0, result));
        }
    }

    internal interface ICallbackTarget
    {
        void Deliver(object result);
    }

    public class Callback<T> : ICallbackTarget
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
            SteamAPI.callbacks.Add(callback);
            return callback;
        }

        void ICallbackTarget.Deliver(object result)
        {
            if (result is T)
            {
                func((T)result);
            }
        }
    }

    public class CallResult<T> : ICallbackTarget
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private readonly APIDispatchDelegate func;
        private SteamAPICall_t call;

        private CallResult(APIDispatchDelegate func)
        {
            this.func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T>(func);
        }

        /// <summary>
        /// Waits for the answer to this call, in place of any call it waited for before.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall)
        {
            if (call != SteamAPICall_t.Invalid)
            {
                SteamAPI.callResults.Remove(call.value);
            }
            call = hAPICall;
            SteamAPI.callResults[hAPICall.value] = this;
        }

        void ICallbackTarget.Deliver(object result)
        {
            call = SteamAPICall_t.Invalid;
            func((T)result, false);
        }
    }
}
