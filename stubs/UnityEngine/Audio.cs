// Stand-in for UnityEngine's audio: a source plays its clip in game time (time, timeSamples,
// isPlaying ends at the clip's length) and filters are plain Behaviours. No sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[System.NonSerialized] internal int samples;
		[System.NonSerialized] internal int frequency;

		public float length
		{
			get { return (float)samples / frequency; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.frequency = frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float startPosition;
		[System.NonSerialized] float startTime;

		float Position
		{
			get { return playing ? startPosition + Time.time - startTime : startPosition; }
		}

		public bool isPlaying
		{
			get { return playing && clip != null && Position < clip.length; }
		}

		// Playback goes on from where it stands; a clip that has ended starts over.
		public void Play()
		{
			float position = time;
			playing = clip != null;
			startPosition = position;
			startTime = Time.time;
		}

		public void Stop()
		{
			startPosition = time;
			playing = false;
		}

		public float time
		{
			get { return clip == null || Position >= clip.length ? 0f : Position; }
			set
			{
				startPosition = value;
				startTime = Time.time;
			}
		}

		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { time = clip == null ? 0f : (float)value / clip.frequency; }
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
	}

	public class AudioReverbFilter : Behaviour
	{
	}

	public class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
