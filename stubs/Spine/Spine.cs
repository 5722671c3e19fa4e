// Stand-in for the Spine runtime (skeleton animation): with no skeleton data every animation lasts a fixed short time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	public class Animation
	{
		internal Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; }
		public float Duration { get; }
	}

	public class Skin
	{
		internal Skin(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	public class Skeleton
	{
		public Skin Skin { get; private set; }

		public void SetSkin(string skinName)
		{
			// Any name gives a new skin here; the Spine runtime looks the name up in the skeleton
			// data and throws ArgumentException when it is not found.
			Skin = skinName == null ? null : new Skin(skinName);
		}
	}

	public class TrackEntry
	{
		internal TrackEntry(int trackIndex, Animation animation, bool loop)
		{
			TrackIndex = trackIndex;
			Animation = animation;
			Loop = loop;
			StartFrame = Time.frameCount;
		}

		internal int StartFrame { get; }
		internal int Completions { get; set; }

		public int TrackIndex { get; }
		public Animation Animation { get; }
		public bool Loop { get; set; }
		public float TrackTime { get; set; }
		public float AnimationEnd => Animation.Duration;
		public bool IsComplete => Completions > 0;

		internal bool IsRunning => Loop || Completions == 0;
	}

	public class AnimationState
	{
		internal const float DefaultDuration = 0.2f;

		private static readonly List<AnimationState> _running = new List<AnimationState>();

		private readonly Object _owner;
		private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		static AnimationState()
		{
			EngineHost.Tick += UpdateAll;
		}

		internal AnimationState(Object owner)
		{
			_owner = owner;
		}

		public event TrackEntryDelegate Complete;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			// Every animation lasts DefaultDuration here, whatever its name; the Spine runtime
			// takes the duration from the skeleton data and throws ArgumentException for an
			// unknown animation name.
			var entry = new TrackEntry(trackIndex, new Animation(animationName, DefaultDuration), loop);
			_tracks[trackIndex] = entry;
			if (!_running.Contains(this))
				_running.Add(this);
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return _tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
		}

		private static void UpdateAll()
		{
			foreach (var state in _running.ToArray())
			{
				if (state._owner != null)
					state.Update(Time.deltaTime);
				if (state._owner == null || !state._tracks.Values.Any(e => e.IsRunning))
					_running.Remove(state);
			}
		}

		private void Update(float deltaTime)
		{
			foreach (var entry in _tracks.Values.ToArray())
			{
				if (!entry.IsRunning || entry.StartFrame == Time.frameCount)
					continue;

				entry.TrackTime += deltaTime;
				int cycles = entry.AnimationEnd <= 0f ? 1 : (int)(entry.TrackTime / entry.AnimationEnd);
				while (entry.Completions < (entry.Loop ? cycles : System.Math.Min(cycles, 1))
					   && GetCurrent(entry.TrackIndex) == entry && _owner != null)
				{
					entry.Completions++;
					Complete?.Invoke(entry);
				}
			}
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonGraphic : MonoBehaviour
	{
		public SkeletonGraphic()
		{
			AnimationState = new AnimationState(this);
			Skeleton = new Skeleton();
		}

		public AnimationState AnimationState { get; }
		public Skeleton Skeleton { get; }
	}

	public class WaitForSpineAnimationComplete : CustomYieldInstruction
	{
		private readonly TrackEntry _trackEntry;

		public WaitForSpineAnimationComplete(TrackEntry trackEntry)
		{
			_trackEntry = trackEntry;
		}

		public override bool keepWaiting => _trackEntry != null && !_trackEntry.IsComplete;
	}

	public class SpineAnimationAttribute : PropertyAttribute
	{
		public string dataField = "";
	}
}
