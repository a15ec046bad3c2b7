// Stand-in for the Unity engine's host loop: not Unity's code. It keeps the loaded level's objects and
// coroutines and runs simulated frames at 60 a second, so the project's scripts run as Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const double FrameSeconds = 1.0 / 60;
		public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		public static readonly List<GameObject> Objects = new List<GameObject>();
		public static long Frame;
		internal static string pendingLevel;
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static double Time { get { return Frame * FrameSeconds; } }

		/// <summary>Replaces the loaded level with the one registered under name, at once.</summary>
		public static void Load(string name)
		{
			Objects.Clear();
			routines.Clear();
			started.Clear();
			pendingLevel = null;
			Levels[name]();
		}

		public static void Run(double seconds)
		{
			for (long end = Frame + (long)Math.Round(seconds / FrameSeconds); Frame < end; )
				Step();
		}

		/// <summary>
		/// Only Start and Update are called, unlike Unity, which also calls Awake, OnEnable,
		/// LateUpdate and others.
		/// </summary>
		static void Step()
		{
			Frame++;
			var scripts = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var script in scripts.Where(s => s.enabled && started.Add(s)))
				Call(script, "Start");
			foreach (var script in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
				Call(script, "Update");
			// Coroutines keep running after their object is deactivated, unlike Unity, which stops
			// them.
			foreach (var routine in routines.ToList().Where(r => r.Ready()))
				Resume(routine);
			if (pendingLevel != null)
				Load(pendingLevel);
		}

		static void Call(MonoBehaviour script, string method)
		{
			var m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null)
				return;
			try { m.Invoke(script, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static Coroutine Start(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			routines.Add(c);
			Resume(c);
			return c;
		}

		internal static void Stop(IEnumerator routine)
		{
			routines.RemoveAll(c => c.routine == routine);
		}

		internal static void Stop(string name)
		{
			routines.RemoveAll(c => c.name == name);
		}

		static void Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			c.frame = Frame;
			if (!more)
			{
				c.done = true;
				routines.Remove(c);
				return;
			}
			var wait = c.routine.Current as WaitForSeconds;
			c.until = wait != null ? Time + wait.seconds : 0;
			c.waitingFor = c.routine.Current as Coroutine;
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal long frame;
		internal double until;
		internal Coroutine waitingFor;

		internal bool Ready()
		{
			if (waitingFor != null)
				return waitingFor.done;
			return Engine.Frame > frame && Engine.Time >= until - 1e-9;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Time
	{
		/// <summary>
		/// This is a fixed 1/60 s, unlike Unity, where it is the measured frame time.
		/// </summary>
		public static float deltaTime { get { return (float)Engine.FrameSeconds; } }
	}
}
