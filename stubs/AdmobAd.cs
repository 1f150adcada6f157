// Stand-in for the AdMob plugin's AdmobAd, an ad service that isn't rebuilt: one instance, and
// loading an interstitial only records and logs that it is loaded. Nothing is shown.
using UnityEngine;

public class AdmobAd
{
	internal static AdmobAd instance;
	public bool interstitialLoaded;

	public static AdmobAd Instance () => instance ??= new AdmobAd ();

	public void LoadInterstitialAd ()
	{
		interstitialLoaded = true;
		Debug.Log ("AdmobAd: interstitial loaded");
	}
}
