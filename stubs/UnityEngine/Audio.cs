// Stand-in for Unity's audio mixer snapshots (UnityEngine.Audio): no sound, only which snapshot
// was last transitioned to.
namespace UnityEngine.Audio
{
	public sealed class AudioMixerSnapshot : Object
	{
		/// <summary>The snapshot that the mixer is moving to, as the last TransitionTo set it.</summary>
		public static AudioMixerSnapshot current { get; private set; }

		public AudioMixerSnapshot(string name)
		{
			this.name = name;
		}

		public void TransitionTo(float timeToReach)
		{
			current = this;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// Stand-in for Unity's scene manager. The game imports the namespace and calls none of it.
	public static class SceneManager
	{
	}
}
