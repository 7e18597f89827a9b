/*
 * Holds the player's coin balance and the store catalogue in one lazily created instance. On first
 * use, GetInstance builds it, loads the encrypted coin count and turns any stored cheats into
 * coins. UpdatePrices fills the price table, which GetProductPriceStr reads by index into
 * productIdList.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class ShopUtil
{
	private void Init()
	{
		coins = PrefsUtil.GetInt (PrefsUtil.Coins, 0, true);
		ConvertCheatsToCoins ();

		string removeAds = "patpatbattle.remove_ads";

		productIdList = new string[] {
			"patpatbattle.coin1",
			"patpatbattle.coin2",
			"patpatbattle.coin3",
			"patpatbattle.cheat_all",
			removeAds,
			"patpatbattle.arcade"
		};
	}

	/// <summary>
	/// Each cheat becomes 200 coins: 2 cheats and 50 coins give 450 coins. Both values are then
	/// saved and cheats is reset to 0.
	/// </summary>
	private void ConvertCheatsToCoins()
	{
		cheats = PrefsUtil.GetInt (PrefsUtil.Cheats, 0, true);
		if (cheats > 0)
		{
			coins += cheats * 200;
			cheats = 0;
			PrefsUtil.SaveValue (PrefsUtil.Coins, coins, true);
			PrefsUtil.SaveValue (PrefsUtil.Cheats, cheats, true);
		}
	}

	public int Cheats { get { return cheats; } }
	public int Coins { get { return coins; } }

	/// <summary>
	/// The new balance is saved, encrypted, right after each change.
	/// </summary>
	public void AddCoins(int count)
	{
		coins += count;
		PrefsUtil.SaveValue (PrefsUtil.Coins, coins, true);
	}

	public void UseCoins(int count)
	{
		coins -= count;
		PrefsUtil.SaveValue (PrefsUtil.Coins, coins, true);
	}

	public bool billingSupported;
	public string[] productIdList;
	private static ShopUtil instance;
	public string productToBuy = string.Empty;

	private int cheats;
	private int coins;

	public Dictionary<string, string> priceList;

	public static ShopUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new ShopUtil ();
			instance.Init ();
		}

		return instance;
	}

	/// <summary>
	/// productId is an index into productIdList; for example, 4 selects the remove-ads entry. Empty
	/// is returned until UpdatePrices has run or when the product has no price.
	/// </summary>
	public string GetProductPriceStr(int productId)
	{
		string product = productIdList [productId];
		if (priceList != null && priceList.ContainsKey (product))
		{
			return priceList[product];
		}

		return string.Empty;
	}

	public void InitProducts(bool isFromShop)
	{
		if (!billingSupported)
		{
			string googleKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			GoogleIAB.init( googleKey );
		}
	}

	public void UpdatePrices(List<GoogleSkuInfo> productList)
	{
		// Replaces the old table even for an empty list; Dictionary.Add throws if two entries
		// share a productId.
		priceList = new Dictionary<string, string>();
		if (productList != null && productList.Count > 0)
		{
			foreach(GoogleSkuInfo info in productList)
			{
				priceList.Add(info.productId, info.price);
			}
		}
	}

	public void QueryProducts()
	{
		GoogleIAB.queryInventory( productIdList );
	}
}
