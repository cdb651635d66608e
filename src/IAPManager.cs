/*
 * Sells Google Play in-app products and grants free rewards for watching a video ad or completing
 * a share dialog, all from one store panel. Start initializes billing and ads and wires each store
 * button to Purchase. It also shows the two reward buttons disabled, and Update re-enables them
 * once their interval has passed since the last recorded reward. Purchase remembers the requested
 * SKU in currentSKU, and the billing callbacks read that field to decide what to grant, so a
 * second Purchase before the callback arrives replaces it. When billing reports support, every
 * configured SKU is queried and the returned prices are written into the labels. Every grant
 * changes GameManager.AA and is persisted with DataManager.Save.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// One store entry set in the inspector: the SKU, its button and price label, and for consumables
/// what is granted.
/// </summary>
[System.Serializable]
public class iap
{
	public string sku;
	public Button button;
	public Text label;
	/// <summary>
	/// Only read for consumable purchases, where it picks whether amount is added to coins or to
	/// hearts.
	/// </summary>
	public IAPType type;
	public int amount;
}

public class IAPManager : MonoBehaviour
{	
	/// <summary>
	/// Order matters: Start indexes entries 1 to 10 directly, so the list needs at least 11 entries
	/// or Start throws, and entry 1 is treated as the x2 coins product. Entry 0 gets no button
	/// listener and no price label, but its SKU is still included in the inventory query.
	/// </summary>
	public List<iap> iaps = new List<iap>();

	public Text coins;
	public Text hearts;
	/// <summary>
	/// Compared in Update against differences of toEpochTime values, so it is in the same units as
	/// those timestamps.
	/// </summary>
	public float videoAdInterval = 86400f;
	public GameObject videoAd;
	public float facebookInterval = 86400f;
	public GameObject facebook;

	public GameObject panelIAP;

	/// <summary>
	/// Set by Purchase and read by the purchase callbacks; it stays null until the first Purchase
	/// call.
	/// </summary>
	private string currentSKU;

	#region Monobehaviour
	
	/// <summary>
	/// Subscribes to the static billing and share events; OnDisable removes the same handlers, so a
	/// disabled or destroyed object stops receiving callbacks.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrlEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrlEvent;
	}

	void Start()
	{
		// Google Play Base64 public key
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init( key );

		// An already owned x2 product gets a check mark and a disabled button instead of a click
		// listener.
		if(GameManager.AA.X2Coins) 
		{
			iaps[1].button.GetComponentInChildren<Text>().text = "✔";
			iaps[1].button.enabled = false;
		}
		else
		{
			// The lambda reads iaps[1].sku when clicked, not when the listener is added.
			iaps[1].button.onClick.AddListener(() => {
				Purchase(iaps[1].sku);
			});
		}

		iaps[2].button.onClick.AddListener(() => {
			Purchase(iaps[2].sku);
		});
		iaps[3].button.onClick.AddListener(() => {
			Purchase(iaps[3].sku);
		});
		iaps[4].button.onClick.AddListener(() => {
			Purchase(iaps[4].sku);
		});
		iaps[5].button.onClick.AddListener(() => {
			Purchase(iaps[5].sku);
		});
		iaps[6].button.onClick.AddListener(() => {
			Purchase(iaps[6].sku);
		});
		iaps[7].button.onClick.AddListener(() => {
			Purchase(iaps[7].sku);
		});
		iaps[8].button.onClick.AddListener(() => {
			Purchase(iaps[8].sku);
		});
		iaps[9].button.onClick.AddListener(() => {
			Purchase(iaps[9].sku);
		});
		iaps[10].button.onClick.AddListener(() => {
			Purchase(iaps[10].sku);
		});

		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

		facebook.GetComponent<Button>().onClick.AddListener(() => {
			FacebookShare();
		});
		
		videoAd.GetComponent<Button>().onClick.AddListener(() => {
			ShowAd();
		});

		// Both reward buttons start as "N/A" and disabled; only Update turns them back on.
		facebook.GetComponentInChildren<Text>().text = "N/A";
		videoAd.GetComponentInChildren<Text>().text = "N/A";

		facebook.GetComponent<Button>().enabled = false;
		videoAd.GetComponent<Button>().enabled = false;
	}
	
	#endregion

	/// <summary>
	/// Does nothing until an interstitial is loaded; CancelInvoke stops every pending Invoke on
	/// this behaviour before the ad is displayed.
	/// </summary>
	void ShowInterstitial()
	{
		if(!AdMobAndroid.isInterstitalReady())
		{
			return;
		}

		CancelInvoke();
		AdMobAndroid.displayInterstital();
	}

	/// <summary>
	/// The button is disabled before the ad starts, so a second tap cannot queue another ad. A
	/// heart is granted only when the result is Finished. A skipped or failed ad grants nothing and
	/// leaves LastTimeVideo unchanged, so Update may re-enable the button on a later frame.
	/// </summary>
	void ShowAd()
	{
		videoAd.GetComponentInChildren<Text>().text = "✔";
		videoAd.GetComponent<Button>().enabled = false;
		var options = new ShowOptions { resultCallback = (result) => { if (result == ShowResult.Finished) AddFreeHeart(); } };
		Advertisement.Show(null, options);
	}

	void AddFreeHeart()
	{
		// The timestamp is stored first so that Update keeps the video button off for a full
		// videoAdInterval after this reward.
		GameManager.AA.LastTimeVideo = DateTimeExtensions.toEpochTime(System.DateTime.Now);
		GameManager.AA.Heart++;
		DataManager.Save();
	}

	void Purchase(string sku)
	{
		Debug.Log("Purchase SKU: " + sku);
		currentSKU = sku;
		// The outcome arrives later through purchaseSucceededEvent or purchaseFailedEvent, which
		// rely on currentSKU set just above.
		GoogleIAB.purchaseProduct( sku );
	}

	#region Billing Event Handlers

	void billingSupportedEvent()
	{
		List<string> productList = new List<string>();
		foreach(iap item in iaps) 
		{
			productList.Add(item.sku);
		}

		// The query result comes back through queryInventorySucceededEvent or
		// queryInventoryFailedEvent.
		GoogleIAB.queryInventory( productList.ToArray() );
	}


	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}


	/// <summary>
	/// For each SKU the store returns, a linear search from index 1 finds the matching entry and
	/// writes its localized price into the label. The owned x2 product shows a check mark instead.
	/// Returned SKUs with no matching entry are ignored.
	/// </summary>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		foreach(GoogleSkuInfo sku in skus)
		{
			for(int i = 1; i < iaps.Count; i++)
			{
				if(iaps[i].sku == sku.productId)
				{
					if(iaps[i].sku.Equals("com.zombies.x2") && GameManager.AA.X2Coins)
					{
						iaps[i].label.text = "✔";
					} else {
						iaps[i].label.text = sku.price;
					}
					break;
				}
			}
		}
	}


	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	/// <summary>
	/// There are three branches: the x2 product sets a permanent flag, the player product marks the
	/// currently selected Nino as purchased, and every other SKU is treated as a consumable. The
	/// save at the end covers all three branches.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Unlock the purchase achievement
		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_PURCHASE_ID", true);
		}

		if(currentSKU.Equals("com.zombies.x2"))
		{
			GameManager.AA.X2Coins = true;
			iaps[1].button.GetComponentInChildren<Text>().text = "✔";
			iaps[1].button.enabled = false;
		} else if(currentSKU.Equals("com.zombies.player"))
		{
			GameManager.AA.Ninos[(int)GameManager.AA.NinoType].PlayerState = PlayerState.Purchased;
			GameObject.FindGameObjectWithTag("GUI").SendMessage("ShowPlayButton");
			checkHappyCouple();
		} else 
		{
			// Consumable item: consume it and grant its amount
			GoogleIAB.consumeProduct(currentSKU);
			for(int i = 0; i < iaps.Count; i++)
			{
				if(iaps[i].sku.Equals(currentSKU))
				{
					if(iaps[i].type == IAPType.Coin)
					{
						int lastCoins = GameManager.AA.Coins;
						GameManager.AA.Coins += iaps[i].amount;
						// The label is stepped up one unit at a time until it reaches the new
						// total. For example, 150 coins plus an amount of 500 leaves the label at
						// 650.
						while(lastCoins < GameManager.AA.Coins)
						{
							lastCoins++;
							coins.text = lastCoins + string.Empty;
						}
					} else if(iaps[i].type == IAPType.Heart)
					{
						int lastHearts = GameManager.AA.Heart;
						GameManager.AA.Heart += iaps[i].amount;
						while(lastHearts < GameManager.AA.Heart)
						{
							lastHearts++;
							hearts.text = lastHearts + string.Empty;
						}
					}
					break;
				}
			}
		}
		DataManager.Save();
		Debug.Log( "purchaseSucceededEvent: " + purchase );
	}

	/// <summary>
	/// When the store reports the item as already owned, the two non-consumable unlocks are granted
	/// anyway from that ownership record. Only that case saves; other failures and already-owned
	/// consumables just log.
	/// </summary>
	void purchaseFailedEvent( string error, int response )
	{
		if(error.Contains("Item Already Owned"))
		{
			if(currentSKU.Equals("com.zombies.x2"))
			{
				GameManager.AA.X2Coins = true;
				iaps[1].button.GetComponentInChildren<Text>().text = "✔";
				iaps[1].button.enabled = false;
			} else if(currentSKU.Equals("com.zombies.player"))
			{
				GameManager.AA.Ninos[(int)GameManager.AA.NinoType].PlayerState = PlayerState.Purchased;
				GameObject.FindGameObjectWithTag("GUI").SendMessage("ShowPlayButton");
				checkHappyCouple();
			}
			DataManager.Save();
		}
		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
	}

	/// <summary>
	/// Unlocks the achievement once both of the first two Ninos are in any state other than
	/// Disabled.
	/// </summary>
	void checkHappyCouple()
	{
		if(GameManager.AA.Ninos[0].PlayerState != PlayerState.Disabled && GameManager.AA.Ninos[1].PlayerState != PlayerState.Disabled)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_HAPPY_COUPLE_ID", true);
		}
	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}

	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}

	void FacebookShare()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>() {
			{ "link", "https://play.google.com/store/apps/details?id=com.fenterio.zombies" },
			{ "name", "Watch out Zombies!"},
			{ "picture", "http://www.fenterio.example/zombies/icon256.png"},
			{ "caption", "Get it for FREE!"},
			{ "description", "Get as far as possible across the roads, subways, grass and crazy zombie drivers. But that’s not all, there are also zombies that want to catch you. Watch out Zombies! Play as boy or girl and make the cars run over zombies or make them fall to the subway tunnel."}
		};

		// The result is reported asynchronously through dialogCompletedWithUrlEvent.
		FacebookAndroid.showDialog( "stream.publish", parameters );
	}

	/// <summary>
	/// On success it records the share time, adds 200 coins, disables the button and saves. On
	/// failure only the label changes to "Error", and the button stays enabled so the share can be
	/// tried again.
	/// </summary>
	void FacebookShareStatus(bool flag)
	{
		if(flag)
		{
			GameManager.AA.LastTimeFacebook = DateTimeExtensions.toEpochTime(System.DateTime.Now);
			int lastCoins = GameManager.AA.Coins;
			GameManager.AA.Coins += 200;
			while(lastCoins < GameManager.AA.Coins)
			{
				lastCoins++;
				coins.text = lastCoins + string.Empty;
			}
			facebook.GetComponentInChildren<Text>().text = "✔";
			facebook.GetComponent<Button>().enabled = false;
			PlayGameServices.unlockAchievement("ACHIEVEMENT_FACEBOOK_SHARE_ID", true);
			DataManager.Save();
		} else {
			facebook.GetComponentInChildren<Text>().text = "Error";
		}
	}

	void dialogCompletedWithUrlEvent( string url )
	{
		// A non-empty URL counts as a completed share; null or empty counts as a cancel or
		// failure.
		if(url != null && url != string.Empty) 
			FacebookShareStatus(true);
		else 
			FacebookShareStatus(false);
		Debug.Log( "dialogCompletedWithUrlEvent: " + url );
	}

	#endregion

	/// <summary>
	/// Runs only while the store panel is shown. A reward button becomes enabled when its last
	/// timestamp plus its interval is below the current epoch time. For example, with LastTimeVideo
	/// 1000 and an interval of 86400, the button enables once now exceeds 87400. The video button
	/// also requires Advertisement.isReady to be true. Because this check repeats every frame, it
	/// can undo the disabling in ShowAd while still eligible.
	/// </summary>
	void Update()
	{
		if(!panelIAP.activeSelf) return;

		if(videoAd.activeSelf && (GameManager.AA.LastTimeVideo + videoAdInterval < DateTimeExtensions.toEpochTime(System.DateTime.Now))
		   && Advertisement.isReady(null))
		{
			videoAd.GetComponent<Button>().enabled = true;
			videoAd.GetComponentInChildren<Text>().text = "OK";
		}

		if(facebook.activeSelf && (GameManager.AA.LastTimeFacebook + facebookInterval < DateTimeExtensions.toEpochTime(System.DateTime.Now)))
		{
			facebook.GetComponent<Button>().enabled = true;
			facebook.GetComponentInChildren<Text>().text = "OK";
		}
	}
}
