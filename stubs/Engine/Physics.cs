// Stand-in of the Unity engine's physics: rigid bodies under gravity, axis-aligned box colliders,
// OnCollisionEnter, OnTriggerEnter and raycasts. Not the real engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		/// <summary>
		/// The velocity changes at once. Unity applies added forces at the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2;
			s = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
			min = c - s;
			max = c + s;
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders() =>
			Engine.all.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();

		internal static void Step(float dt, HashSet<(Collider, Collider)> contacts)
		{
			// Kinematic bodies are also left out of the contact checks, so they raise no trigger
			// events. Unity's kinematic bodies do raise them.
			List<Rigidbody> bodies = Engine.all.OfType<Rigidbody>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy && !b.isKinematic).ToList();
			foreach (Rigidbody b in bodies)
			{
				if (b.useGravity) b.velocity += gravity * dt;
				b.transform.position += b.velocity * dt;
			}

			var now = new HashSet<(Collider, Collider)>();
			List<Collider> colliders = Colliders().ToList();
			foreach (Rigidbody b in bodies)
				foreach (Collider own in colliders.Where(c => c.transform.IsChildOf(b.transform)))
					foreach (Collider other in colliders.Where(c => !c.transform.IsChildOf(b.transform)))
					{
						own.Bounds(out Vector3 amin, out Vector3 amax);
						other.Bounds(out Vector3 bmin, out Vector3 bmax);
						Vector3 lo = new Vector3(System.Math.Max(amin.x, bmin.x), System.Math.Max(amin.y, bmin.y), System.Math.Max(amin.z, bmin.z));
						Vector3 hi = new Vector3(System.Math.Min(amax.x, bmax.x), System.Math.Min(amax.y, bmax.y), System.Math.Min(amax.z, bmax.z));
						if (lo.x > hi.x || lo.y > hi.y || lo.z > hi.z) continue;
						now.Add((own, other));
						if (contacts.Contains((own, other))) continue;
						if (own.isTrigger || other.isTrigger)
						{
							Notify(b.gameObject, "OnTriggerEnter", other);
							Notify(other.gameObject, "OnTriggerEnter", own);
							continue;
						}
						// Overlaps are only reported. Unlike Unity, nothing pushes the colliders
						// apart or stops the body, and no Stay or Exit message follows.
						var point = new[] { new ContactPoint { point = (lo + hi) / 2 } };
						Notify(b.gameObject, "OnCollisionEnter", new Collision { collider = other, contacts = point });
						Notify(other.gameObject, "OnCollisionEnter", new Collision { collider = own, contacts = point });
					}
			contacts.Clear();
			contacts.UnionWith(now);
		}

		static void Notify(GameObject go, string message, object arg)
		{
			// Disabled scripts are skipped. Unity also sends collision and trigger messages to
			// disabled MonoBehaviours.
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed).ToList())
				Engine.Send(mb, message, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = default;
			Vector3 d = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider c in Colliders())
			{
				if (!c.Bounds(out Vector3 min, out Vector3 max)) continue;
				float enter = float.MinValue, exit = float.MaxValue;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
					float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
					float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
					if (System.Math.Abs(v) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					enter = System.Math.Max(enter, System.Math.Min(t1, t2));
					exit = System.Math.Min(exit, System.Math.Max(t1, t2));
				}
				if (miss || enter > exit || enter < 0 || enter >= best) continue;
				best = enter;
				hitInfo = new RaycastHit { point = origin + d * enter, distance = enter, collider = c };
			}
			return best < float.MaxValue;
		}
	}
}
