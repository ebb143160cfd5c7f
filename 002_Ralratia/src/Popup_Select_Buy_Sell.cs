/*
 * Price confirmation popup for buying, selling or repairing an item. SetPopup picks the price
 * label from the kind and finds either the Cash or the Gold child under Price, hiding the other
 * one. It writes the price into the chosen child's Number sprite and then sets up the buttons by
 * type.
 */
using UnityEngine;
using Ralratia;

public class Popup_Select_Buy_Sell : Popup_Global
{
    public SpriteText Text_Price;
    public GameObject Price;
    private GameObject Price_Type;
    private SpriteNumber Price_Number;

    public virtual void SetPopup(string head, string body, Popup_Type type, Popup_Kind kind, BuyPriceType pricetype, int price)
    {
        Head.Text = head;
        Body.Text = Color.black + body;
        // Any kind other than ItemSell and ItemRepair gets the buy label.
        if (kind == Popup_Kind.ItemSell)
        {
            Text_Price.Text = StringManager.instance.GetString(StringNum.Sell_Price);
        }
        else if (kind == Popup_Kind.ItemRepair)
        {
            Text_Price.Text = StringManager.instance.GetString(StringNum.Repair_Price);
        }
        else
        {
            Text_Price.Text = StringManager.instance.GetString(StringNum.Buy_Price);
        }
        GameObject target = null;
        // Every price type other than Cash takes the Gold branch.
        if (pricetype == BuyPriceType.Cash)
        {
            Price_Type = Price.transform.FindChild("Cash").gameObject;
            Price_Number = Price_Type.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
            target = Price.transform.FindChild("Gold").gameObject;
            target.SetActiveRecursively(false);
        }
        else
        {
            Price_Type = Price.transform.FindChild("Gold").gameObject;
            Price_Number = Price_Type.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
            target = Price.transform.FindChild("Cash").gameObject;
            target.SetActiveRecursively(false);
        }
        Price_Number.Number = price;
        Price_Number.Refresh();
        InitButton(type);
    }
}
