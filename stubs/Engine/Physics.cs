// Stand-in for the engine's plain physics and the components around it: bodies with gravity, forces,
// impulses, drag, kinematic mode and frozen position; box colliders (spheres for SphereCollider); trigger and
// collision enter messages on first contact; solid contacts push the body out. Also Renderer, Camera, Light
// and ParticleSystem, which only keep their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The stub has only two modes; Unity also has Acceleration and VelocityChange.
	/// </summary>
	public enum ForceMode { Force, Impulse }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal Vector3 force;
		[NonSerialized] internal Vector3 impulse;

		public void AddForce(Vector3 _force, ForceMode _mode = ForceMode.Force)
		{
			if (_mode == ForceMode.Force) force += _force;
			else impulse += _force;
		}

		/// <summary>
		/// Mass stands in for the inertia tensor, and the stub never turns angularVelocity into
		/// rotation, while Unity does both.
		/// </summary>
		public void AddTorque(Vector3 _torque) { angularVelocity += _torque / mass * Time.deltaTime; }

		/// <summary>
		/// The body is empty because bodies never sleep in this stub; in Unity this wakes a
		/// sleeping body.
		/// </summary>
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		static int count;
		[NonSerialized] internal int id = ++count;
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The world box around the collider, turned with its transform.
		public virtual Bounds bounds
		{
			get
			{
				Vector3 e = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
				Vector3 extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(transform.TransformPoint(center), extents * 2f);
			}
		}

		internal float sphereRadius { get { return this is SphereCollider ? ((SphereCollider)this).radiusWorld : -1; } }
	}

	public class BoxCollider : Collider { }

	/// <summary>
	/// This is handled as a box built from `size`, while Unity collides against the mesh.
	/// </summary>
	public class MeshCollider : Collider { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal float radiusWorld { get { Vector3 s = transform.lossyScale; return radius * Math.Max(s.x, Math.Max(s.y, s.z)); } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * radiusWorld * 2f); } }
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Vector3 relativeVelocity;
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<long> contacts = new HashSet<long>();
		const float ContactSlop = 0.01f;

		internal static void Reset() { contacts.Clear(); }

		static List<Collider> Colliders()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Host.Active())
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
			return colliders;
		}

		internal static void Step(float _dt)
		{
			List<Collider> colliders = Colliders();
			HashSet<long> touching = new HashSet<long>();
			foreach (Collider own in colliders.ToArray())
			{
				Rigidbody body = own.GetComponent<Rigidbody>();
				if (body == null || !body.detectCollisions || !own.gameObject.activeInHierarchy) continue;
				if (!body.isKinematic) Integrate(body, _dt);
				foreach (Collider other in colliders)
				{
					if (other.gameObject == own.gameObject || !other.enabled || !other.gameObject.activeInHierarchy) continue;
					Rigidbody otherBody = other.GetComponent<Rigidbody>();
					bool solid = !own.isTrigger && !other.isTrigger;
					if (solid && body.isKinematic) continue;
					Vector3 normal;
					float depth;
					if (!Overlap(own, other, out normal, out depth)) continue;
					long key = Math.Min(own.id, other.id) * 1000000L + Math.Max(own.id, other.id);
					// Only enter messages exist here. Unity also sends stay and exit messages,
					// which this stub never sends.
					bool first = touching.Add(key) && !contacts.Contains(key);
					if (!solid)
					{
						if (first)
						{
							SendAll(own.gameObject, "OnTriggerEnter", other);
							SendAll(other.gameObject, "OnTriggerEnter", own);
						}
						continue;
					}
					Vector3 relative = body.velocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
					if (depth > 0) own.transform.position += normal * depth;
					float into = Vector3.Dot(body.velocity, normal);
					if (into < 0) body.velocity -= normal * into;
					if (first)
					{
						SendAll(own.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject, collider = other, relativeVelocity = relative });
						SendAll(other.gameObject, "OnCollisionEnter", new Collision { gameObject = own.gameObject, collider = own, relativeVelocity = relative });
					}
				}
			}
			contacts = touching;
		}

		static void SendAll(GameObject _go, string _message, object _argument)
		{
			foreach (Component c in _go.components.ToArray())
				if (c is MonoBehaviour && ((Behaviour)c).enabled) Host.Send(c, _message, _argument);
		}

		static void Integrate(Rigidbody _body, float _dt)
		{
			Vector3 v = _body.velocity;
			if (_body.useGravity) v += gravity * _dt;
			v += _body.force / _body.mass * _dt + _body.impulse / _body.mass;
			v *= Mathf.Clamp01(1f - _body.drag * _dt);
			_body.force = _body.impulse = Vector3.zero;
			if ((_body.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((_body.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((_body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			_body.velocity = v;
			_body.transform.position += v * _dt;
		}

		// The way out of _other for _own: a unit normal and a depth; touching within the slop counts.
		static bool Overlap(Collider _own, Collider _other, out Vector3 _normal, out float _depth)
		{
			Bounds box = _other.bounds;
			Bounds mine = _own.bounds;
			float r = _own.sphereRadius;
			_normal = Vector3.up;
			_depth = 0;
			if (r >= 0 && _other.sphereRadius < 0)
			{
				Vector3 c = mine.center;
				Vector3 closest = new Vector3(Mathf.Clamp(c.x, box.min.x, box.max.x), Mathf.Clamp(c.y, box.min.y, box.max.y), Mathf.Clamp(c.z, box.min.z, box.max.z));
				Vector3 d = c - closest;
				float distance = d.magnitude;
				if (distance > r + ContactSlop) return false;
				if (distance > 1e-5f)
				{
					_normal = d / distance;
					_depth = r - distance;
					return true;
				}
			}
			Vector3 lo = box.max - mine.min, hi = mine.max - box.min;
			if (lo.x < -ContactSlop || lo.y < -ContactSlop || lo.z < -ContactSlop || hi.x < -ContactSlop || hi.y < -ContactSlop || hi.z < -ContactSlop) return false;
			float[] depths = { lo.x, hi.x, lo.y, hi.y, lo.z, hi.z };
			Vector3[] normals = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
			int best = 0;
			for (int i = 1; i < 6; i++) if (depths[i] < depths[best]) best = i;
			_normal = normals[best];
			_depth = depths[best];
			return true;
		}

		// Sweeps a sphere along a ray against solid colliders on the masked layers.
		public static bool SphereCast(Vector3 _origin, float _radius, Vector3 _direction, out RaycastHit _hit, float _maxDistance, int _layerMask)
		{
			_hit = new RaycastHit();
			float nearest = float.MaxValue;
			Vector3 dir = _direction.normalized;
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger || (_layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 min = b.min - Vector3.one * _radius, max = b.max + Vector3.one * _radius;
				// `enter` starts at 0, so a collider that already holds the origin counts as a
				// hit. Unity's SphereCast skips colliders the sphere overlaps at the start.
				float enter = 0, exit = _maxDistance;
				if (!Slab(_origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(_origin.y, dir.y, min.y, max.y, ref enter, ref exit) || !Slab(_origin.z, dir.z, min.z, max.z, ref enter, ref exit)) continue;
				if (enter < nearest)
				{
					nearest = enter;
					_hit = new RaycastHit { collider = c };
				}
			}
			return nearest <= _maxDistance;
		}

		static bool Slab(float _origin, float _dir, float _min, float _max, ref float _enter, ref float _exit)
		{
			if (Math.Abs(_dir) < 1e-6f) return _origin >= _min && _origin <= _max;
			float t1 = (_min - _origin) / _dir, t2 = (_max - _origin) / _dir;
			_enter = Math.Max(_enter, Math.Min(t1, t2));
			_exit = Math.Min(_exit, Math.Max(t1, t2));
			return _enter <= _exit;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Vector3 size = Vector3.one;
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, size)); } }
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public float fieldOfView = 60f;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Active())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && go.tag == "MainCamera" && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	// Alive for `duration` seconds of game time after its object is enabled.
	public class ParticleSystem : Behaviour
	{
		public float duration = 1f;
		[NonSerialized] float startTime;

		void OnEnable() { startTime = Time.time; }

		/// <summary>
		/// Unity's IsAlive stays true while the system is still emitting or any particle is left,
		/// and Unity's ParticleSystem is not a Behaviour.
		/// </summary>
		public bool IsAlive() { return Time.time - startTime < duration; }
	}
}
