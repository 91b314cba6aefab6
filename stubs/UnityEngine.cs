// Stand-in for the Unity engine: only the members the game's scripts call, doing the plain work
// on one scene list, plus Host.Frame for the start and the tests. It is not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		void Authenticate(Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	public class LocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			if (Social.Active == null) callback(false); else Social.Active.Authenticate(callback);
		}
	}
}

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>Clones a prefab into the scene: its name, tag and a new component of each of its types.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject from = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject clone = new GameObject(from.name) { tag = from.tag };
			// Each cloned component gets default field values and no child object is cloned,
			// unlike Unity, which copies the original's values and children.
			foreach (Component c in from.components.Skip(1)) clone.AddComponent(c.GetType());
			clone.transform.position = position;
			return original is GameObject ? (T)(Object)clone : (T)(Object)clone.components.First(c => c.GetType() == original.GetType());
		}

		/// <summary>
		/// The game object is removed at once, where Unity waits for the end of the frame. Given a
		/// component, this removes nothing, where Unity removes that component.
		/// </summary>
		public static void Destroy(Object obj) => GameObject.scene.Remove(obj as GameObject);
	}

	public class GameObject : Object
	{
		public static List<GameObject> scene = new List<GameObject>();
		public string tag = "Untagged";
		public bool activeSelf = true;
		public List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		/// <summary>
		/// Only the flag changes. Unity also calls OnEnable or OnDisable and hides the object's
		/// children along with it.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// Only the parent's position is added. The parent's rotation and scale, which Unity
			// applies, are ignored.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform FindChild(string name) => GameObject.scene.Find(g => g.transform.parent == this && g.name == name)?.transform;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Sprite : Object { }
	public class Rigidbody2D : Component { }
	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = new Color { a = 1f };
	}

	public struct Color
	{
		public float a;
	}

	public class AudioSource : Component
	{
		public void Play() => Console.WriteLine("sound played: " + gameObject.name);
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	public class Camera : Component
	{
		public static Camera main;
		public float orthographicSize = 5f;
		public int pixelWidth = 1280;
		public int pixelHeight = 720;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2 * orthographicSize / pixelHeight;
			return transform.position + new Vector3((p.x - pixelWidth / 2f) * unit, (p.y - pixelHeight / 2f) * unit, 0);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction: the enabled collider of an active object that holds the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (GameObject g in GameObject.scene)
			{
				CircleCollider2D c = g.GetComponent<CircleCollider2D>();
				Vector2 d = g.transform.position - origin;
				// Only circle colliders are tested and the direction is ignored, unlike Unity,
				// which casts along the direction against every 2D collider.
				if (g.activeSelf && c != null && c.enabled && d.x * d.x + d.y * d.y <= c.radius * c.radius) return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D();
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	/// <summary>The mouse release and position that the host gave for one frame.</summary>
	public static class Input
	{
		public static bool mouseUp;
		public static Vector3 mousePosition;
		/// <summary>
		/// The button number is ignored, unlike Unity, which answers for that button alone.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => mouseUp;
		public static void ResetInputAxes() => mouseUp = false;
	}

	/// <summary>Ints kept in a small text file in the working folder, one key=value a line.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";

		static Dictionary<string, int> Read() => File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) => Read().ContainsKey(key);
		public static int GetInt(string key) => Read().GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> all = Read();
			all[key] = value;
			File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		public static bool hasQuit;
		public static void Quit() => hasQuit = true;
	}

	/// <summary>Hands sign-in and the leaderboard to the active platform; with none, sign-in answers false.</summary>
	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active;
		public static SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active == null) callback(false); else Active.ReportScore(score, board, callback);
		}

		public static void ShowLeaderboardUI() => Active?.ShowLeaderboardUI();
	}

	/// <summary>The host's part (the start and the tests): one frame of dt seconds.</summary>
	public static class Host
	{
		public static void Frame(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			List<MonoBehaviour> behaviours = GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "OnEnable");
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.activeSelf)) Call(b, "Update");
			Input.mouseUp = false;
		}

		static void Call(MonoBehaviour b, string message) =>
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
	}
}
