// Stand-in for Unity's physics, camera, rendering and particle components (Unity engine, not available
// here): plain data holders that keep the values set; nothing is simulated or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag;
        public bool isKinematic;

        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
        {
            var d = transform.position - position;
            float dist = d.magnitude;
            if (dist > radius) return;
            var dir = (d.normalized + Vector3.up * (upwardsModifier / Math.Max(radius, 1f))).normalized;
            AddForce(dir * force * (1f - dist / radius));
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var l = new List<Collider>();
            foreach (Collider c in Engine.LiveObjects(typeof(Collider)))
                if (c.enabled && Vector3.Distance(c.transform.position, position) <= radius) l.Add(c);
            return l.ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;
        public bool orthographic;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Matrix4x4 projectionMatrix = Matrix4x4.Scale(Vector3.one);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.LiveObjects(typeof(Camera)))
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = transform.InverseTransformPoint(p);
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float halfH = orthographic ? orthographicSize : Math.Max(v.z, 1e-5f) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * w / h;
            return new Vector3(Screen.width * rect.x + (v.x / halfW + 1f) * 0.5f * w,
                Screen.height * rect.y + (v.y / halfH + 1f) * 0.5f * h, v.z);
        }
        public void ResetWorldToCameraMatrix() { }
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.Scale(Vector3.one); }
        public void Render() { }
    }

    public static class GL
    {
        public static void SetRevertBackfacing(bool revertBackFaces) { }
    }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;
        public int anisoLevel;
    }
    public enum TextureFormat { ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D() { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Cubemap : Texture { }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return new RenderTexture { name = "TempBuffer " + width + "x" + height };
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        /// <summary>
        /// The texture is dropped, and mainTexture stays unchanged even for the main texture
        /// property. Unity's SetTexture stores the texture on the material.
        /// </summary>
        public void SetTexture(string propertyName, Texture texture) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// This is true whenever the renderer is enabled and its object is active. In Unity it is
        /// true only while a camera renders the object.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material[] materials = { new Material() };
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f, startLifetime = 5f, startSpeed = 5f, emissionRate = 10f;
        public Color startColor = Color.white;
        readonly List<float> deaths = new List<float>();

        /// <summary>
        /// Only particles passed to Emit are counted, and emissionRate never produces any here. A
        /// playing Unity system emits at that rate on its own.
        /// </summary>
        public int particleCount { get { deaths.RemoveAll(t => t <= Time.time); return deaths.Count; } }
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { deaths.Add(Time.time + lifetime); }
        public void Clear() { deaths.Clear(); }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public struct Keyframe
    {
        public float time, value;
    }

    // piecewise linear between keys (no tangents); an empty curve reads 0
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }
}
