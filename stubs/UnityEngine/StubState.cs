// Stand-in engine state reset between runs (not part of Unity): clears every stand-in's static state.
namespace UnityEngine
{
	internal static class StubState
	{
		internal static void ResetAll()
		{
			Input.ResetState();
			PlayerPrefs.ResetState();
			Application.ResetState();
			global::DG.Tweening.DOTween.ResetState();
			global::UnityEngine.Purchasing.UnityPurchasing.ResetState();
			global::GoogleMobileAds.Api.RewardBasedVideoAd.ResetState();
			global::UTNotifications.Manager.ResetState();
			global::Amplitude.ResetState();
		}
	}
}
