using System.Linq;
using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class BattleTests
{
	// Stage 1-1 from the map, fought by the game's own code: the units' clips send their events (hits, ends of
	// attacks, deaths), the phases follow one another, and the clear pays the stage's gold into MyInfo, advances the
	// highest stage and ends the result screen.
	[Fact]
	public void StageOneIsClearedByTheFight()
	{
		using var device = new TempDevice();
		ToStageMap();
		Assert.True(MyInfo.instance.PartyCount > 0);
		uint gold = MyInfo.instance.Gold;
		int exceptions = Player.Exceptions;

		Random.seed = 2;   // the spawns, hits and drops of one fight, the same at each run
		Shell.Run("touch StageSlots0");
		Yes();
		RunUntil("PlayStage", 100);
		// The player sends the knight at a monster that shoots from beyond the field, where no hero looks for one.
		for (int i = 0; i < 100 && !GameManager.instance.Result.gameObject.active; i++)
		{
			var far = Object.FindObjectsOfType(typeof(UnitMonster)).Cast<UnitMonster>().FirstOrDefault(m => m.Trans.localPosition.x < GameManager.instance.LimitPosMinX);
			if (far != null) Shell.Run("drag Knight(Clone) " + far.name);
			Shell.Frames(20);
		}
		Shell.Frames(300);

		// The stage's gold (the result's bonus), and the gold of the drops picked up.
		Assert.True(MyInfo.instance.Gold >= gold + (uint)AreaManager.instance[0, 0].Gold);
		Assert.Equal(1, MyInfo.instance.HightestPlayStage);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// Rules that the battle's jobs rest on, checked on the units of stage 1-1's live fight.
	[Fact]
	public void BattleRulesHoldOnTheLiveUnits()
	{
		using var device = new TempDevice();
		ToStageMap();
		int exceptions = Player.Exceptions;
		Random.seed = 2;
		Shell.Run("touch StageSlots0");
		Yes();
		RunUntil("PlayStage", 100);
		UnitMonster mon = null;
		RunUntil(() => (mon = Object.FindObjectsOfType(typeof(UnitMonster)).Cast<UnitMonster>().FirstOrDefault(m => !m.IsDie())) != null, 300);
		var gm = GameManager.instance;
		UnitCharacter knight = gm.Characters[0], saint = gm.Characters[1];

		// The nearest search (a breath's target) keeps the nearer hero, the farthest search the farther one.
		knight.transform.localPosition = mon.Trans.position + new Vector3(10, 0, 0);
		saint.transform.localPosition = mon.Trans.position + new Vector3(100, 0, 0);
		Assert.Same(knight, gm.SearchCharacter(mon, (byte)UObject.UOBJ_TARGET_SEARCH_TYPE.NEAR));
		Assert.Same(saint, gm.SearchCharacter(mon, (byte)UObject.UOBJ_TARGET_SEARCH_TYPE.FAR));

		// The saint held over herself stays lit when the knight, whose index is the finger's id, falls.
		Vector3 at = Camera.main.WorldToScreenPoint(saint.transform.position);
		Player.Drag(saint.gameObject, null, new Vector2(at.x, at.y));
		Shell.Frames(3);
		Assert.Equal(1, gm.CollisionCharacters[0]);   // finger 0 holds the saint over herself
		knight.SetDead();
		Shell.Frames(1);
		Assert.Equal(saint.BrightColor.r, saint.GetComponentInChildren<Renderer>().material.GetColor("_TintColor").r);
		Shell.Frames(Player.GestureFrames);

		// A second hide refreshes the first with its heal and cycle; the hero stays unbeatable.
		saint.AddHideBuff(10f, 2f);
		Shell.Frames(1);
		saint.AddHideBuff(10f, 2f);
		Assert.True(saint.Unbeatable);
		Assert.Equal(exceptions, Player.Exceptions);
	}

	// A new slot, with the Tutorial done, to the Menu's stage map.
	static void ToStageMap()
	{
		ToGameStart();
		ToOpening();
		MyInfo.instance.Tutorial = 1;   // as the Tutorial saves it when it ends or is skipped
		NetworkManager.instance._connectInfo = new ConnectInfo();   // the server's answer to the connection (no mail)
		Utils.LoadLevelAsync("SelectStage");
		RunUntil("Menu", 100);
	}
}
