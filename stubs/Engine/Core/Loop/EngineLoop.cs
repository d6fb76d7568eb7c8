// Plain stand-in for the engine's player loop, written from what the scripts expect of it: the live
// objects of the loaded scene, the messages called by name (Awake, OnEnable, Start, FixedUpdate,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), Invoke timers, coroutines, deferred
// Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string methodName;
            public float dueTime;
            public float repeatRate;
        }

        private sealed class DelayedDestroy
        {
            public Object target;
            public float dueTime;
        }

        /// <summary>Live GameObjects of the loaded scene and DontDestroyOnLoad, in creation order (destroyed ones are swept out).</summary>
        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<DelayedDestroy> destroyQueue = new List<DelayedDestroy>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>While above zero, new GameObjects are templates (prefabs) outside the scene.</summary>
        internal static int creatingTemplates;

        /// <summary>While above zero (the host is building a scene), Awake/OnEnable wait until the scene is built.</summary>
        private static int buildingScene;
        private static bool inFrame;
        private static bool loadingScene;
        private static string pendingScene;
        private static AsyncOperation pendingOperation;
        private static float fixedTimeAccumulator;

        internal static Scene activeScene = new Scene("", -1);

        internal static void Register(GameObject go)
        {
            if (creatingTemplates > 0)
            {
                go.isTemplate = true;
                return;
            }
            sceneObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        /// <summary>The live, active GameObjects or components of the type, in creation order.</summary>
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(component) && !component.destroyed)
                    {
                        yield return component;
                    }
                }
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component component)
        {
            GameObject go = component.gameObjectField;
            if (go.isTemplate || !(component is MonoBehaviour script))
            {
                return;
            }
            scripts.Add(script);
            if (buildingScene == 0 && go.activeInHierarchy)
            {
                Activate(script);
            }
        }

        private static void Activate(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                CallMessage(script, "Awake");
            }
            if (script.destroyed || !script.gameObjectField.activeInHierarchy)
            {
                return;
            }
            if (script.enabled && !script.enabledCalled)
            {
                script.enabledCalled = true;
                CallMessage(script, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour script)
        {
            StopCoroutines(script, c => true);
            if (script.enabledCalled)
            {
                script.enabledCalled = false;
                CallMessage(script, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour script)
        {
            GameObject go = script.gameObjectField;
            if (go is null || go.isTemplate || script.destroyed || !script.awoken || !go.activeInHierarchy)
            {
                return;
            }
            if (script.enabled && !script.enabledCalled)
            {
                script.enabledCalled = true;
                CallMessage(script, "OnEnable");
            }
            else if (!script.enabled && script.enabledCalled)
            {
                script.enabledCalled = false;
                CallMessage(script, "OnDisable");
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value)
            {
                return;
            }
            bool wasActive = go.activeInHierarchy;
            go.activeSelfField = value;
            HierarchyActivityChanged(go, wasActive);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable below <paramref name="go"/> when its activeInHierarchy changed.</summary>
        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            if (go.isTemplate || go.destroyed || buildingScene > 0)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }
            if (isActive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour script && !script.destroyed && go.activeInHierarchy)
                {
                    Activate(script);
                }
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                if (child.gameObjectField.activeSelfField && go.activeInHierarchy)
                {
                    ActivateTree(child.gameObjectField);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour script && !script.destroyed)
                {
                    Deactivate(script);
                }
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                if (child.gameObjectField.activeSelfField)
                {
                    DeactivateTree(child.gameObjectField);
                }
            }
        }

        /// <summary>Awake/OnEnable for the scripts of a scene the host has just built.</summary>
        private static void ActivateBuiltScene()
        {
            foreach (MonoBehaviour script in scripts.ToArray())
            {
                if (!script.destroyed && !script.awoken && script.gameObjectField.activeInHierarchy)
                {
                    Activate(script);
                }
            }
        }

        // ---- messages ----

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            lock (methodCache)
            {
                if (!methodCache.TryGetValue(type, out Dictionary<string, MethodInfo> methods))
                {
                    methods = new Dictionary<string, MethodInfo>();
                    methodCache[type] = methods;
                }
                if (!methods.TryGetValue(methodName, out MethodInfo found))
                {
                    found = LookUpMethod(type, methodName);
                    methods[methodName] = found;
                }
                return found;
            }
        }

        /// <summary>The most derived method of that name without parameters (private ones too), as the engine finds messages.</summary>
        private static MethodInfo LookUpMethod(Type type, string methodName)
        {
            for (Type t = type; !(t is null); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == 0 && !method.ContainsGenericParameters)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls a message by name, as the engine does; exceptions are logged and swallowed.
        /// A message written as a coroutine (IEnumerator Start) is started as one.</summary>
        internal static void CallMessage(MonoBehaviour script, string methodName)
        {
            MethodInfo method = FindMethod(script.GetType(), methodName);
            if (method is null)
            {
                return;
            }
            object result = Invoke(script, method);
            // This stub starts any message that returns an IEnumerator as a coroutine, Update,
            // LateUpdate and FixedUpdate included. Unity accepts the coroutine form for Start but
            // rejects a coroutine Update, LateUpdate or FixedUpdate with a script error and does
            // not run it.
            if (result is IEnumerator routine && !script.destroyed && script.gameObjectField.activeInHierarchy)
            {
                StartCoroutine(script, routine);
            }
        }

        private static object Invoke(MonoBehaviour script, MethodInfo method)
        {
            try
            {
                return method.Invoke(method.IsStatic ? null : script, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static void RunMessage(string methodName)
        {
            foreach (MonoBehaviour script in scripts.ToArray())
            {
                if (!script.destroyed && script.started && script.enabledCalled)
                {
                    CallMessage(script, methodName);
                }
            }
        }

        private static void RunStarts()
        {
            // Scripts made by a Start (an Instantiate there) start in the same frame, before any Update.
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour script in scripts.ToArray())
                {
                    if (!script.destroyed && !script.started && script.enabledCalled)
                    {
                        script.started = true;
                        startedAny = true;
                        CallMessage(script, "Start");
                    }
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { target = target, methodName = methodName, dueTime = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour target, string methodName)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.target, target) && (methodName is null || e.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return invokes.Exists(e => ReferenceEquals(e.target, target) && (methodName is null || e.methodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.target.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.dueTime > Time.time || !invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.repeatRate > 0f)
                {
                    entry.dueTime += entry.repeatRate;
                }
                else
                {
                    invokes.Remove(entry);
                }
                if (FindMethod(entry.target.GetType(), entry.methodName) is null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.target.GetType().Name + "." + entry.methodName + " couldn't be called.");
                    continue;
                }
                CallMessage(entry.target, entry.methodName);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObjectField is null || owner.destroyed || !owner.gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner) && match(coroutine))
                {
                    coroutine.finished = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine coroutine)
        {
            coroutine.waitingOn = null;
            while (!coroutine.finished)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingOn = current;
                coroutine.waitFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    coroutine.resumeTime = Time.time + wait.seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutines.Remove(coroutine);
        }

        private enum ResumePoint
        {
            AfterUpdate,
            AfterFixedUpdate,
            EndOfFrame
        }

        private static void RunCoroutines(ResumePoint point)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished)
                {
                    continue;
                }
                if (coroutine.owner.destroyed)
                {
                    Finish(coroutine);
                    continue;
                }
                if (IsReady(coroutine, point))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine, ResumePoint point)
        {
            object waitingOn = coroutine.waitingOn;
            switch (waitingOn)
            {
                case WaitForEndOfFrame _:
                    return point == ResumePoint.EndOfFrame;
                case WaitForFixedUpdate _:
                    return point == ResumePoint.AfterFixedUpdate;
                case WaitForSeconds _:
                    return point == ResumePoint.AfterUpdate && Time.frameCount > coroutine.waitFrame && Time.time >= coroutine.resumeTime;
                case Coroutine other:
                    return point == ResumePoint.AfterUpdate && other.finished;
                case AsyncOperation operation:
                    return point == ResumePoint.AfterUpdate && operation.isDone;
                default:
                    return point == ResumePoint.AfterUpdate && Time.frameCount > coroutine.waitFrame;
            }
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object target, float delay)
        {
            if (target is null || target.destroyed)
            {
                return;
            }
            destroyQueue.Add(new DelayedDestroy { target = target, dueTime = Time.time + delay });
        }

        private static void RunDestroyQueue()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<DelayedDestroy> due = destroyQueue.FindAll(d => d.dueTime <= Time.time || d.target.destroyed);
                if (due.Count == 0)
                {
                    break;
                }
                foreach (DelayedDestroy entry in due)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
            Sweep();
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed)
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                default:
                    // A ScriptableObject or other non-component object is only flagged destroyed
                    // here, whereas Unity also sends a ScriptableObject its OnDisable and
                    // OnDestroy messages.
                    target.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            GameObject go = component.gameObjectField;
            if (component is MonoBehaviour script && !go.isTemplate)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(script);
                }
                if (script.awoken)
                {
                    CallMessage(script, "OnDestroy");
                }
                Forget(script);
            }
            component.destroyed = true;
            go.components.Remove(component);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (!go.isTemplate && go.activeInHierarchy)
            {
                DeactivateTree(go);
            }
            CallOnDestroy(go);
            Transform t = go.transformField;
            t.parentField?.children.Remove(t);
            t.parentField = null;
            MarkDestroyed(go);
        }

        private static void CallOnDestroy(GameObject go)
        {
            if (!go.isTemplate)
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour script && script.awoken && !script.destroyed)
                    {
                        CallMessage(script, "OnDestroy");
                    }
                }
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                CallOnDestroy(child.gameObjectField);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component component in go.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour script)
                {
                    Forget(script);
                }
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                MarkDestroyed(child.gameObjectField);
            }
        }

        private static void Forget(MonoBehaviour script)
        {
            StopCoroutines(script, c => true);
            CancelInvokes(script, null);
            script.destroyed = true;
        }

        private static void Sweep()
        {
            sceneObjects.RemoveAll(go => go.destroyed);
            scripts.RemoveAll(script => script.destroyed);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestSceneLoad(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            pendingScene = sceneName;
            pendingOperation = operation;
            if (!inFrame && !loadingScene)
            {
                LoadPendingScenes();
            }
            return operation;
        }

        private static void LoadPendingScenes()
        {
            loadingScene = true;
            try
            {
                while (!(pendingScene is null) && (pendingOperation is null || pendingOperation.allowSceneActivation))
                {
                    string sceneName = pendingScene;
                    AsyncOperation operation = pendingOperation;
                    pendingScene = null;
                    pendingOperation = null;
                    LoadScene(sceneName);
                    operation?.Complete();
                }
            }
            finally
            {
                loadingScene = false;
            }
        }

        private static void LoadScene(string sceneName)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transformField.parentField is null && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            Sweep();
            activeScene = new Scene(sceneName, SceneManager.BuildIndexOf(sceneName));
            buildingScene++;
            try
            {
                if (StandInHost.BuildScene is null)
                {
                    Debug.LogWarning("No scene builder: scene '" + sceneName + "' is empty.");
                }
                else
                {
                    StandInHost.BuildScene(sceneName);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                buildingScene--;
            }
            ActivateBuiltScene();
            SceneManager.RaiseSceneLoaded(activeScene, LoadSceneMode.Single);
        }

        // ---- frame ----

        internal static void RunFrame(float deltaTime)
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(deltaTime);
                Input.BeginFrame();
                RunStarts();
                fixedTimeAccumulator += deltaTime * Time.timeScale;
                while (fixedTimeAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
                {
                    fixedTimeAccumulator -= Time.fixedDeltaTime;
                    Time.BeginFixedStep();
                    try
                    {
                        RunMessage("FixedUpdate");
                        RunCoroutines(ResumePoint.AfterFixedUpdate);
                    }
                    finally
                    {
                        Time.EndFixedStep();
                    }
                }
                RunMessage("Update");
                RunInvokes();
                RunCoroutines(ResumePoint.AfterUpdate);
                RunMessage("LateUpdate");
                RunCoroutines(ResumePoint.EndOfFrame);
                RunDestroyQueue();
            }
            finally
            {
                inFrame = false;
            }
            LoadPendingScenes();
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour script in scripts.ToArray())
            {
                if (!script.destroyed)
                {
                    CallMessage(script, "OnApplicationQuit");
                }
            }
            DestroyAll();
        }

        internal static void DestroyAll()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transformField.parentField is null)
                {
                    DestroyNow(go);
                }
            }
            Sweep();
        }

        internal static void Reset()
        {
            DestroyAll();
            sceneObjects.Clear();
            scripts.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            pendingOperation = null;
            fixedTimeAccumulator = 0f;
            buildingScene = 0;
            creatingTemplates = 0;
            activeScene = new Scene("", -1);
        }
    }
}
