// Stand-in for DOTween (DG.Tweening): transform tweens advanced once a frame by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only four of DOTween's ease types exist in this stub; DOTween has many more, such as the
	/// Sine, Cubic and Elastic families.
	/// </summary>
	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad,
		InOutQuad
	}

	public class Tweener
	{
		public TweenCallback onComplete;

		private readonly Transform _target;
		private readonly float _duration;
		private readonly Action<Transform, float> _apply;
		private readonly int _startFrame;
		private Ease _ease = Ease.OutQuad;
		private float _elapsed;

		internal Tweener(Transform target, float duration, Action<Transform, float> apply)
		{
			_target = target;
			_duration = duration;
			_apply = apply;
			_startFrame = Time.frameCount;
			DOTween.Add(this);
		}

		internal bool IsActive { get; private set; } = true;

		public Tweener SetEase(Ease ease)
		{
			_ease = ease;
			return this;
		}

		public void Kill()
		{
			IsActive = false;
			DOTween.Remove(this);
		}

		internal void Advance(float deltaTime)
		{
			if (_target == null)
			{
				Kill();
				return;
			}

			if (_startFrame == Time.frameCount)
				return;

			_elapsed += deltaTime;
			float t = _duration <= 0f ? 1f : Math.Min(_elapsed / _duration, 1f);
			_apply(_target, t >= 1f ? 1f : Evaluate(t));
			if (t < 1f)
				return;

			Kill();
			onComplete?.Invoke();
		}

		private float Evaluate(float t)
		{
			switch (_ease)
			{
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				default: return t;
			}
		}
	}

	public static class DOTween
	{
		private static readonly List<Tweener> _tweens = new List<Tweener>();

		static DOTween()
		{
			EngineHost.Tick += Update;
		}

		internal static void Add(Tweener tweener) => _tweens.Add(tweener);

		internal static void Remove(Tweener tweener) => _tweens.Remove(tweener);

		internal static void ResetState() => _tweens.Clear();

		private static void Update()
		{
			foreach (var tweener in _tweens.ToArray())
			{
				if (tweener.IsActive)
					tweener.Advance(Time.deltaTime);
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform transform, Vector3 endValue, float duration)
		{
			Vector3 start = transform.localPosition;
			return new Tweener(transform, duration, (t, k) => t.localPosition = k >= 1f ? endValue : start + (endValue - start) * k);
		}

		public static Tweener DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			Vector3 start = transform.localScale;
			return new Tweener(transform, duration, (t, k) =>
			{
				float wave = (float)Math.Sin(Math.PI * vibrato * k);
				if (wave < 0f)
					wave *= elasticity;
				t.localScale = k >= 1f ? start : start + punch * (wave * (1f - k));
			}).SetEase(Ease.Linear);
		}
	}
}
