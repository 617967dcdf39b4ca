// Stand-in for the Unity engine (UnityEngine): Object, with Unity's fake null, Destroy and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each object gets an id, and destroyed objects compare equal to null. Destroy calls are
	/// queued until RunPendingDestroys runs them. Instantiate rebuilds a GameObject tree object by
	/// object and component by component, then copies serialized fields, pointing references into
	/// the original tree at their copies.
	/// </summary>
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		internal string m_Name = "";
		internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			pendingDestroys.Add((obj, Time.timeD + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Alive(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c) c.DestroyComponent();
			else obj.destroyed = true;
		}

		// Runs the destroys that are due (end of frame); destroys requested meanwhile run too when due.
		internal static void RunPendingDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = pendingDestroys.FindAll(p => p.at <= Time.timeD + 1e-6);
				if (due.Count == 0) return;
				pendingDestroys.RemoveAll(p => p.at <= Time.timeD + 1e-6);
				foreach (var p in due) DestroyNow(p.obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject g ? g : target is Component c ? c.gameObject : null;
			// The root of the target's hierarchy is marked, so a component or child object keeps
			// its whole tree. Unity honours only root objects and warns for a child.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type) { var all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type) { return FindSceneObjects(type, false); }

		// The scene's objects of a type; inactive ones too when asked (Resources.FindObjectsOfTypeAll).
		internal static Object[] FindSceneObjects(Type type, bool includeInactive)
		{
			var found = new List<Object>();
			foreach (var go in GameObject.sceneObjects.ToArray())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original is GameObject g ? g : original is Component c ? c.gameObject : null;
			if (root == null)
			{
				// Here any other object is copied memberwise, so reference fields such as lists or
				// arrays stay shared with the original. Unity's Instantiate copies their
				// serialized data instead.
				var copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component src, Component dst)>();
			var created = new List<GameObject>();
			GameObject CopyTree(GameObject src, Transform parent)
			{
				var dst = new GameObject(src.m_Name, false) { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
				created.Add(dst);
				map[src] = dst;
				map[src.transform] = dst.transform;
				Transform st = src.transform, dt = dst.transform;
				if (parent != null) dt.SetParent(parent, false);
				dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
				foreach (var sc in src.components)
				{
					if (sc is Transform || sc.destroyed) continue;
					var dc = dst.AddRaw(sc.GetType());
					map[sc] = dc;
					pairs.Add((sc, dc));
				}
				foreach (var child in st.children.ToArray()) if (!child.gameObject.destroyed) CopyTree(child.gameObject, dt);
				return dst;
			}
			var newRoot = CopyTree(root, null);
			newRoot.m_Name = root.m_Name + "(Clone)";
			foreach (var (src, dst) in pairs) CopyFields(src, dst, map, 0);
			if (place) { newRoot.transform.position = position; newRoot.transform.rotation = rotation; }
			else { newRoot.transform.position = root.transform.position; newRoot.transform.rotation = root.transform.rotation; }
			foreach (var go in created) { go.building = false; GameObject.sceneObjects.Add(go); }
			foreach (var go in created) foreach (var comp in go.components.ToArray()) comp.Sync();
			return (Object)map[original];
		}

		static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] SerializedFields(Type type)
		{
			if (serializedFields.TryGetValue(type, out var cached)) return cached;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
			return serializedFields[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (var f in SerializedFields(src.GetType()))
				if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v);
		}

		// Unity's serialization: Object references (re-pointed inside the copied tree), values, arrays and lists
		// of them and [Serializable] classes by value; anything else is not serialized and keeps its fresh value.
		static bool TryCopy(object value, Type type, Dictionary<object, object> map, int depth, out object result)
		{
			result = value;
			if (value == null) return typeof(Object).IsAssignableFrom(type) || type.IsArray || type.IsValueType || type == typeof(string);
			if (value is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
			var vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return true;
			if (depth > 7) return false;
			if (value is Array arr)
			{
				var et = vt.GetElementType();
				var copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), et, map, depth + 1, out var e)) copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = vt.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(vt);
				foreach (var item in (IList)value) list.Add(TryCopy(item, et, map, depth + 1, out var e) ? e : null);
				result = list;
				return true;
			}
			if (!vt.IsDefined(typeof(SerializableAttribute), false) || vt.IsSubclassOf(typeof(Delegate))) return false;
			result = Activator.CreateInstance(vt, true);
			CopyFields(value, result, map, depth + 1);
			return true;
		}
	}
}
