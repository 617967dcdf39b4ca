// Stand-in for the Unity engine (UnityEngine): GameObject, scene list, activation and look-ups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Cube exists in this stub, while Unity also offers Sphere, Capsule, Cylinder, Plane and
	/// Quad.
	/// </summary>
	public enum PrimitiveType { Cube = 3 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true, isAsset, building, dontDestroy;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			m_Name = name;
			building = !register;
			m_Transform = (Transform)AddRaw(typeof(Transform));
			if (register) sceneObjects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted in this stub, while Unity throws when assigning a tag not defined
		/// in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		internal bool Live { get { return !destroyed && !isAsset && !building && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy) SyncTree();
		}

		internal List<GameObject> Tree()
		{
			var list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++) foreach (var t in list[i].transform.children) list.Add(t.gameObject);
			return list;
		}
		internal void SyncTree() { foreach (var go in Tree()) foreach (var c in go.components.ToArray()) c.Sync(); }

		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) { Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!"); return null; }
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (!rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = AddRaw(componentType);
			c.Sync();
			return c;
		}

		public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t && !c.destroyed) l.Add(t); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			foreach (var go in Tree()) if (includeInactive || go.activeInHierarchy) l.AddRange(go.GetComponents<T>());
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() { var all = GetComponentsInChildren<T>(false); return all.Length > 0 ? all[0] : default; }
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Live) return;
			if (Messages.SendToGameObject(this, methodName, value) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			var path = name.Split('/');
			bool rooted = name.StartsWith("/");
			foreach (var go in sceneObjects)
			{
				if (!go.activeInHierarchy || go.destroyed) continue;
				var t = go.transform;
				int i = path.Length - 1;
				for (; i >= (rooted ? 1 : 0) && t != null && t.name == path[i]; i--) t = t.parent;
				if (i < (rooted ? 1 : 0) && (!rooted || t == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives null here and an empty array below, unlike Unity, which throws
		/// for both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { var all = FindGameObjectsWithTag(tag); return all.Length > 0 ? all[0] : null; }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return sceneObjects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray(); }

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
			return go;
		}

		internal void DestroyTree()
		{
			var tree = Tree();
			foreach (var go in tree) foreach (var c in go.components.ToArray()) c.SetOn(false);
			foreach (var go in tree)
				foreach (var c in go.components.ToArray())
				{
					Coroutines.StopAll(c);
					if (c.awoken) Messages.Call(c, c.info.OnDestroy, null);
					c.destroyed = true;
				}
			foreach (var go in tree) { go.destroyed = true; sceneObjects.Remove(go); }
			transform.DetachFromParent();
		}
	}
}
