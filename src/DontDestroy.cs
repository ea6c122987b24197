/*
 * Spawns the AnalyticsObj prefab at start unless an object tagged "analytics" already exists, in
 * which case it only logs instead of making another.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DontDestroy  : MonoBehaviour
{
    private int Counter;

    public GameObject AnalyticsObj;
    private void Awake()
    {
    }

	// Use this for initialization
	void Start ()
    {
	    if (GameObject.FindGameObjectWithTag("analytics"))
	    {
	        Debug.Log("AlreadyGenerated ::::::::");
	    }
	    else
	    {
	        Instantiate(AnalyticsObj);
        }
    }

    private void OnButtonPressed(PointerEventData ev)
    {
        Debug.Log("btn :::::::::::: " + ev.selectedObject);
    }
}
