/*
 * Shows the player's cash and gold as sprite numbers and opens a purchase popup from a prefab when
 * either one is tapped. Start copies the values once without clamping, and Refresh later redraws
 * them clamped to the MyInfo caps. Update polls the open popup every frame and destroys it as soon
 * as it reports Close, so at most one popup is tracked at a time.
 */
using UnityEngine;

public class GoldCash : MonoBehaviour {

	public GameObject Popup_IAP_Prefab;
	public GameObject IAPPopup;
	public SpriteNumber CashNumber;
	public SpriteNumber GoldNumber;
	
	void Start () {
		CashNumber.Number = (int)MyInfo.instance.Cash;
		CashNumber.Refresh();
		GoldNumber.Number = (int)MyInfo.instance.Gold;
		GoldNumber.Refresh();
		
		// With the time scale at zero the child animations are left untouched; otherwise each is
		// started in Stop mode and sampled at once so its pose applies on this frame.
		if(Time.timeScale == 0)
			return;
		
		Animation[] anis = GetComponentsInChildren<Animation>();
		foreach(Animation ani in anis)
		{
			ani.Play(AnimationPlayMode.Stop);
			ani.Sample();
		}
	}

	void Update()
	{
		if(IAPPopup != null)
		{
			if(IAPPopup.GetComponentInChildren<Popup_IAP>().Close)
			{
				Destroy(IAPPopup);
				IAPPopup = null;
			}
		}
	}
	
	public void Refresh()
	{
		int cash = (int)MyInfo.instance.Cash;
		// Values above the cap are shown as the cap itself, and the stored amount is left
		// unchanged.
		if(cash > MyInfo.MaxCash)
			cash = MyInfo.MaxCash;
		CashNumber.Number = cash;
		CashNumber.Refresh();
		int gold = (int)MyInfo.instance.Gold;
		if(gold > MyInfo.MaxGold)
			gold = MyInfo.MaxGold;
		GoldNumber.Number = gold;
		GoldNumber.Refresh();
	}
	
	public void CashButton()
	{
		SFXManager.instance.Play((int)SFXList.SFX_Select);
		CreateIAPPopup(Ralratia.BuyPriceType.Cash);
	}
	
	public void GoldButton()
	{
		SFXManager.instance.Play((int)SFXList.SFX_Select);
		CreateIAPPopup(Ralratia.BuyPriceType.Gold);
	}
	
	public void CreateIAPPopup(Ralratia.BuyPriceType type)
	{
		// The reference is overwritten, so a second call before Update clears the first popup
		// leaves the earlier one untracked.
		IAPPopup = (GameObject)Instantiate(Popup_IAP_Prefab);
		IAPPopup.GetComponentInChildren<Popup_IAP>().SetItemType(type);
		// Parenting comes first so that the scale and position below are relative to this counter.
		IAPPopup.transform.parent = this.transform;
		IAPPopup.transform.localScale = new Vector3(1,1,1);
		IAPPopup.transform.localPosition = new Vector3(0,0,-80);
	}
	
	public void CreateCPIPopup()
	{
		if(Application.loadedLevelName.Contains("Main"))
			return;
		if(Application.loadedLevelName.Contains("Menu") && PlayerPrefs.GetInt("SelectMenu") == (int)Ralratia.Menu.BOARD)
			return;
		if(!Application.loadedLevelName.Contains("Shop") && Application.loadedLevelName.Contains("Menu") && PlayerPrefs.GetInt("SelectMenu") == (int)Ralratia.Menu.RANK)
			return;
	}
}
