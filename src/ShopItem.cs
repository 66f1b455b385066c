/*
 * Builds a shop item from a JSON node, reading Google Play and App Store SKUs, the price and the
 * amount. The title is the amount as text, and SKU returns the Google Play one.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem 
{
	public string SKU { get { return GooglePlaySKU; } }
	public string GooglePlaySKU { get; private set; }
	public string AppStoreSKU { get; private set; }
	public string Title { get; private set; }
	public string Price { get; private set; }
	public int Amount { get; private set; }

	public static ShopItem Parse(JSONNode node)
	{
		return new ShopItem()
		{
			GooglePlaySKU = node["sku_gp"],
			AppStoreSKU = node["sku_ios"],
			Price =node["price"],
			Amount = node["amount"].AsInt, 
			Title = node["amount"].AsInt.ToString()
		};
	}
}
