/// <summary>
/// What BuySurePanel asks to buy: BuyType 1 is arrows (id is the arrow), any other the bow sight.
/// </summary>
public class BuyData
{
    public int BuyType;
    public int price;
    public int id;
}
