/*
 * Runs the in-app shop screen. It shows the coin balance and store prices, sends buy buttons to
 * Prime31 Google billing through BuyItem, and applies each product's reward in PurchaseResult. It
 * also grants a one-time coin bonus for opening the social page. GameUtil and ShopUtil singletons
 * hold the shared state (coins, unlock flags, product ids), and PrefsUtil persists it. Start, and
 * later OnDisable, arm a staggered slide-in tween on the visible shop rows, so every time the
 * panel is shown the rows fly in from the right.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIShop : MonoBehaviour {
	// helpers
	public GUIMainMenu guiMainMenu;
	// dynamic objects
	public UILabel lblCheats;
	public UILabel[] lblPriceList;
	public GameObject btnUnlockAll;
	public GameObject btnRestore;
	public GameObject btnRemoveAds;
	public GameObject btnFacebookLike;
	
	public UISprite txt_RemoveAds;
	
	// private variables
	private GameUtil gameUtil;
	private ShopUtil shopUtil;
	
	// Better scrolling boundaries
	public UIPanel UIPanelShopList;
	public UIDraggablePanel UIDraggablePanelShopList;
	public UIGrid GUIGridShop;
	public GameObject bar_background;
	public TweenPosition[] shopItem;
		
	// Use this for initialization
	void Start () {
		gameUtil = GameUtil.GetInstance();
		shopUtil = ShopUtil.GetInstance();
		
		// set draggable panel boundaries
		UIDrawCall.Clipping type = UIDrawCall.Clipping.SoftClip;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float Height = root.activeHeight;
		// The clip window takes the screen's active height minus 158 units of chrome and stays
		// centred on the 980-unit reference layout. For example, activeHeight 1280 gives
		// panelHeight 1122 and panelY = -173.2882 + (980 - 1122) / 2 = -244.2882.
		float panelHeight = Height-158;
		float panelY = -173.2882f + ((980-panelHeight)/2);

		Vector4 range = new Vector4(134.9684f, panelY, 800, panelHeight);
		UIPanelShopList.clipRange = range;
		
		// scale the bar_background to compensate for larger screen
		bar_background.transform.localScale = new Vector3(bar_background.transform.localScale.x, panelHeight - 80, bar_background.transform.localScale.z);
				
		// When ads are already off, the remove-ads button is disabled and its caption is dimmed to
		// grey (80/256 ≈ 0.31 per channel).
		if (!AdsUtil.GetInstance().displayAds) {
			UIButton b = btnRemoveAds.GetComponent<UIButton>();
			b.isEnabled = false;
			txt_RemoveAds.color = new Color(80f/256.0f, 80f/256.0f, 80f/256.0f);
		}
        btnRestore.SetActive(false);
		
		// make billing ready
		shopUtil.InitProducts(true);
		
		int j = 0;
		// Only active rows get a slot, so hidden products leave no gap. Visible row j starts at x
		// = 600, slides to x = 0 at y = -j * cellHeight, and waits 0.1 * j seconds. For example,
		// the third visible row with cellHeight 100 moves from (600, -200) to (0, -200) after 0.2
		// s.
		for (int i = 0; i < shopItem.Length; i++) {
			if (shopItem[i].gameObject.activeSelf) {
				shopItem[i].enabled = false;
				shopItem[i].transform.localPosition = new Vector3(600,j*GUIGridShop.cellHeight*-1,shopItem[i].transform.localPosition.z);
				shopItem[i].from = new Vector3(600,j*GUIGridShop.cellHeight*-1,shopItem[i].transform.localPosition.z);
				shopItem[i].to = new Vector3(0,j*GUIGridShop.cellHeight*-1,shopItem[i].transform.localPosition.z);
				shopItem[i].delay = 0.1f*j;
				shopItem[i].Reset();
				shopItem[i].enabled = true;
				j++;
			}
		}
	}
	
	void OnEnable () {
		if (shopUtil == null) {
			shopUtil = ShopUtil.GetInstance();
		}
		if (gameUtil == null) {
			gameUtil = GameUtil.GetInstance();
		}
		
		lblCheats.text = shopUtil.Coins.ToString();
		
		UpdatePrices();
	}
	
	/// <summary>
	/// Stops any leftover scroll momentum and re-arms the same row tweens as Start, so the next
	/// activation replays the slide-in from a reset state.
	/// </summary>
	void OnDisable () {
		int j = 0;
		UIDraggablePanelShopList.currentMomentum = new Vector3(0,0,0);
		for (int i = 0; i < shopItem.Length; i++) {
			if (shopItem[i].gameObject.activeSelf) {
				shopItem[i].enabled = false;
				shopItem[i].transform.localPosition = new Vector3(600,j*GUIGridShop.cellHeight*-1,shopItem[i].transform.localPosition.z);
				shopItem[i].from = new Vector3(600,j*GUIGridShop.cellHeight*-1,shopItem[i].transform.localPosition.z);
				shopItem[i].to = new Vector3(0,j*GUIGridShop.cellHeight*-1,shopItem[i].transform.localPosition.z);
				shopItem[i].delay = 0.1f*j;
				shopItem[i].Reset();
				shopItem[i].enabled = true;
				j++;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace)) {
			BtnBackClicked();
		}
	}
	
	/// <summary>
	/// Writes each store price into the label with the same index, so lblPriceList needs at least
	/// as many entries as productIdList. A null or empty price leaves that label's existing text in
	/// place. Nothing changes until priceList holds at least one entry.
	/// </summary>
	public void UpdatePrices () {
		if (shopUtil == null) {
			shopUtil = ShopUtil.GetInstance();
		}
		if (shopUtil.priceList != null && shopUtil.priceList.Count > 0) {
			for (int i = 0; i < shopUtil.productIdList.Length; i++) {
				string s = shopUtil.GetProductPriceStr(i);
				
				if (s != null && s != string.Empty) {
					lblPriceList[i].text = s;
				}
			}
		}
	}
	
	/// <summary>
	/// Records the product in shopUtil.productToBuy before the billing call, because the failure
	/// branch of PurchaseResult logs that field when no id comes back. If billing is unsupported,
	/// only an analytics event and a localized notice result.
	/// </summary>
	void BuyItem(string productId) {
		shopUtil.productToBuy = productId;
		if (shopUtil.billingSupported) {
			gameUtil.TrackEvent("Shop - Buy Button Clicked", new Dictionary<string,object>{{"product", productId}});
			Prime31.GoogleIAB.consumeProduct(productId);
		}else{
			gameUtil.TrackEvent("Shop - Buy Button Clicked", new Dictionary<string,object>{{"message", "purchase not supported"}});
			Localization loc = Localization.instance;
			NativeDialogs.Instance.ShowMessageBox(loc.Get("shop"),loc.Get("purchase_not_sup"),new string[]{loc.Get("ok")}, true, delegate(string button){
				
			});
		}
	}
	
	/// <summary>
	/// A null or empty productId counts as a failed purchase. Ids are matched by position in
	/// productIdList: 0–2 add 200, 600 and 1200 coins, 3 unlocks everything and sets Hard level, 4
	/// has no product-specific step, and 5 opens arcade mode and persists it.
	/// </summary>
	public void PurchaseResult(string productId) {
		if (productId != null && productId != string.Empty) {
			
			// check which product and unlock
			int coinsToAdd = 0;
			if (productId == shopUtil.productIdList[0]) {
				// buy coins
				coinsToAdd = 200;
			}else if (productId == shopUtil.productIdList[1]) {
				// buy coins
				coinsToAdd = 600;
			}else if (productId == shopUtil.productIdList[2]) {
				// buy coins
				
				coinsToAdd = 1200;
			}else if (productId == shopUtil.productIdList[3]) {
				// unlock all
				PrefsUtil.SaveValue("ula",1);
				gameUtil.hasUnlockedAll = true;
				gameUtil.currentPlayerLevel = PlayerLevel.Hard;
			}else if (productId == shopUtil.productIdList[4]) {
				// no ads
			}else if (productId == shopUtil.productIdList[5]) {
				// arcade mode
				gameUtil.isArcadeOpen = true;
				PrefsUtil.SaveValue("iao",gameUtil.isArcadeOpen);
			}
			
			// add coins to acc
			if (coinsToAdd > 0) {
				shopUtil.AddCoins(coinsToAdd);
				lblCheats.text = shopUtil.Coins.ToString();
			}
			
			// disable no ads
			PrefsUtil.SaveValue("dsa",0);
			AdsUtil.GetInstance().displayAds = false;
			if (!AdsUtil.GetInstance().displayAds) {
				UIButton b = btnRemoveAds.GetComponent<UIButton>();
				b.isEnabled = false;
				txt_RemoveAds.color = new Color(80f/256.0f, 80f/256.0f, 80f/256.0f);
			}
			
			gameUtil.TrackEvent ("Shop - Purchase Result", new Dictionary<string, object> { {"product", productId}, {"result", "success"}});
			Localization loc = Localization.instance;
			NativeDialogs.Instance.ShowMessageBox(loc.Get("shop"),loc.Get("purchase_success"),new string[]{loc.Get("ok")}, true, delegate(string button){
								
			});
			
		} else {
			gameUtil.TrackEvent ("Shop - Purchase Result", new Dictionary<string, object> { {"product", shopUtil.productToBuy}, {"result", "fail"}});
			Localization loc = Localization.instance;
			NativeDialogs.Instance.ShowMessageBox(loc.Get("shop"),loc.Get("purchase_fail"),new string[]{loc.Get("ok")}, true, delegate(string button){
			
			});
		}
	}
	
	void BtnBuy1Clicked () {
		BuyItem(shopUtil.productIdList[0]);
	}
	
	void BtnBuy2Clicked () {
		BuyItem(shopUtil.productIdList[1]);
	}
	
	void BtnBuy3Clicked () {
		BuyItem(shopUtil.productIdList[2]);
	}
	
	/// <summary>
	/// In a dev build the unlock is applied directly, with the same prefs key and flags as product
	/// index 3 in PurchaseResult, and billing is skipped.
	/// </summary>
	void BtnUnlockAllClicked () {
		if (gameUtil.isDevVersion) {
			// unlock all
			PrefsUtil.SaveValue("ula",1);
			gameUtil.hasUnlockedAll = true;
			gameUtil.currentPlayerLevel = PlayerLevel.Hard;
		}else{
			BuyItem(shopUtil.productIdList[3]);
		}
	}
	
	void BtnRemoveAdsClicked () {
		BuyItem(shopUtil.productIdList[4]);
	}
	
	void BtnArcadeClicked () {
		BuyItem(shopUtil.productIdList[5]);
	}
	
	void BtnRestoreClicked () {
		AudioUtil.GetInstance().PlayButtonClickedSound();
	}
	
	/// <summary>
	/// The "isc" pref records whether the social bonus was already given. The first press opens the
	/// page and grants coins. Later presses only offer to reopen the page, and only when the second
	/// button ("ok") is chosen.
	/// </summary>
	void BtnLikeClicked () {
		bool isLiked = PrefsUtil.GetBool("isc");
		if (!isLiked) {
			Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/100000000000000");
			StartCoroutine(AddCoinsAfterLiked());
		}else{
			Localization loc = Localization.instance;
			string[] buttonNames = new string[]{loc.Get("no"),loc.Get("ok")};
			NativeDialogs.Instance.ShowMessageBox(loc.Get("like_got_coins_title"),loc.Get("like_got_coins"),buttonNames, true, delegate(string button){
				if (button == buttonNames[1]) {
					Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/100000000000000");
				}
			});
		}
	}
	
	/// <summary>
	/// Waits one second after the page opens, then adds 200 coins, refreshes the label and sets
	/// "isc" so the bonus cannot be granted twice.
	/// </summary>
	IEnumerator AddCoinsAfterLiked () {
		yield return new WaitForSeconds(1);
		shopUtil.AddCoins(200);
		lblCheats.text = shopUtil.Coins.ToString();
		PrefsUtil.SaveValue("isc", true);
		Localization loc = Localization.instance;
		NativeDialogs.Instance.ShowMessageBox(loc.Get("shop"),loc.Get("like_success"),new string[]{loc.Get("ok")}, true, delegate(string button){
			
		});
	}
	
	/// <summary>
	/// Only logs whether the Facebook result carries an error. It changes no state.
	/// </summary>
	void FBPostFeedCallback(Facebook.Unity.IResult result) {
		Debug.Log ("FBPostFeedCallback");
		if (result.Error != null) {
			Debug.Log ("Error Response:\n" + result.Error);
		} else {
			Debug.Log ("Success Like");
		}
	}
	
	void BtnBackClicked () {
		AudioUtil.GetInstance().PlayButtonClickedSound();
		gameUtil.GoToPage(gameObject, guiMainMenu.gameObject);
	}
}
