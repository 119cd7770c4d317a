// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour, with
// the scene graph, templates (prefabs), Instantiate, end-of-frame Destroy and Invoke.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Clones the original's hierarchy; references to objects inside it point at their copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var clone = GameObject.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            Func<object, object> copyOf = value => value != null && map.TryGetValue(value, out var copy) ? copy : value;
            foreach (var pair in map)
            {
                if (pair.Key is Component component)
                {
                    ((Component)pair.Value).Relink(component, copyOf);
                }
            }
            clone.transform.SetParent(parent, false);
            if (parent == null)
            {
                Scene.Roots.Add(clone);
            }
            if (Scene.Loaded && clone.InScene)
            {
                Scene.Wake(clone);
            }
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Accepts only a GameObject, unlike Unity, which also removes a single component
            // passed to it.
            Scene.DestroyQueue.Add((GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Scene.ActiveObjects())
            {
                var component = go.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        private GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform)
            {
                AddComponent<RectTransform>();
                Scene.Roots.Add(this);
            }
        }

        public Transform transform => (Transform)Components[0];

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                var root = transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                return Scene.Roots.Contains(root.gameObject);
            }
        }

        public void SetActive(bool value)
        {
            _active = value;
            if (value && Scene.Loaded && activeInHierarchy && InScene)
            {
                Scene.Wake(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var component in Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls them at once on an active
            // object.
            var component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }

        /// <summary>
        /// Finds an active object in the scene by name, or by a path of names that starts at any
        /// active object.
        /// </summary>
        public static GameObject Find(string name)
        {
            var names = name.Split('/');
            foreach (var go in Scene.ActiveObjects())
            {
                if (Scene.NameMatches(go.transform, names[0]))
                {
                    var found = go.transform.FindPath(names, 1, true);
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false) { _active = source._active };
            map[source] = copy;
            foreach (var component in source.Components)
            {
                var componentCopy = component.CloneFor(copy);
                copy.Components.Add(componentCopy);
                map[component] = componentCopy;
            }
            foreach (var child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        internal virtual void Relink(Component source, Func<object, object> map)
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag: setting it calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        public void Invoke(string methodName, float time)
        {
            Scene.Invokes.Add((this, methodName, Time.time + time));
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)Activator.CreateInstance(GetType());
            copy.gameObject = owner;
            copy.enabled = enabled;
            return copy;
        }

        /// <summary>
        /// Copies the public fields, as Unity copies a script's serialized fields.
        /// </summary>
        internal override void Relink(Component source, Func<object, object> map)
        {
            // Only public instance fields are copied onto the fresh instance, so private fields
            // marked SerializeField keep their defaults, unlike Unity, which copies them too;
            // public fields that Unity would not serialize are copied here as well.
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(this, map(field.GetValue(source)));
            }
        }
    }
}
