/*
 * Opens share pages on VK, Twitter or Facebook in the browser, building each URL from the title,
 * description, image and link fields set on this component.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public string title;
	public string description;
	public string imageUrl;
	public string url;
	public string facebookAppId;

    public void ShareVK() {
        Application.OpenURL("http://vk.com/share.php?title=" + WWW.EscapeURL(title) + "&description=" + WWW.EscapeURL(description) + "&image=" + WWW.EscapeURL(imageUrl) + "&url=" + WWW.EscapeURL(url));
	}
	public void ShareTwitter() {
		// Twitter gets only the description as tweet text plus the link, while title and image are
		// not sent.
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(description) + "&url=" + WWW.EscapeURL(url));
	}
	
	public void ShareFacebook() {
		Application.OpenURL("http://www.facebook.com/dialog/feed?app_id=" + facebookAppId + "&link=" + WWW.EscapeURL(url) + "&picture=" + WWW.EscapeURL(imageUrl) + "&caption=" + WWW.EscapeURL(title) + "&description=" + WWW.EscapeURL(description) + "&redirect_uri=http://www.facebook.com");
	}
}
