// Stand-in of the Unity engine's objects, components and hierarchy: not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives the bare name. Unity's ToString adds the type in parentheses after the name.
		/// </summary>
		public override string ToString() => name;

		public static T Instantiate<T>(T original) where T : Object => Copier.Copy(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copier.Copy(original, position, rotation);

		public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Engine.Find(type, false).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.Find(typeof(T), includeInactive).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isPrefab;
		internal bool keepOnLoad;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(t);
			Engine.roots.Add(this);
			foreach (Type type in components.Where(c => c != typeof(RectTransform)))
				AddComponent(type);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (!isPrefab)
				Engine.all.Add(c);
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this, activeInHierarchy);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null)
					AddComponent(r.m_Type);
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (activeInHierarchy)
				Engine.Awaken(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

		/// <summary>
		/// The name is compared whole against each object. Unity reads a name that contains a slash
		/// as a path down the hierarchy, and this stub does not.
		/// </summary>
		public static GameObject Find(string name) => Engine.SceneObjects(false).FirstOrDefault(g => g.name == name);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			transform.Descendants(includeInactive).SelectMany(t => t.go.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get => enabledValue;
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.root == routine))
				c.done = true;
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentValue; set => SetParent(value, true); }
		public Transform root => parentValue == null ? this : parentValue.root;
		public int childCount => children.Count;
		public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

		public Vector3 position
		{
			get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
			set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
			set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			Siblings().Remove(Item());
			parentValue = newParent;
			Siblings().Add(Item());
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (was != go.activeInHierarchy)
				Engine.ActiveChanged(go, go.activeInHierarchy);
		}

		object Item() => parentValue != null ? this : go;
		internal IList Siblings() => parentValue != null ? parentValue.children : go.isPrefab ? new List<GameObject>() : (IList)Engine.roots;

		public void SetAsLastSibling() => Move(true);
		public void SetAsFirstSibling() => Move(false);
		void Move(bool last)
		{
			IList list = Siblings();
			object item = Item();
			list.Remove(item);
			if (last) list.Add(item); else list.Insert(0, item);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string n) => Find(n);
		public bool IsChildOf(Transform other) => this == other || (parentValue != null && parentValue.IsChildOf(other));
		public Transform GetChild(int index) => children[index];

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		internal IEnumerable<Transform> Descendants(bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform d in c.Descendants(includeInactive))
					yield return d;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Read and written as the local x and y. Unity measures anchoredPosition from the anchor
		/// reference point, so the two values agree only for some anchor settings.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int yieldedFrame;
		internal bool done;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}

	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public abstract class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class HideInInspector : Attribute { }

	/// <summary>Copies a GameObject's hierarchy as Instantiate does.</summary>
	static class Copier
	{
		public static T Copy<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
				Engine.ActiveChanged(copy, true);
			return original is GameObject ? (T)(Object)copy : (T)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			Transform t = source.transform, ct;
			if (t is RectTransform)
			{
				Engine.all.Remove(copy.components[0]);
				copy.components.Clear();
				copy.Attach(new RectTransform());
			}
			ct = copy.transform;
			if (parent != null)
			{
				Engine.roots.Remove(copy);
				ct.parentValue = parent;
				parent.children.Add(ct);
			}
			ct.localPosition = t.localPosition;
			ct.localRotation = t.localRotation;
			ct.localScale = t.localScale;
			map[source] = copy;
			map[t] = ct;
			foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in t.children)
				CopyTree(child.go, ct, map);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Of a script's own fields, only public ones are copied. Unity also copies
					// private fields marked SerializeField, and this stub skips them.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!engineType && !f.IsPublic)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return o != null && map.TryGetValue(o, out Object m) ? m : value;
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			// The clone gets a new event with no listeners. Unity copies the listeners that were
			// set up in the inspector.
			if (value is Events.UnityEventBase)
				return Activator.CreateInstance(value.GetType());
			// Other values are shared with the original, including instances of plain serializable
			// classes. Unity gives the clone its own copy of such a field.
			return value;
		}
	}
}
