// An example standing in for NetworkGO's caller (001_Ralratia/src/NetworkGO.cs, the carrier billing client): the
// carrier builds' purchase screens that called it are not in the first commit. Under the engine stand-in it makes the
// Settings that NetworkGO reads (the server address pointing at this machine, the carrier's vendor and sale code) and
// a GameObject with NetworkGO; then, for the carrier given on its command line, it calls CheckGift, BuyItemRequest
// and BuyItemResult in turn with the game's values, runs frames until each one's callback and prints what NetworkGO
// returns. It talks to the billing stand-in (stubs/GameServer, which ./run.sh starts), which refuses every purchase.
// Usage: Billing SKT|KT|LGU [itemSeq]. RALRATIA_SERVER sets the server address (default 127.0.0.1).
using System;
using System.Diagnostics;
using System.Threading;
using Ralratia;
using UnityEngine;

namespace Billing
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !Enum.TryParse(args[0], true, out NetworkGO.Vendor carrier) || !Enum.IsDefined(carrier))
            {
                Console.WriteLine("Usage: Billing SKT|KT|LGU [itemSeq]");
                return 2;
            }
            int itemSeq = args.Length > 1 ? int.Parse(args[1]) : 1;
            NetworkGO go = Start(carrier);
            Settings s = Settings.instance;

            Run("CheckGift", done => go.CheckGift(s._testServer, carrier, s._gameID, (byte)s._selCode, s._appID, done));
            Console.WriteLine($"  retGiftValue {go.retGiftValue}, retMessage {go.retMessage ?? "(none)"}");

            Run("BuyItemRequest", done => go.BuyItemRequest(s._testServer, carrier, s._gameID, itemSeq, itemSeq, (byte)s._selCode, s._appID, done));
            Console.WriteLine($"  retMessage {go.retMessage ?? "(none)"}, retBuySeq {go.retBuySeq}, retPayCode {go.retPayCode ?? "(none)"}");

            // The store was not paid: the result reported is a failure.
            Run("BuyItemResult", done => go.BuyItemResult(s._testServer, carrier, s._gameID, 0, 0, 0, done));
            Console.WriteLine($"  retMessage {go.retMessage ?? "(none)"}");

            Console.WriteLine("Exceptions: " + Player.Exceptions);
            return Player.Exceptions > 0 ? 1 : 0;
        }

        // The scene: Settings for this carrier, then NetworkGO, as a carrier build's first scene holds them.
        public static NetworkGO Start(NetworkGO.Vendor carrier)
        {
            NetworkGO go = null;
            Player.Levels["Billing"] = () =>
            {
                var s = new GameObject("Settings").AddComponent<Settings>();
                s._vendor = (Vendor)Enum.Parse(typeof(Vendor), carrier.ToString());
                s._selCode = SelCode.SALE_CODE_ANDROID;
                s._gameID = 1001;
                s._serverIP = Environment.GetEnvironmentVariable("RALRATIA_SERVER") ?? "127.0.0.1";
                go = new GameObject("NetworkGO").AddComponent<NetworkGO>();
            };
            Player.Start("Billing");
            return go;
        }

        // Calls one of NetworkGO's requests and runs frames until its callback (at most 30 s).
        public static bool Run(string name, Action<NetworkGO.CloseDele> request)
        {
            bool done = false;
            int frames = 0;
            request(() => done = true);
            var clock = Stopwatch.StartNew();
            for (; !done && clock.Elapsed < TimeSpan.FromSeconds(30); frames++)
            {
                Player.Frame();
                Thread.Sleep(10);
            }
            Console.WriteLine(done ? $"{name}: callback after {frames} frames" : $"{name}: no callback in 30 s");
            return done;
        }
    }
}
