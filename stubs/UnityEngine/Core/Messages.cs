// Stand-in for the Unity engine (UnityEngine): message dispatch by reflection (base classes and private methods too), cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Message methods are found by reflection over the type and its base classes, public or
	/// private, and cached per type and name. Call logs an exception from the method rather than
	/// passing it on, and starts a coroutine when the method returns an IEnumerator.
	/// SendToGameObject counts how many components had a receiver.
	/// </summary>
	internal static class Messages
	{
		internal sealed class Info
		{
			public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnEnable, OnDisable, OnDestroy;
		}

		static readonly Dictionary<Type, Info> infos = new Dictionary<Type, Info>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<MethodInfo, int> arity = new Dictionary<MethodInfo, int>();

		internal static Info For(Type t)
		{
			if (infos.TryGetValue(t, out var info)) return info;
			return infos[t] = new Info
			{
				Awake = Find(t, "Awake", false), Start = Find(t, "Start", false), Update = Find(t, "Update", false),
				FixedUpdate = Find(t, "FixedUpdate", false), LateUpdate = Find(t, "LateUpdate", false), OnGUI = Find(t, "OnGUI", false),
				OnEnable = Find(t, "OnEnable", false), OnDisable = Find(t, "OnDisable", false), OnDestroy = Find(t, "OnDestroy", false),
			};
		}

		// The most derived method of that name with 0 or 1 parameter, preferring the count that matches the argument.
		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (found == null || n == (withArg ? 1 : 0)) found = m;
					arity[m] = n;
				}
			return methods[key] = found;
		}

		internal static void Call(Component c, MethodInfo m, object arg)
		{
			if (m == null) return;
			object r;
			try { r = m.Invoke(c, arity[m] == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			catch (ArgumentException e) { Debug.LogException(e); return; }
			if (r is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
		}

		internal static bool Send(Component c, string method, object arg)
		{
			if (!(c is MonoBehaviour) || c.gameObject.isAsset) return false;
			var m = Find(c.GetType(), method, arg != null);
			Call(c, m, arg);
			return m != null;
		}

		internal static int SendToGameObject(GameObject go, string method, object arg)
		{
			int n = 0;
			if (go == null || go.isAsset) return 0;
			foreach (var c in go.components.ToArray()) if (!c.destroyed && Send(c, method, arg)) n++;
			return n;
		}
	}
}
