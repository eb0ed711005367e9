using UnityEngine;

public class SetActiveGO : MonoBehaviour {

    // Use this for initialization
    void Start () 
	{
	}

    void OnEnable() 
	{
		// Exact name match; renaming this object skips SetStatusVideoButton on every enable.
		if (gameObject.name == "MotivateShopWnd") 
		{
			AdManager.Instance.SetStatusVideoButton ();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
