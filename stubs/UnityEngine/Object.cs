// Stand-in for the Unity engine's object model (not Unity): Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform and RectTransform, Instantiate and Destroy, the message
// methods, coroutines and the frame loop that the host calls. Written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (Type t in components)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.all.Add(c);
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children) child.gameObject.Collect(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines)
				if (c.owner == this) c.done = true;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done, endOfFrame;
		internal int frame;
		internal float until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class Transform : Component
	{
		[SerializeField] Vector3 _localPosition;
		[SerializeField] Quaternion _localRotation = Quaternion.identity;
		[SerializeField] Vector3 _localScale = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation { get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; } }
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = _localRotation * Vector3.Scale(_localScale, point) + _localPosition;
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(_localRotation) * ((_parent == null ? point : _parent.InverseTransformPoint(point)) - _localPosition);
			return new Vector3(p.x / _localScale.x, p.y / _localScale.y, p.z / _localScale.z);
		}

		public Transform parent { get { return _parent; } set { SetParent(value); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = gameObject.activeInHierarchy;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = p;
				_localRotation = parent == null ? r : Quaternion.Inverse(parent.rotation) * r;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
			Engine.ActiveChanged(gameObject, was);
		}

		internal void SetParentRaw(Transform parent)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if (parent != null) parent.children.Add(this);
		}

		/// <summary>
		/// A root object always reports index 0 and SetSiblingIndex does nothing for it, unlike
		/// Unity, which keeps an order among a scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 _sizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 _pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; } }
		public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; } }
		public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
		public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }

		/// <summary>The pivot's place from its anchors; here the local position's x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>The anchors' share of the parent's rect (the screen at the top) plus sizeDelta.</summary>
		public Rect rect
		{
			get
			{
				RectTransform p = parent as RectTransform;
				float pw = p == null ? Screen.width : p.rect.width, ph = p == null ? Screen.height : p.rect.height;
				float w = (_anchorMax.x - _anchorMin.x) * pw + _sizeDelta.x, h = (_anchorMax.y - _anchorMin.y) * ph + _sizeDelta.y;
				return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
			}
		}
	}

	/// <summary>The frame loop and the message methods; the host calls Frame once a frame.</summary>
	public static class Engine
	{
		internal static readonly List<Component> all = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool inUpdate;

		public static void Frame()
		{
			Time.frameCount++;
			// Time moves by exactly one over targetFrameRate each frame, or a sixtieth of a second
			// when that is zero or less, whatever real time has passed; Unity instead measures how
			// long the last frame took.
			Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.time += Time.deltaTime;
			inUpdate = true;
			foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray())
				if (b.live && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			// Only Start and Update are sent in this frame loop; unlike Unity, LateUpdate and
			// FixedUpdate are never called.
			foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray())
				if (b.live && b.started) Send(b, "Update");
			Resume(false);
			inUpdate = false;
			Resume(true);
			coroutines.RemoveAll(c => c.done);
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				Kill(o);
			}
			Input.EndFrame();
		}

		/// <summary>Sends a message to every live behaviour, as the screen's size change does.</summary>
		public static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray())
				if (b.live) Send(b, message);
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.endOfFrame == endOfFrame && c.frame <= Time.frameCount && Time.time >= c.until)
					Step(c);
		}

		internal static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more || c.done)
			{
				c.done = true;
				return;
			}
			// Only WaitForSeconds and WaitForEndOfFrame change the wait; any other yielded value,
			// a Coroutine included, resumes the routine on the next frame, whereas Unity waits for
			// a yielded Coroutine to finish.
			object y = c.routine.Current;
			WaitForSeconds w = y as WaitForSeconds;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.until = w == null ? 0f : Time.time + w.seconds;
			c.frame = Time.frameCount + (c.endOfFrame && inUpdate ? 0 : 1);
		}

		internal static void Send(MonoBehaviour b, string message)
		{
			Type type = b.GetType();
			MethodInfo m;
			if (!methods.TryGetValue((type, message), out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods[(type, message)] = m;
			}
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.live = true;
				Send(b, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (!b.live) return;
			b.live = false;
			Send(b, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (go.activeInHierarchy) Wake(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		/// <summary>Deactivation ends the coroutines of the object's behaviours.</summary>
		static void Deactivate(GameObject go)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				Sleep(b);
				b.StopAllCoroutines();
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else Sleep(b);
		}

		internal static void QueueDestroy(Object o)
		{
			if (o != null && !doomed.Contains(o)) doomed.Add(o);
		}

		static void Kill(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				KillComponent((Component)o);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			foreach (Component c in go.components.ToArray()) KillComponent(c);
			go.transform.SetParentRaw(null);
			go.destroyed = true;
		}

		static void KillComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Sleep(b);
				b.StopAllCoroutines();
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
			all.Remove(c);
			c.gameObject.components.Remove(c);
		}
	}

	/// <summary>
	/// Instantiate: copies a hierarchy with its components and their serialized fields. References
	/// into the copied hierarchy point at the copy; those outside are kept.
	/// </summary>
	static class Cloner
	{
		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (copy.activeInHierarchy) Engine.Activate(copy);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
			return copy;
		}

		static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
						f.SetValue(copy, CopyValue(f.GetValue(source), map));
		}

		static bool Serializable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsSerializable || t.IsEnum;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
			Type t = value.GetType();
			Array a = value as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			IList l = value as IList;
			if (l != null)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			if (!t.IsClass || t == typeof(string)) return value;
			object copy = Activator.CreateInstance(t, true);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
