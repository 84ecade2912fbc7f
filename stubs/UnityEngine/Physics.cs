// Stand-in for Unity's physics: every collider is an axis-aligned box at position + center
// (rotation and scale ignored); CharacterController.Move pushes out of solid boxes, and
// Physics.Raycast finds the nearest box a ray enters. Rigidbodies are not simulated. Not Unity.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		internal abstract Vector3 Size { get; }
		internal Vector3 Min { get { return transform.position + center - Size / 2f; } }
		internal Vector3 Max { get { return transform.position + center + Size / 2f; } }
		internal bool Live { get { return !destroyed && !gameObject.isPrefab && gameObject.activeInHierarchy; } }

		internal bool Overlaps(Collider o)
		{
			Vector3 a = Min, b = Max, c = o.Min, d = o.Max;
			return a.x < d.x && b.x > c.x && a.y < d.y && b.y > c.y && a.z < d.z && b.z > c.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override Vector3 Size { get { return size; } }
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public bool isGrounded { get; private set; }
		internal override Vector3 Size { get { return new Vector3(radius * 2f, height, radius * 2f); } }

		// Moves by motion, then out of each solid box it overlaps along the shortest way, telling
		// OnControllerColliderHit of each; grounded when pushed up.
		public void Move(Vector3 motion)
		{
			transform.position += motion;
			isGrounded = false;
			foreach (Collider other in Engine.colliders.ToArray())
			{
				if (other == this || other.isTrigger || !other.Live || !Overlaps(other)) continue;
				Vector3 min = Min, max = Max, omin = other.Min, omax = other.Max;
				float[] push = { omax.x - min.x, omin.x - max.x, omax.y - min.y, omin.y - max.y, omax.z - min.z, omin.z - max.z };
				int best = 0;
				for (int i = 1; i < 6; i++)
					if (Math.Abs(push[i]) < Math.Abs(push[best])) best = i;
				Vector3 shift = Vector3.zero;
				if (best < 2) shift.x = push[best];
				else if (best < 4) shift.y = push[best];
				else shift.z = push[best];
				transform.position += shift;
				if (best == 2) isGrounded = true;
				Engine.SendAll(gameObject, "OnControllerColliderHit",
					new ControllerColliderHit { gameObject = other.gameObject, collider = other, moveDirection = motion.normalized });
			}
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		// The nearest box the ray enters within maxDistance; a box holding the origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float nearest = maxDistance;
			foreach (Collider c in Engine.colliders)
			{
				if (!c.Live) continue;
				float enter = Enter(origin, dir, c.Min, c.Max);
				if (enter > 0f && enter <= nearest)
				{
					nearest = enter;
					hitInfo = new RaycastHit { distance = enter, point = origin + dir * enter, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		// Distance at which the ray enters the box, or -1 when it misses or starts inside.
		static float Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (ds[i] == 0f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return -1f;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near > 0f ? near : -1f;
		}
	}
}
