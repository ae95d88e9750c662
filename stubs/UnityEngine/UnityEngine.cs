// Stand-in for the Unity engine: the members the game's scripts call, and the host's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static readonly Vector3 forward = new Vector3(0, 0, 1), back = new Vector3(0, 0, -1), up = new Vector3(0, 1, 0), down = new Vector3(0, -1, 0), right = new Vector3(1, 0, 0);
	public float magnitude => MathF.Sqrt(Dot(this, this));
	public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
}

public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		float half = angle * Mathf.Deg2Rad / 2;
		Vector3 v = axis.normalized * MathF.Sin(half);
		return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
	}
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
	public static Quaternion FromToRotation(Vector3 a, Vector3 b) {
		Vector3 c = Vector3.Cross(a, b);
		float w = a.magnitude * b.magnitude + Vector3.Dot(a, b), m = MathF.Sqrt(Vector3.Dot(c, c) + w * w);
		return m < 1e-6f ? identity : new Quaternion(c.x / m, c.y / m, c.z / m, w / m);
	}
	// Forward along forward, up as near upwards as it goes.
	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
		Vector3 f = forward.normalized;
		Quaternion q = Euler(-MathF.Asin(Mathf.Clamp(f.y, -1, 1)) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
		Vector3 u = q * Vector3.up;
		return q * AngleAxis(MathF.Atan2(Vector3.Dot(Vector3.Cross(u, upwards), f), Vector3.Dot(u, upwards)) * Mathf.Rad2Deg, Vector3.forward);
	}
	// The inverse of Euler, each angle in [0, 360).
	public Vector3 eulerAngles { get {
		Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
		return new Vector3(Deg(MathF.Asin(Mathf.Clamp(-f.y, -1, 1))), Deg(MathF.Atan2(f.x, f.z)), Deg(MathF.Atan2(r.y, u.y)));
	} }
	static float Deg(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new Color(1, 1, 1, 1);
	public static Color Lerp(Color a, Color b, float t) => new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
}

public static class Mathf {
	public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
	public static float Abs(float f) => MathF.Abs(f);
	public static float Sin(float f) => MathF.Sin(f);
	public static float Round(float f) => MathF.Round(f);
	public static float Clamp(float f, float min, float max) => f < min ? min : f > max ? max : f;
	public static float Clamp01(float f) => Clamp(f, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public static class Random {
	static System.Random random = new();
	public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	public static Vector3 insideUnitSphere => new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1)).normalized * Range(0, 1);
}

public class Object {
	static bool Alive(Object o) => (object)o != null && !(o is Component c ? c.gameObject : (GameObject)o).destroyed;
	public static implicit operator bool(Object o) => Alive(o);
	public static bool operator ==(Object a, Object b) => a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	// Removed with its children at the end of the frame once due.
	public static void Destroy(Object obj, float delay = 0) => Engine.due[(GameObject)obj] = Time.time + delay;
	public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
	public static T[] FindObjectsOfType<T>() => Engine.scene.SelectMany(g => g.components).OfType<T>().ToArray();
	// Copies the original's game object with its components' fields.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		// Only the original's own components are copied, each by a shallow member copy, and its
		// child objects are not; Unity's Instantiate clones the whole hierarchy below the
		// original.
		GameObject source = ((Component)original).gameObject, copy = new GameObject(source.name);
		copy.components.AddRange(source.components.Skip(1).Select(c => (Component)c.MemberwiseClone()));
		foreach (var c in copy.components) c.gameObject = copy;
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		foreach (var m in copy.components.OfType<MonoBehaviour>()) m.Call("Awake");
		return copy.components[source.components.IndexOf((Component)original)];
	}
}

