// Stands in for the ad service, which is not on these machines: it shows no ad and only logs that
// an interstitial was requested.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	void Awake()
	{
		instance = this;
	}

	public void RequestInterstitial()
	{
		Debug.Log("Interstitial ad requested");
	}
}
