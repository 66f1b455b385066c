/// <summary>
/// Describes one purchasable item: SKU, current and original price, credits, hints, time limit and
/// discount percentage, with values set only through Create since every setter is private. Two
/// units are equal by SKU alone, and the "no_ads" SKU marks the ad-removal item.
/// </summary>
public struct PayableUnit
{
    public string Sku { get; private set; }
    public float Price { get; private set; } //价格
    public int Credits { get; private set; } //金币
    public int Hints { get; private set; } //提示
    public int LimitTime { get; private set; } //时间
    public float OldPrice { get; private set; } //原价
    public int Off { get; private set; } //折扣

    public static PayableUnit Create(string sku, float price, float oldPrice, int credits, int hints, int limitTime, int off)
    {
        return new PayableUnit
        {
            Sku = ConvertSku(sku),
            Price = price,
            OldPrice = oldPrice,
            Credits = credits,
            Hints = hints,
            LimitTime = limitTime,
            Off = off,
        };
    }

    static string ConvertSku(string sku)
    {
        return sku;
    }

    public static bool Equals(PayableUnit unitA, PayableUnit unitB)
    {
        return string.Equals(unitA.Sku, unitB.Sku);
    }

    public bool IsNoAdUnit()
    {
        return string.Equals(Sku, "no_ads");
    }
}
