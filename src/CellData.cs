using UnityEngine;

public class CellData : MonoBehaviour
{
    // Tube type of each colour in the cell, a row of Level.joints; 0 is no tube.
    public int green;
    public int red;
    public int blue;
}
