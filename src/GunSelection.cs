/*
 * Every frame, shows the gun-selection camera and hides the main one while GuiManager's current
 * panel is 1, and swaps them back for any other panel.
 */
using UnityEngine;

public class GunSelection : MonoBehaviour {

    public static GunSelection instance { get; set; }

    public GameObject GunSelectionCam;
    public GameObject MainCam;
    public int[] gunPrices;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {


    }
	
	// Update is called once per frame
	void Update ()
    {
	    if (GuiManager.instance.currentPanel == 1)
	    {
	        GunSelectionCam.SetActive(true);
            MainCam.SetActive(false);
	    }
	    else
	    {
            GunSelectionCam.SetActive(false);
            MainCam.SetActive(true);
        }
	}
}
