/*
 * A Unity screen that shows the skill tree of each party member and the party-wide skills, and
 * lets the player pick a character, equip skills and open enchant popups. SetMenu must run first:
 * it calls Init, which builds the per-character trees and sets IsInit, and Update does nothing
 * until then. Taps on party slots and the SelSkill/SelPartySkill button callbacks change the
 * shared selection state (SelCharacterNum, SelSkillType, SelSkillNum, SlotButton). Popups are
 * created as child GameObjects, and Update polls each one's Popup_Global.Delete flag every frame.
 * When a popup closes, Update destroys it, redraws the affected slot and unlocks input.
 */
using UnityEngine;

public class SkillTree : MonoBehaviour
{
	
	/// <summary>
	/// Skill tree roots, one per playable character. Init matches them to party members by
	/// comparing the GameObject name with the character's Name.
	/// </summary>
	public GameObject[]				Characters;				

	/// <summary>
	/// Party member slots. The first PartyCount entries are enabled and the rest are hidden, so the
	/// array must hold at least PartyCount entries.
	/// </summary>
	public GameObject[]				PartySlots;				

	/// <summary>
	/// Character skill slots. Index i stands for skill id i + 1 in every Character and
	/// CharacterSkillManager call.
	/// </summary>
	public SkillSlot[]				SkillSlots;				

	public PartySkillSlot[]			PartySkillSlots;		

	/// <summary>
	/// Rebuilt by Init with length PartyCount. Entry i is the Characters tree that belongs to party
	/// member i.
	/// </summary>
	public GameObject[]				Skills;					

	/// <summary>
	/// Needs children named "Name" and "Text" that carry SpriteText. They show the selected skill's
	/// title and description.
	/// </summary>
	public GameObject				InfoBox;				

	/// <summary>
	/// Highlight markers. ChangeCharacter and the skill selection methods move them over the chosen
	/// slot.
	/// </summary>
	public GameObject				SelectCharacter;		
	public GameObject				SelectSkill;			

	public GameObject				Popup_Global_Prefab;
	public GameObject				Popup_Enchant_Prefab; 
	public GameObject				Popup_PartyEnchant_Prefab;
	public GameObject				Popup_Exit_Prefab;
	
	/// <summary>
	/// Dimming overlay. Its z is set to -15 while the enchant button is open and to -40 under
	/// enchant popups.
	/// </summary>
	public GameObject				DarkPopup;				
	/// <summary>
	/// Kept active exactly while SlotButton is true. On Android, Escape reads this to choose
	/// between BackButton and MenuButton.
	/// </summary>
	public GameObject				Button_Back;			

	public GoldCash					_GoldCash;	

	public Menu						Menu;

	/// <summary>
	/// Icon objects of the current character's skill slots, filled by InitIcon. Entries are null
	/// for locked skills.
	/// </summary>
	GameObject[]					Icons;					

	/// <summary>
	/// Each of these is non-null only while its popup exists. Update watches them, and the input
	/// handlers refuse work while the enchant ones are set.
	/// </summary>
	GameObject						EnchantPopup;		
	GameObject						PartyEnchantPopup;		
	GameObject						Enchant_Max_Popup;

	GameObject 						ExitPopup;

	/// <summary>
	/// Selects which array SelSkillNum indexes: SkillSlots for character skills, PartySkillSlots
	/// for party skills.
	/// </summary>
	SkillType						SelSkillType;
	/// <summary>
	/// Stays -1 until the first ChangeCharacter, so that call does not try to hide a previous tree.
	/// </summary>
	int								SelCharacterNum;		
	int								SelSkillNum;			
	/// <summary>
	/// True while the enchant button of the selected slot is open. TouchDown is blocked during that
	/// time.
	/// </summary>
	bool							SlotButton = false;

	Ralratia.Character 				SelCharacter;			

	bool							IsInit = false;

	void Awake()
	{
		IsInit = false;
	}

	void Start ()
	{
		
	}
	
	/// <summary>
	/// Enables one party slot per member, shows a photo for friend characters, and fills Skills by
	/// name lookup. It then hides every tree, the back button, the skill marker and the overlay.
	/// The whole screen starts in a neutral state, and ChangeCharacter reactivates only the
	/// selected tree.
	/// </summary>
	public void Init ()
	{

		int count = MyInfo.instance.PartyCount;

		Skills = new GameObject[count];		
		Icons = new GameObject[SkillSlots.Length];
		
		GameObject character = null;
		for( int i = 0; i < count; ++i )
		{
			PartySlots[i].SetActiveRecursively( true );
			// 슬롯 활성화
			PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Enabled );
			if(MyInfo.instance.GetPartyCharacter(i).Friend)
			{
				PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
			}
			
			for( int x = 0; x < Characters.Length; ++x )
			{
				if( Characters[x].name == MyInfo.instance.GetPartyCharacter(i).Name )
				{
					character = Characters[x];
					break;
				}
			}
			
			Skills[i] = character;
		}
		
		// Slots beyond the party size stay hidden so TouchDown, which only loops to PartyCount,
		// never meets them.
		for( int i = count; i < PartySlots.Length; ++i )
			PartySlots[i].SetActiveRecursively( false );
		
