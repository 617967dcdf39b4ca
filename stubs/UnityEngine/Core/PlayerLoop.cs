// Stand-in for the Unity engine (UnityEngine): the frame loop (host-facing, not Unity's API).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Step advances time by a fixed 1/30 s and runs the posted actions and Start. It then
	/// runs as many FixedUpdate and physics steps as the fixed clock owes, followed by Update,
	/// LateUpdate, OnGUI, the coroutines and the due destroys, and last any pending load.
	/// </summary>
	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 30f;
		internal static bool inFrame;
		static readonly List<Action> posted = new List<Action>();

		public static void Post(Action action) { posted.Add(action); }

		public static void Run(float seconds)
		{
			double end = Time.unscaledD + seconds - 1e-6;
			while (Time.unscaledD < end && !Application.quitRequested) Step();
		}

		public static void Step()
		{
			inFrame = true;
			try
			{
				Time.Advance(FrameTime);
				var actions = posted.ToArray();
				posted.Clear();
				foreach (var a in actions)
				{
					try { a(); }
					catch (Exception e) { Debug.LogException(e); }
				}
				Input.BeginFrame();
				GUI.BeginFrame();
				Starts();
				while (Time.fixedDeltaTime > 0f && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
				{
					Time.fixedTimeD += Time.fixedDeltaTime;
					Time.inFixed = true;
					try
					{
						Each(i => i.FixedUpdate);
						Physics.Simulate(Time.fixedDeltaTime);
						Coroutines.Resume(Coroutine.Wait.Fixed);
					}
					finally { Time.inFixed = false; }
				}
				Starts();
				Each(i => i.Update);
				Coroutines.Resume(Coroutine.Wait.Frame);
				Each(i => i.LateUpdate);
				Each(i => i.OnGUI);
				Coroutines.Resume(Coroutine.Wait.EndOfFrame);
				Object.RunPendingDestroys();
			}
			finally { inFrame = false; }
			Application.RunPendingLoad();
		}

		// The enabled components on active objects, rebuilt when any of them changes (the list is never mutated).
		internal static int liveVersion;
		static int builtVersion = -1;
		static List<Component> live;
		static List<Component> Live()
		{
			if (builtVersion == liveVersion) return live;
			live = new List<Component>();
			foreach (var go in GameObject.sceneObjects) if (go.transform.parent == null) AddLive(go, live);
			builtVersion = liveVersion;
			return live;
		}
		static void AddLive(GameObject go, List<Component> list)
		{
			if (!go.m_Active) return;
			foreach (var c in go.components) if (c.onEnabled) list.Add(c);
			foreach (var t in go.transform.children) AddLive(t.gameObject, list);
		}
		static void Starts()
		{
			foreach (var c in Live())
				if (!c.started && c.onEnabled)
				{
					c.started = true;
					Messages.Call(c, c.info.Start, null);
				}
		}
		static void Each(Func<Messages.Info, MethodInfo> pick)
		{
			foreach (var c in Live())
			{
				var m = pick(c.info);
				if (m != null && c.started && c.onEnabled) Messages.Call(c, m, null);
			}
		}

		public static void ResetWorld()
		{
			foreach (var go in GameObject.sceneObjects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			GameObject.sceneObjects.Clear();
			liveVersion++;
			Object.pendingDestroys.Clear();
			Coroutines.running.Clear();
			posted.Clear();
			Application.Reset();
			Resources.registry.Clear();
			Time.Reset();
			PlayerPrefs.Reset();
			Physics.ResetState();
			Input.ResetState();
			GUI.ResetState();
			RenderSettings.ResetState();
		}
	}
}
