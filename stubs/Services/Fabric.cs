// Stand-in for the Fabric audio middleware: EventManager records each posted event name and plays
// nothing; the components keep their Stop and Mute state.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public class EventManager
	{
		static readonly EventManager instance = new EventManager();

		public static EventManager Instance { get { return instance; } }

		/// <summary>Every event name posted so far, oldest first.</summary>
		public readonly List<string> postedEvents = new List<string>();

		public bool PostEvent(string eventName)
		{
			postedEvents.Add(eventName);
			return true;
		}

		public bool PostEvent(string eventName, GameObject parentGameObject)
		{
			return PostEvent(eventName);
		}
	}

	public class Component : MonoBehaviour
	{
		public bool IsStopped { get; private set; }

		public bool Mute { get; set; }

		public void Stop()
		{
			IsStopped = true;
		}
	}

	public class AudioComponent : Component
	{
	}

	public class RandomComponent : Component
	{
	}

	public class GroupComponent : Component
	{
	}
}
