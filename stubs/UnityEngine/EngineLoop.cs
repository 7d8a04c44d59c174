// Stand-in for the engine's player loop (not an engine type): the one host-facing class. It keeps
// the scene (root objects, behaviours, coroutines, invokes, pending destroys and scene loads), the
// scenes and resources the host registers, and runs one frame per Step in the engine's order:
// time, input, BeforeUpdate, Start, FixedUpdate steps, Start, Update, coroutines, AfterUpdate,
// Invoke timers, LateUpdate, rendering (OnRenderImage), end-of-frame coroutines, destroys, scene load.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal readonly double time;

            internal Invocation(MonoBehaviour target, string method, double time)
            {
                this.target = target;
                this.method = method;
                this.time = time;
            }
        }

        private sealed class PrefabScope : IDisposable
        {
            private bool disposed;

            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    prefabScopes--;
                }
            }
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<AsyncOperation> sceneOperations = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> imageEffects = new List<MonoBehaviour>();
        internal static string pendingScene;
        internal static bool buildingScene;
        private static int prefabScopes;
        private static double fixedTime;

        // After time and input are committed, before the behaviours' Update.
        public static event Action BeforeUpdate;

        // After Update and the coroutines, before LateUpdate.
        public static event Action AfterUpdate;

        // Raised at the end of Reset, so plug-in stand-ins clear their static state.
        public static event Action OnReset;

        public static bool QuitRequested { get; internal set; }

        // Taken into Input.mousePosition at the start of each frame.
        public static Vector3 MousePosition { get; set; }

        internal static bool InPrefabScope
        {
            get { return prefabScopes > 0; }
        }

        // Application.LoadLevel(name) drops every root that is not DontDestroyOnLoad and calls build;
        // the objects it makes get Awake/OnEnable once it returns.
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Resources.Load(path) calls build once (inside a Prefabs scope) and keeps the result.
        public static void RegisterResource(string path, Func<Object> build)
        {
            resources[path] = build;
        }

        // GameObjects made inside the scope are prefab assets: outside every scene, no messages, not
        // found by Find or FindObjectsOfType, kept over scene loads. Instantiate makes live copies.
        public static IDisposable Prefabs()
        {
            prefabScopes++;
            return new PrefabScope();
        }

        // A key pressed and released between two frames still counts as down for one frame.
        public static void SetKey(KeyCode key, bool down)
        {
            Input.Set(key, down);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.Set(KeyCode.Mouse0 + button, down);
        }

        public static void Step(float deltaTime)
        {
            behaviours.RemoveAll(b => b.destroyed);
            Time.Advance(deltaTime);
            Input.Commit();
            Raise(BeforeUpdate);
            RunStarts();
            // Fixed steps run for all the time collected, with no cap per frame, unlike Unity,
            // which bounds it with Time.maximumDeltaTime. For example, a step of 0.05 with
            // fixedDeltaTime 0.02 gives two FixedUpdate passes and carries 0.01 into the next
            // frame.
            for (fixedTime += Time.delta; Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.inFixedStep = true;
                RunMessage("FixedUpdate");
                Time.inFixedStep = false;
            }
            RunStarts();
            RunMessage("Update");
            ResumeCoroutines(false);
            Raise(AfterUpdate);
            RunInvokes();
            RunMessage("LateUpdate");
            RenderCameras();
            ResumeCoroutines(true);
            // Queued destroys run only after OnRenderImage and the end-of-frame coroutines,
            // whereas Unity finishes delayed destruction before rendering.
            ProcessDestroys();
            LoadPendingScenes();
        }

        // Destroys everything and clears scenes, resources, time and input, then raises OnReset.
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            imageEffects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            sceneOperations.Clear();
            scenes.Clear();
            resources.Clear();
            Resources.Clear();
            pendingScene = null;
            buildingScene = false;
            prefabScopes = 0;
            fixedTime = 0;
            QuitRequested = false;
            MousePosition = Vector3.zero;
            Time.Reset();
            Input.Reset();
            Raise(OnReset);
        }

        internal static bool CanLoad(string scene)
        {
            if (scene != null && scenes.ContainsKey(scene))
                return true;
            Debug.LogError("Scene '" + scene + "' can't be loaded: no builder is registered for it (EngineLoop.RegisterScene).");
            return false;
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (!behaviour.started && behaviour.enableSent && !behaviour.destroyed)
                    {
                        behaviour.started = true;
                        any = true;
                        Send(behaviour, "Start");
                    }
                }
            }
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.enableSent && !behaviour.destroyed)
                    Send(behaviour, message);
            }
        }

        // Nothing is drawn, but a behaviour beside an enabled camera gets the camera's frame (a
        // screen-sized render texture without pixels) in OnRenderImage, with the screen as target.
        private static void RenderCameras()
        {
            imageEffects.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour behaviour in imageEffects.ToArray())
            {
                Camera camera = behaviour.enableSent ? behaviour.GetComponent<Camera>() : null;
                if (camera != null && camera.enabled)
                    Call(behaviour, FindMethod(behaviour.GetType(), "OnRenderImage"), new RenderTexture(Screen.width, Screen.height), null);
            }
        }

        // Notes a new behaviour, and those that take the camera's frame.
        internal static void AddBehaviour(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            if (FindMethod(behaviour.GetType(), "OnRenderImage", typeof(RenderTexture), typeof(RenderTexture)) != null)
                imageEffects.Add(behaviour);
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.Ready(endOfFrame))
                    coroutine.Advance();
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (Time.now < invocation.time - 1e-6 || !invokes.Remove(invocation) || invocation.target.destroyed)
                    continue;
                MethodInfo method = FindMethod(invocation.target.GetType(), invocation.method);
                if (method == null)
                    Debug.LogError("Trying to Invoke method " + invocation.target.GetType().Name + "." + invocation.method + ", which couldn't be found.");
                else
                    Call(invocation.target, method);
            }
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        private static void LoadPendingScenes()
        {
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            foreach (AsyncOperation operation in sceneOperations.ToArray())
            {
                operation.progress = 0.9f;
                if (!operation.allowSceneActivation)
                    continue;
                sceneOperations.Remove(operation);
                LoadScene(operation.sceneName);
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        private static void LoadScene(string scene)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.isPrefab && !root.dontDestroy)
                    DestroyNow(root);
            }
            Time.levelLoadTime = Time.now;
            buildingScene = true;
            try
            {
                scenes[scene]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                buildingScene = false;
            }
            foreach (GameObject root in roots.ToArray())
                ActivateTree(root);
        }

        internal static void RunningChanged(GameObject go, bool wasRunning)
        {
            bool running = go.Running;
            if (running && !wasRunning)
                ActivateTree(go);
            else if (wasRunning && !running)
                DeactivateTree(go);
        }

        // Awake (first time) and OnEnable for the object's behaviours, then its children's.
        internal static void ActivateTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (!go.Running)
                    return;
                if (!component.destroyed)
                    component.Activate();
            }
            if (!go.Running)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                ActivateTree(child.gameObject);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                component.Deactivate(true);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.m_Active)
                    DeactivateTree(child.gameObject);
            }
        }

        // OnDisable (if enabled and running), then OnDestroy (if awoken), then gone.
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (!(go is null))
            {
                if (go.Running)
                    DeactivateTree(go);
                SendDestroy(go);
                Forget(go);
                Transform parent = go.transform.parent;
                if (parent is null)
                    roots.Remove(go);
                else
                    parent.children.Remove(go.transform);
            }
            else if (!(component is null))
            {
                if (component.gameObject.Running)
                    component.Deactivate(true);
                component.SendDestroy();
                Forget(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                component.SendDestroy();
            foreach (Transform child in go.transform.children.ToArray())
                SendDestroy(child.gameObject);
        }

        private static void Forget(GameObject go)
        {
            go.destroyed = true;
            foreach (Component component in go.components)
                Forget(component);
            foreach (Transform child in go.transform.children)
                Forget(child.gameObject);
        }

        private static void Forget(Component component)
        {
            component.destroyed = true;
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour is null)
                return;
            StopCoroutines(behaviour);
            invokes.RemoveAll(i => ReferenceEquals(i.target, behaviour));
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner))
                    coroutine.Stop();
            }
        }

        // Scene objects depth first from the roots in creation order; inactive subtrees and prefab
        // assets only when asked.
        internal static List<GameObject> SceneObjects(bool includeInactive, bool includePrefabs)
        {
            var found = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                if (includePrefabs || !root.isPrefab)
                    Collect(root, includeInactive, found);
            }
            return found;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> found)
        {
            if (!includeInactive && !go.m_Active)
                return;
            found.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        internal static List<Object> FindObjects(Type type, bool includeInactiveAndPrefabs)
        {
            var found = new List<Object>();
            foreach (GameObject go in SceneObjects(includeInactiveAndPrefabs, includeInactiveAndPrefabs))
            {
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component component in go.components)
                {
                    if (type.IsInstanceOfType(component))
                        found.Add(component);
                }
            }
            return found;
        }

        // The most derived method of that name (parameterless unless types are given), any access
        // level; engine classes' own methods are never messages.
        internal static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            MethodInfo method;
            if (methods.TryGetValue((type, name), out method))
                return method;
            for (Type t = type; method == null && t != null && t.Assembly != typeof(EngineLoop).Assembly; t = t.BaseType)
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
            methods[(type, name)] = method;
            return method;
        }

        internal static void Send(Object target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method != null)
                Call(target, method);
        }

        // Like the engine, an exception in a message is logged and the frame goes on.
        private static void Call(Object target, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null)
                return;
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
