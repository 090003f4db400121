using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityHelpers;
using Xunit;

namespace Gun.Tests.Core;

// The game has an Assert class of its own.
using Assert = Xunit.Assert;

/// <summary>
/// Deriving from EngineTest puts every test here in the non-parallel Engine collection, each with
/// its own temporary prefs folder.
/// </summary>
public class CoreTests : EngineTest
{
	/// <summary>
	/// The loader is built inactive, so sceneName and IsWaiting are in place before its Awake and
	/// OnEnable run, and only then is it activated.
	/// </summary>
	static GameObject Loader(string scene, bool waiting)
	{
		GameObject go = new GameObject("loader");
		go.SetActive(false);
		LoaderLogic loader = go.AddComponent<LoaderLogic>();
		loader.sceneName = scene;
		loader.IsWaiting = waiting;
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void LoaderLogicLoadsItsSceneAtOnce()
	{
		// Without waiting, one frame after creation is enough for the scene to change.
		Loader("MainMenuSceneLoading", false);
		EngineLoop.Frame();
		Assert.Equal("MainMenuSceneLoading", Application.loadedLevelName);
	}

	[Fact]
	public void TheOtherLoadersOpenTheirNextScene()
	{
		// The logo stays two seconds.
		new GameObject("logo").AddComponent<LogoTexture>().sceneName = "MainMenuSceneLoading";
		// 55 frames are about 1.83 seconds at 30 per second, short of the two-second logo; ten
		// more make about 2.17 seconds, past it.
		EngineLoop.Frames(55);
		Assert.Equal("", Application.loadedLevelName);
		EngineLoop.Frames(10);
		Assert.Equal("MainMenuSceneLoading", Application.loadedLevelName);

		// The loading bar holds the scene back until it is full.
		AsyncLoader loading = new GameObject("loading").AddComponent<AsyncLoader>();
		loading.sceneName = "Tutorial";
		// The scene must still be the old one after 20 frames and the new one after 40, so the bar
		// fills somewhere between about 0.67 and 1.33 seconds.
		EngineLoop.Frames(20);
		Assert.Equal("MainMenuSceneLoading", Application.loadedLevelName);
		EngineLoop.Frames(20);
		Assert.Equal("Tutorial", Application.loadedLevelName);

		// A failed stage's retry enters the same level again.
		Global.Instance.levelManager.setCurrentLevel(1);
		Global.Instance.selectResultInStage = Global.SelectInStageResult.SelectInStageResult_Failed_Retry;
		new GameObject("toMenu").AddComponent<LoaderLogicToMainMenu>().sceneName = "MainMenuSceneLoading";
		EngineLoop.Frames(35);
		Assert.Equal("ShipEndlessLoading", Application.loadedLevelName);
		Assert.Equal(1, Global.Instance.levelManager.getCurrentLevel());
		Assert.Equal(Global.SelectInStageResult.SelectInStageResult_None, Global.Instance.selectResultInStage);

		// The debug switch loads its scene when its button is clicked.
		new GameObject("switch").AddComponent<SwitchScene>().scene = "MainMenuSceneLoading";
		// One frame runs before the click is queued; the GUI.clicks entry is the button's label
		// and must be acted on during the following frame.
		EngineLoop.Frame();
		GUI.clicks.Add("Switch to MainMenuSceneLoading");
		EngineLoop.Frame();
		Assert.Equal("MainMenuSceneLoading", Application.loadedLevelName);
	}

	[Fact]
	public void WaitingLoaderShowsATipAndLoadsAfterOneSecond()
	{
		GameObject tips = new GameObject("tips");
		UILabel label = tips.AddComponent<UILabel>();
		tips.AddComponent<UI_SomeTips>().tipsLabel = label;
		Loader("MainMenuSceneLoading", true);

		// 25 frames are under a second, so nothing has loaded yet but the tip label already has
		// text; after 35 frames one second has passed and the scene has loaded.
		EngineLoop.Frames(25);
		Assert.Equal("", Application.loadedLevelName);
		Assert.False(string.IsNullOrEmpty(label.text));

		EngineLoop.Frames(10);
		Assert.Equal("MainMenuSceneLoading", Application.loadedLevelName);
	}

	[Fact]
	public void EvtDispatchesToItsListeners()
	{
		// The key string is unique to this test, so no listener left by another test mixes in;
		// only 7 arrives because 8 is sent after Unregister.
		List<int> got = new List<int>();
		EvtDelegate<int> listener = v => got.Add(v);
		Evt<int>.Register("core-test-value", listener);
		Evt<int>.Dispatch("core-test-value", 7);
		Evt<int>.Unregister("core-test-value", listener);
		Evt<int>.Dispatch("core-test-value", 8);
		Assert.Equal(new[] { 7 }, got);
	}

	[Fact]
	public void UnregisteringDuringDispatchTakesEffectAfterIt()
	{
		List<string> calls = new List<string>();
		EvtDelegate first = () => calls.Add("first");
		EvtDelegate second = null;
		// second removes both listeners while the dispatch is running; it is declared as null
		// first so the lambda can refer to itself.
		second = () => { calls.Add("second"); Evt.Unregister("core-test-once", first); Evt.Unregister("core-test-once", second); };
		Evt.Register("core-test-once", first);
		Evt.Register("core-test-once", second);

		Evt.Dispatch("core-test-once");
		Evt.Dispatch("core-test-once");

		// Newest first; both still run in the dispatch that removed them, none in the next.
		Assert.Equal(new[] { "second", "first" }, calls);

		// A listener that throws leaves no later registering deferred.
		Evt.Register("core-test-throws", () => throw new System.InvalidOperationException());
		// Once a listener has thrown in mid-dispatch, registering on another key must still take
		// effect at once, which the "after" entry checked next shows.
		Assert.Throws<System.InvalidOperationException>(() => Evt.Dispatch("core-test-throws"));
		Evt.Register("core-test-after", () => calls.Add("after"));
		Evt.Dispatch("core-test-after");
		Assert.Equal("after", calls[^1]);
	}

	[Fact]
	public void ActionsAdvanceOverFrames()
	{
		GameObject box = new GameObject("box");
		bool called = false;
		// ScaleBy adds one to each scale axis over one second, RotateBy then turns 90 degrees
		// about y over one second, and only then does Call set the flag, so at 15 frames (0.5 s)
		// scale x is 1.5 and called is still false.
		new Sequence(new ScaleBy(Vector3.one, 1f), new RotateBy(new Vector3(0f, 90f, 0f), 1f), new Call(() => called = true)).Start(box);
		float repeated = 0f;
		// Two half-second runs from 0 to 1 end at 1. Speed 2 makes the two-second run from 0 to 10
		// take one second, so it reads 5 at 0.5 s and 10 at the end.
		new Repeat(new UpdateValue(0f, 1f, 0.5f, v => repeated = v), 2).Start(null);
		float fast = 0f;
		new Speed(new UpdateValue(0f, 10f, 2f, v => fast = v), 2f).Start(null);
		int scheduled = 0;
		// The 100-second update never finishes in this test; only its callbacks are counted, at
		// least 64 of them over 65 frames.
		new Schedule(new UpdateValue(0f, 1f, 100f, v => scheduled++)).Start(null);
		// Repeats shorter than a frame go on from where the last one ended, several in one frame.
		int counted = 0, beats = 0;
		// 65 frames are about 2.17 s at 30 per second: 2.17 / 0.05 gives about 43 repeats and 2.17
		// / 0.01 about 217 beats, which the ranges 42 to 44 and 215 to 218 allow for.
		new Repeat(new Sequence(new DelayTime(0.05f), new Call(() => counted++)), 100).Start(null);
		new RepeatForever(new Sequence(new DelayTime(0.01f), new Call(() => beats++))).Start(null);

		EngineLoop.Frames(15);
		Assert.Equal(1.5f, box.transform.localScale.x, 2);
		Assert.Equal(5f, fast, 2);
		Assert.False(called);

		EngineLoop.Frames(50);
		Assert.Equal(2f, box.transform.localScale.x, 2);
		// A 90-degree turn about y from identity must read back as 90 through eulerAngles, to one
		// decimal place.
		Assert.Equal(90f, box.transform.eulerAngles.y, 1);
		Assert.True(called);
		Assert.Equal(1f, repeated, 2);
		Assert.Equal(10f, fast, 2);
		Assert.True(scheduled >= 64);
		Assert.InRange(counted, 42, 44);
		Assert.InRange(beats, 215, 218);
	}

	[Fact]
	public void AbortedActionStopsMidWay()
	{
		GameObject box = new GameObject("box");
		bool aborted = false;
		ScaleBy scale = new ScaleBy(Vector3.one, 1f);
		scale.onAbort = () => aborted = true;
		scale.Start(box);

		EngineLoop.Frames(15);
		// The abort comes after 15 frames, halfway through the one-second ScaleBy: onAbort must
		// run, and the scale must stay at 1.5 through the 30 frames that follow.
		scale.Abort();
		float reached = box.transform.localScale.x;
		EngineLoop.Frames(30);

		Assert.True(aborted);
		Assert.Equal(1.5f, reached, 2);
		Assert.Equal(reached, box.transform.localScale.x);
	}

	[Fact]
	public void ValuesWrittenInOneRunAreReadInTheNext()
	{
		// Restart saves PlayerPrefs, resets the engine and clears Global, so every read below
		// comes back from the saved file and not from memory.
		UserPreferences.HardCurrency = 15;
		PersistentDataAccessors.UnlockLevel(1, 4);
		PersistentDataAccessors.UserMilitaryRank = 3;
		PersistentDataAccessors.SetMissionHighScore(0, 5000f);
		Restart();

		Assert.Equal(15, UserPreferences.HardCurrency);
		Assert.True(PersistentDataAccessors.IsLocationUnlocked(1));
		Assert.Equal(4, PersistentDataAccessors.GetUnlockedLevel(1));
		Assert.Equal(3, PersistentDataAccessors.UserMilitaryRank);
		Assert.Equal(5000f, PersistentDataAccessors.GetMissionHighScore(0));
	}

	[Fact]
	public void UnreadableSavedPlayerLoadsAsNull()
	{
		// Neither key holds a value its loader can decode, plain text for the player and three
		// arbitrary bytes as Base64 for the misc data, and each Load must give null.
		ObscuredPrefs.SetString("playerInfomation", "not a saved player");
		ObscuredPrefs.SetString("GunMiscData", System.Convert.ToBase64String(new byte[] { 1, 2, 3 }));
		Assert.Null(Player.Load());
		Assert.Null(GunMisc.Load());
	}

	/// <summary>
	/// Sets up a purchase controller and a 600-coin soft-currency product, records in outcome which
	/// callback fires, credits the coins on success, and runs three frames so the store can answer.
	/// </summary>
	static PMProductRequest Buy(List<string> outcome)
	{
		GameObject go = new GameObject("store");
		PMPurchaseController store = go.AddComponent<PMPurchaseController>();
		PMProductInfo coins = new PMProductInfo();
		coins.productID = "coins_600";
		coins.name = "coins_600";
		coins.productType = PMProductType.SoftCurrency;
		coins.displayPrice = 6f;
		coins.value = 600;
		PMProductRequest request = new PMProductRequest(coins);
		request.productPurchaseSuccess = r => { outcome.Add("paid"); UserPreferences.SoftCurrency += r.productInfo.value; };
		request.productPurchaseFail = r => outcome.Add("failed");
		request.productPurchaseCancelled = r => outcome.Add("cancelled");
		store.PurchaseProduct(request);
		EngineLoop.Frames(3);
		return request;
	}

	[Fact]
	public void PaidPurchaseIsCreditedAndCountedAsRecharged()
	{
		List<string> outcome = new List<string>();
		// The paid answer is switched on only around this purchase, and the finally block switches
		// it off even if Buy throws, so it doesn't carry over into later tests.
		ChannelService.AnswerPaidInTests(true);
		try
		{
			Buy(outcome);
		}
		finally
		{
			ChannelService.AnswerPaidInTests(false);
		}
		Assert.Equal(new[] { "paid" }, outcome);
		// Soft currency starts at zero in the fresh prefs folder, so the 600 credited by the
		// success callback is the whole balance, and the game must also count it as recharged.
		Assert.Equal(600f, UserPreferences.SoftCurrency);
		Assert.Equal(600, UserPreferences.AccumRechargeSoftCurrency);
	}
}
