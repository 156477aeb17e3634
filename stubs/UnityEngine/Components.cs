// Stands in for the Unity engine: renderers, meshes, materials, textures, the camera, audio,
// particles and animation. Nothing is drawn or heard; each holds its state.
using System;
using System.Linq;

namespace UnityEngine {
    public class Material : Object {
        public Material() { name = "Material"; }
        public Material(string name) { this.name = name; }
        /// <summary>
        /// Only the name and color are copied in this stub, unlike Unity, which copies every
        /// property, renderQueue included.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
        readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();
        /// <summary>
        /// Values are stored here, but no GetFloat reads them back.
        /// </summary>
        public void SetFloat(string property, float value) => floats[property] = value;
    }

    public class Mesh : Object {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; }
        /// <summary>
        /// Leaves the mesh unchanged in this stub, unlike Unity, which combines the given meshes
        /// into it.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine) { }
    }

    public struct CombineInstance {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        Material[] shared = new Material[0];
        Material[] instances;
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instances = null; } }
        public Material sharedMaterial {
            get => shared.FirstOrDefault();
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instances = null; }
        }
        /// <summary>Copies of the shared materials, named with " (Instance)", made on first use.</summary>
        public Material[] materials {
            get {
                if (instances == null) instances = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                return (Material[])instances.Clone();
            }
        }
        public Material material { get => materials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component {
        public Mesh sharedMesh { get; set; }
    }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture {
        internal Color32[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
            this.width = width; this.height = height; pixels = new Color32[width * height];
        }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void ReadPixels(Rect source, int destX, int destY) {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = rt == null ? new Color32(0, 0, 0, 255) : rt.pixel((int)source.x + x, (int)source.y + y);
        }
    }

    public class RenderTexture : Texture {
        internal Color32[] pixels;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) {
            this.width = width; this.height = height; pixels = Enumerable.Repeat(new Color32(0, 0, 0, 255), width * height).ToArray();
        }
        internal Color32 pixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : new Color32(0, 0, 0, 255);
    }

    public static class Graphics {
        /// <summary>Copies the source's pixels into the destination, scaled to its size.</summary>
        public static void Blit(Texture source, RenderTexture dest) {
            // A null destination draws nothing in this stub, unlike Unity, where it means the
            // screen.
            if (dest == null) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++) {
                    int sx = source.width == 0 ? 0 : x * source.width / dest.width, sy = source.height == 0 ? 0 : y * source.height / dest.height;
                    dest.pixels[y * dest.width + x] = source is RenderTexture r ? r.pixel(sx, sy)
                        : source is Texture2D t && t.pixels.Length > 0 ? t.pixels[sy * t.width + sx] : new Color32(0, 0, 0, 255);
                }
        }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p) {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) + 1) / 2 * pixelWidth,
                (local.y / orthographicSize + 1) / 2 * pixelHeight, local.z);
        }
        public Ray ViewportPointToRay(Vector3 p) {
            var offset = transform.right * ((p.x * 2 - 1) * orthographicSize * aspect) + transform.up * ((p.y * 2 - 1) * orthographicSize);
            return new Ray(transform.position + offset, transform.forward);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / pixelWidth, p.y / pixelHeight, 0));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, where it follows playback and can be set.
        /// </summary>
        public float time { get; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Stays true until Stop in this stub, unlike Unity, where it turns false when a clip that
        /// doesn't loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener {
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component {
        public bool enableEmission { get; set; } = true;
        public int emitted { get; private set; }
        public bool isPlaying { get; private set; }
        public void Emit(int count) { emitted += count; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which advances the system by t seconds.
        /// </summary>
        public void Simulate(float t) { }
        public void Play() { isPlaying = true; }
    }

    public struct AnimatorStateInfo { }

    public class Animator : Behaviour {
        public float speed { get; set; } = 1f;
        public void Play(string state) { }
        public void Stop() { }
    }

    [Serializable]
    public struct Keyframe {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Keys with flat tangents: an S-shaped ease between each two keys, clamped outside them.</summary>
    [Serializable]
    public class AnimationCurve {
        public Keyframe[] keys;
        public AnimationCurve() { keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = (Keyframe[])keys.Clone(); }
        public int length => keys.Length;
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public float Evaluate(float t) {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (keys[i + 1].time < t) i++;
            var a = keys[i]; var b = keys[i + 1];
            float s = (t - a.time) / (b.time - a.time);
            return a.value + (b.value - a.value) * s * s * (3 - 2 * s);
        }
    }
}
