using UnityEngine;

public class AdmobInterstitial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AdmobAd adModInterstitial = AdmobAd.Instance(); // Instantiate the Ad
		// This only loads the interstitial; nothing here displays it.
		adModInterstitial.LoadInterstitialAd(); // Load the Ad;
	}
}
