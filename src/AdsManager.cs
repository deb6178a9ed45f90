/*
 * Loads a Google Mobile Ads banner, interstitial and rewarded video when the first instance
 * starts, and requests each one again after it closes or is asked for before it has loaded. For
 * the rewarded video, the caller is stored in VideoTarget and Rewarded is cleared. HandleRewarded
 * then sets Rewarded, and HandleVideoClosed sends the result to the caller, so the reward event
 * must come before the close event to count. IsBannerShown turns true once the banner loads, and
 * nothing here sets it back.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// Loads and shows the banner, the interstitial and the rewarded video. Kept across scenes; the
/// first instance wins.
/// </summary>
public class AdsManager : MonoBehaviour {
	public string BannerId;
	public string InterstitialId;
	public string RewardedVideoId;

	/// <summary>
	/// Set by the first Start. SShowRewardBasedVideo reads it without a check, so an AdsManager
	/// must have started first.
	/// </summary>
	public static AdsManager Instance = null;
	public static bool IsBannerShown = false;

	private BannerView Banner;
	private InterstitialAd Interstitial;
	private RewardBasedVideoAd RewardedVideo;
	private GameObject VideoTarget;
	private bool Rewarded;

	// Use this for initialization
	void Start () {
		// A second AdsManager destroys itself before creating ads or adding handlers, so each
		// handler is added only once.
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		Banner = new BannerView(BannerId, AdSize.SmartBanner, AdPosition.Top);
		Banner.OnAdLoaded += HandleBannerLoaded;
		Banner.LoadAd(new AdRequest.Builder().Build());

		Interstitial = new InterstitialAd(InterstitialId);
		Interstitial.OnAdClosed += HandleInterstitialClosed;
		Interstitial.LoadAd(new AdRequest.Builder().Build());

		RewardedVideo = RewardBasedVideoAd.Instance;
		RewardedVideo.OnAdRewarded += HandleRewarded;
		RewardedVideo.OnAdClosed += HandleVideoClosed;
		RewardedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedVideoId);
	}

	public void ShowInterstitial() {
		if (Interstitial.IsLoaded()) {
			Interstitial.Show();
		}
		else {
			// If the ad is not loaded, the player sees nothing this time and a new load starts.
			Interstitial.LoadAd(new AdRequest.Builder().Build());
		}
	}

	/// <summary>
	/// Answers target with OnRewardedVideoResponse: 0 watched, 1 no connection, 2 no video to show.
	/// </summary>
	public static void SShowRewardBasedVideo(GameObject target) {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			target.SendMessage("OnRewardedVideoResponse", 1, SendMessageOptions.DontRequireReceiver);
		}
		else if (!Instance.RewardedVideo.IsLoaded()) {
			target.SendMessage("OnRewardedVideoResponse", 2, SendMessageOptions.DontRequireReceiver);
			Instance.RewardedVideo.LoadAd(new AdRequest.Builder().Build(), Instance.RewardedVideoId);
		}
		else {
			// Clearing Rewarded here stops a reward from an earlier video from counting for this
			// one.
			Instance.VideoTarget = target;
			Instance.Rewarded = false;
			Instance.RewardedVideo.Show();
		}
	}

	void HandleBannerLoaded(object sender, EventArgs args) {
		IsBannerShown = true;
	}

	void HandleInterstitialClosed(object sender, EventArgs args) {
		Interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	void HandleRewarded(object sender, Reward args) {
		Rewarded = true;
	}

	// A video closed before its reward counts as a failure.
	void HandleVideoClosed(object sender, EventArgs args) {
		// A target destroyed while the video played compares equal to null under Unity's check, so
		// no message is sent.
		if (VideoTarget != null) {
			VideoTarget.SendMessage("OnRewardedVideoResponse", Rewarded ? 0 : 2, SendMessageOptions.DontRequireReceiver);
		}
		VideoTarget = null;
		RewardedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedVideoId);
	}
}
