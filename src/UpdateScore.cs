using UnityEngine;
using UnityEngine.Events;

public class UpdateScore : MonoBehaviour {
	public GameObject[] score;
	public GameObject[] buttons;
	public GameObject[] icons;
	public GameObject[] lights;
	public GameObject price_pack3;

	void OnEnable () {
		EventManager.StartListening ("stop_unlim_prompts", SetStatusUnlimAdsButton);
		//если 1 пак не открыт, то кнопка выключена
		if (PlayerPrefs.GetInt("win_level", 0) < 25) 
		{
			buttons [0].GetComponent<UIButton> ().isEnabled = false;	
			icons [0].SetActive (false);
			icons [1].SetActive (false);
		} else {
			buttons [0].GetComponent<UIButton> ().isEnabled = true;	
			icons [0].SetActive (true);
			icons [1].SetActive (true);
		}
		score [0].GetComponent<UILabel> ().text = PlayerPrefs.GetInt ("win_level", 0) + "/" + Map.countOfLevels (1);
		score[1].GetComponent<UILabel>().text = PlayerPrefs.GetInt ("win_level2", 0) + "/" + Map.countOfLevels (2);
		score [2].GetComponent<UILabel> ().text = PlayerPrefs.GetInt ("win_level3", 0) + "/" + Map.countOfLevels (3);

		//если 25 уровней уже пройдены и лампочка еще не была ни разу нажата - подсветить лампу
		if (PlayerPrefs.GetInt ("win_level") >= 25 && PlayerPrefs.GetInt ("level2_light", 0) == 0) 
		{
			lights [0].SetActive (true);
		}
		//клавиша купить устранение рекламы выключена
		buttons[2].GetComponent<UIButton>().enabled = false;
		SetStatusUnlimAdsButton ();

    }
    //если лампа была нажата - убираем подсвет
    public void HideLight()
	{
		if (PlayerPrefs.GetInt ("win_level") >= 25 && PlayerPrefs.GetInt ("level2_light", 0) == 0) 
		{
			PlayerPrefs.SetInt ("level2_light", 1);
			lights [0].SetActive (false);
		}
	}
		
	//получение пака 3 или переход в другое окно
	public void GetPack3()
	{
		if (PlayerPrefs.GetInt ("pack3_open", 0) == 0) {
			GameObject.Find ("GameController").GetComponent<CompleteProject.Purchaser> ().BuyPack3 ();
		} else {
			PlayerPrefs.SetInt ("pack_number", 3);
			GameObject.Find ("GameController").GetComponent<GameController> ().windows [2].SetActive (true);
			GameObject.Find ("GameController").GetComponent<GameController> ().windows [3].SetActive (false);
		}
	}

	void OnDisable()
	{
		HideLight ();
		EventManager.StopListening ("stop_unlim_prompts", SetStatusUnlimAdsButton);
	}

	//Управление кнопкой купить устранение рекламы
	private void SetStatusUnlimAdsButton()
	{
		//если реклама удалена и подсказки бесконечны, то выключить
		if (PlayerPrefs.GetInt ("ad_delete", 0) == 1 && PlayerPrefs.GetInt("CountPrompt", 0) == -1) {
			GameObject.Find ("UnlimRemoveAdsPack").GetComponent<UIButton> ().isEnabled = false;
		} else {
			GameObject.Find ("UnlimRemoveAdsPack").GetComponent<UIButton> ().isEnabled = true;
		}
	}
}
