// Stand-in for Unity's 2D physics: bodies keep their state and AddForce changes velocity, but
// nothing is simulated. Contacts and separations come from the host (Physics2D.Contact and Part)
// and are delivered as Unity delivers them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float rotation;
		public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		/// <summary>An impulse adds the force to the velocity; a force adds it for one fixed step.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic)
			{
				return;
			}
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		/// <summary>The body on this object or the nearest parent.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}
	}

	public struct ContactPoint2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}

	/// <summary>
	/// As seen from otherCollider's side: collider and rigidbody are the other's; gameObject and
	/// transform are those of the other's attached body, or of its collider when it has none.
	/// </summary>
	public sealed class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }

		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
	}

	[Serializable]
	public struct JointMotor2D
	{
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public sealed class HingeJoint2D : Behaviour
	{
		public JointMotor2D motor;
		public bool useMotor;
		public bool useLimits;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>
		/// Two colliders touch: trigger messages if either is a trigger, else collision messages,
		/// Enter then Stay, to each collider's object and to the object of its attached body.
		/// </summary>
		public static void Contact(Collider2D a, Collider2D b, float relativeSpeed)
		{
			// As in Unity, an inactive or disabled collider touches nothing.
			if (!a.isActiveAndEnabled || !b.isActiveAndEnabled)
			{
				return;
			}
			touching.Add((a, b));
			touching.Add((b, a));
			bool trigger = a.isTrigger || b.isTrigger;
			foreach (string phase in new[] { "Enter", "Stay" })
			{
				Deliver(a, b, trigger, phase, relativeSpeed);
				Deliver(b, a, trigger, phase, relativeSpeed);
			}
		}

		/// <summary>Two touching colliders separate: the Exit messages to the same receivers. False if they did not touch.</summary>
		public static bool Part(Collider2D a, Collider2D b)
		{
			if (!touching.Remove((a, b)))
			{
				return false;
			}
			touching.Remove((b, a));
			bool trigger = a.isTrigger || b.isTrigger;
			Deliver(a, b, trigger, "Exit", 0f);
			Deliver(b, a, trigger, "Exit", 0f);
			return true;
		}

		static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase, float speed)
		{
			object argument = other;
			string message = "OnTrigger" + phase + "2D";
			if (!trigger)
			{
				message = "OnCollision" + phase + "2D";
				argument = new Collision2D
				{
					collider = other,
					otherCollider = self,
					relativeVelocity = new Vector2(speed, 0f),
					contacts = new[] { new ContactPoint2D { collider = other, otherCollider = self } }
				};
			}
			List<GameObject> receivers = new List<GameObject> { self.gameObject };
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
			{
				receivers.Add(body.gameObject);
			}
			foreach (GameObject receiver in receivers)
			{
				EngineLoop.SendToObject(receiver, message, argument);
			}
		}
	}
}
