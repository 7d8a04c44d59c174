// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. The engine loop sends
// their messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy),
// found by name on the class at any access level; Reset is never sent. Coroutines run to their
// first yield at once and are resumed by the loop; Invoke calls a method by name after a delay.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        // Like the engine, refuses (with an error) to start on an inactive object or a prefab asset.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (gameObject.isPrefab || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this))
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation(this, methodName, Time.now + time));
        }

        public void CancelInvoke()
        {
            EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        }

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            if (!enableSent && enabled && !destroyed && gameObject.Running)
            {
                enableSent = true;
                EngineLoop.Send(this, "OnEnable");
            }
        }

        internal override void Deactivate(bool objectInactive)
        {
            if (objectInactive)
                StopAllCoroutines();
            if (enableSent)
            {
                enableSent = false;
                EngineLoop.Send(this, "OnDisable");
            }
        }

        internal override void SendDestroy()
        {
            if (awoken)
                EngineLoop.Send(this, "OnDestroy");
        }
    }
}
