/*
 * Shows the logged-in user's profile picture on the player marker. The login state is tracked
 * every frame; on a change, the picture is requested through the Graph API. The callback either
 * shows the image or hides its background and resets the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class PlayerIndice : MonoBehaviour {

	public GameObject ImageBG;
	public Image ProfileImage;
	private bool IsFBLoged;

	// Use this for initialization
	void Start () {
		if(FB.IsLoggedIn) {
			GetUserImage();
			IsFBLoged = true;
		}
		else{
			ImageBG.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (FB.IsLoggedIn != IsFBLoged) {
			if(FB.IsLoggedIn) {
				GetUserImage();
				IsFBLoged = true;
			}
			else {
				IsFBLoged = false;
				ImageBG.SetActive(false);
			}
		}
	}

	private void GetUserImage() 
	{
	    FB.API("/me/picture", HttpMethod.GET, ProfilePhotoCallback);
	}
	
	private void ProfilePhotoCallback(IGraphResult result) {
		if (string.IsNullOrEmpty(result.Error) && result.Texture != null) {
			ImageBG.SetActive(true);
			ProfileImage.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 50, 50), new Vector2(0, 0));
		} else {
			// Resetting the flag makes Update see a mismatch while still logged in, so it requests
			// the picture again on the next frame.
			IsFBLoged = false;
			ImageBG.SetActive(false);
		}
	} 
}
