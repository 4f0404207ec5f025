// Stand-in for Unity's core object model (UnityEngine.CoreModule): Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, Transform and RectTransform. Only what the game's
// scripts call; messages are sent by Host as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId = 1;
		private readonly int m_instanceId = s_nextId++;
		private string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get { return this is Component c && !c.m_destroyed && c.gameObject != null ? c.gameObject.name : m_name; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else m_name = value; }
		}

		public int GetInstanceID() { return m_instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_destroyed; }

		public override int GetHashCode() { return m_instanceId; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Assets.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Assets.Clone(original, parent); }
		/// <summary>
		/// The worldPositionStays argument is ignored in this stub, so the clone is placed as by
		/// the two-argument overload; Unity keeps the world position when it is true and the local
		/// position, rotation and scale when it is false.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Assets.Clone(original, parent); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) Host.DestroyLater(obj, t);
			else Host.DestroyAtEndOfFrame(obj);
		}

		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored in this stub, so an asset is passed to
		/// Host.DestroyNow like any scene object; Unity refuses to destroy an asset unless this
		/// flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Host.DestroyNow(obj); }

		/// <summary>
		/// Has an empty body in this stub, so nothing changes for the target, unlike Unity, which
		/// moves the target's root object out of the scene so that it survives a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		private Transform m_transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components) : this(name, false, components) { }

		internal GameObject(string name, bool asset, Type[] components)
		{
			this.name = name;
			m_isAsset = asset;
			bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			m_transform = rect ? new RectTransform() : new Transform();
			Attach(m_transform);
			if (!asset) Host.Register(this);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf) return false;
				Transform parent = m_transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool isAsset { get { return m_isAsset; } }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			if (!m_isAsset && wasActive != activeInHierarchy) Host.ActiveChanged(this, activeInHierarchy);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		/// <summary>Replaces the plain Transform by a RectTransform, keeping its place.</summary>
		internal RectTransform MakeRect()
		{
			if (m_transform is RectTransform rect) return rect;
			rect = new RectTransform();
			rect.m_gameObject = this;
			m_transform.CopyTo(rect);
			m_components[m_components.IndexOf(m_transform)] = rect;
			m_transform = rect;
			return rect;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(RectTransform).IsAssignableFrom(type)) return MakeRect();
			if (type.Namespace == "UnityEngine.UI" || type.GetCustomAttributes(typeof(RequireComponent), true).Any(a => ((RequireComponent)a).m_type == typeof(RectTransform))) MakeRect();
			Component c = Host.Create(type);
			Attach(c);
			if (!m_isAsset) Host.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c)); }

		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.m_isAsset) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				GameObject root = Host.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				Transform found = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
				return parts.Length == 1 ? root : found?.gameObject;
			}
			return Host.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awake;
		internal bool m_started;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject?.transform; } }

		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (gameObject != null && !gameObject.m_isAsset && gameObject.activeInHierarchy) Host.EnabledChanged(this, value);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine) { Host.StopCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutine(this, routine); }

		public void StopAllCoroutines() { Host.StopAllCoroutines(this); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Host.CreateObject(type);
			Host.Invoke(so, "Awake", null);
			Host.Invoke(so, "OnEnable", null);
			return so;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition;
		private Vector3 m_localScale = Vector3.one;

		internal void CopyTo(Transform other)
		{
			other.m_parent = m_parent;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = other;
			other.m_children.AddRange(m_children);
			foreach (Transform child in m_children) child.m_parent = other;
			other.m_localPosition = m_localPosition;
			other.m_localScale = m_localScale;
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (m_parent == parent) return;
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = parent;
			parent?.m_children.Add(this);
			if (worldPositionStays) position = world;
			if (!gameObject.m_isAsset && wasActive != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, gameObject.activeInHierarchy);
		}

		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				current = current.m_children.FirstOrDefault(c => c.gameObject.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		/// <summary>World position: the stand-in keeps no rotation; scales and offsets compose.</summary>
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 local) { return position + Vector3.Scale(lossyScale, local); }

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 s = lossyScale;
			Vector3 d = world - position;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>The size, taking stretched anchors against the parent's rect into account.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p)
				{
					Rect pr = p.rect;
					size += Vector2.Scale(anchorMax - anchorMin, new Vector2(pr.width, pr.height));
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
