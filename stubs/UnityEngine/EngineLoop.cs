// Stand-in for the Unity engine's player loop: the one world of scene objects, Awake/OnEnable/
// Start/FixedUpdate/Update/OnGUI messages by reflection (a script's exception is logged), Invoke on
// scaled time, Destroy at the end of the frame, Instantiate as a clone, and prefab assets that live
// outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public double time;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		static int deferActivation;
		static int buildingAsset;
		internal static bool inFixedStep;
		static double fixedTime;

		internal static bool BuildingAsset { get { return buildingAsset > 0; } }

		/// <summary>Unloads everything, resets time and input, then builds a scene and wakes it as a scene load would.</summary>
		public static void LoadScene(Action build)
		{
			foreach (GameObject go in objects.ToList())
			{
				if (!go.isAsset)
				{
					DestroyNow(go);
				}
			}
			destroyQueue.Clear();
			invokes.Clear();
			Time.Reset();
			fixedTime = 0;
			Input.Reset();
			deferActivation++;
			try
			{
				build();
			}
			finally
			{
				deferActivation--;
			}
			foreach (Component c in components.ToList())
			{
				if (!c.gameObject.isAsset)
				{
					Activate(c);
				}
			}
		}

		/// <summary>Objects made inside build are prefab assets: no messages, not found, only cloned.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			buildingAsset++;
			deferActivation++;
			try
			{
				return build();
			}
			finally
			{
				buildingAsset--;
				deferActivation--;
			}
		}

		/// <summary>Runs one frame: fixed steps for the scaled time that passed, Update, invokes, OnGUI, destroys.</summary>
		public static void Frame()
		{
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			// Each frame advances exactly 1/targetFrameRate (1/60 when unset), unlike Unity, where
			// frame time comes from the real clock.
			Time.BeginFrame(1.0 / rate);
			RunStarts();
			while (fixedTime + Time.fixedDeltaTime <= Time.preciseTime)
			{
				fixedTime += Time.fixedDeltaTime;
				inFixedStep = true;
				try
				{
					Broadcast("FixedUpdate");
				}
				finally
				{
					inFixedStep = false;
				}
				RunStarts();
			}
			// No LateUpdate is sent, unlike Unity, which calls it after Update each frame. OnGUI
			// is sent once per frame, where Unity sends it for each GUI event.
			Broadcast("Update");
			RunInvokes();
			Broadcast("OnGUI");
			Input.EndFrame();
			FlushDestroyed();
		}

		/// <summary>Runs the frames of that many unscaled seconds.</summary>
		public static void Run(float seconds)
		{
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			int frames = (int)Math.Round(seconds * rate);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			if (c is Transform t)
			{
				go.SetTransform(t);
			}
			ApplySerializerDefaults(c);
			components.Add(c);
			return c;
		}

		static bool IsAwake(GameObject go)
		{
			return deferActivation == 0 && !go.isAsset && go.activeInHierarchy;
		}

		/// <summary>Awake, then OnEnable if enabled, for a component whose object is active in the scene.</summary>
		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || !IsAwake(c.gameObject) || mb.destroyed)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
			{
				mb.onEnableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (c is MonoBehaviour mb && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.enabled)
			{
				Activate(b);
			}
			else
			{
				Deactivate(b);
			}
		}

		internal static void HierarchyActivityChanged(GameObject root, bool before)
		{
			bool after = root.activeInHierarchy;
			if (before == after || deferActivation > 0)
			{
				return;
			}
			foreach (GameObject go in Hierarchy(root).ToList())
			{
				foreach (Component c in go.components.ToList())
				{
					if (after)
					{
						if (go.activeInHierarchy)
						{
							Activate(c);
						}
					}
					else
					{
						Deactivate(c);
					}
				}
			}
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
			{
				foreach (GameObject go in Hierarchy(child.gameObject))
				{
					yield return go;
				}
			}
		}

		static void RunStarts()
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.started && !mb.destroyed && mb.awoken && mb.isActiveAndEnabled)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					Send(mb, message);
				}
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (found != null)
				{
					break;
				}
			}
			methodCache[(type, name)] = found;
			return found;
		}

		static void Send(MonoBehaviour target, string message, object argument = null)
		{
			MethodInfo method = FindMethod(target.GetType(), message);
			if (method == null)
			{
				return;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
			RunScript(() => method.Invoke(target, args));
		}

		/// <summary>Runs a script's code as Unity does: its exception goes to the log and the frame goes on.</summary>
		internal static void RunScript(Action script)
		{
			try
			{
				script();
			}
			catch (Exception e)
			{
				Debug.LogError(e is TargetInvocationException invocation ? invocation.InnerException : e);
			}
		}

		/// <summary>Sends a message with an argument to every MonoBehaviour of an active object, enabled or not, as collision messages go.</summary>
		internal static void SendToObject(GameObject go, string message, object argument)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToList())
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					Send(mb, message, argument);
				}
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new PendingInvoke { target = target, method = method, time = Time.preciseTime + delay });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			List<PendingInvoke> due = invokes.Where(i => i.time <= Time.preciseTime).OrderBy(i => i.time).ToList();
			foreach (PendingInvoke i in due)
			{
				if (!invokes.Remove(i) || i.target.destroyed)
				{
					continue;
				}
				MethodInfo method = FindMethod(i.target.GetType(), i.method);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
					continue;
				}
				Send(i.target, i.method);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj == null || obj.pendingDestroy)
			{
				return;
			}
			obj.pendingDestroy = true;
			destroyQueue.Add(obj);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				// Destroyed scripts get only OnDisable; Unity also calls OnDestroy on scripts that
				// were awake, which this stub never sends.
				List<GameObject> all = Hierarchy(go).ToList();
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components)
					{
						Deactivate(c);
					}
				}
				go.transform.SetParentRaw(null);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components)
					{
						c.destroyed = true;
						components.Remove(c);
					}
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				Deactivate(c);
				c.destroyed = true;
				components.Remove(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
			invokes.RemoveAll(i => i.target.destroyed);
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>GameObject.Find: "/A/B" from a root, "A/B" from any object named A, "A" any active object so named.</summary>
		internal static GameObject Find(string path)
		{
			bool fromRoot = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in objects)
			{
				if (go.isAsset || go.destroyed || go.name != parts[0] || (fromRoot && go.transform.parent != null))
				{
					continue;
				}
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					t = t.Find(parts[i]);
				}
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		/// <summary>Every live object of the scene, for the host's look.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(o => !o.isAsset && !o.destroyed).ToList();
		}

		// --- Instantiate -------------------------------------------------------------------

		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original is GameObject g ? g : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject cloneRoot;
			deferActivation++;
			try
			{
				cloneRoot = CloneHierarchy(sourceRoot, map);
				foreach (var pair in map.ToList())
				{
					if (pair.Key is Component src)
					{
						CopyFields(src, (Component)pair.Value, map);
					}
				}
			}
			finally
			{
				deferActivation--;
			}
			cloneRoot.name = sourceRoot.name + "(Clone)";
			cloneRoot.transform.SetParentRaw(parent);
			if (!cloneRoot.isAsset && cloneRoot.activeInHierarchy)
			{
				foreach (GameObject go in Hierarchy(cloneRoot).ToList())
				{
					foreach (Component c in go.components.ToList())
					{
						if (go.activeInHierarchy)
						{
							Activate(c);
						}
					}
				}
			}
			return original is GameObject ? cloneRoot : (Object)map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.SetActiveRaw(source.activeSelf);
			// The Transform is made by the constructor; a RectTransform source swaps it.
			Transform t = clone.transform;
			if (source.transform is RectTransform)
			{
				clone.components.Remove(t);
				components.Remove(t);
				t = (Transform)Attach(clone, typeof(RectTransform));
			}
			map[source] = clone;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component copy = Attach(clone, c.GetType());
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.SetParentRaw(t);
			}
			return clone;
		}

		static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(EngineLoop).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || (!engineType && !IsSerialized(f)))
					{
						continue;
					}
					f.SetValue(target, CloneValue(f.GetValue(source), map, engineType));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType)
			{
				return false;
			}
			return t.IsSerializable || t.Assembly == typeof(EngineLoop).Assembly && t.IsValueType;
		}

		static object CloneValue(object value, Dictionary<object, object> map, bool engineType)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CloneValue(array.GetValue(i), map, engineType), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CloneValue(item, map, engineType));
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsSerializable)
			{
				return value;
			}
			object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsNotSerialized)
					{
						f.SetValue(clone, CloneValue(f.GetValue(value), map, engineType));
					}
				}
			}
			return clone;
		}

		/// <summary>What the serialiser gives a new script: "" strings, empty arrays and lists, new [Serializable] class instances.</summary>
		static void ApplySerializerDefaults(object target)
		{
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				if (type.Assembly == typeof(EngineLoop).Assembly)
				{
					return;
				}
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || !IsSerialized(f) || f.GetValue(target) != null)
					{
						continue;
					}
					Type t = f.FieldType;
					if (t == typeof(string))
					{
						f.SetValue(target, string.Empty);
					}
					else if (t.IsArray)
					{
						f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					}
					else if (t.IsGenericType)
					{
						f.SetValue(target, Activator.CreateInstance(t));
					}
					else if (t.IsClass && !typeof(Object).IsAssignableFrom(t))
					{
						object instance = Activator.CreateInstance(t, true);
						ApplySerializerDefaults(instance);
						f.SetValue(target, instance);
					}
				}
			}
		}
	}
}
