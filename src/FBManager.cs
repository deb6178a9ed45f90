using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

/// <summary>
/// Facebook log in and out, invitations and achievement sharing. Kept across scenes; the first
/// instance wins.
/// </summary>
public class FBManager : MonoBehaviour {
	public string InviteMessage;
	public string ShareTitle;

	static FBManager Instance = null;

	public static bool IsFBConnected {
		get { return FB.IsLoggedIn; }
	}

	// Use this for initialization
	void Start () {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		if (!FB.IsInitialized) {
			FB.Init();
		}
	}

	public static void ConnectToFB() {
		FB.LogInWithReadPermissions(new List<string>() {"public_profile"}, null);
	}

	public static void DisConnectFromFB() {
		FB.LogOut();
	}

	public static void SendInvitation() {
		FB.AppRequest(Instance.InviteMessage);
	}

	/// <summary>
	/// Marks the achievement shared, and turns its share button off, only once the share succeeded.
	/// </summary>
	public static void ShareAchievement(int Id) {
		FB.ShareLink(Instance.ShareTitle, delegate(IShareResult result) {
			if (string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
				AchievementManager.ShareAchievement(Id);
				AchievementMenu menu = FindObjectOfType<AchievementMenu>();
				if (menu) {
					menu.ShareAchievementCallBack(Id);
				}
			}
		});
	}
}
