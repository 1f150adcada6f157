/*
 * Enables one ad object at startup: the small menu ad when menuAd is set, otherwise the large
 * banner when the screen is at least 728 pixels wide, else the small banner.
 */
using UnityEngine;

public class AdChooser : MonoBehaviour {

	public GameObject smallAdBanner;
	public GameObject largeAdBanner;
	public GameObject smallMenuAd;
	public GameObject largeMenuAd;
	public GameObject adInsterstital;
	public bool menuAd;

	void Awake () {
		if (menuAd) {// nur im Menu sind dies Aktiv
			if(smallMenuAd)
				smallMenuAd.SetActive (true);
		} 
		if (Screen.width >= 728 && !menuAd) {
			if(largeAdBanner){
				largeAdBanner.SetActive (true);
				Debug.Log("LargeBanner Aktiv " + Screen.width);
			}
		} else if (Screen.width < 728 && !menuAd) {
			if(smallAdBanner){
				smallAdBanner.SetActive (true);
				Debug.Log("SmallBanner Aktiv " + Screen.width);
			}
		} 
	}
}
