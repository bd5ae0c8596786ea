// Stands in for the engine's player loop: the one static driver the host (example, tests) calls to run frames and reset all state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances the clock by exactly 1/60 s, unlike Unity, where frame times vary
		/// with the device.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		// Hooks for other stand-ins: OnReset after all engine state is cleared, OnFrame once a frame after Update and coroutines (tweens).
		public static event Action OnReset;
		public static event Action OnFrame;
		// Exceptions thrown by game code during frames; they are logged and the frame goes on, as the engine does.
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
		static bool dirty;

		internal sealed class Invocation
		{
			internal readonly MonoBehaviour owner;
			internal readonly string method;
			internal readonly double due;
			internal Invocation(MonoBehaviour owner, string method, float time)
			{
				this.owner = owner; this.method = method; due = Time.timeD + time - 1e-4;
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			foreach (Coroutine c in coroutines) c.done = true;
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); colliders.Clear(); cameras.Clear();
			pendingDestroys.Clear(); Errors.Clear(); dirty = false;
			Time.ResetClock();
			Input.ResetState();
			PlayerPrefs.ResetMemory();
			Random.InitState(0);
			Physics.ResetContacts();
			Application.ResetState();
			Screen.SetResolution(1080, 1920, true);
			Social.localUser.SignOut();
			Gizmos.Drawn.Clear();
			OnReset?.Invoke();
		}

		public static void Run(float seconds)
		{
			// Seconds are rounded to whole frames. Run(1) runs 60 frames, Run(0.01) rounds 0.6 up
			// to one frame, and Run(0.005) runs none.
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame()
		{
			Input.BeginFrame();
			Time.Advance(FrameTime);
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
				{
					mb.started = true;
					object r = Call(mb, Info(mb).start);
					if (r is System.Collections.IEnumerator e && mb.isActiveAndEnabled) mb.Begin(e, "Start");
				}
			}
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.update != null && mb.started && mb.isActiveAndEnabled) Guard(mb.update);
			}
			int nc = coroutines.Count;
			for (int i = 0; i < nc; i++)
			{
				Coroutine c = coroutines[i];
				if (!c.done && c.Ready) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			RunInvokes();
			OnFrame?.Invoke();
			n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.lateUpdate != null && mb.started && mb.isActiveAndEnabled) Guard(mb.lateUpdate);
			}
			// Contacts are stepped once a frame, after LateUpdate, whereas Unity runs physics in
			// fixed steps before Update.
			Physics.StepContacts();
			if (pendingDestroys.Count > 0)
			{
				var due = pendingDestroys.FindAll(p => p.time <= Time.timeD + 1e-4);
				pendingDestroys.RemoveAll(p => p.time <= Time.timeD + 1e-4);
				foreach (var p in due) DestroyNow(p.obj);
			}
			if (dirty)
			{
				dirty = false;
				objects.RemoveAll(o => o.destroyed);
				behaviours.RemoveAll(o => o.destroyed);
				colliders.RemoveAll(o => o.destroyed);
				cameras.RemoveAll(o => o.destroyed);
			}
		}

		static void RunInvokes()
		{
			if (invokes.Count == 0) return;
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.due > Time.timeD || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.owner.destroyed) continue;
				if (!CallByName(inv.owner, inv.method, null)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				TypeInfo ti = Info(mb);
				if (ti.update != null) mb.update = (Action)ti.update.CreateDelegate(typeof(Action), mb);
				if (ti.lateUpdate != null) mb.lateUpdate = (Action)ti.lateUpdate.CreateDelegate(typeof(Action), mb);
			}
			else if (c is Collider col) colliders.Add(col);
			else if (c is Camera cam) cameras.Add(cam);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, Info(mb).awake);
			if (mb.on && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, Info(mb).onEnable);
		}

		// The active state in the hierarchy of go changed: wake, enable or disable its behaviours and those below.
		internal static void Propagate(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || go.activeInHierarchy != nowActive) continue;
				if (!(c is MonoBehaviour mb)) { c.ActiveChanged(nowActive); continue; }
				if (nowActive)
				{
					if (!mb.awoken) Wake(mb);
					else if (mb.on) Call(mb, Info(mb).onEnable);
				}
				else
				{
					if (mb.awoken && mb.on) Call(mb, Info(mb).onDisable);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.go.self && !ch.go.destroyed) Propagate(ch.go, nowActive);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			dirty = true;
			if (o is GameObject g)
			{
				bool active = g.activeInHierarchy;
				DestroyTree(g, active);
				g.transform.AttachTo(null);
			}
			else if (o is Transform t) DestroyNow(t.go);
			else if (o is Component c)
			{
				DestroyComponent(c, c.go.activeInHierarchy);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g, bool active)
		{
			foreach (Transform ch in g.transform.children.ToArray()) DestroyTree(ch.go, active && ch.go.self);
			foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
			g.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (active && mb.on && mb.awoken) Call(mb, Info(mb).onDisable);
				mb.StopAllCoroutines();
				invokes.RemoveAll(i => i.owner == (object)mb);
				if (mb.awoken) Call(mb, Info(mb).onDestroy);
			}
			c.destroyed = true;
		}

		internal sealed class TypeInfo
		{
			internal MethodInfo awake, start, update, lateUpdate, onEnable, onDisable, onDestroy, triggerEnter, triggerExit, triggerStay;
		}
		static readonly Dictionary<Type, TypeInfo> infos = new Dictionary<Type, TypeInfo>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static TypeInfo Info(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (infos.TryGetValue(t, out TypeInfo ti)) return ti;
			// Only these messages are looked up, so FixedUpdate, OnGUI or any other Unity message
			// method is never called by the frame loop.
			ti = new TypeInfo
			{
				awake = FindMethod(t, "Awake", 0), start = FindMethod(t, "Start", 0), update = FindMethod(t, "Update", 0),
				lateUpdate = FindMethod(t, "LateUpdate", 0), onEnable = FindMethod(t, "OnEnable", 0), onDisable = FindMethod(t, "OnDisable", 0),
				onDestroy = FindMethod(t, "OnDestroy", 0), triggerEnter = FindMethod(t, "OnTriggerEnter", 1),
				triggerExit = FindMethod(t, "OnTriggerExit", 1), triggerStay = FindMethod(t, "OnTriggerStay", 1)
			};
			if (ti.update != null && ti.update.ReturnType != typeof(void)) ti.update = null;
			if (ti.lateUpdate != null && ti.lateUpdate.ReturnType != typeof(void)) ti.lateUpdate = null;
			infos[t] = ti;
			return ti;
		}

		static MethodInfo FindMethod(Type t, string name, int args)
		{
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) return m;
			return null;
		}

		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			m = FindMethod(t, name, 0) ?? FindMethod(t, name, 1);
			return methods[(t, name)] = m;
		}

		internal static object Call(object target, MethodInfo m, object arg = null)
		{
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
		}

		internal static bool CallByName(object target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			Call(target, m, arg);
			return true;
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Fail(e); }
		}

		internal static void Fail(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}
	}
}
