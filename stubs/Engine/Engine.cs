// Stand-in of the Unity engine's player loop: not the real engine. Its runner (Reset, LoadScene, Step,
// Run, Press, Click) is this stand-in's own API for the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }
		class Scheduled { public float due; public Action action; }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Component> all = new List<Component>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Scheduled> scheduled = new List<Scheduled>();
		static readonly List<Func<bool>> everyFrame = new List<Func<bool>>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static int loading;
		static int? sceneToLoad;
		static double fixedAccumulator;

		internal static int pendingRequests;

		/// <summary>Web requests that have not come back yet.</summary>
		public static int PendingRequests => pendingRequests;

		/// <summary>Where WWW sends its requests; null: the http_proxy setting.</summary>
		public static IWebProxy Proxy;

		/// <summary>Runs an action on the frames once this much unscaled time has passed.</summary>
		public static void Schedule(float seconds, Action action) =>
			scheduled.Add(new Scheduled { due = Time.unscaledTime + seconds, action = action });

		/// <summary>Calls check once a frame, after Update, until it returns false.</summary>
		public static void EveryFrame(Func<bool> check) => everyFrame.Add(check);

		public static bool QuitRequested => Application.quitRequested;

		public static void RegisterScene(int index, Action build) => scenes[index] = build;

		/// <summary>Destroys everything and starts again from no scene, at time 0, with prefs read anew.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToList()) DestroyNow(go);
			roots.Clear(); all.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear();
			scheduled.Clear(); everyFrame.Clear(); contacts.Clear(); down.Clear(); up.Clear(); pressed.Clear();
			sceneToLoad = null; fixedAccumulator = 0;
			Time.Reset();
			QualitySettings.Reset();
			Input.mousePosition = Vector3.zero;
			Application.quitRequested = false;
			PlayerPrefs.Reload();
			EventSystems.EventSystem.current = null;
		}

		public static void LoadScene(int index)
		{
			foreach (GameObject go in roots.Where(g => !g.keepOnLoad).ToList()) DestroyNow(go);
			loading++;
			try { scenes[index](); }
			finally { loading--; }
			foreach (Component c in all.ToList())
				if (c.go.activeInHierarchy) Awaken(c);
		}

		internal static void RequestScene(int index) => sceneToLoad = index;

		/// <summary>Makes a built object a prefab: out of the scene, no messages, copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.transform.Siblings().Remove(go);
			foreach (Transform t in go.transform.Descendants(true))
			{
				t.go.isPrefab = true;
				foreach (Component c in t.go.components) all.Remove(c);
			}
			return go;
		}

		public static void Press(KeyCode key) => pressed.Add(key);

		/// <summary>Makes the object the event system's selected one, as a press on it does.</summary>
		public static void Select(GameObject go)
		{
			if (EventSystems.EventSystem.current != null)
				EventSystems.EventSystem.current.currentSelectedGameObject = go;
		}

		/// <summary>Whether the button takes a click: it is interactable and no CanvasGroup on it or above it says otherwise.</summary>
		public static bool Interactable(Button button)
		{
			for (Transform t = button.transform; t != null; t = t.parent)
				if (t.GetComponent<CanvasGroup>() is CanvasGroup group && !group.interactable) return false;
			return button.interactable;
		}

		/// <summary>A click: selects the button, then runs its onClick when it is active and takes clicks.</summary>
		public static void Click(Button button)
		{
			Select(button.gameObject);
			if (button.gameObject.activeInHierarchy && Interactable(button))
				button.onClick.Invoke();
		}

		/// <summary>
		/// Frames in real time at 50 a second until Application.Quit or until beforeFrame says stop; then the prefs
		/// are written, as Unity writes them when the application quits.
		/// </summary>
		public static void Run(Func<bool> beforeFrame, Action frame = null)
		{
			var clock = Stopwatch.StartNew();
			long frames = 0;
			while (!Application.quitRequested && beforeFrame())
			{
				// Every frame gets dt 0.02 even when the loop falls behind real time, while
				// Unity's deltaTime is the measured frame time.
				if (frame != null) frame(); else Step(0.02f);
				frames++;
				int wait = (int)(frames * 20 - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
			PlayerPrefs.Save();
		}

		public static void Step(float dt = 0.02f)
		{
			Time.BeginFrame(dt);
			// A Press is down for exactly one frame and up on the next, with no held state
			// between; in Unity a key stays held until it is released.
			up.Clear(); up.UnionWith(down);
			down.Clear(); down.UnionWith(pressed);
			pressed.Clear();

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.awoken && mb.enabled)
				{
					mb.started = true;
					Send(mb, "Start");
				}

			fixedAccumulator += dt * Time.timeScale;
			// The fixed steps catch up without limit: a Step(1f) at the default 0.02 runs 50
			// FixedUpdates, where Unity caps a frame's catch-up by Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime, contacts);
				Time.inFixedStep = false;
			}

			foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "Update");

			foreach (Scheduled s in scheduled.Where(s => s.due <= Time.unscaledTime).ToList())
			{
				scheduled.Remove(s);
				Guard(s.action);
			}
			foreach (Func<bool> check in everyFrame.ToList())
			{
				bool keep = false;
				Guard(() => keep = check());
				if (!keep) everyFrame.Remove(check);
			}

			foreach (Invocation i in invokes.Where(i => i.due <= Time.time).ToList())
			{
				if (i.owner.destroyed || !invokes.Contains(i)) { invokes.Remove(i); continue; }
				if (i.rate >= 0) i.due += Math.Max(i.rate, 0.0001f); else invokes.Remove(i);
				Guard(() => FindMethod(i.owner.GetType(), i.method, 0).Invoke(i.owner, null));
			}

			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && Ready(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);

			foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "LateUpdate");

			foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			all.RemoveAll(c => c.destroyed);

			if (sceneToLoad.HasValue)
			{
				int index = sceneToLoad.Value;
				sceneToLoad = null;
				LoadScene(index);
			}
		}

		// A snapshot, checked again as it is walked: what a message destroys or deactivates gets no more messages.
		static IEnumerable<MonoBehaviour> Behaviours() =>
			all.OfType<MonoBehaviour>().Where(m => !m.destroyed && m.go.activeInHierarchy && m.enabled).ToList()
				.Where(m => !m.destroyed && m.go.activeInHierarchy && m.enabled);

		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) =>
			roots.ToList().SelectMany(r => r.transform.Descendants(includeInactive)).Select(t => t.go);

		internal static IEnumerable<Object> Find(Type type, bool includeInactive) =>
			all.Where(c => !c.destroyed && type.IsInstanceOfType(c) && (includeInactive || c.go.activeInHierarchy));

		static void Guard(Action action)
		{
			try { action(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[(type, name, parameters)] = m;
		}

		internal static void Send(MonoBehaviour mb, string message, object arg = null)
		{
			if (mb.go.isPrefab) return;
			MethodInfo m = FindMethod(mb.GetType(), message, arg == null ? 0 : 1);
			if (m != null) Guard(() => m.Invoke(mb, arg == null ? null : new[] { arg }));
		}

		internal static void Awaken(Component c)
		{
			if (loading > 0 || c.go.isPrefab || !(c is MonoBehaviour mb) || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && mb.go.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (loading > 0 || go.isPrefab) return;
			foreach (Transform t in go.transform.Descendants(true).ToList())
			{
				if (!ActiveBelow(t, go)) continue;
				foreach (Component c in t.go.components.ToList())
				{
					if (active) { if (go.activeInHierarchy) Awaken(c); }
					else if (c is MonoBehaviour mb && mb.awoken && mb.enabled)
					{
						Send(mb, "OnDisable");
						coroutines.ForEach(r => { if (r.owner == mb) r.done = true; });
					}
				}
			}
		}

		static bool ActiveBelow(Transform t, GameObject top) =>
			t.go == top || (t.go.activeSelf && ActiveBelow(t.parentValue, top));

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is Component comp && !(obj is Transform))
			{
				if (comp is MonoBehaviour m && m.awoken && m.enabled && m.go.activeInHierarchy) Send(m, "OnDisable");
				if (comp is MonoBehaviour m2 && m2.awoken) Send(m2, "OnDestroy");
				comp.destroyed = true;
				comp.go.components.Remove(comp);
				return;
			}
			GameObject go = obj as GameObject ?? ((Transform)obj).go;
			if (go.activeInHierarchy) ActiveChanged(go, false);
			List<Transform> tree = go.transform.Descendants(true).ToList();
			foreach (Transform t in tree)
				foreach (MonoBehaviour m in t.go.components.OfType<MonoBehaviour>().Where(m => m.awoken))
					Send(m, "OnDestroy");
			go.transform.Siblings().Remove(go.transform.parentValue != null ? (object)go.transform : go);
			foreach (Transform t in tree)
			{
				t.go.destroyed = true;
				foreach (Component c in t.go.components) c.destroyed = true;
			}
			foreach (Coroutine r in coroutines) if (r.owner.destroyed) r.done = true;
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; return false; }
			switch (c.wait)
			{
				case null: return c.yieldedFrame != Time.frameCount;
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case WWW w: return w.isDone;
				case Coroutine inner: return inner.done;
				// Any other yield, such as WaitForEndOfFrame or WaitForFixedUpdate, waits for the
				// next Step like null here; Unity resumes the first at the end of the same frame
				// and the second after the next FixedUpdate.
				default: return c.yieldedFrame != Time.frameCount;
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved = false;
				Guard(() => moved = top.MoveNext());
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = top.Current;
				c.yieldedFrame = Time.frameCount;
				if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}
