// Stand-in for the game engine's object model (old, pre-5 API): objects, game objects,
// components and scripts, enough for the game's scripts to run headless. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroy acts at once here, unlike Unity, which only marks the object and destroys it at the
	/// end of the current frame, so code that runs after Destroy in the same frame sees it already
	/// gone.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return (!a || !b) ? !a && !b : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && !this; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal virtual void DestroyNow() { destroyed = true; }
		internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object o)
		{
			if (o is GameObject go && go.asset) { Debug.LogError("Destroying assets is not permitted: " + go.name); return; }
			if (o) o.DestroyNow();
		}
		public static void DestroyImmediate(Object o) { Destroy(o); }

		/// <summary>Copies an object into the scene: a game object with its children and its
		/// components member by member, references inside the copy pointing into the copy.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			if (source == null) return original.CloneAsset();
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in source.transform)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParentLocal(go.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Only public fields are copied, unlike Unity, which also copies fields marked
			// SerializeField. A List or other non-array object that is not mapped into the copy
			// stays shared between original and copy, where Unity copies serializable fields by
			// value.
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object v = f.GetValue(from);
				if (v is Array a)
				{
					var clone = (Array)a.Clone();
					for (int i = 0; i < clone.Length; i++)
						if (clone.GetValue(i) is object e && map.TryGetValue(e, out object m)) clone.SetValue(m, i);
					v = clone;
				}
				else if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
				f.SetValue(to, v);
			}
			if (from is Behaviour b) ((Behaviour)to).enabledSelf = b.enabledSelf;
		}

		/// <summary>The active scene objects of a type, as an array of that element type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			IEnumerable<Object> found = type == typeof(GameObject)
				? Host.SceneObjects().Where(g => g.active)
				: Host.SceneObjects().Where(g => g.active).SelectMany(g => g.components).Where(type.IsInstanceOfType);
			Object[] list = found.ToArray();
			Array result = Array.CreateInstance(type, list.Length);
			Array.Copy(list, result, list.Length);
			return (Object[])result;
		}
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		internal bool activeSelf = true;
		public int layer;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			Host.objects.Add(this);
		}

		public bool active
		{
			get { return activeSelf && !destroyed; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
					if (b.awoken && b.enabledSelf) b.Call(value ? "OnEnable" : "OnDisable");
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds a script as the engine's serializer would: public arrays empty, public
		/// strings "" where the class left them null.</summary>
		public Component AddComponent(Type type)
		{
			// AddComponent calls no Awake or OnEnable itself, unlike Unity, which runs them during
			// AddComponent on an active object.
			var c = (Component)Activator.CreateInstance(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.GetValue(c) == null && f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.GetValue(c) == null && f.FieldType == typeof(string)) f.SetValue(c, "");
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>Calls the named method, private ones too, on every script of this object.</summary>
		public void SendMessage(string method)
		{
			// A method that no script has is skipped silently, unlike Unity's SendMessage, which
			// logs a "has no receiver" error by default.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(method);
		}

		/// <summary>
		/// Only an exact name matches, unlike Unity, which also takes a path such as "a/b".
		/// </summary>
		public static GameObject Find(string name) { return Host.SceneObjects().FirstOrDefault(g => g.active && g.name == name); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			destroyed = true;
			foreach (Transform child in transform) child.gameObject.DestroyNow();
			foreach (Component c in components.ToList()) c.DestroyNow();
			transform.SetParentLocal(null);
			Host.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public bool active { get { return gameObject.active; } set { gameObject.active = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public void SendMessage(string method) { gameObject.SendMessage(method); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole game object, unlike Unity, which
			// refuses it and logs an error.
			if (this is Transform && !gameObject.destroyed) { gameObject.DestroyNow(); return; }
			if (this is MonoBehaviour b && b.awoken && b.enabledSelf && gameObject.activeSelf) b.Call("OnDisable");
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledSelf = true;
		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value) return;
				enabledSelf = value;
				if (this is MonoBehaviour b && b.awoken && gameObject.activeSelf) b.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal void Call(string method)
		{
			MethodInfo m;
			if (!methods.TryGetValue((GetType(), method), out m))
			{
				for (Type t = GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(GetType(), method)] = m;
			}
			if (m == null) return;
			try { m.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		/// <summary>Runs to the first yield now; null resumes next frame, WaitForEndOfFrame at the
		/// end of this one.</summary>
		public void StartCoroutine(IEnumerator routine) { Host.Step(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class WaitForEndOfFrame { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
