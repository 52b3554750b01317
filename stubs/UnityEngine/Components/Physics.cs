// Stand-in for UnityEngine's physics: box and sphere colliders in world space, raycasts nearest first with layer masks, rigidbodies moved each fixed step, OnTriggerEnter when a trigger starts overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal bool InScene
		{
			get { return enabled && !_destroyed && gameObject.activeInHierarchy; }
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!InScene || !Intersect(ray, out float distance) || distance > maxDistance)
			{
				return false;
			}
			// Only the distance is filled in here; Unity's RaycastHit also carries the point,
			// normal and collider hit.
			hitInfo = new RaycastHit { distance = distance };
			return true;
		}

		/// <summary>
		/// A collider that is neither a box nor a sphere is a point here and no ray hits it; Unity
		/// gives every collider type its real shape.
		/// </summary>
		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// The distance along the ray to where it enters the collider; false when it misses or starts inside.
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(center); }
		}

		internal Vector3 HalfExtents
		{
			get { return Scale(size * 0.5f, Abs(transform.lossyScale)); }
		}

		internal Vector3 Axis(int i)
		{
			return transform.rotation * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
		}

		internal override Bounds WorldBounds()
		{
			Vector3 e = HalfExtents, x = Abs(Axis(0)) * e.x, y = Abs(Axis(1)) * e.y, z = Abs(Axis(2)) * e.z;
			return new Bounds(WorldCenter, (x + y + z) * 2f);
		}

		// Slabs of the box in its own frame.
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Quaternion toLocal = Quaternion.Inverse(transform.rotation);
			Vector3 o = toLocal * (ray.origin - WorldCenter), d = toLocal * ray.direction, e = HalfExtents;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int enterAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, ei = i == 0 ? e.x : i == 1 ? e.y : e.z;
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < -ei || oi > ei)
					{
						return false;
					}
					continue;
				}
				float t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
				if (t1 > t2)
				{
					(t1, t2) = (t2, t1);
				}
				if (t1 > enter)
				{
					enter = t1;
					enterAxis = i;
				}
				exit = Math.Min(exit, t2);
			}
			if (enterAxis < 0 || enter > exit || enter < 0f)
			{
				return false;
			}
			distance = enter;
			return true;
		}
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(center); }
		}

		internal float WorldRadius
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				return radius * Math.Max(s.x, Math.Max(s.y, s.z));
			}
		}

		internal override Bounds WorldBounds()
		{
			return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 toOrigin = ray.origin - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(toOrigin, ray.direction), c = toOrigin.sqrMagnitude - r * r;
			float disc = b * b - c;
			if (c <= 0f || disc < 0f)
			{
				return false;
			}
			distance = -b - (float)Math.Sqrt(disc);
			if (distance < 0f)
			{
				return false;
			}
			return true;
		}
	}

	// A joint holds its object to another; the stand-in simulates no joints.
	public partial class CharacterJoint : Component
	{
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		Vector3 _acceleration;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		// A force or acceleration acts over the next fixed step; an impulse or velocity change at once.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					_acceleration += force / mass;
					break;
				case ForceMode.Acceleration:
					_acceleration += force;
					break;
				case ForceMode.Impulse:
					velocity += force / mass;
					break;
				case ForceMode.VelocityChange:
					velocity += force;
					break;
			}
		}

		public void AddRelativeForce(float x, float y, float z)
		{
			AddForce(transform.rotation * new Vector3(x, y, z), ForceMode.Force);
		}

		/// <summary>
		/// Does nothing; bodies here never sleep, whereas Unity's WakeUp wakes a sleeping body.
		/// </summary>
		public void WakeUp()
		{
		}

		internal void Integrate(float step)
		{
			if (isKinematic)
			{
				_acceleration = Vector3.zero;
				return;
			}
			velocity += (_acceleration + (useGravity ? Physics.Gravity : Vector3.zero)) * step;
			_acceleration = Vector3.zero;
			velocity *= Math.Max(0f, 1f - drag * step);
			angularVelocity *= Math.Max(0f, 1f - angularDrag * step);
			position += velocity * step;
			float turn = angularVelocity.magnitude * step * Mathf.Rad2Deg;
			if (turn > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(turn, angularVelocity.normalized) * transform.rotation;
			}
		}
	}

	public static partial class Physics
	{
		/// <summary>
		/// Fixed here; Unity's Physics.gravity can be changed at run time.
		/// </summary>
		internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		// Against every collider in the scene whose layer is in the mask; the nearest hit wins.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider collider in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				if (collider.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		static List<Collider> Colliders()
		{
			return Engine.ActiveObjects().SelectMany(g => g.Components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		/// <summary>
		/// Bodies move through solid colliders here and only OnTriggerEnter is sent; Unity also
		/// resolves contacts and sends OnTriggerStay, OnTriggerExit and collision messages.
		/// </summary>
		static partial void Simulate(float step)
		{
			foreach (Rigidbody body in Engine.ActiveObjects().SelectMany(g => g.Components.OfType<Rigidbody>()).ToList())
			{
				body.Integrate(step);
			}
			List<Collider> colliders = Colliders();
			_touching.RemoveWhere(p => !p.Item1.InScene || !p.Item2.InScene || !Overlap(p.Item1, p.Item2));
			var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			var boxes = colliders.ToDictionary(c => c, c => c.bounds);
			List<Collider> withBody = colliders.Where(c => bodies[c] != null).ToList();
			var entered = new List<(Collider, Collider)>();
			foreach (Collider trigger in colliders.Where(c => c.isTrigger))
			{
				// A trigger without a body meets only colliders with one.
				foreach (Collider other in bodies[trigger] != null ? colliders : withBody)
				{
					if (!boxes[trigger].Intersects(boxes[other]))
					{
						continue;
					}
					if (other == trigger || (other.isTrigger && other.GetInstanceID() < trigger.GetInstanceID()))
					{
						continue;
					}
					// Colliders of one body don't meet each other; two without a body don't meet at all.
					Rigidbody bodyA = bodies[trigger], bodyB = bodies[other];
					var pair = trigger.GetInstanceID() < other.GetInstanceID() ? (trigger, other) : (other, trigger);
					if ((bodyA != null || bodyB != null) && bodyA != bodyB && !_touching.Contains(pair) && Overlap(trigger, other))
					{
						_touching.Add(pair);
						entered.Add(pair);
					}
				}
			}
			foreach (var (a, b) in entered)
			{
				SendTriggerEnter(a, b);
				SendTriggerEnter(b, a);
			}
		}

		// To the collider's object, and to its rigidbody's object when that is another.
		static void SendTriggerEnter(Collider to, Collider other)
		{
			if (to._destroyed || other._destroyed)
			{
				return;
			}
			to.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
			{
				body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			}
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa && b is SphereCollider sb)
			{
				float r = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
			}
			if (a is SphereCollider s1 && b is BoxCollider b1)
			{
				return SphereBox(s1, b1);
			}
			if (a is BoxCollider b2 && b is SphereCollider s2)
			{
				return SphereBox(s2, b2);
			}
			if (a is BoxCollider ba && b is BoxCollider bb)
			{
				return BoxBox(ba, bb);
			}
			return a.bounds.Intersects(b.bounds);
		}

		static bool SphereBox(SphereCollider sphere, BoxCollider box)
		{
			Vector3 local = Quaternion.Inverse(box.transform.rotation) * (sphere.WorldCenter - box.WorldCenter), e = box.HalfExtents;
			Vector3 nearest = new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z));
			float r = sphere.WorldRadius;
			return (local - nearest).sqrMagnitude <= r * r;
		}

		// Separating axes of two oriented boxes: their face normals and the crossings of their edges.
		static bool BoxBox(BoxCollider a, BoxCollider b)
		{
			Vector3[] axesA = { a.Axis(0), a.Axis(1), a.Axis(2) }, axesB = { b.Axis(0), b.Axis(1), b.Axis(2) };
			Vector3 ea = a.HalfExtents, eb = b.HalfExtents, between = b.WorldCenter - a.WorldCenter;
			var axes = axesA.Concat(axesB).ToList();
			foreach (Vector3 u in axesA)
			{
				foreach (Vector3 v in axesB)
				{
					Vector3 cross = Vector3.Cross(u, v);
					if (cross.sqrMagnitude > 1e-8f)
					{
						axes.Add(cross.normalized);
					}
				}
			}
			foreach (Vector3 axis in axes)
			{
				float ra = Reach(axesA, ea, axis), rb = Reach(axesB, eb, axis);
				if (Math.Abs(Vector3.Dot(between, axis)) > ra + rb)
				{
					return false;
				}
			}
			return true;
		}

		static float Reach(Vector3[] axes, Vector3 e, Vector3 axis)
		{
			return Math.Abs(Vector3.Dot(axes[0], axis)) * e.x + Math.Abs(Vector3.Dot(axes[1], axis)) * e.y + Math.Abs(Vector3.Dot(axes[2], axis)) * e.z;
		}
	}
}