		// 스킬 전체 비활성화
		for( int i = 0; i < Characters.Length; ++i )
		{
			Characters[i].SetActiveRecursively( false );
		}	
		
		Button_Back.SetActiveRecursively( false );
		
		SelectSkill.active = false;	
		
		DarkPopup.active = false;
		
		IsInit = true;		
	}
	
	/// <summary>
	/// Entry point each time this menu is shown. Resetting both indices to -1 before
	/// ChangeCharacter means no old tree is hidden and no slot counts as already selected. The
	/// saved SelectPartyNum restores the last viewed member; ChangeCharacter maps a value at or
	/// past PartyCount to 0.
	/// </summary>
	public void SetMenu( )
	{
		Init();
		
		SelCharacterNum = -1;
		SelSkillNum		= -1;
		SlotButton 		= false;
		
		// 캐릭터 설정
		ChangeCharacter( PlayerPrefs.GetInt("SelectPartyNum") );
		InitPartySkill();
		
		InputManager.instance.Locked = false;
		
		BGMManager.instance.Play( (int)BGMList.BGM_Menu, true );
	}
	
	void OnDestroy()
	{		
		
	}
	
	/// <summary>
	/// Handles at most one thing per frame, in this priority: party enchant popup, exit popup,
	/// Escape key, enchant-max popup, skill enchant popup. Every branch returns, so input below a
	/// live popup is never processed.
	/// </summary>
	void Update ()
	{
		if( !IsInit )
			return;
		
		// 파티 스킬 인챈트
		if( PartyEnchantPopup != null  )
		{
			// 종료
			if( PartyEnchantPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				// The reference is cleared before CloseEnchantButton because that method returns
				// early while any enchant popup reference is still set.
				Destroy( PartyEnchantPopup );
				PartyEnchantPopup = null;
				
				CloseEnchantButton();
				
				// Redraws the slot from the party skill's current EnchantLv, then refreshes the
				// title and bonus text in the info box.
				EnchantPartySkill();
				UpdateSkillnfo();
				
				InputManager.instance.Locked = false;
			}	
			
			return;
		}

		if(ExitPopup != null)
		{
			if(ExitPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				//종료
				 if( ExitPopup.GetComponentInChildren<Popup_Global>().Result ==  Ralratia.Popup_Result.YES )
				 {
					PlayerPrefs.SetInt( "SelectMenu", 0 );
					Menu.SetMenu();
					IsInit = false;
				 }
				 else
					InputManager.instance.Locked = false;
			
				Destroy( ExitPopup );
				ExitPopup = null;
			}
			
			return;
		}

		// With the shop popup open, Escape goes through CreateExitPopup, which cancels the shop
		// instead of showing an exit prompt. This happens only while NetworkManager has no socket.
		// On Android with no popups, Escape closes the enchant button if it is open and otherwise
		// returns to the main menu. Other vendors get the exit prompt.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if( _GoldCash.IAPPopup != null )
			{
				if(NetworkManager.instance._sock == null)
					CreateExitPopup();
			}
			else
			{
				if( Settings.instance._vendor == Ralratia.Vendor.Android )
				{
					// 메인 화면
					if( _GoldCash.IAPPopup == null && EnchantPopup == null && Enchant_Max_Popup == null )
					{
						if( Button_Back.active == true )
							BackButton();
						else
							MenuButton();
					}
				}
				else
					CreateExitPopup();
			}
			return;
		}
		
		// Closing the max-level notice changes no data, so only the enchant button is closed.
		if( Enchant_Max_Popup != null )
		{
			if( Enchant_Max_Popup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy( Enchant_Max_Popup );
				Enchant_Max_Popup = null;
				
				CloseEnchantButton();
				
				InputManager.instance.Locked = false;
			}
			
			return;
		}
		
		// 스킬 인챈트
		if( EnchantPopup != null )
		{
			if( EnchantPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy( EnchantPopup );
				EnchantPopup = null;
				
				CloseEnchantButton();
				
				// Redraws the enchant numbers of the selected character skill after the popup
				// closes.
				EnchantSkill();
				UpdateSkillnfo();
				
				InputManager.instance.Locked = false;
			}
			
			return;
		}
	}
	
	/// <summary>
	/// Ignored while the enchant button or an enchant popup is open. A hit on a different party
	/// slot plays a sound, stores the index in SelectPartyNum for the next SetMenu, and switches
	/// trees. A hit on the current slot does nothing.
	/// </summary>
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		if( SlotButton == true || EnchantPopup || PartyEnchantPopup || Enchant_Max_Popup  )
			return;
		
		// 파티 슬롯
		for( int i = 0; i < MyInfo.instance.PartyCount; ++i )
		{
			if( RayCast( PartySlots[i].collider, InputManager.instance.GetRay(fingerId) ) )
			{
				if( SelCharacterNum != i )
				{
					SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
					
					PlayerPrefs.SetInt( "SelectPartyNum", i );
					ChangeCharacter( i );
				}
				
				return;
			}
		}
	}
	
	/// <summary>
	/// TouchMove, TouchUp and TouchCancel are left empty; only TouchDown reacts to input.
	/// </summary>
	public void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{

	}
	
	public void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{

	}
	
	public void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{

	}
	
	/// <summary>
	/// Tests the ray against this one collider only, up to 2000 units. Other objects in the way do
	/// not block the hit.
	/// </summary>
	bool RayCast( Collider collider, Ray ray )
	{
		RaycastHit hit;
		if( collider.Raycast(ray, out hit, 2000.0f) )
		{
			return true;
		}
		
		return false;
	}	

	/// <summary>
	/// Draws the enchant display of each party skill slot whose index is below GetPartySkillCnt.
	/// Null skills are skipped and keep their authored look. The cap is EnchantDats.Count - 1, so 6
	/// entries give a cap of 5. At level 5 the numbers are hidden; at level 3 both "3" and "5" are
	/// written.
	/// </summary>
	void InitPartySkill()
	{
		GameObject slot, lv;
		SpriteNumber e;

		int i;
		for( i = 0; i < PartySkillSlots.Length; ++i )
		{
			if( MyInfo.instance.GetPartySkillCnt() > i )
			{
				Ralratia.PartySkillInfo item_info = MyInfo.instance.GetPartySkill(i);

				if( item_info == null ) continue;

				int level = item_info.EnchantLv;

				// Each number is written twice. The "_1" copies are scaled to zero here and only
				// become visible at half scale when OpenEnchantButton runs.
				int max_level = item_info.EnchantDats.Count - 1;
				if( level < max_level )
				{
					slot = PartySkillSlots[i].gameObject.transform.FindChild( "Max" ).gameObject;
					slot.SetActiveRecursively(false);
					
					lv = PartySkillSlots[i].gameObject.transform.FindChild( "EnchantLv" ).gameObject;

					// 만렙
					e = lv.transform.FindChild( "Max" ).GetComponent<SpriteNumber>();
					e.Number = max_level;
					e.Refresh();
					e = lv.transform.FindChild( "Max_1" ).GetComponent<SpriteNumber>();
					e.Number = max_level;
					e.Refresh();
					e.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
					
					// 인챈트 레벨
					e = lv.transform.FindChild( "Lv" ).GetComponent<SpriteNumber>();
					e.Number = level;
					e.Refresh();
					e = lv.transform.FindChild( "Lv_1" ).GetComponent<SpriteNumber>();
					e.Number = level;
					e.Refresh();
					e.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
				}
				else
				{
					lv = PartySkillSlots[i].gameObject.transform.FindChild( "EnchantLv" ).gameObject;
					lv.SetActiveRecursively(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Same drawing as InitPartySkill, for the selected party skill only, called after its enchant
	/// popup closes. Reaching the cap here also turns on the "Max" badge.
	/// </summary>
	void EnchantPartySkill()
	{
		GameObject slot, lv;
		
		Ralratia.PartySkillInfo item_info = MyInfo.instance.GetPartySkill(SelSkillNum);

		int level = item_info.EnchantLv;
		int enchantmax = item_info.EnchantDats.Count - 1;
		
		if( level < enchantmax )
		{
			slot = PartySkillSlots[SelSkillNum].gameObject.transform.FindChild( "Max" ).gameObject;
			slot.SetActiveRecursively(false);
			
			lv = PartySkillSlots[SelSkillNum].gameObject.transform.FindChild( "EnchantLv" ).gameObject;

			// 만렙
			SpriteNumber e = lv.transform.FindChild( "Max" ).GetComponent<SpriteNumber>();
			e.Number = enchantmax;
			e.Refresh();
			e = lv.transform.FindChild( "Max_1" ).GetComponent<SpriteNumber>();
			e.Number = enchantmax;
			e.Refresh();
			
			// 인챈트 레벨
			e = lv.transform.FindChild( "Lv" ).GetComponent<SpriteNumber>();
			e.Number = level;
			e.Refresh();
			e = lv.transform.FindChild( "Lv_1" ).GetComponent<SpriteNumber>();
			e.Number = level;
			e.Refresh();
		}
		else
		{
			slot = PartySkillSlots[SelSkillNum].gameObject.transform.FindChild( "Max" ).gameObject;
			slot.SetActiveRecursively(true);
			
			lv = PartySkillSlots[SelSkillNum].gameObject.transform.FindChild( "EnchantLv" ).gameObject;
			lv.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Fills the info box for the current selection. Character skills use id SelSkillNum + 1 and
	/// add a colored "+N" suffix only when the character owns the skill and N &gt; 0. For enchant 3
	/// the color is EnchantColors[2] and the text is " +3".
	/// </summary>
	void UpdateSkillnfo()
	{
		// 캐릭터 스킬
		if( SelSkillType == SkillType.Skill_Character )
		{
			Ralratia.Character character = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
			Ralratia.CharacterSkillInfo skill_info = CharacterSkillManager.instance.GetCharacterSkill( character.ID, SelSkillNum + 1 );

			Ralratia.SkillGetInfo get_info = character.GetSkill(SelSkillNum + 1);

			GameObject t = InfoBox.transform.FindChild( "Name" ).gameObject;
			string enchant = string.Empty;
			if(character.FindSkill(SelSkillNum + 1))
			{
				if(get_info.SkillEnchant>0)
				{
					enchant = string.Format(Settings.instance.EnchantColors[get_info.SkillEnchant-1] + " +{0}", get_info.SkillEnchant);
				}
				else
				{
					enchant = string.Empty;
				}
			}
			t.GetComponent<SpriteText>().Text = Color.black + skill_info.Name + " " + enchant;
			
			GameObject n = InfoBox.transform.FindChild( "Text" ).gameObject;
			n.GetComponent<SpriteText>().Text = skill_info.Script;
		}
		// 파티 스킬
		else
		{
			GameObject t = InfoBox.transform.FindChild( "Name" ).gameObject;
			Ralratia.PartySkillInfo skill_info = MyInfo.instance.GetPartySkill(SelSkillNum);

			if( skill_info == null )
			{
				t.GetComponent<SpriteText>().Text = string.Empty;
				InfoBox.transform.FindChild( "Text" ).gameObject.GetComponent<SpriteText>().Text = string.Empty;
				return;
			}

			// 인챈트
			string enchant, per;
			// Party skills add the bonus of the current level from EnchantDats[EnchantLv - 1]. For
			// example, EnchantLv 2 with EnchantDats[1].Value 10 of Percentage type appends
			// "(+10%)".
			if( skill_info.EnchantLv > 0 )
			{
				enchant = string.Format(Settings.instance.EnchantColors[skill_info.EnchantLv-1] + " +{0}", skill_info.EnchantLv);
				
				if( skill_info.ValueType == Ralratia.PartySkillValueType.Percentage )
					per = "(+" +  skill_info.EnchantDats[skill_info.EnchantLv-1].Value + "%)";
				else
					per = "(+" +  skill_info.EnchantDats[skill_info.EnchantLv-1].Value + ")";
			}
			else
			{
				enchant = string.Empty;
				per = string.Empty;
			}
			
			t.GetComponent<SpriteText>().Text = Color.black + skill_info.Name + " " + enchant + per;
			
			GameObject n = InfoBox.transform.FindChild( "Text" ).gameObject;
			
			n.GetComponent<SpriteText>().Text = skill_info.Script;
		}
	}
	
	/// <summary>
	/// Switches the displayed tree to party member val. It moves the character marker over that
	/// slot at z -5 and clears the skill selection and info box. It then rebuilds all slots: every
	/// icon is assigned before any enchant display is drawn. SelSkillType is kept, so the next tap
	/// still compares against the right array.
	/// </summary>
	void ChangeCharacter( int val )
	{
		if( val >= MyInfo.instance.PartyCount )
			val = 0;
		
		if( SelCharacterNum >= 0 )
			Skills[SelCharacterNum].SetActiveRecursively( false );
		
		SelCharacterNum = val;
		
		SelCharacter = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		
		Skills[SelCharacterNum].SetActiveRecursively( true );
		
		PartySlots[SelCharacterNum].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Enabled );
		
		SelectCharacter.animation.Play();
		Vector3 random = PartySlots[val].transform.localPosition;
		random.z = -5.0f;				
		SelectCharacter.transform.localPosition = random;
		
		SelSkillNum = -1;
		
		SelectSkill.SetActiveRecursively( false );
		
		GameObject t = InfoBox.transform.FindChild( "Name" ).gameObject;
		t.GetComponent<SpriteText>().Text = string.Empty;
		
		GameObject n = InfoBox.transform.FindChild( "Text" ).gameObject;
		n.GetComponent<SpriteText>().Text = string.Empty;
		
		for( int i = 0; i < SkillSlots.Length; ++i )
		{
			InitIcon(i);
		}
		
		for( int i = 0; i < SkillSlots.Length; ++i )
		{
			InitSkill(i);
		}
	}
	
	/// <summary>
	/// Unlock rule based on level = CurrentLevel + 1. Slot 0 is always open and slot 11 opens at
	/// level 30. Any other slot opens when level / 5 * 2, with integer division, reaches its index.
	/// Level 10 or 14 gives 4, unlocking slots 1 to 4; level 15 gives 6. Slot 10 needs level 25.
	/// </summary>
	bool IsActiveSkill( int skillnum )
	{
		Ralratia.Character character = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		
		int level = character.CurrentLevel + 1;
		
		// 기본 스킬
		if( skillnum == 0 )
			return true;
		else if( skillnum == 11 )
		{
			if( level >= 30 )
				return true;
			else
				return false;
		}
		else
		{
			if( ( level / 5 * 2 )  >= skillnum )
				return true;
			else
				return false;
		}
	}
	
	/// <summary>
	/// Looks up "SkillTree/Skill_{n+1}" under the current tree. Locked skills get an empty slot, a
	/// hidden icon and a null Icons entry. The enchant button code reads Icons only for unlocked
	/// slots, because SelectSkillSlot opens it only when IsActiveSkill holds.
	/// </summary>
	void InitIcon(int skillnum)
	{
		string name = string.Format( "SkillTree/Skill_{0}", skillnum + 1 );
		
		GameObject icon = Skills[SelCharacterNum].transform.FindChild( name ).gameObject;
		
		if( IsActiveSkill(skillnum) )
		{
			SkillSlots[skillnum].GetComponent<SkillSlot>().SetSkill( icon );
			Icons[skillnum] = icon;
		}
		else
		{
			SkillSlots[skillnum].GetComponent<SkillSlot>().SetSkill( null );
			icon.SetActiveRecursively(false);
			Icons[skillnum] = null;
		}
	}
	
	/// <summary>
	/// For an unlocked slot, marks it selected when the character owns the skill and has it set
	/// usable. It then shows either the "Max" badge, at or above ItemManager's cap, or the level
	/// and cap numbers with their "_1" copies hidden. A locked slot hides both.
	/// </summary>
	void InitSkill(int skillnum)
	{
		GameObject slot_enchant = SkillSlots[skillnum].transform.FindChild("EnchantLv").gameObject;
		
		if( IsActiveSkill(skillnum) )
		{
			slot_enchant.SetActiveRecursively(true);

			if( SelCharacter.FindSkill(skillnum+1) && SelCharacter.IsUseableSkill(skillnum+1) )
			{
				SkillSlots[skillnum].GetComponent<SkillSlot>().SelectSkill();
			}
			
			int level = SelCharacter.GetSkill(skillnum+1).SkillEnchant;
			
			if( level >= ItemManager.instance.GetItemEnchantMax() )
			{
				slot_enchant.SetActiveRecursively(false);
				SkillSlots[skillnum].transform.FindChild("Max").gameObject.SetActiveRecursively(true);
			}
			else
			{
				SkillSlots[skillnum].transform.FindChild("Max").gameObject.SetActiveRecursively(false);
				
				// 만렙
				SpriteNumber item = slot_enchant.transform.FindChild( "Max" ).GetComponent<SpriteNumber>();
				item.Number = ItemManager.instance.GetItemEnchantMax();
				item.Refresh();
				item = slot_enchant.transform.FindChild( "Max_1" ).GetComponent<SpriteNumber>();
				item.Number = ItemManager.instance.GetItemEnchantMax();
				item.Refresh();
				item.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
				
				// 인챈트 레벨
				SpriteNumber lv = slot_enchant.transform.FindChild( "Lv" ).GetComponent<SpriteNumber>();
				lv.Number = SelCharacter.GetSkill(skillnum+1).SkillEnchant;
				lv.Refresh();
				lv = slot_enchant.transform.FindChild( "Lv_1" ).GetComponent<SpriteNumber>();
				lv.Number = SelCharacter.GetSkill(skillnum+1).SkillEnchant;
				lv.Refresh();
				lv.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
			}
		}
		else
		{
			slot_enchant.SetActiveRecursively(false);
			SkillSlots[skillnum].transform.FindChild("Max").gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Redraws the selected character skill slot after an enchant popup closes. The "_1" copies are
	/// not rescaled here because CloseEnchantButton has already hidden them.
	/// </summary>
	void EnchantSkill()
	{
		GameObject slot;
		int level = SelCharacter.GetSkill(SelSkillNum+1).SkillEnchant;
		
		slot = SkillSlots[SelSkillNum].transform.FindChild("EnchantLv").gameObject;

		if( level >= ItemManager.instance.GetItemEnchantMax() )
		{
			slot.SetActiveRecursively(false);
			SkillSlots[SelSkillNum].transform.FindChild("Max").gameObject.SetActiveRecursively(true);
		}
		else
		{
			// 만렙
			SpriteNumber item = slot.transform.FindChild( "Max" ).GetComponent<SpriteNumber>();
			item.Number = ItemManager.instance.GetItemEnchantMax();
			item.Refresh();
			item = slot.transform.FindChild( "Max_1" ).GetComponent<SpriteNumber>();
			item.Number = ItemManager.instance.GetItemEnchantMax();
			item.Refresh();
			
			// 인챈트 레벨
			SpriteNumber lv = slot.transform.FindChild( "Lv" ).GetComponent<SpriteNumber>();
			lv.Number = SelCharacter.GetSkill(SelSkillNum+1).SkillEnchant;
			lv.Refresh();
			lv = slot.transform.FindChild( "Lv_1" ).GetComponent<SpriteNumber>();
			lv.Number = SelCharacter.GetSkill(SelSkillNum+1).SkillEnchant;
			lv.Refresh();
		}
	}
	
	// 슬롯 클릭
	void SelectSkillSlot( int val )
	{
		// 파티 스킬 선택되어있으면 취소
		if( SelSkillType != SkillType.Skill_Character )
		{
			SelSkillNum = -1;
			SelectSkill.SetActiveRecursively( false );
			
			SelSkillType = SkillType.Skill_Character;
		}
		
		// A second tap on an unlocked selected skill toggles the enchant button. Friend characters
		// cannot be enchanted and only hear a refusal sound.
		if( SelSkillNum == val && IsActiveSkill(val) )
		{
			if( MyInfo.instance.GetPartyCharacter(SelCharacterNum).Friend )
			{
				SFXManager.instance.PlaySound( (int)SFXList.SFX_Impossible );
			}
			else
			{
				SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
				if( SlotButton == false )
					OpenEnchantButton();
				else 
					CloseEnchantButton();
			}
			
			return;
		}
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		
		SelSkillNum = val;
		
		SelectSkill.SetActiveRecursively( true );
		Vector3 random = SkillSlots[SelSkillNum].transform.localPosition;
		SelectSkill.transform.localPosition = new Vector3(random.x, random.y, -6.0f);
		SelectSkill.animation.Play();
		
		// Locked skills still get selected and described, but the code returns before equipping
		// them.
		UpdateSkillnfo();
		
		if( !IsActiveSkill(val) )
			return;
		
		// Equipping marks this skill usable. A GroupSlotNum of 0 or more names another slot index
		// whose skill is turned off, so only one of the pair is active. The change is then saved
		// to the current save slot.
		SelCharacter.SetSkillUseable( SelSkillNum + 1, true );
		
		int groupnum = SkillSlots[SelSkillNum].GetComponent<SkillSlot>().GroupSlotNum;
		if(groupnum >= 0)
		{
			SelCharacter.SetSkillUseable( groupnum + 1, false );
		}
		
		SkillSlots[SelSkillNum].GetComponent<SkillSlot>().SelectSkill();
		
		MyInfo.instance.SaveSkillData( SelCharacter );
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
	}
	
	/// <summary>
	/// Button callbacks. SelSkill_n selects character skill slot n - 1.
	/// </summary>
	public void SelSkill_1()
	{
		SelectSkillSlot( 0 );
	}
	
	public void SelSkill_2()
	{
		SelectSkillSlot( 1 );
	}
	
	public void SelSkill_3()
	{
		SelectSkillSlot( 2 );
	}
	
	public void SelSkill_4()
	{
		SelectSkillSlot( 3 );
	}
	
	public void SelSkill_5()
	{
		SelectSkillSlot( 4 );
	}
	
	public void SelSkill_6()
	{
		SelectSkillSlot( 5 );
	}
	
	public void SelSkill_7()
	{
		SelectSkillSlot( 6 );
	}
	
	public void SelSkill_8()
	{
		SelectSkillSlot( 7 );
	}
	
	public void SelSkill_9()
	{
		SelectSkillSlot( 8 );
	}
	
	public void SelSkill_10()
	{
		SelectSkillSlot( 9 );
	}
	
	public void SelSkill_11()
	{
		SelectSkillSlot( 10 );
	}
	
	public void SelSkill_12()
	{
		SelectSkillSlot( 11 );
	}

	/// <summary>
	/// Party skill counterpart of SelectSkillSlot. It is ignored while an enchant popup is open,
	/// and it toggles the enchant button on a repeated tap. It only selects and describes; nothing
	/// is equipped or saved.
	/// </summary>
	void SelectPartySkillSlot( int val )
	{
		if( EnchantPopup || PartyEnchantPopup || Enchant_Max_Popup )
			return;
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		
		if( SelSkillType != SkillType.Skill_Party )
		{
			SelSkillNum = -1;
			SelectSkill.SetActiveRecursively( false );
			
			SelSkillType = SkillType.Skill_Party;
		}
		
		// 같은거 선택시 버튼 출력
		if( SelSkillNum == val )
		{
			if( SlotButton == false )
				OpenEnchantButton();
			else 
				CloseEnchantButton();
			return;
		}
		
		SelSkillNum = val;
		
		SelectSkill.SetActiveRecursively( true );
		Vector3 random = PartySkillSlots[SelSkillNum].transform.localPosition;
		SelectSkill.transform.localPosition = new Vector3(random.x, random.y, -6.0f);
		SelectSkill.animation.Play();
		
		UpdateSkillnfo();
	}

	/// <summary>
	/// Button callbacks. SelPartySkill_n selects party skill slot n - 1.
	/// </summary>
	public void SelPartySkill_1()
	{
		SelectPartySkillSlot( 0 );
	}
	
	public void SelPartySkill_2()
	{
		SelectPartySkillSlot( 1 );
	}
	
	public void SelPartySkill_3()
	{
		SelectPartySkillSlot( 2 );
	}
	
	public void SelPartySkill_4()
	{
		SelectPartySkillSlot( 3 );
	}
	
	public void SelPartySkill_5()
	{
		SelectPartySkillSlot( 4 );
	}
	
	// 인챈트 버튼 열기
	void OpenEnchantButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
	  
		// The overlay goes to z -15, and the selected slot (and, for characters, its icon) to -18
		// and -19. These z values are lower than the overlay's. The "_1" level and cap copies are
		// scaled to 0.5 to show them.
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3( 0.0f, 0.0f, -15.0f );

		// 스킬 슬롯
		if( SelSkillType == SkillType.Skill_Character )
		{
			SkillSlots[SelSkillNum].GetComponent<SkillSlot>().SetOpenButtonAni();
			
			Vector3 slotPos = SkillSlots[SelSkillNum].transform.localPosition;
			slotPos.z = -18.0f;
			SkillSlots[SelSkillNum].transform.localPosition = slotPos;
			
			Vector3 random = Icons[SelSkillNum].transform.localPosition;
			random.z = -19.0f;
			Icons[SelSkillNum].transform.localPosition = random;
			
			GameObject slot = SkillSlots[SelSkillNum].gameObject.transform.FindChild( "EnchantLv" ).gameObject;
			slot.transform.FindChild( "Max_1" ).gameObject.transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
			SpriteNumber item = slot.transform.FindChild( "Max_1" ).GetComponent<SpriteNumber>();
			item.Number = ItemManager.instance.GetItemEnchantMax();
			item.Refresh();
			
			slot.transform.FindChild( "Lv_1" ).gameObject.transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
			SpriteNumber lv = slot.transform.FindChild( "Lv_1" ).GetComponent<SpriteNumber>();
			// Character values are rewritten on open. Party slots keep the values last drawn by
			// InitPartySkill or EnchantPartySkill.
			lv.Number = SelCharacter.GetSkill(SelSkillNum+1).SkillEnchant;
			lv.Refresh();
		}
		// 파티스킬
		else
		{
			PartySkillSlots[SelSkillNum].GetComponent<PartySkillSlot>().SetOpenButtonAni();
			
			Vector3 slotPos = PartySkillSlots[SelSkillNum].transform.localPosition;
			slotPos.z = -18.0f;
			PartySkillSlots[SelSkillNum].transform.localPosition = slotPos;
			
			GameObject slot = PartySkillSlots[SelSkillNum].gameObject.transform.FindChild( "EnchantLv" ).gameObject;
			slot.transform.FindChild( "Max_1" ).gameObject.transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
			slot.transform.FindChild( "Lv_1" ).gameObject.transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
		}
		
		SlotButton = true;
		
		Button_Back.SetActiveRecursively( SlotButton );
	}
	
	// 인챈트 버튼 닫기
	void CloseEnchantButton()
	{
		// Does nothing while any enchant popup reference is set. Update therefore clears its
		// reference first whenever it wants this to run.
		if( EnchantPopup || PartyEnchantPopup || Enchant_Max_Popup )
			return;
	  	  
		DarkPopup.active = false;
		
		// 스킬 슬롯
		if( SelSkillType == SkillType.Skill_Character )
		{
			SkillSlots[SelSkillNum].GetComponent<SkillSlot>().SetCloseButtonAni();
			
			// Restores the z values set by OpenEnchantButton (slot 0, icon -1) and scales the "_1"
			// copies back to zero.
			Vector3 slotPos = SkillSlots[SelSkillNum].transform.localPosition;
			slotPos.z = 0.0f;
			SkillSlots[SelSkillNum].transform.localPosition = slotPos;
			
			Vector3 random = Icons[SelSkillNum].transform.localPosition;
			random.z = -1.0f;
			Icons[SelSkillNum].transform.localPosition = random;

			GameObject slot = SkillSlots[SelSkillNum].gameObject.transform.FindChild( "EnchantLv" ).gameObject;
			slot.transform.FindChild( "Max_1" ).gameObject.transform.localScale = new Vector3( 0.0f, 0.0f, 1.0f );
			slot.transform.FindChild( "Lv_1" ).gameObject.transform.localScale = new Vector3( 0.0f, 0.0f, 1.0f );
		}
		// 파티스킬
		else
		{
			PartySkillSlots[SelSkillNum].GetComponent<PartySkillSlot>().SetCloseButtonAni();
			
			Vector3 slotPos = PartySkillSlots[SelSkillNum].transform.localPosition;
			slotPos.z = 0.0f;
			PartySkillSlots[SelSkillNum].transform.localPosition = slotPos;

			GameObject slot = PartySkillSlots[SelSkillNum].gameObject.transform.FindChild( "EnchantLv" ).gameObject;
			slot.transform.FindChild( "Max_1" ).gameObject.transform.localScale = new Vector3( 0.0f, 0.0f, 1.0f );
			slot.transform.FindChild( "Lv_1" ).gameObject.transform.localScale = new Vector3( 0.0f, 0.0f, 1.0f );
		}
		
		SlotButton = false;
		
		Button_Back.SetActiveRecursively( SlotButton );
	}

	/// <summary>
	/// If the shop popup is open, cancels it instead. Otherwise it builds a yes/no popup at z -180
	/// and locks input; Update later reads its Result.
	/// </summary>
	public void CreateExitPopup()
	{
		// 상점이 켜져있다면
		if( _GoldCash.IAPPopup != null )
		{
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
		}
		else
		{
			SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );

			ExitPopup = Instantiate( Popup_Exit_Prefab ) as GameObject;
			ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(Ralratia.StringNum.Head_Notice), StringManager.instance.GetString(Ralratia.StringNum.Select_Menu), Ralratia.Popup_Type.SELECT );
			ExitPopup.transform.parent = this.transform;
			ExitPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			ExitPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -180.0f);

			InputManager.instance.Locked = true;
		}
	}
	
	// 스킬 인챈트 팝업
	void CreateEnchantPopup()
	{
		// The overlay moves to z -40, just behind popups placed at -45 by SetPopupTransform.
		DarkPopup.transform.localPosition = new Vector3( 0.0f, 0.0f, -40.0f );
		
		Ralratia.Character character = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		
		// 스킬 인챈트 수치 비교
		if( character.GetSkill(SelSkillNum+1).SkillEnchant >= CharacterSkillManager.instance.GetSkillEnchantMax() )
		{
			CreateEnchantMaxPopup();
		}
		else
		{
			Ralratia.CharacterSkillInfo skill_info = CharacterSkillManager.instance.GetCharacterSkill( character.ID, SelSkillNum + 1 );
			
			string name = string.Format( "SkillTree/Skill_{0}", SelSkillNum + 1 );
			GameObject icon = Skills[SelCharacterNum].transform.FindChild( name ).gameObject;
			
			EnchantPopup = Instantiate( Popup_Enchant_Prefab ) as GameObject;
			EnchantPopup.GetComponentInChildren<Popup_Enchant>().SetSkillEnchant( character, 
			                                                                     character.GetSkill(SelSkillNum+1), 
			                                                                     skill_info.Name, 
			                                                                     icon.GetComponent<SkillInfo>().strIcon );
			
			SetPopupTransform( EnchantPopup );
		}
	}
	
	// 파티 스킬 인챈트 팝업
	void CreatePartyEnchantPopup()
	{
		// The same cap rule as InitPartySkill applies: EnchantLv at or above EnchantDats.Count - 1
		// shows the max notice instead.
		if( Enchant_Max_Popup != null )
			return;

		Ralratia.PartySkillInfo item_info = MyInfo.instance.GetPartySkill(SelSkillNum);

		if( item_info == null ) return;
		
		// 파티 스킬 레벨 체크
		if( item_info.EnchantLv >= item_info.EnchantDats.Count - 1 )
		{
			CreateEnchantMaxPopup();
		}
		else
		{
			PartyEnchantPopup = Instantiate( Popup_PartyEnchant_Prefab ) as GameObject;
			PartyEnchantPopup.GetComponentInChildren<Popup_PartySkill_Enchant>().SetPopup( StringManager.instance.GetString(Ralratia.StringNum.Head_Enchant_Skill), 
				                                                                           StringManager.instance.GetString(Ralratia.StringNum.Select_PartySkillEnchant),
				                                                                           Ralratia.Popup_Type.No,
				                                                                           item_info);
			
			SetPopupTransform(PartyEnchantPopup);
		}
	}
	
	// 인챈트 수치 최대 팝업
	void CreateEnchantMaxPopup()
	{
		Enchant_Max_Popup = Instantiate( Popup_Global_Prefab ) as GameObject;
		Enchant_Max_Popup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(Ralratia.StringNum.Head_Enchant_Item), 
		                                                                  StringManager.instance.GetString(Ralratia.StringNum.Item_Enchant_Max), 
		                                                                  Ralratia.Popup_Type.Yes );
		
		SetPopupTransform( Enchant_Max_Popup );
	}

	/// <summary>
	/// Parents the popup to this screen at unit scale and z -45, in front of the overlay.
	/// </summary>
	void SetPopupTransform( GameObject popup )
	{
		popup.transform.parent = this.transform;
		popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		popup.transform.localPosition = new Vector3( 0.0f, 0.0f, -45.0f );
	}
	
	/// <summary>
	/// Opens the popup that matches the current selection type.
	/// </summary>
	public void EnchantButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		
		if( SelSkillType == SkillType.Skill_Character )
		{
			CreateEnchantPopup();
		}
		else
		{
			CreatePartyEnchantPopup();
		}
	}
	
	/// <summary>
	/// Closes the enchant button unless the character skill enchant popup exists.
	/// CloseEnchantButton also refuses while any enchant popup exists.
	/// </summary>
	public void BackButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );
		
		if( EnchantPopup == null )
			CloseEnchantButton();
	}

	/// <summary>
	/// Low-end devices load the SelectStage scene. Others switch the shared Menu to entry 5. Either
	/// way IsInit is cleared so this screen's Update stops.
	/// </summary>
	public void BattleButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Select );
		
		InputManager.instance.Locked = true;

		if(Settings.instance._lowdevice)
		{
			Ralratia.Utils.LoadLevelAsync("SelectStage");
		}
		else
		{
			PlayerPrefs.SetInt( "SelectMenu", 5 );
			Menu.SetMenu();
		}
		
		IsInit = false;
	}
	
	/// <summary>
	/// Same pattern as BattleButton, leading to the Main scene or Menu entry 0.
	/// </summary>
	public void MenuButton()
	{	
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );
		
		InputManager.instance.Locked = true;

		if(Settings.instance._lowdevice)
		{
			Ralratia.Utils.LoadLevelAsync("Main");
		}
		else
		{
			PlayerPrefs.SetInt( "SelectMenu", 0 );
			Menu.SetMenu();
		}
		
		IsInit = false;
	}
	
	/// <summary>
	/// Pausing freezes time. Resuming restores MyInfo's CurTimeScale, not a fixed 1, then calls
	/// BGMManager.Pause.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		// Pause
		if( pause == true )
		{
			Time.timeScale = 0.0f;
		}
		// Play
		else
		{
			Time.timeScale = MyInfo.instance.CurTimeScale;
			
			BGMManager.instance.Pause();
		}
	}
}
