// A plain stand-in of Unity's API (UnityEngine, UnityEngine.SceneManagement): objects, behaviours, frames and scenes, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Makes an empty object named after the original plus "(Clone)", copying no components or
        /// children, unlike Unity, which clones the whole object.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Console.WriteLine(copy.name + " spawned at " + position);
            return copy;
        }

        /// <summary>
        /// Removes the object at once and calls OnDestroy on its woken scripts. Unity delays
        /// destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.Remove();
            Console.WriteLine(obj.name + " destroyed");
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        /// <summary>
        /// Inactive objects are found too, unlike Unity, which returns only active ones.
        /// </summary>
        public static GameObject Find(string name) => scene.Find(o => o.name == name);

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Console.WriteLine(name + (value ? " shown" : " hidden"));
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A message that no script handles is silently ignored, unlike Unity's default, which logs
        /// an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        internal void Remove()
        {
            scene.Remove(this);
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
            {
                behaviour.Call("OnDestroy");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Show(string what) => Console.WriteLine(gameObject.name + ": " + what);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = eulerAngles };
            set => eulerAngles = value.eulerAngles;
        }

        /// <summary>
        /// Only records the parent: positions stay world values and children don't follow it,
        /// unlike Unity.
        /// </summary>
        public void SetParent(Transform parent) => this.parent = parent;
    }

    public class Behaviour : Component
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0.01f)));
            }
        }

        internal void ResumeCoroutines()
        {
            foreach ((IEnumerator routine, float wake) in routines.Where(r => r.wake <= Time.time).ToList())
            {
                routines.Remove((routine, wake));
                StartCoroutine(routine);
            }
        }

        internal void Call(string message, object value = null)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.Message);
            }
        }
    }

    public static class Engine
    {
        static int frame;

        public static void Frame()
        {
            Time.time = ++frame * 0.02f;
            foreach (MonoBehaviour behaviour in Active().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            foreach (MonoBehaviour behaviour in Active().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour behaviour in Active())
                {
                    behaviour.Call(message);
                }
            }
            foreach (MonoBehaviour behaviour in Active())
            {
                behaviour.ResumeCoroutines();
            }
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Active() => GameObject.scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()
            .Where(b => b.gameObject.activeInHierarchy && GameObject.scene.Contains(b.gameObject));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Action[] scenes;
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Clears and rebuilds at once, unlike Unity, which loads the scene in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject o in GameObject.scene.ToList())
            {
                o.Remove();
            }
            active = new Scene { buildIndex = sceneBuildIndex };
            Console.WriteLine("Scene " + sceneBuildIndex + " loaded");
            scenes[sceneBuildIndex]();
        }
    }
}
