/*
 * Holds equip rules for an item in public arrays: which character parts may use it, which slot
 * numbers it fits, and materials picked by index. IsEnableCharacter treats an empty list as
 * allowing every character, while IsEnableEquip is true only when at least one slot is listed.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {

	public string[] EnableCharacter;    // 캐릭터 부위
	public Material[] ItemMaterials ;

    public int[] SlotNum;   // 아이템 장착 슬롯

	void Awake () 
	{	
	}
    public void SetItemInfo( GameObject info )
    {
        
    }

	public bool IsEnableCharacter( string str )
	{
		if ( EnableCharacter.Length == 0 )
			return true ;
		
		for ( int i = 0 ; i < EnableCharacter.Length ; ++i )
		{  	
			if ( EnableCharacter[i] == str )
				return true ;
		}
		return false ;
	}

    // 장착 해제의 경우
	public void SetDisableCharacter( int val )
	{
		// val indexes ItemMaterials directly, so it must be from zero to one less than the array
		// length.
		gameObject.renderer.sharedMaterial = ItemMaterials[val];
	}

    public bool IsEnableSlot(int val)
    {
        for (int i = 0; i < SlotNum.Length; ++i)
        {
            if ( SlotNum[i] == val)
                return true;
        }
        return false;
    }

    public bool IsEnableEquip()
    {
        if ( SlotNum.Length > 0 )
            return true ;

        return false ;
    }

    public string[] GetEnableCharacter()
    {
        return EnableCharacter ;
    }

    public int[] GetEnableSlot()
    {
        return SlotNum;
    }
    
}
