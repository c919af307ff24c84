// Stand-in for the Unity engine (headless): animation, audio, rendering parts held as data, and
// plain physics (boxes, triggers and rays; no gravity or solid collisions).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop }

    public class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public float speed = 1;
        internal AnimationClip clip;
        internal float time;
        internal bool playing;
    }

    // Named states; one that plays once stops after its length/speed seconds of scaled time.
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }
        public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
        public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.playing) return true; return false; } }
        public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState s) && s.playing; }

        // Starts the state and stops the others; a state that is already playing goes on.
        public bool Play(string name)
        {
            if (!states.TryGetValue(name, out AnimationState state)) return false;
            foreach (AnimationState s in states.Values) if (s != state) s.playing = false;
            if (!state.playing) { state.playing = true; state.time = 0; }
            return true;
        }
        /// <summary>
        /// The switch is immediate, as with Play; Unity's CrossFade blends from the old animation
        /// to the new one over a fade time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void Stop() { foreach (AnimationState s in states.Values) s.playing = false; }

        public string Playing()
        {
            foreach (KeyValuePair<string, AnimationState> kv in states) if (kv.Value.playing) return kv.Key;
            return null;
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in states.Values)
            {
                if (!s.playing) continue;
                s.time += deltaTime * s.speed;
                if (s.clip.wrapMode != WrapMode.Loop && s.time >= s.clip.length) s.playing = false;
            }
        }

        internal override void Cloned()
        {
            var copy = new Dictionary<string, AnimationState>();
            foreach (KeyValuePair<string, AnimationState> kv in states)
                copy[kv.Key] = new AnimationState { clip = kv.Value.clip, speed = kv.Value.speed };
            states = copy;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    // The speaker's stand-in: each Play prints "sound CLIPNAME VOLUME".
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        float time;

        public void Play()
        {
            isPlaying = true;
            time = 0;
            Engine.Out.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "sound {0} {1:F2}", clip == null ? "none" : clip.name, volume));
        }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime * pitch;
            if (!loop && clip != null && time >= clip.length) isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000, fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        // The ray from the camera through a screen pixel (0, 0 at the bottom left).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * tan, 1);
            // The ray starts at the camera's own position; Unity starts it on the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Light : Behaviour { public float intensity = 1; }
    public class Skybox : Behaviour { public Material material; }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        // One submesh: the triangle list.
        public int subMeshCount { get { return 1; } }
        /// <summary>
        /// The submesh index is ignored and the whole triangle list is returned; Unity returns only
        /// the triangles of the submesh asked for.
        /// </summary>
        public int[] GetTriangles(int submesh) { return triangles; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// The getter gives the shared mesh itself; Unity's mesh getter gives this object its own
        /// copy. Here, edits through it reach every user of that mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Material material
        {
            // Gives the shared material itself; Unity's material getter makes a copy for this
            // renderer.
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public static class GUI
    {
        /// <summary>
        /// Nothing is drawn and no typing can change the text: it is recorded in Engine.guiText and
        /// returned as given, unlike Unity's editable field.
        /// </summary>
        public static string TextField(Rect position, string text) { Engine.guiText.Add(text); return text; }
    }

    public static class Profiler
    {
        public static bool enabled;
        public static long usedHeapSize { get { return GC.GetTotalMemory(false); } }
    }

    public class Rigidbody : Component
    {
        public bool sleeping { get; private set; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
    }

    // An axis-aligned box from the object's position and scale.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            min = transform.position - half;
            max = transform.position + half;
        }

        internal bool Overlaps(Collider other)
        {
            Box(out Vector3 a0, out Vector3 a1);
            other.Box(out Vector3 b0, out Vector3 b1);
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            var half = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2;
            Vector3 c = transform.localToWorldMatrix.MultiplyPoint(center);
            min = c - half;
            max = c + half;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        const int IGNORE_RAYCAST_LAYER = 2;

        public static void IgnoreLayerCollision(int layer1, int layer2) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
        internal static bool Ignored(int a, int b) { return ignored.Contains((a, b)); }

        // The nearest enabled collider's box that the ray meets within maxDistance; objects on the
        // Ignore Raycast layer (2) are passed over.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.layer == IGNORE_RAYCAST_LAYER) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Collider col) || !col.enabled) continue;
                    col.Box(out Vector3 min, out Vector3 max);
                    // near starts at 0, so a ray whose origin lies inside a box hits it at the
                    // origin; Unity does not report a collider that contains the ray's origin.
                    float near = 0, far = best;
                    if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                        || !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                        || !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)) continue;
                    best = near;
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, collider = col };
                }
            }
            return hit.collider != null;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-8f) return origin >= min && origin <= max;
            float t0 = (min - origin) / dir, t1 = (max - origin) / dir;
            if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
            near = Math.Max(near, t0);
            far = Math.Min(far, t1);
            return near <= far;
        }
    }
}
