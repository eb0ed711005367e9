/*
 * Drives the hint shop window. On enable it sets which buttons are usable from saved PlayerPrefs,
 * shows the hint count and subscribes to "stop_unlim_prompts"; on disable it unsubscribes and
 * returns control to the level window. Paid buttons forward to the Purchaser on the GameController
 * object. Free hints come from a finished rewarded video (one hint, polled in Update) or a
 * Facebook share (two hints, with an hour-long cooldown). A CountPrompt of -1 stands for unlimited
 * hints, so every grant skips that value and the label is left blank for it.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Events;

public class Shop : MonoBehaviour {

    public GameObject controller;
    public GameObject wndLevel;
    public GameObject wndMechanism;
    public GameObject tutorial_share;
    public GameObject unlimRemoveAdsButton;
	public GameObject restoreButton;
	private SetGoogleAnalytics GA;


	private void OnEnable()
    {
        unlimRemoveAdsButton.SetActive(true);
        if (PlayerPrefs.GetInt("tutorial", 0) == 0 && PlayerPrefs.GetInt("CountPrompt", 0) == 0)
        {
            tutorial_share.SetActive(true);
        }
        if (wndLevel.activeSelf)
        {
            wndMechanism.SetActive(false);
        }
        SetStatusShareButton();
		SetStatusUnlimButton ();
		AdManager.Instance.SetStatusVideoButton ();
		// Subscribing here and unsubscribing in OnDisable lets an unlimited-hints purchase refresh
		// this window only while it is open.
		EventManager.StartListening ("stop_unlim_prompts", UnlimPromptsStopEvent);

		int count = PlayerPrefs.GetInt ("CountPrompt", 0);
		GameObject.Find ("CountPromptShop").GetComponent<UILabel> ().text = count == -1 ? string.Empty : count.ToString ();
		// GA is looked up on every enable because Update needs it when a video reward arrives, so
		// the GAv4 object must exist before the shop opens.
		GA = GameObject.Find ("GAv4").GetComponent<SetGoogleAnalytics> ();
	}

	void OnDisable()
	{
		EventManager.StopListening ("stop_unlim_prompts", UnlimPromptsStopEvent);
		// If the level window is still active, the mechanism panel hidden in OnEnable is shown
		// again and the level redraws its hint display.
		if (wndLevel.activeSelf)
        {
            wndMechanism.SetActive(true);
            wndLevel.GetComponent<Level>().ShowPrompt();
        }
    }

	void Update ()
	{
		//если просмотр рекламы закончился - дать одну подсказку
		if (AdManager.Instance.isRewardedVideo) 
		{
			// The flag is cleared before the grant, so each finished video adds one hint even
			// though Update runs every frame.
			AdManager.Instance.isRewardedVideo = false;
			int currency = PlayerPrefs.GetInt ("CountPrompt", 0);
			if (currency != -1) 
			{
				currency += 1;
				PlayerPrefs.SetInt ("CountPrompt", currency);
				GameObject.Find ("CountPromptShop").GetComponent<UILabel> ().text = currency.ToString ();
				GA.SendPurchase ("1 Hint", "whatch 1 video");
			}
		}
	}

    public void Prompt10()
    {
        GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyPrompt10();
    }

	public void Prompt35()
	{
		GameObject.Find ("GameController").GetComponent<CompleteProject.Purchaser> ().BuyPrompt35 ();
	}

	public void Prompt55()
	{
		GameObject.Find ("GameController").GetComponent<CompleteProject.Purchaser> ().BuyPrompt65 ();
	}
		
	public void PromptUnlim()
	{
		GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyPromptUnlim();
    }

    
    //вызывает процесс поделиться подсказками и ссылкой на приложение в facebook
    public void PromptShare()
    {
        List<string> permissions = new List<string>();
        permissions.Add("publish_actions");
        FB.LogInWithPublishPermissions(permissions, AuthCallback);
    }

    //делает кнопку "поделиться" не активной, если еще не прошло 3600 сек
    public void SetStatusShareButton()
    {
        // Dates are compared as integers: a share stored at 1000 keeps the button off until
        // GetCurrentDate returns 4600 or more.
        if (AdManager.Instance.GetCurrentDate() - PlayerPrefs.GetInt("dateShare", 0) < 3600)
        {
            GameObject.Find("ButtonShare").GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            GameObject.Find("ButtonShare").GetComponent<UIButton>().isEnabled = true;
        }
    }

	//если подсказки бесконечны, то кнопки не активны, если у игрока снята реклама, то выключена и кнопка устранения рекламы
	public void SetStatusUnlimButton()
	{
		// With unlimited hints, the unlimited button is always off, and the combined
		// unlimited-and-no-ads button is off only if ads were also removed; otherwise both are
		// turned on.
		if (PlayerPrefs.GetInt ("CountPrompt", 0) == -1) {
			if (PlayerPrefs.GetInt ("ad_delete", 0) == 1) {
				GameObject.Find ("UnlimRemoveAdsShop").GetComponent<UIButton> ().isEnabled = false;
			}
			GameObject.Find ("ButtonUnlimit").GetComponent<UIButton> ().isEnabled = false;	
		} else 
		{
			GameObject.Find ("UnlimRemoveAdsShop").GetComponent<UIButton> ().isEnabled = true;
			GameObject.Find ("ButtonUnlimit").GetComponent<UIButton> ().isEnabled = true;
		}
	}

    void AuthCallback(ILoginResult result)
    {
        // The feed share runs only if the login left the user logged in; a cancelled or refused
        // login ends here without a message.
        if (FB.IsLoggedIn)
        {
            GameController gameController = GameObject.Find("GameController").GetComponent<GameController>();
            FB.FeedShare(
                string.Empty,
                new System.Uri(gameController.url),
                gameController.title,
                string.Empty,
                gameController.description,
                new System.Uri(gameController.imageUrl),
                string.Empty,
                ShareCallback);
        }
    }

    void ShareCallback(IShareResult result)
    {
        // A cancelled share or any error text gives no hints and leaves the share cooldown as it
        // was.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else
        {
            var currency = PlayerPrefs.GetInt("CountPrompt", 0);
            if (currency != -1)
            {
                currency += 2;
                PlayerPrefs.SetInt("CountPrompt", currency);
                GameObject.Find("CountPromptShop").GetComponent<UILabel>().text = currency.ToString();
            }
            PlayerPrefs.SetInt("dateShare", AdManager.Instance.GetCurrentDate());
            GameObject.Find("ButtonShare").GetComponent<UIButton>().isEnabled = false;
        }
    }
    
	//покупка delete ads
	public void AdDelete()
	{
		GameObject.Find ("GameController").GetComponent<CompleteProject.Purchaser> ().BuyAdDelete ();
	}

	//покупка бесконечных намеков и delete ads
	public void BuyUnlimAds()
	{
		GameObject.Find ("GameController").GetComponent<CompleteProject.Purchaser> ().BuyUnlimAds ();
	}

	/// <summary>
	/// Runs through the event after an unlimited purchase sets CountPrompt to -1, so it refreshes
	/// the buttons and blanks the count label.
	/// </summary>
	private void UnlimPromptsStopEvent()
	{
		print ("TestEvent");
		SetStatusUnlimButton ();
		var count = PlayerPrefs.GetInt ("CountPrompt", 0);
		GameObject.Find ("CountPromptShop").GetComponent<UILabel> ().text = count == -1 ? string.Empty : count.ToString ();
	}
}
