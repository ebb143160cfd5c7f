/*
 * A yes/no popup whose layout depends on Popup_Kind. OpenKey hides the price block and lowers the
 * body text, while OpenCash labels the price and shows it in the Cash child, shifting that child
 * left as the number gains digits. YesButton accepts only the first press, records YES and plays
 * the delete animation.
 */
using UnityEngine;

public class Popup_Select_Open_Box : Popup_Global 
{    
    public SpriteText Text_Price ;
    public GameObject Price;

    private Ralratia.Popup_Kind Popup_Kind;
    private GameObject	Price_Type;
    private SpriteNumber Price_Number;

    public void SetPopup( string head , string body , Ralratia.Popup_Type type , Ralratia.Popup_Kind kind , int price = 0 )
    {
       Popup_Kind = kind ;
        Head.Text = head ;
        Body.Text = Color.black + body;
        // Any kind other than these two leaves the layout as the prefab set it.
        switch ( kind )
        {
            case Ralratia.Popup_Kind.OpenKey :
                {
                    Body.gameObject.transform.localPosition = new Vector3(0,-10,-1);
                    Price.SetActiveRecursively(false);
                }
                break;
            case Ralratia.Popup_Kind.OpenCash :
                {
                    Text_Price.Text = StringManager.instance.GetString( Ralratia.StringNum.Use );

                    Vector3 pivot ;

                    Price_Type = Price.transform.FindChild("Cash").gameObject;
                    Price_Number = Price_Type.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
                    pivot = Price_Type.transform.localPosition;
                    pivot.x = -60f;

                    // Moves 20 units left per extra digit, up to five digits: price 350 gives -60
                    // - 40 = -100, and any price of 10000 or more stops at -140.
                    if ( price >= 10000 )                    pivot.x -= 80;
                    else if ( price >= 1000 )                    pivot.x -= 60;
                    else if (price >= 100)                    pivot.x -= 40;
                    else if (price >= 10)                    pivot.x -= 20;

                    Price_Type.transform.localPosition = pivot;
                    Price_Number.Number = price;
                    Price_Number.Refresh();
                }
                break ;
        }

        InitButton( type );
    }

    public override void YesButton()
    {
        // When Create is false the press does nothing, and clearing it here means any later
        // presses are ignored.
        if (Create == false)
        {
            return;
        }

        Create = false ;
        Result = Ralratia.Popup_Result.YES;
        this.animation.Play("ani_delete");
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
    }
}
