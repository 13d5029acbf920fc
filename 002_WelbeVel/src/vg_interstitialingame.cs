/*
 * Shows a full-screen house-ad interstitial during play. Start sizes the canvas for the screen
 * orientation and uses PlayerPrefs to decide whether to request an ad. loadbanner fetches the ad's
 * XML and image, shows the ad, pauses the game and stores the ids. The UI handlers clicked and
 * closenow then send the click with those ids, unpause the game and destroy the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;

public class vg_interstitialingame : MonoBehaviour
{
		//datas setup

		private string BundleId = "";
		private string BundleIdIos = "";
		[HideInInspector]
		public string UnityId = "";
		[HideInInspector]
		public string UnityIdIos = "";
		[HideInInspector]
		public string FBAdCode = "";
		//---
		private Texture2D bannerimg;
		public UnityEngine.UI.Image instImage; 
		public GameObject instcanvas;

		private string blink;

		private string spotid;
		private string adid;
		//--

		public static string houseadslink;
		public static string houseadslinkbanner;
		public static string[] addcomarray;
		public static int adcounter;

	
		void Awake ()
		{
				houseadslink = "https://androidha.adserver.example";
				houseadslinkbanner = "https://androidha.adserver.example";
				BundleId = vg_interstitial.GBundleId;
		}

		void SetInit ()
		{
		}


	
		void OnHideUnity (bool isGameShown)
		{
				if (isGameShown) {
				}
		}

		void Start ()
		{
				DontDestroyOnLoad (this.gameObject);
				//timecheck
				System.DateTime epochStart = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
				// Seconds since the Unix epoch are compared with the stored timeout that
				// loadbanner writes.
				int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

				// The image takes 96% of the reference resolution on each axis, for example 983.04
				// of 1024 and 737.28 of 768 in landscape.
				if (Screen.orientation == ScreenOrientation.Landscape) {
						instImage.rectTransform.sizeDelta = new Vector2 (983.04f, 737.28f);
						instcanvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1024f, 768);
				} else {
						instImage.rectTransform.sizeDelta = new Vector2 (737.28f, 983.04f);
						instcanvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (768f, 1024);
				}
				instcanvas.SetActive (false);

				// An ad is requested when the timeout has passed or the previous run skipped.
				// Before the timeout, runs alternate: with the flag at 0 this run skips and sets
				// it to 1, and the next Start sees 1, resets it and loads.
				if (PlayerPrefs.GetInt ("vginstsecondtimepromo") == 1 || cur_time > PlayerPrefs.GetInt ("vginstshowtimeoutpromo")) {
						PlayerPrefs.SetInt ("vginstsecondtimepromo", 0);
						StartCoroutine (loadbanner ());
				} else {
						PlayerPrefs.SetInt ("vginstsecondtimepromo", 1);
				}
		}
    
		public void clicked ()
		{
				print("click");
				StartCoroutine (makeclick ());

		}

		public void closenow ()
		{
				// timeScale is restored before waiting because WaitForSeconds uses scaled time and
				// would never finish while the game is paused at 0.
				Time.timeScale = 1;
				StartCoroutine (removenowdelay ());
		}

		IEnumerator removenowdelay ()
		{

				yield return new WaitForSeconds (0.05f);
				instcanvas.SetActive (false);
				Destroy (this.gameObject);	
		}
		IEnumerator makeclick ()
		{

				WWW www = new WWW (houseadslink + "/loadbanneringame.php?clicked=1&spotid=" + spotid + "&adid=" + adid + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + vg_interstitial.UniqueIdentifier);
				yield return www;

				Debug.Log ("click command " + blink);
		
				// The link is split on colons, and an IAP prefix only logs the second part. The ad
				// closes in every case once the click request completes.
				string[] addcomarray = blink.Split (new string[]{":"} , System.StringSplitOptions.None);
				if (addcomarray [0] == "IAP") {
						Debug.Log ("show inapp -> " + addcomarray [1]);
				}
				closenow ();
		}

		IEnumerator impressionok ()
		{

				WWW www = new WWW (houseadslink + "/loadbanneringame.php?impressieok=1&spotid=" + spotid + "&adid=" + adid + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + vg_interstitial.UniqueIdentifier);
				yield return www;
				
		}

		public IEnumerator loadbanner (int start = 0)
		{
				Debug.Log (houseadslink + "/loadbanneringame.php?load=" + start + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + vg_interstitial.UniqueIdentifier);
				WWW www = new WWW (houseadslink + "/loadbanneringame.php?load=" + start + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + vg_interstitial.UniqueIdentifier);
				yield return www;
				//xml parse
				XmlDocument doc = new XmlDocument ();
				// With no resolver, the parser does not fetch external resources that the response
				// refers to.
				doc.XmlResolver = null;
				doc.LoadXml (www.text);
				XmlNodeList bannerinfo = doc.SelectNodes ("banner");
	
	
		
	
				// A packed value of zero means there is no ad to show, which leaves the canvas
				// hidden and the timeout unchanged.
				if (bannerinfo [0].SelectSingleNode ("packed").InnerText == "zero") {
				} else {
						
				
						WWW wwwimg = new WWW (bannerinfo [0].SelectSingleNode ("image").InnerText);
						bannerimg = new Texture2D (300,250, TextureFormat.RGB24, false);
						yield return wwwimg;
						// The downloaded image replaces the texture contents at its own size, so
						// the sprite rect uses the loaded width and height.
						wwwimg.LoadImageIntoTexture(bannerimg);
						Sprite imagespr = Sprite.Create (bannerimg, new Rect (0, 0, bannerimg.width, bannerimg.height), new Vector2 (0.5f, 0.5f));
						instImage.sprite = imagespr;
						instcanvas.SetActive (true);
						Time.timeScale = 0f;


						spotid = bannerinfo [0].SelectSingleNode ("spotid").InnerText;
						adid = bannerinfo [0].SelectSingleNode ("adid").InnerText;
						blink = bannerinfo [0].SelectSingleNode ("link").InnerText;

						System.DateTime epochStart = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
						int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
						// The next allowed show time is showtimeout minutes from now, for example
						// 5 gives cur_time + 300.
						PlayerPrefs.SetInt ("vginstshowtimeoutpromo", cur_time + int.Parse(bannerinfo [0].SelectSingleNode ("showtimeout").InnerText) * 60);
		
						StartCoroutine (impressionok ());

				}
		}


}
