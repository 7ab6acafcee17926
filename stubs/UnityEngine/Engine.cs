// Stands in for the Unity engine's player loop: Awake, Start, Update, Invoke, Destroy and scene loading, one frame a call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;
        internal static string sceneToLoad;
        static bool loading;

        // Awake once for each behaviour that is active in the hierarchy; a scene's objects wake once it is built.
        internal static void Awake(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy)
                return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
            foreach (Transform child in gameObject.transform)
                Awake(child.gameObject);
        }

        // One frame: Start, then Update, for what existed when it began; the due Invokes; then Destroy and LoadScene.
        public static void RunFrame(float deltaTime)
        {
            // No FixedUpdate, LateUpdate, OnEnable or OnDisable is called in this loop, unlike
            // Unity.
            Time.deltaTime = deltaTime;
            time += deltaTime;
            var behaviours = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours.Where(b => Runs(b) && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => Runs(b) && b.started))
                behaviour.Call("Update");
            foreach (var invoke in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToArray())
            {
                invokes.Remove(invoke);
                if (!invoke.target.gameObject.destroyed)
                    invoke.target.Call(invoke.method);
            }
            foreach (var gameObject in destroyed.ToArray())
            {
                Remove(gameObject);
                gameObject.transform.parent = null;
            }
            destroyed.Clear();
            if (sceneToLoad != null)
                LoadScene();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Marks the object and its children destroyed without calling OnDestroy, which Unity calls
        /// on each of their behaviours.
        /// </summary>
        static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform)
                Remove(child.gameObject);
        }

        static void LoadScene()
        {
            foreach (var gameObject in objects)
                gameObject.destroyed = true;
            objects.Clear();
            invokes.Clear();
            var builder = SceneManager.builders[sceneToLoad];
            sceneToLoad = null;
            loading = true;
            builder();
            loading = false;
            foreach (var gameObject in objects.ToArray())
                Awake(gameObject);
        }
    }
}
