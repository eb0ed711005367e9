using UnityEngine;

public class CellGetChild : MonoBehaviour
{
    // Turn of the cell in sixths, 0-5.
    public int rotateState;
    // One lamp on each hexagon side.
    public GameObject[] light_img;

    void OnClick()
    {
        rotateState = (rotateState + 1) % 6;
        GameObject.Find("LevelWnd").GetComponent<Level>().CheckWin();
    }
}
