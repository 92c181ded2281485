// Stand-in for the Unity engine: objects, components and behaviours, with only the members the game's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        #region fields

        public virtual string name { get; set; }

        #endregion fields

        #region methods

        /// <summary>
        /// Only a GameObject is accepted here; its components are shallow-copied and its children
        /// are not cloned, unlike Unity, which copies the whole hierarchy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)");

            foreach (var component in source.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }

            return copy;
        }

        /// <summary>
        /// Only a GameObject is queued in Engine.Destroyed; a component passed here stays in place,
        /// unlike Unity, which removes it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;

            if (gameObject != null)
            {
                Engine.Destroyed.Add(gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        #endregion methods
    }

    public class GameObject : Object
    {
        #region fields

        /// <summary>
        /// The Transform is not in this list, so GetComponent&lt;Transform&gt; gives null in this
        /// stub, unlike Unity, which returns the transform.
        /// </summary>
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return this.active; }
        }

        public bool activeInHierarchy
        {
            get { return this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        #endregion fields

        #region methods

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            this.transform = new Transform();
            this.transform.gameObject = this;
            Engine.Objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            this.active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            this.components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return this.GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var children = this.transform.children.Where(c => c.gameObject.activeSelf);
            return this.components.OfType<T>().Concat(children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        #endregion methods
    }

    public class Component : Object
    {
        #region fields

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public Camera camera
        {
            get { return this.GetComponent<Camera>(); }
        }

        public AudioSource audio
        {
            get { return this.GetComponent<AudioSource>(); }
        }

        public GUITexture guiTexture
        {
            get { return this.GetComponent<GUITexture>(); }
        }

        #endregion fields

        #region methods

        public T GetComponent<T>() where T : Component
        {
            return this.gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return this.gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return this.gameObject.GetComponentsInChildren<T>();
        }

        #endregion methods
    }

    public class MonoBehaviour : Component
    {
        #region fields

        internal bool started;

        #endregion fields

        #region methods

        public static void print(object message)
        {
            Debug.Log(message);
        }

        #endregion methods
    }

    public class Transform : Component
    {
        #region fields

        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Transform parent
        {
            get
            {
                return this.parentTransform;
            }
            set
            {
                if (this.parentTransform != null)
                {
                    this.parentTransform.children.Remove(this);
                }

                this.parentTransform = value;

                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        #endregion fields

        #region methods

        /// <summary>
        /// Adds the axis times the angle to the Euler angles, unlike Unity, which composes a
        /// rotation about the axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            this.eulerAngles = new Vector3(this.eulerAngles.x + axis.x * angle, this.eulerAngles.y + axis.y * angle, this.eulerAngles.z + axis.z * angle);
        }

        /// <summary>
        /// Moves along world axes, unlike Unity, whose default moves relative to the object's own
        /// rotation.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            this.position = new Vector3(this.position.x + x, this.position.y + y, this.position.z + z);
        }

        #endregion methods
    }
}
