/*
 * Builds a scrollable level map. On enable it sizes the container for CellManager.countOfLevels
 * cells and instantiates one cell per level along a zigzag path. It then marks cells locked, next
 * or done from the current pack's saved win level, or unlocks them all when open_levels is set,
 * and scrolls the view to that level. ResizeContainer and InstCell walk the same step sequence, so
 * the container height matches the laid-out path. Cells live under parentCell and are destroyed on
 * disable, so each enable rebuilds them.
 */
using UnityEngine;

public class Map : MonoBehaviour
{

	public GameController controller;
	public GameObject wndLevel;
	public GameObject mapCell;
	public Transform parentCell;
	private Vector2 curPos;
	private GameObject[] MapCells;

	//Обновляем размер контейнера, чтобы было возможным прокручивание
	void OnEnable ()
	{
		wndLevel.GetComponent<Level> ().GetWinLevel (1);
		controller.TotalLevels ();
		// Must run before InstCell, which reads the container height to place the first cell.
		ResizeContainer ();
		InstCell ();
		if (PlayerPrefs.GetInt ("open_levels") == 0) {
			ShowProgress ();
		} else {
			OpenLevels ();
		}
		SetBuyLevelsButtonStatus ();
	}

	void OnDisable ()
	{
		// Destroying every cell here is what lets OnEnable instantiate a fresh set without
		// duplicates.
		foreach (Transform child in parentCell) {
			Destroy (child.gameObject);
		}
	}

	//Высчитываем суммарную теоретическую рассположения уровней
	private void ResizeContainer ()
	{
		Vector2 dVect;
		float posX = -1f;
		float posY = 1f;
		Vector2 sumVect = new Vector2 (0, 0);
		// Levels go in groups of five: the first three step 255 sideways with a zigzag of 144, and
		// the last two drop 292. For example, levels 1 to 5 step y by -144, +144, -144, -292,
		// -292, which is -728 per group. Five levels therefore give a height of 728 + 163 = 891.
		for (int i = 1; i <= CellManager.countOfLevels; i++) {
			if (i % 5 == 4 || i % 5 == 0) {
				dVect = new Vector2 (0f, -292f);
			} else {
				if (i % 5 == 1) {
					// posX flips at each group start, so alternate groups run right then left.
					// posY follows the group's parity, so every group's zigzag starts downward
					// (level 6 steps y by -144, like level 1).
					posX *= -1f;
					if (i % 2 == 0) {
						posY = -1;
					} else
						posY = 1;
				}
				dVect = new Vector2 (255f * posX, 144f * Mathf.Pow (-1f, i) * posY);
			}
			sumVect += dVect;
		}
		// sumVect.y is negative, so negating it gives the path's vertical span.
		parentCell.gameObject.GetComponent<UIWidget> ().height = (int)(sumVect.y) * (-1) + 163;
	}

	/////Позиционирование
	public void RepositionContainer ()
	{
		float k = 0f;
		int wlvl = 0;
		float y_pixel = 0f;
		k = -1f;
		wlvl = wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number"));
		// Win levels within 10 of either end use a fixed offset from the first or last cell
		// instead of the win cell's own position. With fewer than 20 levels both end tests can
		// hold, and the last-cell branch wins because it is tested second.
		if (wlvl >= 10 && wlvl <= CellManager.countOfLevels - 10) {										
			y_pixel = MapCells [wlvl].transform.localPosition.y;
		} else {
			if (wlvl < 10) {
				y_pixel = MapCells [0].transform.localPosition.y - 408f;
			}
			if (wlvl > CellManager.countOfLevels - 10) {
				y_pixel = MapCells [CellManager.countOfLevels - 1].transform.localPosition.y + 729;
			}
		}
		// The container's parent is moved by the negated y, so a cell lying below the origin pulls
		// the map upward.
		parentCell.parent.localPosition = new Vector3 (0f, (y_pixel) * k, 0f);
	}

	//Размещаем Ячейки
	void InstCell ()
	{		
	
		Vector2 dVect;
		float posX = -1f;
		float posY = 1f;
		// The first cell starts 163 below half the container height, at x -385. height / 2 is
		// integer division.
		curPos = new Vector2 (-385f, parentCell.gameObject.GetComponent<UIWidget> ().height / 2 - 163);
		MapCells = new GameObject[CellManager.countOfLevels];
		for (int i = 1; i <= CellManager.countOfLevels; i++) {
			// Each cell's position is set before its step is added, so the path's final step moves
			// no cell.
			var newMapCell = Instantiate (mapCell);
			newMapCell.transform.SetParent (parentCell);
			// Cells are named by their 1-based level number but stored at index i - 1.
			newMapCell.name = i.ToString ();
			newMapCell.transform.localPosition = curPos; 
			newMapCell.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (i % 5 == 4 || i % 5 == 0) {
				dVect = new Vector2 (0f, -292f);
			} else {
				if (i % 5 == 1) {
					posX *= -1f;
					if (i % 2 == 0) {
						posY = -1;
					} else
						posY = 1;
				}
				dVect = new Vector2 (255f * posX, 144f * Mathf.Pow (-1f, i) * posY);
			}
			curPos += dVect;
			MapCells [i - 1] = newMapCell;
		}
		ShowProgress ();
	}

