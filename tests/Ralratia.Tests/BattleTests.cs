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
		ToGameStart();
		ToOpening();
		MyInfo.instance.Tutorial = 1;   // as the Tutorial saves it when it ends or is skipped
		NetworkManager.instance._connectInfo = new ConnectInfo();   // the server's answer to the connection (no mail)
		Utils.LoadLevelAsync("SelectStage");
		RunUntil("Menu", 100);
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
}
