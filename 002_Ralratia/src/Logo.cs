/*
 * Plays the logo animation on start; its end event loads the title scene, or its pad variant for
 * one phone model or when the cheat pad setting is on.
 */
using UnityEngine;
using Ralratia;

public class Logo : MonoBehaviour
{
	public GameObject logo = null;



	void Start()
	{
		// Start Logo Animation
		this.logo.animation.Play();
		this.logo.animation.Sample();
	}


	void OnDestroy()
	{
	}


	public void Event_End()
	{
		// 로고에니메이션 종료후에 호출되면 타이틀 씬으로

		string nextScene = "Title";

		string phoneModel = Settings.instance._phoneModel;
		if (phoneModel.Contains("LG-F100") == true)
		{
			nextScene += "_Pad";
		}

		// The Contains check keeps the suffix from being appended twice, so the result is at most
		// "Title_Pad".
		if ((Settings.instance.Cheat == true) && (Settings.instance.CheatData.isPad == true) && (nextScene.Contains("Pad") == false))
		{
			nextScene += "_Pad";
		}
		Application.LoadLevel(nextScene);

		this.OnDestroy();
	}
}
