// Stand-in of the game engine's rendering, audio, animation and GUI components, written for this
// project: they hold the state the scripts read and write and render or play nothing. Audio clips
// play for their length in real time, animation clips for theirs in scaled time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }

	public partial class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material() { }
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; foreach (var p in source.properties) properties[p.Key] = p.Value; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetTextureOffset(string property, Vector2 offset) { if (property == "_MainTex") mainTextureOffset = offset; else properties[property + "Offset"] = offset; }
		public Vector2 GetTextureOffset(string property) { return property == "_MainTex" ? mainTextureOffset : properties.TryGetValue(property + "Offset", out object v) ? (Vector2)v : Vector2.zero; }
		public void SetTextureScale(string property, Vector2 scale) { if (property == "_MainTex") mainTextureScale = scale; else properties[property + "Scale"] = scale; }
	}

	public partial class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		internal static Mesh Primitive(PrimitiveType type)
		{
			// Unity's built-in plane has 121 vertices and its cube 24 (four per face). Here the
			// plane has only its four corners, and every other type, spheres included, gets an
			// eight-corner cube.
			float h = type == PrimitiveType.Plane ? 5f : 0.5f;
			if (type == PrimitiveType.Plane)
				return new Mesh { name = "Plane", vertices = new[] { new Vector3(-h, 0, -h), new Vector3(-h, 0, h), new Vector3(h, 0, h), new Vector3(h, 0, -h) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
			var m = new Mesh { name = type.ToString() };
			m.vertices = new[] { new Vector3(-h, -h, -h), new Vector3(h, -h, -h), new Vector3(h, h, -h), new Vector3(-h, h, -h), new Vector3(-h, -h, h), new Vector3(h, -h, h), new Vector3(h, h, h), new Vector3(-h, h, h) };
			m.triangles = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5 };
			return m;
		}
	}
	public partial class MeshFilter : Component { public Mesh mesh, sharedMesh; }

	public partial class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];
		// Instanced materials belong to the renderer that made them: a clone's renderer instances its own.
		int owner;
		bool instanced { get { return owner == GetInstanceID(); } set { owner = value ? GetInstanceID() : 0; } }
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
		public Material[] sharedMaterials { get { return shared; } set { shared = value; instanced = false; } }
		public Material[] materials
		{
			get
			{
				if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class LineRenderer : Renderer
	{
		internal readonly List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward }; // the engine's two default points
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main { get { GameObject go = GameObject.FindWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); } }
		public static Camera mainCamera { get { return main; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			float ty = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var local = new Vector3((p.x / Screen.width * 2f - 1f) * ty * aspect, (p.y / Screen.height * 2f - 1f) * ty, 1f);
			return new Ray(transform.position, transform.TransformDirection(local));
		}
	}

	public partial class Light : Behaviour { public float intensity = 1f; }
	public partial class LensFlare : Behaviour { public float brightness = 1f; }
	public partial class ParticleEmitter : Component { public bool emit = true; }

	public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }
	public partial class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }
	public partial class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
	}
	public partial class Animation : Behaviour, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		readonly List<AnimationState> states = new List<AnimationState>();
		static readonly List<Animation> all = new List<Animation>();
		public Animation() { all.Add(this); }
		public void AddClip(AnimationClip clip, string newName) { states.RemoveAll(s => s.name == newName); states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode }); if (this.clip == null) this.clip = clip; }
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public System.Collections.IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) o.enabled = false;
			// Unity does not rewind an animation that is already playing when Play is called
			// again. This stub always resets the time.
			s.enabled = true; s.time = s.speed < 0 ? s.length : 0f;
			return true;
		}
		/// <summary>
		/// Unity's CrossFade blends over a fade length, 0.3 seconds by default. Here the switch is
		/// instant, and nothing happens if the state is already enabled.
		/// </summary>
		public void CrossFade(string name) { AnimationState s = this[name]; if (s != null && !s.enabled) Play(name); }
		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
		internal static void Advance(float dt)
		{
			all.RemoveAll(a => a.destroyed || a.gameObject != null && a.gameObject.destroyed);
			foreach (Animation a in all.ToList())
				foreach (AnimationState s in a.states.Where(s => s.enabled))
				{
					s.time += dt * s.speed;
					if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever) continue;
					if (s.time > s.length || s.time < 0) { s.time = Mathf.Clamp(s.time, 0, s.length); s.enabled = false; }
				}
		}
	}

	public enum AudioRolloffMode { Custom = 2 }
	public partial class AudioClip : Object { public float length = 1f; }
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, maxDistance = 500f, spread, time;
		public bool mute, loop;
		public AudioRolloffMode rolloffMode;
		bool playing, paused;
		public readonly List<AudioClip> played = new List<AudioClip>();
		static readonly List<AudioSource> all = new List<AudioSource>();
		public AudioSource() { all.Add(this); }
		public bool isPlaying { get { return playing && !paused; } }
		public void Play() { if (clip == null) return; playing = true; paused = false; time = 0; played.Add(clip); }
		public void Stop() { playing = false; paused = false; time = 0; }
		public void Pause() { if (playing) paused = true; }
		internal static void Advance(float dt)
		{
			all.RemoveAll(a => a.destroyed || a.gameObject != null && a.gameObject.destroyed);
			foreach (AudioSource a in all.Where(a => a.isPlaying))
			{
				a.time += dt;
				if (a.time >= a.clip.length) { if (a.loop) a.time -= a.clip.length; else a.Stop(); }
			}
		}
	}

	public partial class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
		/// <summary>
		/// A GUIText never passes HitTest here, because the empty rect contains no point. Unity
		/// tests the area of the drawn text.
		/// </summary>
		internal virtual Rect GetScreenRect() { return new Rect(0, 0, 0, 0); }
	}
	public partial class GUIText : GUIElement { public string text = ""; }
	public partial class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;
		/// <summary>
		/// The transform's scale is ignored. In Unity, a GUITexture's local x and y scale also add
		/// that fraction of the screen to its size.
		/// </summary>
		internal override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void DrawTexture(Rect position, Texture image) { }
	}
	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
