// Stand-in for UnityEngine physics (Physics, Collider, SphereCollider, CapsuleCollider, Rigidbody,
// HingeJoint, CharacterController, CollisionFlags, ControllerColliderHit). Nothing is simulated:
// layer rules and forces are recorded in Host.Calls, MovePosition and CharacterController.Move move
// the transform at once, and the ground is the plane y = 0.
using System;
using StandIns;

namespace UnityEngine
{
	public static class Physics
	{
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			Host.Record("Physics.IgnoreLayerCollision", layer1, layer2, ignore);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class SphereCollider : Collider { }

	public class CapsuleCollider : Collider { }

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void MovePosition(Vector3 position) { transform.position = position; }

		public void AddForce(Vector3 force) { Host.Record("Rigidbody.AddForce", gameObject, force); }

		public void AddRelativeForce(Vector3 force) { Host.Record("Rigidbody.AddRelativeForce", gameObject, force); }
	}

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class ControllerColliderHit
	{
		public Vector3 moveDirection { get; internal set; }
	}

	public class CharacterController : Collider
	{
		[NonSerialized] Vector3 _velocity;

		public bool detectCollisions { get; set; } = true;
		public Vector3 velocity { get { return _velocity; } }

		// Moves at once; the ground y = 0 stops the fall and reports CollidedBelow.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled) return CollisionFlags.None;
			Vector3 from = transform.position, to = from + motion;
			var flags = CollisionFlags.None;
			if (to.y <= 0f) { to.y = 0f; flags = CollisionFlags.CollidedBelow; }
			transform.position = to;
			_velocity = Time.deltaTime > 0f ? (to - from) / Time.deltaTime : Vector3.zero;
			return flags;
		}
	}
}
