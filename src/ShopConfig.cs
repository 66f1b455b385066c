/*
 * Lazily created singleton holding shop items parsed from the items array of a JSON text resource.
 */
using System.Linq;
using UnityEngine;

public class ShopConfig
{
    private static ShopConfig instance = null;
    public static ShopConfig DefaultConfig {
        get {
            if (instance == null) {
                instance = new ShopConfig();
            }
            return instance;
        }
    }

    public ShopItem[] ShopItems { get; private set; }

    private ShopConfig()
    {
        // The resource is chosen by the hint-cost setting at first access, and the cached instance
        // does not pick up later changes.
        var asset = Resources.Load<TextAsset>(UserStrategy.ShouldHintCostCoin() ? "shop_new" : "shop");
        var root = SimpleJSON.JSON.Parse(asset.text);
        var items = root["items"].AsArray;
        ShopItem[] shopItems = new ShopItem[items.Count];
        for (int i = 0; i < items.Count; i++) {
            shopItems[i] = ShopItem.Parse(items[i]);
        }
        ShopItems = shopItems;
    }

    public int GetCoins(string sku)
    {
        // First throws if no item has the SKU.
        var item = ShopItems.First(x => x.SKU == sku);
        return item.Amount;
    }
}
