/*
 * Runs an in-game store popup with coin, ticket and free-offer tabs. Prices come from the IAP
 * inventory query: ProductListReceived copies them into pack data and prefs, then
 * SetProductsAndPrices writes them into labels. Each purchase, ad view, external link or sign-in
 * stores its id in currentProduct, and a later callback uses that id to pick the reward: purchase
 * success, authentication, or the app resuming in OnApplicationPause. Free offers are laid out
 * left to right at 285-unit steps, and the first eligible one also drives a single footer balloon
 * in the menu. IAP, sign-in and settings handlers are attached in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour {
	/// <summary>
	/// Lazily filled by ins through FindObjectOfType, so the first access scans the scene; if no
	/// StoreManager exists it stays null and each later access scans again.
	/// </summary>
	private static StoreManager _ins;

	public GameObject coinList;
	public GameObject ticketList;
	public GameObject freeList;
	public GameObject coinListContent;
	public GameObject ticketListContent;
	public GameObject freeListContent;
	public Toggle[] tabToggles;
	public Text emptyLabel;

	[HideInInspector]
	public bool popupState;
	[HideInInspector]
	public bool rankChanged;

	/// <summary>
	/// Cached by SetFreeAndGameOffers so ChangeList, which clears the empty label first, can put
	/// the label back when the Free tab is opened.
	/// </summary>
	private bool freeListEmpty;
	/// <summary>
	/// realtimeSinceStartup stamp taken when an external free-offer action starts;
	/// OnApplicationPause grants the reward only if more than 3 seconds passed before the app
	/// resumed.
	/// </summary>
	private float productTimer;
	/// <summary>
	/// Id of the action in flight; empty means none. Read by the authentication handlers and by
	/// OnApplicationPause.
	/// </summary>
	private string currentProduct = string.Empty;
	private Animator anim;
	/// <summary>
	/// Keyed by sku. Start seeds each sku with null, so ContainsKey is true before inventory
	/// arrives; a null value makes the analytics logging skip that product.
	/// </summary>
	public Dictionary<string, CyreRa.SkuInfo> productInfos;
	/// <summary>
	/// Raised by Close with the current coin and ticket counts, then set to null, so subscribers
	/// are called once and must subscribe again for the next opening.
	/// </summary>
	public static event Action<int, int> closingStoreManagerEvent;

	public static StoreManager ins
	{
		get
		{
			if (_ins == null) 
			{
				_ins = GameObject.FindObjectOfType<StoreManager>();
			}
			return _ins;
		}
	}

	void Awake () {
		anim = GetComponent<Animator>();
		// Created here rather than in Start so it exists before any IAP callback and before Start
		// adds the sku keys.
		productInfos = new Dictionary<string, CyreRa.SkuInfo>();
	}

	void Start () {
		// Dictionary.Add throws on a repeated key, so a sku listed twice in the settings would
		// stop this loop.
		foreach(string product in OnlineSettings.ins.skus) {
			productInfos.Add(product, null);
		}
		// The same query is sent again from IAPInitialized, so prices also arrive when IAP reports
		// initialization after Start.
		Singleton<CyreRa.IAP>.Instance.queryInventory(OnlineSettings.ins.skus);
	}

	// GENEL
	public void RefreshCoins () {
		MenuManager.ins.RefreshCoin();
	}

	private void SetCoin () {
		MenuManager.ins.RefreshCoin();
	}

	#region EVENTS
	void OnEnable () {
		// Both settings events go to SettingsChanged, which rebuilds prices and free offers.
		// Removing them in OnDisable with new delegate instances works because delegate equality
		// compares target and method.
		OnlineSettings.settingsReady += new OnlineSettings.settingsReadyHandler(SettingsChanged);
		OnlineSettings.settingsChanged += new OnlineSettings.settingsChangedHandler(SettingsChanged);
		
		// Play Game 
		CyreRa.PGS.OnAuthenticationSucceededEvent += new Action<string>(PlayGameAuthenticationSucceeded);
		CyreRa.PGS.OnAuthenticationFailedEvent += new Action<string>(PlayGameAuthenticationFailed);
		
		// IAP
		CyreRa.IAP.initializedEvent += new Action(IAPInitialized);
		CyreRa.IAP.queryInventorySucceededEvent += new Action<List<CyreRa.SkuInfo>>(ProductListReceived);
		CyreRa.IAP.purchaseSuccessfulEvent += new Action<string>(ProductPurchaseSucceded);
		CyreRa.IAP.purchaseFailedEvent += new Action<string>(ProductPurchaseFailed);
	}

	void OnDisable () {
		OnlineSettings.settingsReady -= new OnlineSettings.settingsReadyHandler(SettingsChanged);
		OnlineSettings.settingsChanged -= new OnlineSettings.settingsChangedHandler(SettingsChanged);
		
		// Play Game
		CyreRa.PGS.OnAuthenticationSucceededEvent -= new Action<string>(PlayGameAuthenticationSucceeded);
		CyreRa.PGS.OnAuthenticationFailedEvent -= new Action<string>(PlayGameAuthenticationFailed);
		
		// IAP
		CyreRa.IAP.initializedEvent -= new Action(IAPInitialized);
		CyreRa.IAP.queryInventorySucceededEvent -= new Action<List<CyreRa.SkuInfo>>(ProductListReceived);
		CyreRa.IAP.purchaseSuccessfulEvent -= new Action<string>(ProductPurchaseSucceded);
		CyreRa.IAP.purchaseFailedEvent -= new Action<string>(ProductPurchaseFailed);
	}

	/// <summary>
	/// Acts only when the sign-in came from BtnGoogleLogin. The pack is granted once; if it is
	/// already collected, the wait box from BtnGoogleLogin is just dismissed. currentProduct is
	/// left as is, and OnApplicationPause skips that id, so the resume path cannot grant it a
	/// second time.
	/// </summary>
	void PlayGameAuthenticationSucceeded (string param) {
		if(currentProduct == "googleLogin") {
			FreePackData freePack = OnlineSettings.GetFreePackWithID("googleLogin");
			if(freePack != null && !freePack.collected) {
				CollectFreePack(freePack);
				Singleton<CyreRa.Analytics>.Instance.LogEvent("Bedavalar", "Google Giriş", string.Empty);
			}
			else {
				MessageBox.Dismiss();
			}
		}
	}

	/// <summary>
	/// Dismisses the wait box from BtnGoogleLogin; no reward is given.
	/// </summary>
	void PlayGameAuthenticationFailed (string error) {
		if(currentProduct == "googleLogin") {
			MessageBox.Dismiss();
		}
	}
	#endregion
	
	// OPEN/CLOSE
	public void ShowFreeOffers () {
		Show(ListTypes.Free);
	}
	
	/// <summary>
	/// PresetSettings runs before SettingsChanged so the labels are rebuilt from the prepared
	/// settings; GoList then only changes toggle states and does not call ChangeList itself.
	/// </summary>
	public void Show (ListTypes type) {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		popupState = true;
		anim.Play("PopupOpen");
		
		OnlineSettings.ins.PresetSettings();
		SettingsChanged();
		GoList(type);
	}
	
	/// <summary>
	/// StopAllCoroutines and CancelInvoke also cancel a pending CollectPlusOne, so closing within 5
	/// seconds of BtnPlusOne gives no reward.
	/// </summary>
	public void Close () {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		popupState = false;
		if (closingStoreManagerEvent != null) {
			closingStoreManagerEvent(MainManager.playerCoin, MainManager.playerTicket);
			closingStoreManagerEvent = null;
		}
		StopAllCoroutines();
		CancelInvoke();
		anim.Play("PopupClose");
	}
	
	/// <summary>
	/// Calls with state false are ignored, so when one toggle turns off and another turns on, only
	/// the call for the newly active tab switches lists. Tabs are matched by GameObject name, and
	/// unknown names do nothing.
	/// </summary>
	public void ListTab (GameObject obj, bool state) {
		if(state) {
			if(obj.name == "TabCoin") {
				ChangeList(ListTypes.Coin);
			}
			else if(obj.name == "TabTicket") {
				ChangeList(ListTypes.Ticket);
			}
			else if(obj.name == "TabFree") {
				ChangeList(ListTypes.Free);
			}
		}
	}
	
	public void ListTab (GameObject obj) {
		if(obj.name == "TabCoin") {
			ChangeList(ListTypes.Coin);
		}
		else if(obj.name == "TabTicket") {
			ChangeList(ListTypes.Ticket);
		}
		else if(obj.name == "TabFree") {
			ChangeList(ListTypes.Free);
		}
	}
	
	/// <summary>
	/// Expects at least three toggles in coin, ticket, free order. All are cleared first, so
	/// exactly one ends up on for a known type.
	/// </summary>
	private void GoList (ListTypes type) {
		for(int i = 0 ; i < tabToggles.Length ; i++) {
			tabToggles[i].isOn = false;
		}
		if(type == ListTypes.Coin) {
			tabToggles[0].isOn = true;
		}
		else if(type == ListTypes.Ticket) {
			tabToggles[1].isOn = true;
		}
		else if(type == ListTypes.Free) {
			tabToggles[2].isOn = true;
		}
	}
	
	/// <summary>
	/// Hides all lists and clears the label before showing the chosen one; the "no free offers"
	/// text is put back only for the Free tab, from freeListEmpty. The button sound plays on every
	/// call.
	/// </summary>
	public void ChangeList (ListTypes type) {	
		coinList.SetActive(false);
		freeList.SetActive(false);
		ticketList.SetActive(false);
		emptyLabel.text = string.Empty;
		
		if(type == ListTypes.Coin) {
			coinList.SetActive(true);
		}
		else if(type == ListTypes.Ticket) {
			ticketList.SetActive(true);
		}
		else if(type == ListTypes.Free) {
			freeList.SetActive(true);
			if(freeListEmpty) {
				emptyLabel.text = I2.Loc.LocalizationManager.GetTranslation("NoFreeOfferLeft");
			}
		}

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
	}

	private void IAPInitialized () {
		Singleton<CyreRa.IAP>.Instance.queryInventory(OnlineSettings.ins.skus);
	}

	private void ProductPurchaseSucceded (string productId) {
		PurchaseSuccess(productId);
		if(productInfos != null) {
			if(productInfos.ContainsKey(productId)) {
				if(productInfos[productId] != null) {
					// The first argument is a random id from 1 to int.MaxValue - 1, since the
					// integer Random.Range excludes its upper bound.
					Singleton<CyreRa.Analytics>.Instance.LogItem(UnityEngine.Random.Range(1, int.MaxValue).ToString(), productId, productInfos[productId].productId, "PlayStore", productInfos[productId].decimalPrice, productInfos[productId].price_amount_micros, productInfos[productId].price_currency_code);
				}
			}
		}
	}

	/// <summary>
	/// The indexer adds or overwrites each sku entry. The first four characters pick the pack type
	/// ("coin" or "tick"); Substring throws for ids shorter than four characters. Prices are also
	/// saved under the pack id plus "_Price", and SetProductsAndPrices then refreshes the labels.
	/// </summary>
	private void ProductListReceived (List<CyreRa.SkuInfo> skuInfos) {
		MenuManager.ins.DebugMessage("ProductListReceived");
		foreach(CyreRa.SkuInfo product in skuInfos) {
			MenuManager.ins.DebugMessage(JsonUtility.ToJson(product));
			productInfos[product.productId] = product;

			if(product.productId.Substring(0, 4) == "coin") {
				CoinPackData coinPack = OnlineSettings.GetCoinPackWithID(product.productId);
				if(coinPack != null) {
					coinPack.price = product.price;
					UserPrefs.SetString(coinPack.id + "_Price", product.price);

					MenuManager.ins.DebugMessage("Coin price:" + product.price);
				}
			}
			if(product.productId.Substring(0, 4) == "tick") {
				TicketPackData ticketPack = OnlineSettings.GetTicketPackWithID(product.productId);
				if(ticketPack != null) {
					ticketPack.price = product.price;
					UserPrefs.SetString(ticketPack.id + "_Price", product.price);

					MenuManager.ins.DebugMessage("Ticket price:" + product.price);
				}
			}
		}
		SetProductsAndPrices();
	}
	
	private void ProductPurchaseFailed (string error) {
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PurchaseFailed"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
		Singleton<CyreRa.Analytics>.Instance.LogEvent("Market", "Satış Başarısız (Android)", error);
	}
	
	/// <summary>
	/// The sku stays in currentProduct until the next resume, when OnApplicationPause looks it up
	/// as a free pack and a game offer and then clears it.
	/// </summary>
	public void ProductPurchase (string product) {
		currentProduct = product;
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PleaseWait"), MessageBoxTypes.Wait, AlertTypes.Info);
		Singleton<CyreRa.IAP>.Instance.BuyProductWithId(product);
	}
	
	public void BtnRestore () {
	}
	
	private void ProductRestoreFinished () {
		MessageBox.Dismiss();
	}
	
	private void SettingsChanged () {
		SetProductsAndPrices();
		SetFreeAndGameOffers();
	}
	
	// IAP
	private void SetProductsAndPrices () {
		// Coin Buttons
		for(int i = 1 ; i < 4 ; i++) {
			GameObject packObj = GetChild.Object(coinListContent, "coin" + i);
			CoinPackData coinPack = OnlineSettings.GetCoinPackWithID("coin" + i);
			GetChild.FindLabel(packObj, "value").text = string.Format("{0:n0}", coinPack.coins);
			GetChild.FindLabel(packObj, "price").text = coinPack.price;
			MenuManager.ins.DebugMessage("Seting Coin price:" + coinPack.price);
		}
		
		// Ticket Buttons
		for(int i = 1 ; i < 4 ; i++) {
			GameObject packObj = GetChild.Object(ticketListContent, "ticket" + i);
			TicketPackData ticketPack = OnlineSettings.GetTicketPackWithID("ticket" + i);
			GetChild.FindLabel(packObj, "value").text = string.Format("{0:n0}", ticketPack.tickets);
			GetChild.FindLabel(packObj, "price").text = ticketPack.price;
			MenuManager.ins.DebugMessage("Seting Ticket price:" + ticketPack.price);
		}
	}
	
	public void SetFreeAndGameOffers () {
		// offersExist decides the empty label. activeBalloonSet lets the first qualifying offer
		// own the footer balloon. posX is the next card's x position.
		bool offersExist = false;
		bool activeBalloonSet = false;
		int activeBalloonValue = 0;
		float posX = 0;
		
		// Header
		if(MenuManager.ins != null) {
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnRateUs").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnPlusOne").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnInvite").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnGameOffer").SetActive(false);
			GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnMoreGames").SetActive(false);
		}
		
		// Rate Us
		FreePackData rateOffer = OnlineSettings.GetFreePackWithID("rateUs");
		if(rateOffer != null) {
			if(!rateOffer.collected) {
				if(rateOffer.show) {
					if(rateOffer.coins > 0) {
						GetChild.Object(freeList, "RateUs").SetActive(true);
						GetChild.Object(freeList, "RateUs").transform.localPosition = new Vector3(posX, 0f, 0f);
						GetChild.FindLabel(freeList, "RateUs", "coins").text = string.Format("{0:n0}<color=#FED518>©</color>", rateOffer.coins);
						// Each shown card moves the next one right by 285. For example, a rate
						// card, one game offer and the video card sit at x 0, 285 and 570.
						posX += 285f;
						offersExist = true;
					}
					else {
						GetChild.Object(freeList, "RateUs").SetActive(false);
					}
					
					// rateShow is raised each time the rate offer takes the footer, so it is
					// chosen on at most three rebuilds. It can take the footer even with 0 coins;
					// the balloon then stays hidden.
					if(!activeBalloonSet && MainManager.rateShow < 3) {
						GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnRateUs").SetActive(true);
						activeBalloonValue = rateOffer.coins;
						MainManager.rateShow++;
						activeBalloonSet = true;
					}
				}
				else {
					GetChild.Object(freeListContent, "RateUs").SetActive(false);
				}
			}
			else {
				GetChild.Object(freeListContent, "RateUs").SetActive(false);
			}
		}
		else {
			GetChild.Object(freeListContent, "RateUs").SetActive(false);
		}
		
		// Game Offers
		for(int i = 0 ; i < freeListContent.transform.childCount ; i++) {
			if(freeListContent.transform.GetChild(i).tag == "GameOffer") {
				Destroy(freeListContent.transform.GetChild(i).gameObject);
			}
		}
		
		if(OnlineSettings.ins.settings.gameOffers != null) {
			foreach(GameOfferData offer in OnlineSettings.ins.settings.gameOffers) {
				// An offer is skipped once collected or when its package is already installed.
				if(!offer.collected && !CyreRa.Sharing.IsAppInstalled(offer.package)) {
					if(offer.coins > 0) {
						// Clones the hidden template named "GameOffer". Each clone is named with
						// the offer id so BtnGameOffers can find the offer from the clicked
						// object's name.
						GameObject newOffer = Instantiate(GetChild.Object(freeListContent, "GameOffer"));
						newOffer.transform.SetParent(freeListContent.transform);
						newOffer.transform.localScale = Vector3.one;
						newOffer.transform.localPosition = new Vector3(posX, 0f, 0f);
						newOffer.name = offer.id;
						newOffer.tag = "GameOffer";
						newOffer.SetActive(true);
						posX += 285f;
						// Set Actual Offer Datas
						GetChild.FindLabel(newOffer, "name").text = offer.name;
						GetChild.FindLabel(newOffer, "url").text = offer.url;
						GetChild.FindLabel(newOffer, "value").text = string.Format("{0:n0}<color=#FED518>©</color>", offer.coins);
						if(offer.texture != null) {
							Image icon = GetChild.FindImage(newOffer, "icon");
							// Uses the whole texture, with the pivot at the bottom-left corner
							// (0,0).
							icon.sprite = Sprite.Create(offer.texture, new Rect(0, 0, offer.texture.width, offer.texture.height), new Vector2(0, 0));
						}
						offersExist = true;
					}
					
					// The footer game offer is chosen even when its coins are 0. Its id is copied
					// to gameOfferId's name so the footer button can pass it on like a list card.
					if(!activeBalloonSet) {
						GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnGameOffer").SetActive(true);
						activeBalloonValue = offer.coins;
						MenuManager.ins.gameOfferId.name = offer.id;
						
						if(offer.texture != null) {
							Image icon = GetChild.FindImage(MenuManager.ins.footerFreeOffers, "BtnGameOffer", "Icon");
							GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnGameOffer", "bg").SetActive(true);
							icon.sprite = Sprite.Create(offer.texture, new Rect(0, 0, offer.texture.width, offer.texture.height), new Vector2(0, 0));
						}
						activeBalloonSet = true;
					}
				}
			}
		}
		// The template is hidden only after cloning, which is why each clone is activated
		// explicitly.
		GetChild.Object(freeListContent, "GameOffer").SetActive(false);
		
		// Watch Video
		FreePackData videoOffer = OnlineSettings.GetFreePackWithID("watchVideo");
		// Seconds since 1970 taken from local time (DateTime.Now), the same formula BtnVideo uses
		// to store VideoWatchedTime, so the difference stays consistent.
		int now = (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		// A collected video offer returns once more than 120 seconds have passed since the last
		// BtnVideo. For example, stamped at 1000 and now 1121: 121 > 120, so it shows.
		if(videoOffer != null && (!videoOffer.collected || now - UserPrefs.GetInt("VideoWatchedTime", 0) > 120)) {
			if(videoOffer.show) {
				if(videoOffer.coins > 0) {
					GetChild.Object(freeListContent, "WatchVideo").SetActive(true);
					GetChild.Object(freeListContent, "WatchVideo").transform.localPosition = new Vector3(posX, 0f, 0f);
					GetChild.FindLabel(freeListContent, "WatchVideo", "coins").text = string.Format("{0:n0}<color=#FED518>©</color>", videoOffer.coins);
					posX += 285f;
					offersExist = true;
				}
				else {
					GetChild.Object(freeListContent, "WatchVideo").SetActive(false);
				}
			}
			else {
				GetChild.Object(freeListContent, "WatchVideo").SetActive(false);
			}
		}
		else {
			GetChild.Object(freeListContent, "WatchVideo").SetActive(false);
		}

		// Google Login
		FreePackData googleLoginOffer = OnlineSettings.GetFreePackWithID("googleLogin");
		if(googleLoginOffer != null) {
			if(!googleLoginOffer.collected) {
				if(googleLoginOffer.show) {
					if(googleLoginOffer.coins > 0) {
						GetChild.Object(freeListContent, "GoogleLogin").SetActive(true);
						GetChild.Object(freeListContent, "GoogleLogin").transform.localPosition = new Vector3(posX, 0f, 0f);
						posX += 285f;
						GetChild.FindLabel(freeListContent, "GoogleLogin", "coins").text = string.Format("{0:n0}<color=#FED518>©</color>", googleLoginOffer.coins);
						offersExist = true;
					}
					else {
						GetChild.Object(freeListContent, "GoogleLogin").SetActive(false);
					}
				}
				else {
					GetChild.Object(freeListContent, "GoogleLogin").SetActive(false);
				}
			}
			else {
				GetChild.Object(freeListContent, "GoogleLogin").SetActive(false);
			}
		}
		else {
			GetChild.Object(freeListContent, "GoogleLogin").SetActive(false);
		}
		
		// Invite
		FreePackData inviteOffer = OnlineSettings.GetFreePackWithID("inviteFriends");
		if(inviteOffer != null) {
			if(!inviteOffer.collected) {
				if(inviteOffer.show) {
					if(inviteOffer.coins > 0) {
						GetChild.Object(freeListContent, "InviteFriends").SetActive(true);
						GetChild.Object(freeListContent, "InviteFriends").transform.localPosition = new Vector3(posX, 0f, 0f);
						GetChild.FindLabel(freeListContent, "InviteFriends", "coins").text = string.Format("{0:n0}<color=#FED518>©</color>", inviteOffer.coins);
						posX += 285f;
						offersExist = true;
					}
					else {
						GetChild.Object(freeListContent, "InviteFriends").SetActive(false);
					}
					// Invite and PlusOne take the footer only if no earlier offer took it. The
					// video and login cards never drive the footer.
					if(!activeBalloonSet) {
						GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnInvite").SetActive(true);
						activeBalloonValue = inviteOffer.coins;
						activeBalloonSet = true;
					}
				}
				else {
					GetChild.Object(freeListContent, "InviteFriends").SetActive(false);
				}
			}
			else {
				GetChild.Object(freeListContent, "InviteFriends").SetActive(false);
			}
		}
		else {
			GetChild.Object(freeListContent, "InviteFriends").SetActive(false);
		}
		
		// PlusOne
		FreePackData plusOneOffer = OnlineSettings.GetFreePackWithID("googlePlusOne");
		if(plusOneOffer != null) {
			if(!plusOneOffer.collected) {
				if(plusOneOffer.show) {
					if(plusOneOffer.coins > 0) {
						GetChild.Object(freeListContent, "GooglePlusOne").SetActive(true);
						GetChild.Object(freeListContent, "GooglePlusOne").transform.localPosition = new Vector3(posX, 0f, 0f);
						GetChild.FindLabel(freeListContent, "GooglePlusOne", "coins").text = string.Format("{0:n0}<color=#FED518>©</color>", plusOneOffer.coins);
						posX += 285f;
						offersExist = true;
					}
					else {
						GetChild.Object(freeListContent, "GooglePlusOne").SetActive(false);
					}
					if(!activeBalloonSet) {
						GetChild.Object(MenuManager.ins.footerFreeOffers, "BtnPlusOne").SetActive(true);
						activeBalloonValue = plusOneOffer.coins;
						activeBalloonSet = true;
					}
				}
				else {
					GetChild.Object(freeListContent, "GooglePlusOne").SetActive(false);
				}
			}
			else {
				GetChild.Object(freeListContent, "GooglePlusOne").SetActive(false);
			}
		}
		else {
			GetChild.Object(freeListContent, "GooglePlusOne").SetActive(false);
		}
		
		// Empty
		if(offersExist) {
			freeListEmpty = false;
			emptyLabel.text = string.Empty;
		}
		else {
			freeListEmpty = true;
			emptyLabel.text = I2.Loc.LocalizationManager.GetTranslation("NoFreeOfferLeft");
		}
		
		// Ballon
		if(activeBalloonSet) {
			if(activeBalloonValue > 0) {
				GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon").SetActive(true);
				GetChild.FindLabel(MenuManager.ins.footerFreeOffers, "Balloon", "Label").text = string.Format("+{0:n0}", activeBalloonValue);
			}
			else {
				GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon").SetActive(false);
			}
		}
		else {
			GetChild.Object(MenuManager.ins.footerFreeOffers, "Balloon").SetActive(false);
		}
	}
	
	/// <summary>
	/// Dispatches on the id prefix: "coin" and "tick" need four characters and "car" needs three.
	/// Ids shorter than four characters throw at the first Substring.
	/// </summary>
	private void PurchaseSuccess (string productName) {
		if(productName.Substring(0, 4) == "coin") {
			CoinPackData coinPack = OnlineSettings.GetCoinPackWithID(productName);
			if(coinPack != null) {
				CollectCoin(coinPack);
			}
		}
		if(productName.Substring(0, 4) == "tick") {
			TicketPackData ticketPack = OnlineSettings.GetTicketPackWithID(productName);
			if(ticketPack != null) {
				CollectTicket(ticketPack);
			}
		}
		if(productName.Substring(0, 3) == "car") {
			CarPackData carPack = OnlineSettings.GetCarPackWithID(productName);
			if(carPack != null) {
				CollectCar(carPack);
			}
		}
		if(productInfos != null) {
			if(productInfos.ContainsKey(productName)) {
				if(productInfos[productName] != null) {
					Singleton<CyreRa.Analytics>.Instance.LogItem(UnityEngine.Random.Range(1, int.MaxValue).ToString(), productName, productInfos[productName].productId, "PlayStore", productInfos[productName].decimalPrice, productInfos[productName].price_amount_micros, productInfos[productName].price_currency_code);
				}
			}
		}
	}
	
	/// <summary>
	/// state false means the app resumed. This is where external actions (rate, video, invite, game
	/// offers) are rewarded.
	/// </summary>
	private void OnApplicationPause (bool state) {
		if(!state) {
			// Free Offers
			if(currentProduct != "" && currentProduct != "googleLogin") {
				FreePackData freePack = OnlineSettings.GetFreePackWithID(currentProduct);
				if(freePack != null) {
					// watchVideo may be granted repeatedly. The others are granted once, and only
					// if the user was away more than 3 seconds; a quicker return shows a failure
					// box.
					if(!freePack.collected || freePack.id == "watchVideo") {
						if(Time.realtimeSinceStartup > productTimer + 3f) {
							CollectFreePack(freePack);
						}
						else {
							MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("ProcessFailed"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
						}
					}
				}
				GameOfferData gamePack = OnlineSettings.GetGameOfferWithID(currentProduct);
				if(gamePack != null) {
					if(!gamePack.collected) {
						// A game offer pays only after BtnGameOffers marked it started and its
						// package is now installed.
						if(gamePack.started) {
							if(CyreRa.Sharing.IsAppInstalled(gamePack.package)) {
								CollectGameOffer(gamePack);
							}
							else {
								MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("ProcessFailed"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
							}
						}
					}
				}
				// Cleared so a later resume does not grant the same action again.
				currentProduct = string.Empty;
			}
		}
	}
	
	// Create Shop Items
	private void CollectCoin (CoinPackData coinPack) {
		// Buying the third coin pack, under either id form, also stores the AdsHide pref as true.
		if(coinPack.id == "coin3" || coinPack.id == "looptaxi.coin3") {
            UserPrefs.SetBool("AdsHide", true);
        }
		MainManager.playerCoin += coinPack.coins;
		RefreshCoins();
		// "%1" in the translated text is replaced by the formatted amount.
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PurchaseSuccess").Replace("%1", string.Format("{0:n0}<color=#FED518>©</color>", coinPack.coins)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
	}
	private void CollectTicket (TicketPackData ticketPack) {
        // Same rule as CollectCoin, applied to the third ticket pack.
        if (ticketPack.id == "ticket3" || ticketPack.id == "looptaxi.ticket3") {
            UserPrefs.SetBool("AdsHide", true);
        }
		MainManager.playerTicket += ticketPack.tickets;
		MenuManager.ins.RefreshCoin();
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PurchaseSuccess").Replace("%1", string.Format("{0:n0}<color=#5bac2f>®</color>", ticketPack.tickets)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
	}
	private void CollectCar (CarPackData carPack) {
		MenuManager.ins.UnlockCar(carPack.name);
		// A car has no amount, so "%1" is replaced with an empty string.
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PurchaseSuccess").Replace("%1", ""), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
		Singleton<CyreRa.Analytics>.Instance.LogEvent("Arabalar", "Satın Alındı (Nakit)", carPack.name);
	}
	
	// FreeOffers
	private void CollectFreePack (FreePackData freePack) {
		MainManager.playerCoin += freePack.coins;
		OnlineSettings.GetFreePackWithID(freePack.id).collected = true;
		UserPrefs.SetBool(freePack.id, true);
		RefreshCoins();
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("ProcessSuccess").Replace("%1", string.Format("{0:n0}<color=#FED518>©</color>", freePack.coins)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
		SetFreeAndGameOffers();
	}
	
	/// <summary>
	/// Like CollectFreePack, except the offers are rebuilt before the message box is shown.
	/// </summary>
	private void CollectGameOffer (GameOfferData gamePack) {
		MainManager.playerCoin += gamePack.coins;
		OnlineSettings.GetGameOfferWithID(gamePack.id).collected = true;
		UserPrefs.SetBool(gamePack.id, true);
		RefreshCoins();
		SetFreeAndGameOffers();
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("ProcessSuccess").Replace("%1", string.Format("{0:n0}<color=#FED518>©</color>", gamePack.coins)), MessageBoxTypes.OnlyOk, AlertTypes.Congrats);
		Singleton<CyreRa.Analytics>.Instance.LogEvent("Bedavalar", "Oyun İndir", gamePack.name, 1);
	}
	
	/// <summary>
	/// The reward is not granted here; OnApplicationPause grants it on resume if more than 3
	/// seconds have passed.
	/// </summary>
	public void BtnRate () {
		currentProduct = "rateUs";
		productTimer = Time.realtimeSinceStartup;
		Application.OpenURL("market://details?id=com.example.looptaxi");
		Singleton<CyreRa.Analytics>.Instance.LogEvent("Bedavalar", "Yorum Yap", string.Empty);
	}
	
	/// <summary>
	/// Nothing happens when no interstitial is ready. The watch time is stored before the ad shows,
	/// which starts the 120-second gate in SetFreeAndGameOffers; the coins come on resume.
	/// </summary>
	public void BtnVideo () {
		if(Singleton<CyreRa.Mediation>.Instance.IsInterstitialReady()) {
			currentProduct = "watchVideo";
			productTimer = Time.realtimeSinceStartup;
			int now = (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
			UserPrefs.SetInt("VideoWatchedTime", now);
			Singleton<CyreRa.Analytics>.Instance.LogEvent("Bedavalar", "Video İzle", string.Empty);
			Singleton<CyreRa.Mediation>.Instance.ShowInterstitial();
		}
	}
	
	/// <summary>
	/// The reward arrives through PlayGameAuthenticationSucceeded, which checks currentProduct.
	/// </summary>
	public void BtnGoogleLogin () {
		currentProduct = "googleLogin";
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PleaseWait"), MessageBoxTypes.Wait, AlertTypes.Info);
		MainManager.rejectedSignIn = false;
		PlayCenter.Authenticate();
	}
	
	/// <summary>
	/// The reward is time-based: CollectPlusOne runs after 5 seconds whatever the share outcome,
	/// unless Close cancels it first. CollectPlusOne does not check collected.
	/// </summary>
	public void BtnPlusOne () {
		currentProduct = "";
		Invoke("CollectPlusOne", 5);
		MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("PleaseWait"), MessageBoxTypes.Wait, AlertTypes.Info);
		CyreRa.Sharing.PlusOne("https://market.android.com/details?id=com.example.looptaxi");
		Singleton<CyreRa.Analytics>.Instance.LogEvent("Bedavalar", "Google PlusOne", string.Empty);
	}
	private void CollectPlusOne () {
		FreePackData offer = OnlineSettings.GetFreePackWithID("googlePlusOne");
		if(offer != null) {
			CollectFreePack(offer);
		}
	}
	
	/// <summary>
	/// The timer and id are set only when email sharing is available; otherwise currentProduct is
	/// cleared so a resume grants nothing.
	/// </summary>
	public void BtnInviteFriends () {
		if(CyreRa.Sharing.isMethodAvailable(CyreRa.SharingMethod.EMAIL)) {
			currentProduct = "inviteFriends";
			productTimer = Time.realtimeSinceStartup;
			CyreRa.Sharing.EmailInvite(I2.Loc.LocalizationManager.GetTranslation("InviteSubject"), I2.Loc.LocalizationManager.GetTranslation("InviteText") + "\n\nhttp://s.studio.example/looptaxi");
			Singleton<CyreRa.Analytics>.Instance.LogEvent("Bedavalar", "Arkadaş Daveti", string.Empty);
		}
		else {
			currentProduct = "";
			MessageBox.Show(I2.Loc.LocalizationManager.GetTranslation("EmailSharingFailed"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
		}
	}
	
	/// <summary>
	/// obj.name must be an offer id, as set on each clone. The started flag is kept in memory and
	/// in prefs under the id plus "_Started", so the resume check in OnApplicationPause can pay
	/// out.
	/// </summary>
	public void BtnGameOffers (GameObject obj) {
		GameOfferData offer = OnlineSettings.GetGameOfferWithID(obj.name);
		if(offer != null) {
			currentProduct = offer.id;
			offer.started = true;
			UserPrefs.SetBool(offer.id + "_Started", true);
			Application.OpenURL(offer.url);
		}
	}
	
	/// <summary>
	/// The clicked object's name is used directly as the product id to buy.
	/// </summary>
	public void BtnPurchaseCoin (GameObject obj) {
		ProductPurchase(obj.name);
	}

	
}
