/*
 * Buy popup variant that resets its background to the parent origin at z 10 and records the price
 * before the base class sets up the popup.
 */
using UnityEngine;
using Ralratia;

public class Popup_Select_Buy_Rebirth : Popup_Select_Buy_Sell 
{
	
	public GameObject BGPopup;
	
	int BuyPrice;
	
	public override void SetPopup(string head, string body, Popup_Type type, Popup_Kind kind, BuyPriceType pricetype, int price)
	{
		BGPopup.transform.localPosition = new Vector3(0f, 0f, 10f);	
		BuyPrice = price;
		base.SetPopup(head, body, type, kind, pricetype, price);
	}
	
	/// <summary>
	/// Adds nothing to the base YesButton.
	/// </summary>
	public override void YesButton()
	{
		base.YesButton();
	}
}