	public static int countOfLevels (int pack)
	{
		int countL;
		// Counts every asset in the Resources folder "Levels" plus the pack number as one level,
		// then frees loaded assets that are no longer referenced.
		var levels = Resources.LoadAll ("Levels" + pack.ToString ());
		countL = levels.Length;
		Resources.UnloadUnusedAssets ();
		return countL;
	}

	//Отображаем Ячейки
	public void ShowProgress ()
	{
		if (MapCells != null) {
			// Every cell is first reset to locked and disabled. Cells up to the win level w are
			// then unlocked: indices below w show done, and index w shows next. For example, w = 3
			// makes levels 1 to 3 done, level 4 next and the rest closed.
			for (int i = 0, count = MapCells.Length; i < count; i++) {
				MapCells [i].GetComponent<Step> ().closed_img.SetActive (true);
				MapCells [i].GetComponent<Step> ().level_label.SetActive (false);
				MapCells [i].GetComponent<Step> ().done_img.SetActive (false);
				MapCells [i].GetComponent<Step> ().next_img.SetActive (false);
				MapCells [i].GetComponent<UIButton> ().isEnabled = false;
				if (i <= wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number"))) {
					MapCells [i].GetComponent<Step> ().closed_img.SetActive (false);
					MapCells [i].GetComponent<Step> ().done_img.SetActive (false);
					MapCells [i].GetComponent<Step> ().level_label.SetActive (true);
					MapCells [i].GetComponentInChildren<UILabel> ().text = (i + 1).ToString ();
					MapCells [i].GetComponent<UIButton> ().isEnabled = true;
					if (wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number")) > 0 && i <= wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number")) - 1) {
						MapCells [i].GetComponent<Step> ().done_img.SetActive (true);
					} else {
						MapCells [i].GetComponent<Step> ().next_img.SetActive (true);
					}
				}
			}
			RepositionContainer ();
		}
	}

	public void OpenLevels ()
	{
		if (MapCells != null) {
			for (int i = 0, count = MapCells.Length; i < count; i++) {
				MapCells [i].GetComponent<Step> ().closed_img.SetActive (false);
				MapCells [i].GetComponent<Step> ().done_img.SetActive (false);
				MapCells [i].GetComponent<Step> ().next_img.SetActive (true);
				MapCells [i].GetComponent<Step> ().level_label.SetActive (true);
				MapCells [i].GetComponentInChildren<UILabel> ().text = (i + 1).ToString ();
				MapCells [i].GetComponent<UIButton> ().isEnabled = true;
				// Unlike ShowProgress, every cell stays enabled and labelled; only cells below the
				// win level switch from next to done.
				if (i <= wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number")) && wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number")) > 0 && i <= wndLevel.GetComponent<Level> ().GetWinLevel (PlayerPrefs.GetInt ("pack_number")) - 1) {
					MapCells [i].GetComponent<Step> ().next_img.SetActive (false);
					MapCells [i].GetComponent<Step> ().done_img.SetActive (true);
				}
			}
			RepositionContainer ();
		}
	}

	public void BuyLevels ()
	{
		GameObject.Find ("GameController").GetComponent<CompleteProject.Purchaser> ().BuyLevels ();
	}

	public void SetBuyLevelsButtonStatus ()
	{
		string stage = "win_level";
		// Pack 1 uses the bare key win_level; other packs append their number, e.g. win_level2.
		stage += PlayerPrefs.GetInt ("pack_number") == 1 ? string.Empty : PlayerPrefs.GetInt ("pack_number").ToString ();

		// A missing key counts as 1. Once the saved win level reaches the pack's asset count, the
		// Levels10 button is disabled.
		if (PlayerPrefs.GetInt (stage, 1) >= countOfLevels (PlayerPrefs.GetInt ("pack_number"))) {
			GameObject.Find ("Levels10").GetComponent<UIButton> ().isEnabled = false;
			print ("ButtonLevelsDisabled");
		} else {
			GameObject.Find ("Levels10").GetComponent<UIButton> ().isEnabled = true;
			print ("ButtonLevelsEnabled");
		}
		print ("winlevel" + stage);
	}
}
