/*
 * Shows a popup with a text field that plays an effect animation on Start. When the field commits,
 * its text is copied into InputText. IsContainWrongWord flags empty text or any character outside
 * ASCII letters and digits.
 */
using UnityEngine;

public class Popup_Input : Popup_Global 
{
	public UITextField TextField;
	public SpriteText InputText;
	public GameObject Input_Effect;
	
	[HideInInspector]
	public bool m_bIsWrongWord;
	[HideInInspector]
	public bool m_bIsOverLengh;
	
	public override void Start () 
	{
		base.Start();
		
		m_bIsWrongWord = false;
		m_bIsOverLengh = false;
		
		Input_Effect.animation.Play();
		
		TextField.AddCommitDelegate(delegate(IKeyFocusable obj) { GetInput(); });
	}
	
	void GetInput()
	{
		InputText.Text = TextField.Text;
	}
	
	/// <summary>
	/// Returns true for "" and for "ab_1"; returns false for "Ab12". The same result is kept in
	/// m_bIsWrongWord.
	/// </summary>
	public bool IsContainWrongWord(string text)
	{
		if (text.Length < 1)
		{
			m_bIsWrongWord = true;
			return true;
		}
			
		m_bIsWrongWord = false;
		foreach (char c in text)
			if (!(('a' <= c && c <= 'z') ||
				  ('A' <= c && c <= 'Z') ||
				  ('0' <= c && c <= '9')))
				m_bIsWrongWord = true;
		
		return m_bIsWrongWord;
	}
}
