using Host;
using Ralratia;
using UnityEngine;
using Xunit;
using static Play;

[Collection("Engine")]
public class MailTests
{
	// The mail screen as Main's SelMail opens it: NetworkMailUI asks for the list (GetMailList) and makes a row of the
	// "UI/Mail/Mail" prefab for each of the new account's three mails; receiving the first (the get button, then yes
	// in its popup) takes it through GetMailDesc and its confirm, adds its 1000 gold and removes its row.
	[Fact]
	public void ReceivingTheGoldMailAddsItsGold()
	{
		using var device = new TempDevice();
		device.StartServer();
		// The tables, as DataLoading loads them, to GameStart and its account request.
		ToGameStart("hero1");
		int exceptions = Player.Exceptions;
		uint gold = MyInfo.instance.Gold;

		Utils.LoadLevelAsync("NetworkMail");
		RunUntil("NetworkMail");
		var list = GameObject.Find("NetworkMail").GetComponentInChildren<UIScrollList>();
		RunUntil(() => list.Count == 3 && !InputManager.instance.Locked);

		Shell.Send(nameof(NetworkMailUI), "GetItemButtonEvent", null);
		Yes();
		RunUntil(() => list.Count == 2);
		Assert.Equal(gold + 1000, MyInfo.instance.Gold);
		Assert.Equal(exceptions, Player.Exceptions);
	}
}
