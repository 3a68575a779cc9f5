// Stand-in for Unity's Transform and RectTransform: a parent/child tree where the world position is
// the parent's position plus the local one and angles read back in 0..360. No matrices.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		Vector3 local;
		Vector3 localEuler;
		Vector3 scale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldEuler = eulerAngles;
			bool before = gameObject.activeInHierarchy;
			SetParentRaw(newParent);
			if (worldPositionStays)
			{
				position = world;
				eulerAngles = worldEuler;
			}
			EngineLoop.HierarchyActivityChanged(gameObject, before);
		}

		internal void SetParentRaw(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>A child by name, or a path of names; inactive children are found too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part && !child.destroyed)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return local; }
			set { local = value; }
		}

		public Vector3 position
		{
			// Only the parent's position is added; Unity also applies the parent's rotation and
			// scale.
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localScale
		{
			get { return scale; }
			set { scale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return Quaternion.Wrap(localEuler); }
			set { localEuler = value; }
		}

		public Vector3 eulerAngles
		{
			// Angles are added per axis; Unity composes the parent and local rotations.
			get { return parentTransform == null ? localEulerAngles : Quaternion.Wrap(parentTransform.eulerAngles + localEuler); }
			set { localEuler = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}

		public Quaternion localRotation
		{
			get { return Quaternion.Euler(localEulerAngles); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(eulerAngles); }
			set { eulerAngles = value.eulerAngles; }
		}

		public Vector3 right
		{
			get
			{
				// Only the z angle is used; Unity derives right and up from the full rotation.
				float z = eulerAngles.z * Mathf.Deg2Rad;
				return new Vector3(Mathf.Cos(z), Mathf.Sin(z), 0f);
			}
		}

		public Vector3 up
		{
			get
			{
				float z = eulerAngles.z * Mathf.Deg2Rad;
				return new Vector3(-Mathf.Sin(z), Mathf.Cos(z), 0f);
			}
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Rect rect
		{
			// Centred on a middle pivot and sized by sizeDelta alone; Unity's rect also uses the
			// pivot and anchors.
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}
	}
}
