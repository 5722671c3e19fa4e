// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load a frame later and a shown video rewards at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) => Debug.Log($"[Ads] MobileAds.Initialize {appId}");
	}

	public class AdRequest
	{
		internal AdRequest(List<string> testDevices)
		{
			TestDevices = testDevices;
		}

		public List<string> TestDevices { get; }

		public class Builder
		{
			private readonly List<string> _testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				_testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() => new AdRequest(new List<string>(_testDevices));
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }
		public int Height { get; }
	}

	public enum AdPosition
	{
		Top,
		Bottom,
		Center
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		private readonly string _unitId;
		private bool _loaded;
		private bool _hidden;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			_unitId = adUnitId;
			Debug.Log($"[Ads] BannerView {adUnitId} {adSize.Width}x{adSize.Height} {position}");
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public bool IsVisible => _loaded && !_hidden;

		public void LoadAd(AdRequest request)
		{
			Debug.Log($"[Ads] Banner LoadAd {_unitId}");
			// Loading never fails in this stub, so OnAdFailedToLoad is never raised; the real SDK
			// raises it when a request fails.
			EngineHost.NextFrame(() =>
			{
				_loaded = true;
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			Debug.Log("[Ads] Banner Show");
			_hidden = false;
		}

		public void Hide()
		{
			Debug.Log("[Ads] Banner Hide");
			_hidden = true;
		}

		public void Destroy()
		{
			Debug.Log("[Ads] Banner Destroy");
			_loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd _instance;

		private bool _loaded;

		private RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance => _instance ?? (_instance = new RewardBasedVideoAd());

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdCompleted;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Debug.Log($"[Ads] Video LoadAd {adUnitId}");
			EngineHost.NextFrame(() =>
			{
				_loaded = true;
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() => _loaded;

		public void Show()
		{
			if (!_loaded)
			{
				Debug.Log("[Ads] Video Show ignored: not loaded");
				return;
			}

			Debug.Log("[Ads] Video Show");
			_loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			// The reward is always "coins" with amount 1 here, and every event fires at once
			// inside Show; the real SDK reports the reward set for the ad unit and raises these
			// events while the user watches.
			OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
			OnAdCompleted?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		internal static void ResetState()
		{
			_instance = null;
		}
	}
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
	public static class AppLovin
	{
		public static void Initialize() => Debug.Log("[Ads] AppLovin.Initialize");
	}
}
