using UnityEngine;

public class BombScript : MonoBehaviour
{
    // While set, the level timer stands still.
    public static bool BombPause;
}
