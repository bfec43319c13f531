// Stand-in for the Unity engine: plain physics. Bodies keep still (no gravity, no joints solved);
// forces change velocities, and overlapping collider boxes give the contact and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool useConeFriction;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float maxAngularVelocity = 7;
		public Vector3 centerOfMass;
		bool frozen;

		public bool freezeRotation
		{
			get { return frozen; }
			set { frozen = value; if (value) angularVelocity = Vector3.zero; }
		}

		Vector3 Change(Vector3 amount, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: return amount * (Time.deltaTime / mass);
			case ForceMode.Acceleration: return amount * Time.deltaTime;
			case ForceMode.Impulse: return amount / mass;
			default: return amount;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (frozen) return;
			angularVelocity += Change(torque, mode);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - (transform.position + transform.rotation * centerOfMass), force), mode);
		}

		// Pushes away from the centre, weaker towards the edge of the radius; the upwards modifier
		// lowers the centre, which adds lift.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
		{
			Vector3 away = transform.position - explosionPosition;
			if (away.magnitude > explosionRadius) return;
			float falloff = 1 - away.magnitude / explosionRadius;
			Vector3 direction = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(direction * explosionForce * falloff, mode);
		}

		/// <summary>
		/// The body moves at once here; Unity moves it during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The body this collider moves with: its own, or the nearest parent's.
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.gameObject.rigidbody;
					if (body) return body;
				}
				return null;
			}
		}

		/// <summary>
		/// Every collider is treated as an axis-aligned box and its rotation is ignored; Unity uses
		/// the true shape and rotation. A sphere of radius 0.5 at scale 2 is a box 2 wide on each
		/// axis.
		/// </summary>
		internal virtual Vector3 HalfExtents { get { return Abs(transform.lossyScale) / 2; } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 HalfExtents { get { return Abs(transform.lossyScale) * radius; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 HalfExtents { get { return Abs(Vector3.Scale(transform.lossyScale, size)) / 2; } }
	}

	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Transform transform;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
	}

	public struct JointLimits
	{
		public float min, max;
	}

	public class HingeJoint : Joint
	{
		public JointLimits limits;
		public bool useLimits;
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public struct SoftJointLimit
	{
		public float limit;
	}

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimit lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static Dictionary<(Collider, Collider), Vector3> touching = new Dictionary<(Collider, Collider), Vector3>();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		internal static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && !c.destroyed && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Live()) {
				Vector3 centre = c.transform.position, half = c.HalfExtents;
				Vector3 nearest = new Vector3(Math.Clamp(position.x, centre.x - half.x, centre.x + half.x),
					Math.Clamp(position.y, centre.y - half.y, centre.y + half.y), Math.Clamp(position.z, centre.z - half.z, centre.z + half.z));
				if (Vector3.Distance(nearest, position) <= radius) found.Add(c);
			}
			return found.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (Collider c in Live()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = Hit(ray, c);
				if (t <= best) {
					best = t;
					hitInfo = new RaycastHit { transform = c.transform, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		// Distance along the ray to the collider's box, or infinity when it misses.
		internal static float Hit(Ray ray, Collider c)
		{
			Vector3 centre = c.transform.position, half = c.HalfExtents;
			float near = 0, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { centre.x - half.x, centre.y - half.y, centre.z - half.z }, hi = { centre.x + half.x, centre.y + half.y, centre.z + half.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return float.PositiveInfinity;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : float.PositiveInfinity;
		}

		// After each fixed step: enter, stay and exit messages for every overlapping pair.
		internal static void DetectContacts()
		{
			List<Collider> live = Live();
			Dictionary<(Collider, Collider), Vector3> now = new Dictionary<(Collider, Collider), Vector3>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					Rigidbody ba = a.attachedRigidbody, bb = b.attachedRigidbody;
					if ((ba == null && bb == null) || (ba != null && ba == bb) || ignored.Contains((a, b))) continue;
					Vector3 ca = a.transform.position, cb = b.transform.position, ha = a.HalfExtents, hb = b.HalfExtents;
					Vector3 overlap = ha + hb - Collider.Abs(ca - cb);
					if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) continue;
					now[(a, b)] = overlap;
					string phase = touching.ContainsKey((a, b)) ? "Stay" : "Enter";
					Send(a, b, phase, overlap);
				}
			}
			// An exit carries the last contact's normal.
			foreach (var ((a, b), overlap) in touching)
				if (!now.ContainsKey((a, b)) && a && b && a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
					Send(a, b, "Exit", overlap);
			touching = now;
		}

		static void Send(Collider a, Collider b, string phase, Vector3 overlap)
		{
			if (a.isTrigger || b.isTrigger) {
				Engine.SendMessage(a.gameObject, "OnTrigger" + phase, b);
				Engine.SendMessage(b.gameObject, "OnTrigger" + phase, a);
				return;
			}
			Engine.SendMessage(a.gameObject, "OnCollision" + phase, Contact(a, b, overlap));
			Engine.SendMessage(b.gameObject, "OnCollision" + phase, Contact(b, a, overlap));
		}

		// The normal lies along the axis of least overlap, pointing from the other collider into this one.
		static Collision Contact(Collider self, Collider other, Vector3 overlap)
		{
			Vector3 d = self.transform.position - other.transform.position;
			Vector3 normal;
			if (overlap.x <= overlap.y && overlap.x <= overlap.z) normal = new Vector3(d.x < 0 ? -1 : 1, 0, 0);
			else if (overlap.y <= overlap.z) normal = new Vector3(0, d.y < 0 ? -1 : 1, 0);
			else normal = new Vector3(0, 0, d.z < 0 ? -1 : 1);
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			Vector3 relative = (theirs ? theirs.velocity : Vector3.zero) - (mine ? mine.velocity : Vector3.zero);
			ContactPoint point = new ContactPoint { point = (self.transform.position + other.transform.position) / 2, normal = normal, thisCollider = self, otherCollider = other };
			return new Collision { collider = other, transform = other.transform, rigidbody = theirs, contacts = new[] { point }, relativeVelocity = relative };
		}
	}
}
