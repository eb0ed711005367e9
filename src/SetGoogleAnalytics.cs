/*
 * Wraps a GoogleAnalyticsV4 component so game code can report level wins, restarts, hint use and
 * purchases as events. Start opens a session and logs the "Game" screen, and OnApplicationQuit
 * stops and disposes it, so the send methods are meant to run between those two calls.
 */
using UnityEngine;

public class SetGoogleAnalytics : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;

	private void Start()
	{
		googleAnalytics.StartSession ();
		googleAnalytics.LogScreen ("Game");
	}

	public void SendWinLevel()
    {
		string level_name = string.Empty;
		// Pack 1 reads the "win_level" key and packs 2 and 3 add their number to it; any other
		// pack leaves level_name empty. For example, pack 2 with win_level2 at 7 gives the label
		// "Level number: 2.7".
		int pack = PlayerPrefs.GetInt ("pack_number", 1);
		switch (pack) {
		case 1:
			level_name = PlayerPrefs.GetInt ("win_level").ToString();
			break;
		case 2:
			level_name = PlayerPrefs.GetInt ("win_level2").ToString();
			break;
		case 3:
			level_name = PlayerPrefs.GetInt ("win_level3").ToString();
			break;
		}
		googleAnalytics.LogEvent (
		new EventHitBuilder()
		.SetEventCategory("Level")
		.SetEventAction("Won")
		.SetEventLabel("Level number: " + PlayerPrefs.GetInt("pack_number", 1).ToString() + "." + level_name.ToString())
		);
	}

	public void SendRestartLevel()
	{
		googleAnalytics.LogEvent (
			new EventHitBuilder()
			.SetEventCategory("Level")
			.SetEventAction("Restarted")
			.SetEventLabel("Level number: " + PlayerPrefs.GetInt("pack_number", 1).ToString() + "." + CellManager.current_level.ToString())
		);
	}

	public void SendPromptLevel()
	{
		googleAnalytics.LogEvent (
			new EventHitBuilder()
			.SetEventCategory("Level")
			.SetEventAction("Prompts")
			.SetEventLabel("Level number: " + PlayerPrefs.GetInt("pack_number", 1).ToString() + "." + CellManager.current_level.ToString())
		);
	}

	void OnApplicationQuit()
	{
		googleAnalytics.StopSession ();
		googleAnalytics.Dispose ();
	}

	public void SendPurchase(string goods, string price)
	{
		googleAnalytics.LogEvent (
			new EventHitBuilder()
			.SetEventCategory("Buy")
			.SetEventAction(goods)
			.SetEventLabel(price)
		);
	}
	/// <summary>
	/// The decimal store price is cast to double for the tracker, and the two zeros fill the
	/// remaining numeric arguments of LogTransaction.
	/// </summary>
	public void SendTransaction(string transactionID, string title, decimal price, string currency)
	{
		googleAnalytics.LogTransaction (
			transactionID, title, (double)price, 0, 0, currency
		);
	}
}
