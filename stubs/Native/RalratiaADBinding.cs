// Stand-in for the game's Android native bridge (RalratiaADBinding) and the phone and services behind it,
// written for this project from the game's calls: the device (ids, phone number, language from environment
// settings; files in a device folder), the stores (they answer unpaid), the Ralratia Live sign-in, and ads,
// offer wall, news banner, push and C2DM (accepted, nothing shown, no reward). Answers to the listener object
// arrive as the plugin's do: by SendMessage on the main thread, in the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class RalratiaADBinding
{
	/// <summary>
	/// Test-facing: only a test's own call may set this. When true the stores answer paid (success callback);
	/// otherwise, and always in a normal run, they answer unpaid.
	/// </summary>
	public static bool TestPaid;

	private static bool _liveLoggedIn;
	private static string _language;

	private static string Env(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	// ---- device ----

	public static string getAndroidID() { return Env("RALRATIA_ANDROID_ID", "0123456789abcdef"); }

	public static string getDeviceID() { return SystemInfo.deviceUniqueIdentifier; }

	public static string getPhoneNumber() { return Env("RALRATIA_PHONE", "01000000000"); }

	/// <summary>The phone's language setting.</summary>
	public static string getLanguage() { return Env("RALRATIA_LANGUAGE", "ko"); }

	/// <summary>The language the game tells the plugin to use for its own dialogs (starts as the phone's).</summary>
	public static string Language
	{
		get { return _language ?? getLanguage(); }
		set { _language = value; }
	}

	public static void GameExit() { Application.Quit(); }

	// ---- files kept on the device (folder: RALRATIA_DEVICE, default ./device) ----

	private static string NVPath(string path)
	{
		return Path.Combine(Path.GetFullPath(Env("RALRATIA_DEVICE", "device")), Path.GetFileName(path));
	}

	public static byte[] loadFileNV(string path)
	{
		string file = NVPath(path);
		return File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	/// <summary>Returns the number of bytes saved.</summary>
	public static int saveFileNV(string path, byte[] data)
	{
		if (data == null)
			return 0;
		string file = NVPath(path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, data);
		return data.Length;
	}

	public static int isFileExistNV(string path) { return File.Exists(NVPath(path)) ? 1 : 0; }

	public static int deleteFileNV(string path)
	{
		string file = NVPath(path);
		if (!File.Exists(file))
			return 0;
		File.Delete(file);
		return 1;
	}

	// ---- stores: answer unpaid (the store's failure), paid only when a test set TestPaid ----

	public static void PopPurchaseGoogleStore(GameObject listener, string payCode)
	{
		// "result,count": 1 bought, -2 failed (count is shifted left 15 bits, as the listener reads it).
		Answer(listener, "onRequestPurchaseCallback", TestPaid ? "1,32768" : "-2,0");
	}

	public static void PopPurchaseTStore(GameObject listener, string payCode, string tid)
	{
		if (TestPaid)
		{
			Answer(listener, "onItemQueryComplete", payCode);
			Answer(listener, "onItemPurchaseComplete", "1,32768");
		}
		else
			Answer(listener, "onError", "-1,0");	// "error,suberror": a plain failure
	}

	public static void PopPurchaseKTStore(GameObject listener, string appId, string payCode)
	{
		if (TestPaid)
			Answer(listener, "OnKTResultPurchase", payCode);
		else
			Answer(listener, "OnKTError", "E999,purchase failed");	// "code,message"; I001/I002 would be a cancel
	}

	public static void PopPurchaseLGUStore(GameObject listener, string payCode)
	{
		if (TestPaid)
			Answer(listener, "lguIABonItemPurchaseComplete", "1,32768");
		else
			Answer(listener, "lguIABonError", "-1,0");
	}

	// ---- Ralratia Live sign-in (account: RALRATIA_LIVE_ID / RALRATIA_LIVE_PW) ----

	public static void requestRalratiaLiveLogin(GameObject listener)
	{
		_liveLoggedIn = true;
		Answer(listener, "RalratiaLiveOnEvent", "1");	// 1: logged in
	}

	/// <summary>Opens the Live app's page: nothing is shown here.</summary>
	public static void requestRalratiaLiveOpen(GameObject listener) { }

	/// <summary>Asks the service for gifts: there are none.</summary>
	public static void requestRalratiaGift(GameObject listener) { Answer(listener, "onGetGiftFailed", ""); }

	public static int isRalratiaLiveLogined() { return _liveLoggedIn ? 1 : 0; }

	public static byte[] getRalratiaLiveID() { return Encoding.UTF8.GetBytes(Env("RALRATIA_LIVE_ID", "player")); }

	public static byte[] getRalratiaLivePW() { return Encoding.UTF8.GetBytes(Env("RALRATIA_LIVE_PW", "password")); }

	// ---- ads, offer wall, news banner, push, C2DM: accepted, nothing shown, no reward ----

	public static void ShowOfferScreen() { }

	public static void showNewsBanner(int id) { }

	public static void hideNewsBanner(int id) { }

	public static void setLocalPushNotification(int id, string ticker, string title, string message, string sound, int seconds) { }

	public static void cancelLocalPushNotification(int id) { }

	public static void setUserAcceptC2dm(bool accept) { }

	public static string CPIValueToEncodeBase64(string value)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));
	}

	// ---- answers to the listener: delivered by SendMessage in the next frame ----

	private static readonly Queue<KeyValuePair<GameObject, string[]>> _answers = new Queue<KeyValuePair<GameObject, string[]>>();
	private static RalratiaADBindingPump _pump;

	private static void Answer(GameObject listener, string method, string arg)
	{
		if (listener == null)
			return;
		_answers.Enqueue(new KeyValuePair<GameObject, string[]>(listener, new string[] { method, arg }));
		if (_pump == null)
		{
			GameObject go = new GameObject("RalratiaADBinding");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_pump = go.AddComponent<RalratiaADBindingPump>();
		}
	}

	internal static void DeliverAnswers()
	{
		int n = _answers.Count;	// answers queued while delivering wait for the next frame
		while (n-- > 0)
		{
			KeyValuePair<GameObject, string[]> a = _answers.Dequeue();
			if (a.Key != null)
				a.Key.SendMessage(a.Value[0], a.Value[1]);
		}
	}
}

/// <summary>Delivers RalratiaADBinding's answers on the main thread, once a frame.</summary>
internal class RalratiaADBindingPump : MonoBehaviour
{
	void Update() { RalratiaADBinding.DeliverAnswers(); }
}
