// Stand-in for UnityEngine's renderers, cameras, meshes, textures, materials, particles and audio: data holders, with visibility and playback timing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32, ARGB32, RGB24 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored in this stub, whereas Unity uses them to
        /// choose the pixel format and whether mip levels are built.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        internal static Texture2D FromPng(string name, byte[] png)
        {
            int Read(int at) { return png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3]; }
            return new Texture2D(png.Length > 24 ? Read(16) : 1, png.Length > 24 ? Read(20) : 1) { name = name };
        }
        Color[] Pixels { get { return pixels ?? (pixels = Enumerable.Repeat(Color.white, width * height).ToArray()); } }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var block = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) block[j * w + i] = Pixels[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        /// <summary>
        /// Does nothing in this stub, whereas Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color = Color.white;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = "Material"; }
        public Material(Material source)
        {
            name = source.name; color = source.color; shader = source.shader;
            foreach (var t in source.textures) textures[t.Key] = t.Value;
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;
        /// <summary>
        /// Every normal becomes Vector3.back in this stub, whereas Unity computes the normals from
        /// the triangles.
        /// </summary>
        public void RecalculateNormals() { normals = vertices.Select(v => Vector3.back).ToArray(); }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            bounds = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) bounds.Encapsulate(v);
        }
        /// <summary>
        /// mergeSubMeshes and each part's subMeshIndex are ignored here, and normals are not
        /// combined, whereas Unity uses all three.
        /// </summary>
        public void CombineMeshes(CombineInstance[] parts, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
            foreach (CombineInstance part in parts)
            {
                int start = verts.Count;
                verts.AddRange(part.mesh.vertices.Select(v => useMatrices ? part.transform.MultiplyPoint3x4(v) : v));
                uvs.AddRange(part.mesh.uv);
                tris.AddRange(part.mesh.triangles.Select(i => i + start));
            }
            vertices = verts.ToArray(); uv = uvs.ToArray(); triangles = tris.ToArray();
            RecalculateBounds();
        }
    }

    public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; public int subMeshIndex; }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself in this stub, whereas Unity's mesh getter gives the
        /// filter its own copy on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material instance;
        [NonSerialized] internal bool seen, visible;
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[1];
        public Material sharedMaterial { get { return sharedMaterials.FirstOrDefault(); } set { sharedMaterials = new[] { value }; instance = null; } }
        public Material material
        {
            get
            {
                if (instance == null) instance = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                sharedMaterials[0] = instance;
                return instance;
            }
            set { sharedMaterial = value; instance = value; }
        }
        /// <summary>
        /// Returns the shared array in this stub, whereas Unity's materials getter gives instanced
        /// copies of every material.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; instance = null; } }
        public bool isVisible { get { return visible; } }

        public virtual Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                TextMesh text = GetComponent<TextMesh>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : text != null ? text.LocalBounds() : new Bounds(Vector3.zero, Vector3.one);
                Matrix4x4 m = transform.localToWorldMatrix;
                var world = new Bounds(m.MultiplyPoint3x4(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
                return world;
            }
        }

        // After LateUpdate: a renderer seen by an enabled camera gets OnWillRenderObject; one that leaves every view gets OnBecameInvisible.
        internal static void CheckVisibility()
        {
            var cameras = Camera.allCameras;
            foreach (Renderer r in Host.Live().SelectMany(g => g.components).OfType<Renderer>().ToList())
            {
                if (r.destroyed) continue;
                if (!r.go.activeInHierarchy) { r.visible = false; continue; }
                bool now = r.enabled && cameras.Any(c => (c.cullingMask & 1 << r.go.layer) != 0 && c.Sees(r.bounds));
                bool was = r.visible;
                r.visible = now;
                if (now) { r.seen = true; Host.Send(r.go, "OnWillRenderObject", null, false); }
                else if (was) Host.Send(r.go, "OnBecameInvisible", null, false);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public override Bounds bounds
        {
            get { var b = new Bounds(positions[0], Vector3.zero); foreach (Vector3 p in positions) b.Encapsulate(p); return b; }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1;
    }

    public class Font : Object { public Material material = new Material((Shader)null); }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1;
        public Font font;
        public TextAnchor anchor;
        public Color color = Color.white;

        // Roughly the text's extent: half a character size a letter, one a line, placed by the anchor.
        internal Bounds LocalBounds()
        {
            string[] lines = (text ?? "").Split('\n');
            var size = new Vector3(lines.Max(l => l.Length) * characterSize * .5f, lines.Length * characterSize, 0);
            int a = (int)anchor;
            return new Bounds(new Vector3((1 - a % 3) * size.x / 2, (a / 3 - 1) * size.y / 2, 0), size);
        }
    }

    public class GUIText : Behaviour { public string text = ""; }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(.5f, .5f, .5f, .5f);
        public Rect pixelInset;
    }

    public class FlareLayer : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to orthographic here, whereas Unity's default is perspective. The conversions
        /// below treat every camera as orthographic whatever this field holds.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float depth;
        public int cullingMask = -1;
        float? aspectValue;
        public float aspect { get { return aspectValue ?? (float)Screen.width / Screen.height; } set { aspectValue = value; } }

        public static Camera[] allCameras { get { return Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled && !c.destroyed).ToArray(); } }
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
        public static Camera mainCamera { get { return main; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Transform t = transform;
            return t.position + t.right * ((v.x - .5f) * 2 * orthographicSize * aspect) + t.up * ((v.y - .5f) * 2 * orthographicSize) + t.forward * v.z;
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) / (2 * orthographicSize * aspect) + .5f, Vector3.Dot(d, transform.up) / (2 * orthographicSize) + .5f, Vector3.Dot(d, transform.forward));
        }
        public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, .3f)), transform.forward); }

        internal bool Sees(Bounds b)
        {
            Vector3 c = WorldToViewportPoint(b.center);
            float ex = Mathf.Abs(b.extents.x) / (2 * orthographicSize * aspect), ey = Mathf.Abs(b.extents.y) / (2 * orthographicSize);
            return c.x + ex >= 0 && c.x - ex <= 1 && c.y + ey >= 0 && c.y - ey <= 1;
        }
    }

    // Records the name of each mesh drawn in the frame (cleared at the frame's start) so the host can print what the screen shows.
    public static class Graphics
    {
        public static readonly List<string> Drawn = new List<string>();
        public static readonly List<Material> DrawnMaterials = new List<Material>();
        /// <summary>
        /// Position and rotation are dropped in this stub, whereas Unity draws the mesh at that
        /// pose.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { DrawMesh(mesh, Matrix4x4.identity, material, layer); }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { Drawn.Add(mesh != null ? mesh.name : "none"); DrawnMaterials.Add(material); }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position, velocity; public float lifetime, size; public Color color; }

        [NonSerialized] List<Particle> particles = new List<Particle>();
        [NonSerialized] float playTime, emitted;
        [NonSerialized] bool playing;
        public float duration = 1, startSize = 1, startSpeed = 1, startLifetime = 1, emissionRate = 10;
        public int maxParticles = 100;
        public bool loop, playOnAwake;
        public Color startColor = Color.white;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; playTime = 0; }
        public void Stop() { playing = false; }
        public int GetParticles(Particle[] into)
        {
            int n = Math.Min(into.Length, particles.Count);
            particles.CopyTo(0, into, 0, n);
            return n;
        }
        public void SetParticles(Particle[] from, int count) { particles = from.Take(count).ToList(); }

        // Emits while playing (a non-looping system stops after its duration) and moves its particles.
        internal static void Advance(float dt)
        {
            foreach (ParticleSystem p in Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<ParticleSystem>().ToList())
            {
                for (int i = p.particles.Count - 1; i >= 0; i--)
                {
                    Particle q = p.particles[i];
                    q.position += q.velocity * dt; q.lifetime -= dt;
                    if (q.lifetime <= 0) p.particles.RemoveAt(i); else p.particles[i] = q;
                }
                if (!p.playing) continue;
                p.playTime += dt;
                for (p.emitted += p.emissionRate * dt; p.emitted >= 1 && p.particles.Count < p.maxParticles; p.emitted--)
                {
                    Vector3 dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized;
                    p.particles.Add(new Particle { position = p.transform.position + dir * p.startSize, velocity = dir * p.startSpeed, lifetime = p.startLifetime, size = p.startSize, color = p.startColor });
                }
                if (!p.loop && p.playTime >= p.duration) p.playing = false;
            }
        }
    }

    public class AudioClip : Object { public float length = 1; }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] AudioClip clipValue;
        public float volume = 1, pitch = 1, time;
        public bool loop, playOnAwake;
        public AudioClip clip { get { return clipValue; } set { clipValue = value; time = 0; } }
        public bool isPlaying { get { return playing; } }

        // Nothing plays on an inactive object or a disabled source.
        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            if (time >= clip.length) time = 0;
            playing = true;
            Host.Log((loop ? "music: " : "sound: ") + clip.name);
        }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; time = 0; }

        internal static void Advance(float dt)
        {
            foreach (AudioSource a in Host.Live().SelectMany(g => g.components).OfType<AudioSource>().Where(a => a.playing).ToList())
            {
                a.time += dt * a.pitch;
                if (a.time < a.clip.length) continue;
                if (a.loop) a.time %= a.clip.length; else a.Stop();
            }
        }
    }
}
