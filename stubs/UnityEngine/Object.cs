// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform, behaviours):
// the scripts' objects, their components and children, Instantiate, Destroy and Unity's null for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        private string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            var root = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<object, object>();
            var clone = Cloner.CloneTree(root, map);
            clone.name = root.name + "(Clone)";
            Cloner.CopyTree(root, map);
            // The clone keeps its world position when parented here, so its local position becomes
            // the source's local position minus the parent's position, whereas Unity's
            // Instantiate(original, parent) keeps the local position by default.
            if (parent != null) {
                clone.transform.SetParent(parent);
            }

            Engine.Place(clone, parent != null ? parent.gameObject.scene : Engine.ActiveScene);
            Engine.Wake(clone);
            return (T)map[original];
        }

        public static void Destroy(Object obj) {
            if (obj != null) {
                Engine.PendingDestroys.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object obj) {
            var go = obj is Component c ? c.gameObject : (GameObject)obj;
            Engine.Place(go, Engine.Persistent);
        }
    }

    public class ScriptableObject : Object {
        /// <summary>
        /// The instance is only constructed, whereas Unity's CreateInstance also calls Awake and
        /// OnEnable on it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal Engine.Scene scene;
        internal bool activeSelfValue = true;

        public GameObject(string name = "GameObject") {
            this.name = name;
            // Every object gets a RectTransform in this stub, while Unity gives a new GameObject a
            // plain Transform.
            transform = (Transform)Attach(new RectTransform());
            Engine.Place(this, Engine.BuildingScene ?? Engine.ActiveScene);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            activeSelfValue = value;
            if (value) {
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = Attach(new T());
            Engine.Wake(this);
            return (T)component;
        }

        internal Component Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponent<T>() {
            foreach (var component in components) {
                if (component is T found && !component.destroyed) {
                    return found;
                }
            }

            return default;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal bool awoken, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Positions only add along the parent chain, ignoring parent rotation and scale, which
        /// Unity's Transform applies.
        /// </summary>
        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent) {
            var worldPosition = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            if (newParent != null && gameObject.scene != newParent.gameObject.scene) {
                Engine.Place(gameObject, newParent.gameObject.scene);
            }
        }
    }

    public class RectTransform : Transform {
    }

    /// Copies an object tree as Unity's Instantiate does: serialized fields, with references inside the tree
    /// pointed at the clones and references outside it (assets, other scene objects) kept.
    internal static class Cloner {
        public static GameObject CloneTree(GameObject source, Dictionary<object, object> map) {
            var clone = new GameObject(source.name) { tag = source.tag };
            Engine.Place(clone, null);
            clone.activeSelfValue = source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components) {
                if (component is Transform) {
                    continue;
                }

                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }

            foreach (var child in source.transform.children) {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform);
            }

            return clone;
        }

        public static void CopyTree(GameObject source, Dictionary<object, object> map) {
            foreach (var component in source.components) {
                CopyFields(component, map[component], map);
            }

            foreach (var child in source.transform.children) {
                CopyTree(child.gameObject, map);
            }
        }

        public static void CopyFields(object source, object target, Dictionary<object, object> map) {
            for (var type = source.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (Serialized(field)) {
                        field.SetValue(target, Copy(field.GetValue(source), map));
                    }
                }
            }
        }

        /// <summary>
        /// Public fields marked NonSerialized are still copied here, while Unity's Instantiate
        /// skips them.
        /// </summary>
        private static bool Serialized(FieldInfo field) {
            return !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType) &&
                   (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }

        private static object Copy(object value, Dictionary<object, object> map) {
            switch (value) {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) {
                        newArray.SetValue(Copy(array.GetValue(i), map), i);
                    }

                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) {
                        newList.Add(Copy(item, map));
                    }

                    return newList;
            }

            var type = value.GetType();
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false)) {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }

            return value;
        }
    }
}
