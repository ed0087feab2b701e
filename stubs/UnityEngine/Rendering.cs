// Stand-in for the engine's rendering, sound and animation components. Nothing is drawn or
// heard: each keeps the state the scripts set and read (materials, pixels, meshes, lines, clips
// that play for their length in game time).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool own;

		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!own) {
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					own = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}

		public Material[] materials
		{
			get { return new Material[] { material }; }
			set { material = value.FirstOrDefault(); }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material() { }
		public Material(Material source) { values = new Dictionary<string, object>(source.values); }

		T Get<T>(string key) { object v; return values.TryGetValue(key, out v) ? (T)v : default(T); }

		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public void SetTextureOffset(string name, Vector2 value) { values[name + " offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + " offset"); }
		public void SetTextureScale(string name, Vector2 value) { values[name + " scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get<Vector2>(name + " scale"); }

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Pixels in memory; a coordinate outside the texture repeats, as its wrap mode does.</summary>
	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }

		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		/// <summary>Would upload the pixels to the graphics card; there is none here.</summary>
		public void Apply() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		/// <summary>Each vertex's normal: the sum of its triangles' face normals, normalized.</summary>
		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				normals[a] += n; normals[b] += n; normals[c] += n;
			}
			for (int i = 0; i < normals.Length; i++)
				normals[i] = normals[i].normalized;
		}

		/// <summary>Bounds serve culling, which nothing does here, so none are kept.</summary>
		public void RecalculateBounds() { }

		/// <summary>Joins the meshes, each moved by its matrix; entries with no mesh are skipped.</summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance c in combine.Where(c => c.mesh != null)) {
				t.AddRange(c.mesh.triangles.Select(i => i + v.Count));
				v.AddRange(c.mesh.vertices.Select(p => c.transform.MultiplyPoint3x4(p)));
				u.AddRange(c.mesh.uv);
			}
			vertices = v.ToArray();
			uv = u.ToArray();
			triangles = t.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get { return sharedMesh ?? (sharedMesh = new Mesh()); }
			set { sharedMesh = value; }
		}
	}

	public class Projector : Behaviour
	{
		public bool orthographic;
		public float orthographicSize;
		public Material material;
	}

	public class Light : Behaviour
	{
		public float range = 10;
		public float intensity = 1;
	}

	public class Camera : Behaviour
	{
		/// <summary>The first live camera on an object tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public Vector3 worldVelocity;
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	/// <summary>A clip plays for its length in game time, or until stopped when it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool playOnAwake = true;
		public AudioVelocityUpdateMode velocityUpdateMode;
		bool playing;
		float started;

		public void Play()
		{
			playing = true;
			started = Time.time;
		}

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - started < clip.length); }
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public AnimationClip clip;
	}

	/// <summary>Plays a clip for its length in game time.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;
		float started;

		public AnimationState this[string name]
		{
			get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
		}

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }

		public bool Play(string animation)
		{
			current = this[animation];
			started = Time.time;
			return current != null;
		}

		public bool isPlaying
		{
			get { return current != null && Time.time - started < current.clip.length; }
		}
	}
}
