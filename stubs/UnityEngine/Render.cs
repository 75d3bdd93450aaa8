// Engine stand-in: renderers, materials, lights, cameras, particles, sound, textures and ray casts.
// No rendering, sound or physics engine: these hold what they are told, and Raycast tests spheres.
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureScale = Vector2.one;
        public readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string property, float value) => floats[property] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;

        /// <summary>A plain perspective projection: x, y in pixels from the bottom left, z the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float focal = Screen.height / 2f / Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2f) * Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2f);
            float z = local.z == 0 ? 1e-5f : local.z;
            return new Vector3(Screen.width / 2f + local.x / z * focal, Screen.height / 2f + local.y / z * focal, local.z);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool playOnAwake;
        public float startLifetime = 1f;
        public float startSpeed = 40f;
        public Color startColor = Color.white;
        float endTime = float.NegativeInfinity;

        public bool isPlaying => Time.time < endTime;
        /// <summary>
        /// The system counts as playing only for duration seconds after Play, so with the default
        /// 1f isPlaying is false a second later; Unity's default looping system keeps playing until
        /// stopped.
        /// </summary>
        public void Play() => endTime = Time.time + duration;
        public void Stop() => endTime = float.NegativeInfinity;
        internal override void EngineAwake() { if (playOnAwake) Play(); }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip started, for a look at what would be heard.</summary>
        public string lastPlayed;
        /// <summary>
        /// isPlaying stays true until Stop is called, even for a clip with loop false, whereas
        /// Unity's AudioSource turns it false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; lastPlayed = clip?.name; }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volume = 1f) => lastPlayed = clip?.name;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture { }

    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
    }
    public class SphereCollider : Collider { }
    public class CharacterController : Collider { }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Nearest enabled collider on an active object along the ray; one holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 d = Vector3.Normalize(direction);
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 oc = origin - c.transform.position;
                float cc = Vector3.Dot(oc, oc) - c.radius * c.radius;
                if (cc <= 0) continue;
                float b = Vector3.Dot(oc, d);
                float disc = b * b - cc;
                if (disc < 0) continue;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                hit = new RaycastHit { transform = c.transform, distance = t };
            }
            return hit.transform != null;
        }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect rect, Texture texture, Material material) => GUI.Record("DrawTexture", texture?.name, rect.ToString());
    }
}
