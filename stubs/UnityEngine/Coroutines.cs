// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame and
// AsyncOperation. A coroutine runs its enumerator to the first yield when started; the engine loop
// resumes it after the frame's Update for null or a number (next frame), WaitForSeconds (game
// time), a Coroutine (once that one has finished) or an AsyncOperation (once done), and at the end of
// the frame for WaitForEndOfFrame. A yielded IEnumerator runs as a nested routine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal bool done;
        private bool finished;
        private object waitingFor;
        private int waitFrame;
        private double waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingFor is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (waitingFor is Coroutine inner)
                return inner.finished;
            if (waitingFor is AsyncOperation operation)
                return operation.isDone;
            return Time.frame > waitFrame && Time.now >= waitUntil - 1e-6;
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator routine = routines.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    routines.Pop();
                    if (routines.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object current = routine.Current;
                if (current is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                if (current is Coroutine inner && inner.finished)
                    continue;
                waitingFor = current;
                waitFrame = Time.frame;
                WaitForSeconds wait = current as WaitForSeconds;
                waitUntil = wait == null ? 0 : Time.now + wait.seconds;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            EngineLoop.coroutines.Remove(this);
        }

        // Routines waiting on this one go on at once.
        private void Finish()
        {
            finished = true;
            Stop();
            foreach (Coroutine waiting in EngineLoop.coroutines.ToArray())
            {
                if (waiting.waitingFor == this && !waiting.done)
                    waiting.Advance();
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}
