// Stand-in for UnityEngine's AudioClip and AudioSource (audio not available here: playing is logged).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip _clip;
		[SerializeField] private float _volume = 1f;
		[SerializeField] private bool _loop;

		public AudioClip clip
		{
			get => _clip;
			set
			{
				if (value != _clip)
				{
					Stop();
					_clip = value;
				}
			}
		}

		public float volume { get => _volume; set => _volume = value; }
		public bool loop { get => _loop; set => _loop = value; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Nothing is heard here: isPlaying stays true until Stop, whereas in Unity it turns false
		/// when a non-looping clip ends.
		/// </summary>
		public void Play()
		{
			if (clip == null || !CanPlay())
			{
				return;
			}
			isPlaying = true;
			Debug.Log("[Audio] play " + clip.name);
		}

		public void Stop()
		{
			if (isPlaying)
			{
				isPlaying = false;
				Debug.Log("[Audio] stop " + (_clip == null ? "" : _clip.name));
			}
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null && CanPlay())
			{
				Debug.Log("[Audio] one-shot " + clip.name);
			}
		}

		private bool CanPlay()
		{
			if (enabled && gameObject.activeInHierarchy)
			{
				return true;
			}
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}
	}
}
