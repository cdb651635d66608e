// Stand-in for the engine's built-in components (UnityEngine): colliders, rigidbodies, physics queries,
// lights, cameras, animators, renderers, audio and resources. Plain devices: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int ids;
        internal readonly int id = ++ids;
        public bool enabled = true;
        public bool isTrigger;
        internal virtual (Vector3, Vector3) Bounds() { return (transform.position, Vector3.zero); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Axis-aligned: the center turns with the object, the size does not.
        internal override (Vector3, Vector3) Bounds()
        {
            Vector3 s = transform.lossyScale;
            return (transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2);
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Engine.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.Hard;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g ? g.GetComponent<Camera>() : null;
            }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    // Keeps its parameters; there are no clips to play.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
    }

    // A legacy animation clip, sampled each frame: the object slides from one local position to another
    // over length seconds, then starts again.
    public class Animation : Behaviour
    {
        public Vector3 from, to;
        public float length = 1, time;

        internal void Sample()
        {
            time = (time + Time.deltaTime) % length;
            transform.localPosition = from + (to - from) * (time / length);
        }
    }

    public class AudioClip : Object
    {
    }

    // An audio device: it remembers what it was asked to play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { isPlaying = clip; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Reads the data shipped in the Resources folder beside the build.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            if (!File.Exists(file)) file = Path.ChangeExtension(file, ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }
}