public class GameObject : Object {
	public string name;
	public Transform transform;
	internal bool destroyed;
	internal List<Component> components = new();
	public GameObject(string name) {
		this.name = name;
		components.Add(transform = new Transform { gameObject = this });
		Engine.scene.Add(this);
	}
	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public T GetComponentInChildren<T>() => Engine.scene.Where(g => g.transform.IsUnder(transform)).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		if (c is Transform t) { t.parent = transform.parent; components[0] = transform = t; }
		else components.Add(c);
		(c as MonoBehaviour)?.Call("Awake");
		return c;
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public AudioSource audio => GetComponent<AudioSource>();
	public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	public Light light => GetComponent<Light>();
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour {
	internal bool started;
	internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Transform : Component {
	public Transform parent;
	public Vector3 localPosition, localScale;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 position {
		get => parent ? parent.position + parent.rotation * localPosition : localPosition;
		set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
	}
	public Quaternion rotation {
		get => parent ? parent.rotation * localRotation : localRotation;
		set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
	}
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 right => rotation * Vector3.right;
	internal bool IsUnder(Transform root) => this == root || parent && parent.IsUnder(root);
}

public class RectTransform : Transform { public Vector2 anchoredPosition; }

public class Collider : Component { }
public class SphereCollider : Collider { public float radius; }

public struct RaycastHit { public Collider collider; }

public static class Physics {
	// The nearest sphere collider that the ray meets from outside.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
		hit = new RaycastHit();
		float nearest = float.MaxValue;
		foreach (SphereCollider s in Object.FindObjectsOfType<SphereCollider>()) {
			Vector3 o = origin - s.transform.position;
			float b = Vector3.Dot(o, direction.normalized), t = -b - MathF.Sqrt(b * b - Vector3.Dot(o, o) + s.radius * s.radius);
			if (t >= 0 && t < nearest) { nearest = t; hit.collider = s; }
		}
		return hit.collider != null;
	}
}

public class Camera : Behaviour {
	/// <summary>
	/// Returns the first enabled camera of any kind; Unity's Camera.main instead looks for an
	/// enabled camera tagged MainCamera.
	/// </summary>
	public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
	// 60 degree vertical field of view; z is the depth.
	public Vector3 WorldToScreenPoint(Vector3 p) {
		Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
		float f = Screen.height / 2 / MathF.Tan(30 * Mathf.Deg2Rad) / v.z;
		return new Vector3(Screen.width / 2 + v.x * f, Screen.height / 2 + v.y * f, v.z);
	}
}

// The host's part.
public static class Engine {
	public static List<GameObject> scene = new();
	internal static Dictionary<GameObject, float> due = new();
	static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();
	static void Begin(MonoBehaviour m) { if (!m.started) { m.started = true; m.Call("Start"); } }

	public static void Frame(float deltaTime) {
		Time.time += Time.deltaTime = deltaTime;
		Time.timeSinceLevelLoad += deltaTime;
		// Start runs before a behaviour's first update.
		foreach (var m in Behaviours()) Begin(m);
		// FixedUpdate runs exactly once per frame with the frame's delta time; Unity runs it on a
		// separate fixed timestep, zero or more times per frame.
		foreach (var m in Behaviours()) m.Call("FixedUpdate");
		foreach (var m in Behaviours()) { Begin(m); m.Call("Update"); }
		foreach (var g in due.Where(d => d.Value <= Time.time).Select(d => d.Key).ToList()) {
			due.Remove(g);
			foreach (var gone in scene.Where(s => s.transform.IsUnder(g.transform)).ToList()) { gone.destroyed = true; scene.Remove(gone); }
		}
		Input.Clear();
	}

	public static void Reset() {
		scene.Clear();
		due.Clear();
		Time.time = Time.timeSinceLevelLoad = 0;
		Input.acceleration = Vector3.back;
		Input.mousePosition = default;
		Input.held.Clear();
		Input.Clear();
		Screen.lockCursor = false;
		Application.loadedLevelName = null;
	}
}

public static class Time { public static float time, deltaTime, timeSinceLevelLoad; }

public enum KeyCode { Space, LeftShift, LeftControl, Mouse0, Mouse1 }

public static class Input {
	// Lying flat.
	public static Vector3 acceleration = Vector3.back, mousePosition;
	// Keys held, and keys pressed and mouse axes for this frame.
	public static HashSet<KeyCode> held = new(), pressed = new();
	public static Dictionary<string, float> axes = new();
	public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
	public static bool GetKey(KeyCode key) => held.Contains(key) || pressed.Contains(key);
	public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
	public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
	/// <summary>
	/// An axis not set this frame reads 0 here; Unity throws for an axis name that is not set up in
	/// its input settings.
	/// </summary>
	public static float GetAxis(string name) => axes.GetValueOrDefault(name);
	internal static void Clear() { pressed.Clear(); axes.Clear(); }
}

/// <summary>
/// Fixed at 960 by 540 here; Unity reports the actual screen or window size.
/// </summary>
public static class Screen { public static int width = 960, height = 540; public static bool lockCursor; }

public static class Application {
	public static string loadedLevelName;
	/// <summary>
	/// Only records the name and restarts timeSinceLevelLoad, so the scene's objects stay; Unity's
	/// LoadLevel replaces them with those of the named scene.
	/// </summary>
	public static void LoadLevel(string name) { loadedLevelName = name; Time.timeSinceLevelLoad = 0; }
}

public class AudioSource : Component {
	public float volume;
	public int plays;
	/// <summary>
	/// Only counts calls and plays nothing, unlike Unity's AudioSource.
	/// </summary>
	public void Play() => plays++;
}

public class ParticleSystem : Component {
	public float emissionRate;
	public Color startColor;
	public int emitted;
	/// <summary>
	/// Only adds to a count and creates no particles, unlike Unity's ParticleSystem.Emit.
	/// </summary>
	public void Emit(int count) => emitted += count;
}

public class Light : Behaviour { public float intensity; }

public class Canvas : Behaviour { }
