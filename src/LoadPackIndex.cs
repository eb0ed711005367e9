/*
 * On click, copies saved_pack into pack_number, using 1 when unsaved.
 */
using UnityEngine;

public class LoadPackIndex : MonoBehaviour
{
    void OnClick()
    {
        PlayerPrefs.SetInt("pack_number", PlayerPrefs.GetInt("saved_pack", 1));
       
    }
}
