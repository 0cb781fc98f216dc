// Stand-in for the Unity engine's physics: rigid bodies that integrate gravity and the forces the
// scripts add, rays against upright boxes, and trigger boxes that a body's position enters. No
// contact response: the game scripts' own wheels carry the cars.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 centerOfMass;
		internal Vector3 angularVelocity, force, torque, velocityChange, angularChange;
		bool kinematic;

		// A body made kinematic stops; the scripts place it by hand while it is.
		public bool isKinematic
		{
			get => kinematic;
			set { kinematic = value; if (value) velocity = angularVelocity = Vector3.zero; }
		}

		// A plain inertia: that of the mass spread at 1.2 m around the centre.
		float inertia => mass * 1.44f;
		Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			if (kinematic) return;
			Vector3 arm = Vector3.Cross(position - worldCenterOfMass, f);
			if (mode == ForceMode.Force) { force += f; torque += arm; }
			// A velocity change ignores the mass, as the engine documents; it turns the body as the
			// impulse of that change times the mass would.
			else { velocityChange += f; angularChange += arm * (mass / inertia); }
		}

		internal void Step(float dt)
		{
			if (!kinematic)
			{
				velocity += (force / mass + Physics.gravity) * dt + velocityChange;
				// The engine's default angular drag, 0.05.
				angularVelocity = (angularVelocity + torque * (dt / inertia) + angularChange) * (1 - 0.05f * dt);
				Vector3 center = worldCenterOfMass + velocity * dt;
				float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (turn > 0) transform.rotation = (Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation).normalized;
				transform.position += center - worldCenterOfMass;
			}
			force = torque = velocityChange = angularChange = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		internal virtual bool Contains(Vector3 p) => false;
		internal virtual bool Ray(Vector3 origin, Vector3 direction, out float distance) { distance = 0; return false; }
	}

	// Treated as upright in world axes.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.position + Vector3.Scale(transform.lossyScale, center);
			Vector3 half = Vector3.Scale(transform.lossyScale, size) / 2;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			min = c - half;
			max = c + half;
		}

		internal override bool Contains(Vector3 p)
		{
			Bounds(out Vector3 min, out Vector3 max);
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		internal override bool Ray(Vector3 o, Vector3 d, out float distance)
		{
			Bounds(out Vector3 min, out Vector3 max);
			float near = 0, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) { distance = 0; return false; }
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly Dictionary<Rigidbody, HashSet<Collider>> inside = new Dictionary<Rigidbody, HashSet<Collider>>();

		static List<Collider> colliders;
		static int collidersFrame = -1;

		static List<T> All<T>() where T : Component =>
			Scene.objects.SelectMany(o => o.components.OfType<T>()).ToList();

		// The scene's colliders, gathered once a frame for its many rays.
		static List<Collider> Colliders()
		{
			if (collidersFrame != Scene.frame) (colliders, collidersFrame) = (All<Collider>(), Scene.frame);
			return colliders;
		}

		// Solid boxes only: triggers, and a box that holds the ray's origin, are passed through.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			direction = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger || c.Contains(origin) || !c.Ray(origin, direction, out float t) || t > best) continue;
				best = t;
				hit = new RaycastHit { point = origin + direction * t, distance = t, collider = c };
			}
			return hit.collider != null;
		}

		// The scripts' wheels carry the cars, so there are no contacts to ignore.
		public static void IgnoreCollision(Collider a, Collider b) { }

		internal static void Step(float dt)
		{
			var triggers = Colliders().Where(c => c.isTrigger).Select(c => (collider: c, root: c.transform.root())).ToList();
			foreach (Rigidbody body in All<Rigidbody>())
			{
				body.Step(dt);
				if (!inside.TryGetValue(body, out var was)) inside[body] = was = new HashSet<Collider>();
				Vector3 p = body.transform.position;
				Transform own = body.transform.root();
				foreach (var (c, root) in triggers)
				{
					if (root == own) continue;
					if (!c.Contains(p)) { was.Remove(c); continue; }
					if (was.Add(c)) Scene.Send(body.gameObject, "OnTriggerEnter", c);
				}
			}
		}

		internal static void Clear()
		{
			inside.Clear();
			collidersFrame = -1;
		}
		static Transform root(this Transform t) => t.parent == null ? t : t.parent.root();
	}
}
