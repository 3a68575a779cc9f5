// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour). The frame loop, messages and cloning live in EngineLoop.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName = string.Empty;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool pendingDestroy;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object, or a component made with `new` that no GameObject holds, counts as null.
		internal virtual bool Exists()
		{
			return !destroyed;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || !o.Exists();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			return EngineLoop.Clone(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = EngineLoop.Clone(original, null);
			Transform t = clone is GameObject go ? go.transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static void Destroy(Object obj)
		{
			EngineLoop.Destroy(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return EngineLoop.FindObjectOfType(type);
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] bool active = true;
		[NonSerialized] Transform cachedTransform;

		/// <summary>
		/// Any string is taken here, whereas Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, typeof(Transform)) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineLoop.BuildingAsset;
			EngineLoop.Register(this);
			// A RectTransform takes the place of the Transform, as on UI objects.
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			cachedTransform = (Transform)EngineLoop.Attach(this, rect ? typeof(RectTransform) : typeof(Transform));
			foreach (Type t in components)
			{
				if (t != typeof(Transform) && t != typeof(RectTransform))
				{
					AddComponent(t);
				}
			}
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return cachedTransform; } }

		internal void SetTransform(Transform t)
		{
			cachedTransform = t;
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = cachedTransform.parent;
				return active && !isAsset && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		internal void SetActiveRaw(bool value)
		{
			active = value;
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			active = value;
			EngineLoop.HierarchyActivityChanged(this, before);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && c.Exists())
				{
					return t;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = EngineLoop.Attach(this, type);
			EngineLoop.Activate(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			return EngineLoop.Find(name);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		internal override bool Exists()
		{
			return !destroyed && owner != null;
		}

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		/// <summary>
		/// This is read-only here, while Unity's Component.tag can also be set.
		/// </summary>
		public string tag
		{
			get { return owner.tag; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && owner != null && owner.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool onEnableCalled;

		public void Invoke(string methodName, float time)
		{
			EngineLoop.Invoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Class)]
	public sealed class HideInInspector : Attribute { }
}
