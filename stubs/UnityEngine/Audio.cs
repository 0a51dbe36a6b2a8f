// Stand-in for Unity's AudioSource and AudioClip: no sound; a source "plays" its clip for the clip's length (unscaled time).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		double startedAt = -1;
		float startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		internal AudioClip lastOneShot;

		public bool isPlaying
		{
			get { return startedAt >= 0 && clip != null && (loop || startTime + (Time.realD - startedAt) < clip.length); }
		}

		public float time
		{
			get
			{
				if (!isPlaying)
					return startedAt >= 0 ? 0 : startTime;
				float t = startTime + (float)(Time.realD - startedAt);
				return loop && clip.length > 0 ? t % clip.length : t;
			}
			set
			{
				startTime = value;
				if (startedAt >= 0)
					startedAt = Time.realD;
			}
		}

		public void Play()
		{
			startedAt = Time.realD;
		}

		public void Stop()
		{
			startedAt = -1;
			startTime = 0;
		}

		public void PlayOneShot(AudioClip clip)
		{
			lastOneShot = clip;
		}

		/// <summary>
		/// Plays nothing and creates nothing in this stub; Unity makes a temporary object at the
		/// position that plays the clip.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}
}
