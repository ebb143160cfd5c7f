using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BillingTests
{
	// A carrier purchase as the billing example makes it: NetworkGO asks the billing stand-in on KT's port for its
	// server info, reconnects there and sends the buy request, both in KT's encoded form; the server refuses it
	// (-3) and NetworkGO ends with its own message for that answer and no buy sequence.
	[Fact]
	public void KTPurchaseIsRefused()
	{
		using var device = new TempDevice();
		device.StartServer();
		NetworkGO go = Billing.Program.Start(NetworkGO.Vendor.KT);
		Settings s = Settings.instance;
		int exceptions = Player.Exceptions;
		Assert.True(Billing.Program.Run("BuyItemRequest",
			done => go.BuyItemRequest(false, NetworkGO.Vendor.KT, s._gameID, 1, 1, (byte)s._selCode, s._appID, done)));
		Assert.Equal("요청하신 데이터가 없습니다.", go.retMessage);
		Assert.Equal(0, go.retBuySeq);
		Assert.Equal(exceptions, Player.Exceptions);
	}
}
