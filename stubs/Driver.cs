// Not a Unity name: the small driver that does the Unity player's part for the stand-in engine.
// It loads a scene built in code, registers prefabs, steps frames (Start, Update, Invoke,
// coroutines, end of frame, deferred Destroy), feeds the mouse and keys, sends
// OnApplicationPause, collects the log, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Stubs
{
    public static class Driver
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<UnityEngine.Object> s_pendingDestroy = new List<UnityEngine.Object>();
        internal static readonly Dictionary<string, UnityEngine.Object> s_prefabs = new Dictionary<string, UnityEngine.Object>();
        internal static bool s_loading;
        static bool s_resetting;
        static string s_playerPrefsFile;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        public static readonly List<string> Log = new List<string>();
        public static Action<string> Output;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested { get; private set; }
        public static int Frame { get; private set; }

        public static string PlayerPrefsFile
        {
            get { return s_playerPrefsFile; }
            set
            {
                s_playerPrefsFile = value;
                PlayerPrefs.Reload();
            }
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return s_roots.ToArray(); }
        }

        // Builds a scene as Unity loads one: nothing gets a message until all of it stands.
        public static void LoadScene(Action build)
        {
            s_loading = true;
            try
            {
                build();
            }
            finally
            {
                s_loading = false;
            }
            foreach (GameObject root in s_roots.ToArray())
                root.RefreshTree();
        }

        // Takes a root object out of the scene and keeps it as the prefab at a Resources path.
        public static void RegisterPrefab(string path, GameObject root)
        {
            s_roots.Remove(root);
            root.m_inScene = false;
            s_prefabs[path] = root;
        }

        public static void MouseDown(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.s_mouseDown = true;
        }

        public static void MouseUp(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.s_mouseUp = true;
        }

        public static void HoldKey(KeyCode key)
        {
            Input.s_key = key;
        }

        public static void ApplicationPause(bool isPause)
        {
            Broadcast("OnApplicationPause", isPause);
        }

        public static void Step()
        {
            Frame++;
            // deltaTime here is always FrameTime times timeScale, so each step is a sixtieth of a
            // second of game time; in Unity it follows the real length of the frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.s_time += Time.deltaTime;

            MonoBehaviour[] behaviours = s_behaviours.ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.m_started && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_started = true;
                    Send(behaviour, "Start");
                }
            }
            // Only Start and Update are sent each frame here; Unity also calls LateUpdate after
            // every Update pass, and FixedUpdate on its fixed physics step.
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.m_started && behaviour.isActiveAndEnabled)
                    Send(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                foreach (KeyValuePair<string, double> invoke in behaviour.m_invokes.ToArray())
                {
                    if (invoke.Value > Time.s_time || behaviour.m_destroyed)
                        continue;
                    behaviour.m_invokes.Remove(invoke);
                    Send(behaviour, invoke.Key);
                }
                foreach (Coroutine coroutine in behaviour.m_coroutines.ToArray())
                {
                    if (!coroutine.m_endOfFrame && coroutine.m_frame < Frame && coroutine.m_until <= Time.s_time && behaviour.m_coroutines.Contains(coroutine))
                        Advance(behaviour, coroutine);
                }
            }
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                foreach (Coroutine coroutine in behaviour.m_coroutines.ToArray())
                {
                    if (coroutine.m_endOfFrame && behaviour.m_coroutines.Contains(coroutine))
                        Advance(behaviour, coroutine);
                }
            }
            foreach (UnityEngine.Object dead in s_pendingDestroy.ToArray())
                dead.DestroyNow();
            s_pendingDestroy.Clear();
            s_behaviours.RemoveAll(behaviour => behaviour.m_destroyed);

            Input.s_mouseDown = Input.s_mouseUp = false;
            Input.s_key = KeyCode.None;
        }

        // Runs frames for the given seconds of game time; paced, each frame waits for its real time.
        public static void Run(float seconds, bool paced)
        {
            var clock = Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int n = 1; n <= frames && !QuitRequested; n++)
            {
                Step();
                int late = (int)(n * FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (paced && late > 0)
                    Thread.Sleep(late);
            }
        }

        // Drops the whole scene without a message to its scripts, and starts Time, Input and the
        // stand-in services afresh. PlayerPrefs stay, as they do on a device.
        public static void Reset(int seed)
        {
            s_resetting = true;
            foreach (GameObject root in s_roots.ToArray())
                root.DestroyNow();
            foreach (UnityEngine.Object prefab in s_prefabs.Values)
                prefab.DestroyNow();
            s_resetting = false;
            s_roots.Clear();
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
            s_prefabs.Clear();
            Camera.s_cameras.Clear();
            Log.Clear();
            QuitRequested = false;
            Time.s_time = 0;
            Time.timeScale = 1;
            Input.s_mouseDown = Input.s_mouseUp = false;
            Input.s_key = KeyCode.None;
            AudioListener.volume = 1;
            UnityEngine.Random.s_random = new System.Random(seed);
            ChartboostSDK.Chartboost.Reset();
            UnityEngine.Advertisements.Advertisement.showResult = UnityEngine.Advertisements.ShowResult.Finished;
            UM_InAppPurchaseManager.Reset();
            UM_GameServiceManager.Reset();
            UM_ShareUtility.Shared.Clear();
        }

        internal static void Quit()
        {
            QuitRequested = true;
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Write(string line)
        {
            Log.Add(line);
            if (Output != null)
                Output(line);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                    Send(behaviour, message, arg);
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, object arg = null)
        {
            if (s_resetting)
                return;
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method != null)
                Invoke(behaviour, method, method.GetParameters().Length == 1 ? new object[] { arg } : null);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
                return found;
            for (; found == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (found == null && method.Name == name && method.GetParameters().Length <= 1)
                        found = method;
                }
            }
            s_methods[key] = found;
            return found;
        }

        // Calls a script; as in Unity, an exception is logged and the frame goes on.
        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Write("Exception: " + e.InnerException);
                return null;
            }
        }

        internal static void Advance(MonoBehaviour behaviour, Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Write("Exception: " + e);
                more = false;
            }
            if (!more)
            {
                behaviour.m_coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.m_routine.Current;
            coroutine.m_frame = Frame;
            // Any other yielded value, including a nested Coroutine, resumes on the next frame in
            // this driver; Unity waits for a yielded Coroutine to finish before resuming.
            coroutine.m_endOfFrame = current is WaitForEndOfFrame;
            coroutine.m_until = current is WaitForSeconds ? Time.s_time + ((WaitForSeconds)current).m_seconds : -1;
        }
    }
}
