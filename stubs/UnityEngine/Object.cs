// Stand-in for Unity's object model: UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. The life cycle itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsDead { get { return destroyed; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead, bNull = b is null || b.IsDead;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return base.Equals(other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool self = true;

        public int layer;

        /// <summary>
        /// Unity names a GameObject made without a name "New Game Object"; this stub names it
        /// "GameObject".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            tf = new Transform { owner = this };
            components.Add(tf);
            Engine.Created(this);
        }

        internal GameObject(string name, bool bare) { this.name = name; }

        public Transform transform { get { return tf; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy { get { return self && (tf.parentTf is null || tf.parentTf.owner.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.HierarchyChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.owner = this;
            if (c is Transform replacement)
            {
                replacement.TakeOver(tf);
                components[0] = replacement;
                tf = replacement;
                return c;
            }
            components.Add(c);
            Engine.Added(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.tf; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        internal override bool IsDead { get { return destroyed || owner.destroyed; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.activeInHierarchy)
                {
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform parentTf;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTf; }
            // World position and rotation are kept across the change, but localScale is left as it
            // was, whereas Unity also changes localScale so the child keeps its world scale.
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                bool was = owner.activeInHierarchy;
                parentTf?.children.Remove(this);
                parentTf = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                Engine.HierarchyChanged(owner, was);
            }
        }

        public Vector3 position
        {
            // The parent's scale plays no part here, unlike Unity: with a parent at the origin
            // scaled to (2, 2, 2) and a child at local (1, 0, 0), Unity gives world (2, 0, 0) and
            // this stub (1, 0, 0); the setter ignores scale the same way.
            get { return parentTf is null ? localPosition : parentTf.position + parentTf.rotation * localPosition; }
            set { localPosition = parentTf is null ? value : Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position); }
        }

        public Quaternion rotation
        {
            get { return parentTf is null ? localRotation : parentTf.rotation * localRotation; }
            set { localRotation = parentTf is null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentTf = old.parentTf;
            children = old.children;
            foreach (Transform child in children) child.parentTf = this;
            if (parentTf != null) parentTf.children[parentTf.children.IndexOf(old)] = this;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
