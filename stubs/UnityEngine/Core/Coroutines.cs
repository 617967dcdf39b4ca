// Stand-in for the Unity engine (UnityEngine): coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Child, Async }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Wait wait;
		internal double at;
		internal int frame;
		internal long stamp;
		internal AsyncOperation op;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		static long stamps;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			running.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.done) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			co.frame = Time.frameCount;
			co.stamp = ++stamps;
			co.wait = Coroutine.Wait.Frame;
			if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.at = Time.timeD + w.seconds; }
			else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.Fixed;
			else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
			else if (y is AsyncOperation op) { co.wait = Coroutine.Wait.Async; co.op = op; }
			else if (y is Coroutine || y is IEnumerator)
			{
				var child = y as Coroutine ?? Start(co.owner, (IEnumerator)y);
				if (child != null && !child.done) { co.wait = Coroutine.Wait.Child; child.waiters.Add(co); }
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
			foreach (var w in co.waiters) if (w.wait == Coroutine.Wait.Child) Advance(w);
		}

		// Resumes the coroutines waiting on that kind of point in the frame (only those that yielded before it started).
		internal static void Resume(Coroutine.Wait kind)
		{
			long limit = stamps;
			foreach (var co in running.ToArray())
			{
				if (co.done || co.stamp > limit) continue;
				bool resume = co.wait == kind;
				if (kind == Coroutine.Wait.Frame)
					resume = co.frame < Time.frameCount && (co.wait == Coroutine.Wait.Frame || co.wait == Coroutine.Wait.Seconds && Time.timeD >= co.at - 1e-6
						|| co.wait == Coroutine.Wait.Async && co.op.isDone);
				if (resume) Advance(co);
			}
		}

		internal static void Stop(Coroutine co)
		{
			if (co == null) return;
			co.done = true;
			running.Remove(co);
		}
		internal static void StopAll(Component owner)
		{
			if (running.Count == 0) return;
			foreach (var co in running.ToArray()) if (co.owner == (object)owner) Stop(co);
		}
	}
}
