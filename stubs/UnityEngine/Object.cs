// Stand-in for the Unity engine (headless): the object model, components, scripts' lifecycle
// and the transform hierarchy, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other && this == other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { if (obj) Engine.pendingDestroys.Add(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        // Deep-copies a GameObject with its children and components; references inside the copied
        // tree are pointed at the copy.
        public static Object Instantiate(Object original)
        {
            // Unity appends "(Clone)" to the copy's name, but CloneTree gives the copy the
            // source's name unchanged.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            GameObject copy;
            try { copy = GameObject.CloneTree(source, null, map); }
            finally { Engine.building--; }
            foreach (Object o in map.Values)
            {
                if (!(o is Component c) || c is Transform) continue;
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(c, mapped);
            }
            copy.Activate();
            return original is GameObject ? copy : map[original];
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            Collect(transform, type, found);
            return found.ToArray();
        }

        static void Collect(Transform t, Type type, List<Component> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components) if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in t) Collect(child, type, found);
        }

        // Calls the method on every script of this object and of its parents.
        public void SendMessageUpwards(string methodName)
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour mb) Engine.Call(mb, methodName);
        }

        internal Component Clone() { var c = (Component)MemberwiseClone(); c.awoken = false; return c; }
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && awoken && gameObject.activeInHierarchy)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        // Runs the routine to its first yield now, then one step a frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The first step runs even when the object is inactive, whereas Unity logs an error
            // and does not start a coroutine on an inactive object.
            if (routine.MoveNext()) coroutines.Add(routine);
            return new Coroutine();
        }

        internal override void Cloned() { started = false; coroutines = new List<IEnumerator>(); }
    }

    public class Coroutine { }
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            inScene = true;
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (!value) Deactivate(was);
            active = value;
            if (value) Activate();
        }

        // Awake (first time) and OnEnable for the scripts of an object that has become active.
        internal void Activate()
        {
            if (!inScene || Engine.building > 0 || !activeInHierarchy) return;
            foreach (Component c in components.ToArray()) Wake(c);
            foreach (Transform child in transform) child.gameObject.Activate();
        }

        void Deactivate(bool wasActive)
        {
            if (!wasActive || !inScene) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Engine.Call(mb, "OnDisable");
            foreach (Transform child in transform) if (child.gameObject.activeSelf) child.gameObject.Deactivate(true);
        }

        static void Wake(Component c)
        {
            bool first = !c.awoken;
            c.awoken = true;
            if (!(c is MonoBehaviour mb)) return;
            if (first) Engine.Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Engine.Call(mb, "OnEnable");
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene && Engine.building == 0 && activeInHierarchy) Wake(c);
            return c;
        }

        // Finds an active object by name, or by a path "A/B" from an object named A.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || go.destroyed) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, active = src.active };
            go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones too, unlike
                // Unity, which copies only serialized data. A list or array held in a field stays
                // shared by the original and the copy, while Unity gives the copy its own.
                Component copy = c.Clone();
                copy.gameObject = go;
                copy.Cloned();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) DestroyComponent(c, activeInHierarchy);
            destroyed = true;
            if (transform.parent != null) transform.parent.children.Remove(transform);
            Engine.objects.Remove(this);
        }

        internal static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken && mb.gameObject.inScene)
            {
                if (active && mb.enabled) Engine.Call(mb, "OnDisable");
                Engine.Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // Setting the parent keeps the world pose.
        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = value == null ? Vector3.one : value.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        // A zero vector leaves the rotation as it is.
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { if (value != Vector3.zero) rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void LookAt(Transform target)
        {
            Vector3 to = target.position - position;
            if (to != Vector3.zero) rotation = Quaternion.LookRotation(to);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 inverse = Matrix4x4.InverseTRS(localPosition, localRotation, localScale);
                return parentTransform == null ? inverse : inverse * parentTransform.worldToLocalMatrix;
            }
        }

        // Finds a child by name or by a path "A/B/C", inactive ones too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
