/*
 * Runs the game's server features against a local game server started on a free port for each
 * test, driving the screens, or NetLogic directly, as the game would. The constructor starts the
 * server and points GAME_SERVER at it; Dispose stops it and clears the variable. Helper builders
 * wire up the popups, check-in, leaderboard, activity and run objects the screens expect. Each
 * test then calls a screen, runs a frame so the server's reply reaches its callback, and checks
 * what changed. Restart and NewInstall show what stays across a relaunch and what a wiped install
 * loses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gun.MessagePack;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>The server jobs, through the screens or NetLogic as the screens call it, against the server stand-in on a free
/// loopback port named by GAME_SERVER. Replies reach the callbacks on the next frame.</summary>
public class NetTests : EngineTest
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so each test gets its own server and port.
	/// </summary>
	readonly GameServer.Server server = new GameServer.Server();

	public NetTests()
	{
		// Port 0 lets the system choose a free port, which server.Port then reports.
		server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER", "localhost:" + server.Port);
	}

	public override void Dispose()
	{
		server.Stop();
		// Cleared so that code run after this test does not dial a port that is now closed.
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		base.Dispose();
	}

	static T Make<T>(string name) where T : MonoBehaviour
	{
		return new GameObject(name).AddComponent<T>();
	}

	static UIPlayTween Tween(GameObject target)
	{
		UIPlayTween tween = new GameObject("tween").AddComponent<UIPlayTween>();
		tween.tweenTarget = target;
		return tween;
	}

	static UILabel Label(string name, Transform parent)
	{
		UILabel label = new GameObject(name).AddComponent<UILabel>();
		label.transform.parent = parent;
		return label;
	}

	/// <summary>The wait window and the reward box the server screens open; the reward box reads the check-in screen's icons.</summary>
	static (UI_Waitting, UI_MessageBox, UI_EverdayAchieve) Popups()
	{
		UI_Waitting waitting = Make<UI_Waitting>("UI_Waitting");
		// The wait window's mask is how the tests tell whether it is showing.
		waitting.playtween = Tween(waitting.gameObject);
		waitting.Mask = new GameObject("mask");
		waitting.LedList = new GameObject("leds").transform;

		UI_MessageBox box = Make<UI_MessageBox>("UI_MessageBox");
		GameObject content = new GameObject("content");
		// The reward box's content holds two labels, an icon and an amount, which its coin tween
		// targets.
		Label("icon", content.transform);
		Label("amount", content.transform);
		box.CoinPlayTween = Tween(content);
		box.Mask = new GameObject("mask");
		box.SpriteBackGround = new GameObject("icons").transform;
		box.Tittle = Label("title", box.transform);
		// The box starts hidden, so an active mask later shows the box was opened.
		box.Mask.SetActive(false);

		UI_EverdayAchieve checkin = Make<UI_EverdayAchieve>("UI_EverdayAchieve");
		checkin.PlayTween = Tween(checkin.gameObject);
		checkin.Mask = new GameObject("mask");
		// The frame holds both the "log" object and the item list, so the offline test can reach
		// "log" through EverdayItemListParent.parent.
		Transform frame = new GameObject("frame").transform;
		new GameObject("log").transform.parent = frame;
		checkin.EverdayItemListParent = new GameObject("items").transform;
		checkin.EverdayItemListParent.parent = frame;
		checkin.BtnAchieveReward = new GameObject("btn_achieve");
		// Seven tiles, one for each check-in day, each tied to the item key it pays.
		foreach (string key in new[] { "coin", "coin", "eagle", "coin", "coin", "eagle", "chestofcoins" })
		{
			GameObject tile = new GameObject("tile");
			new GameObject("background").AddComponent<UISprite>().transform.parent = tile.transform;
			// The count label sits inside a "counter" object, which is itself a child of the tile.
			// The tile's children are background, counter, claimed and day, at indexes 0 to 3.
			Label("count", new GameObject("counter").transform).transform.parent.parent = tile.transform;
			new GameObject("claimed").transform.parent = tile.transform;
			Label("day", tile.transform);
			// Kept inactive, because the tiles serve as prefabs for the screen's list.
			tile.SetActive(false);
			checkin.AchieveList.Add(new EverdayAchieveData { ItemKey = key, Prefab = tile });
		}
		return (waitting, box, checkin);
	}

	[Fact]
	public void RedeemCodeAddsAKnownCodesGearAndRefusesAnUnknownOne()
	{
		var (waitting, box, _) = Popups();
		RedeemCode redeem = Make<RedeemCode>("RedeemCode");
		redeem.uiinput = redeem.gameObject.AddComponent<UIInputClick>();
		redeem.btnOK = new GameObject("btn_ok");
		redeem.btnClose = new GameObject("btn_close");
		// The first frame runs the screen's Start before any click.
		EngineLoop.Frame();

		redeem.uiinput.value = "WELCOME2015";
		redeem.OnClickOK();
		// The wait mask shows at once while the request is out.
		Assert.True(waitting.Mask.activeSelf);
		EngineLoop.Frame();
		// One frame later the reply has arrived, so the wait window is closed and so is the redeem
		// screen.
		Assert.False(waitting.Mask.activeSelf);
		Assert.False(redeem.gameObject.activeSelf);
		Restart();
		// These gains are still there after Restart, so the code's rewards were kept and not just
		// shown.
		Assert.Equal(500f, UserPreferences.SoftCurrency);
		Assert.Equal(5f, UserPreferences.HardCurrency);
		Assert.Equal(2, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("medikit", 0));

		(waitting, box, _) = Popups();
		redeem = Make<RedeemCode>("RedeemCode");
		redeem.uiinput = redeem.gameObject.AddComponent<UIInputClick>();
		redeem.uiinput.value = "NO-SUCH-CODE";
		// An unknown code shows the box's mask and title, and the currency stays at 500.
		redeem.OnClickOK();
		EngineLoop.Frame();
		Assert.True(box.Mask.activeSelf);
		Assert.Equal("领取兑换码", box.Tittle.text);
		Assert.Equal(500f, UserPreferences.SoftCurrency);
	}

	/// <summary>The check-in screen and its red point, after the main menu's start has talked to the server.</summary>
	static (UI_MessageBox, UI_EverdayAchieve, RedPoint) CheckinScreen()
	{
		// The main menu comes first so that its Start, in the frame below, logs in with the server
		// before the check-in window opens.
		Make<MainMenuLogic>("MainMenuLogic");
		var (_, box, checkin) = Popups();
		RedPoint redPoint = Make<RedPoint>("RedPoint");
		// The red point follows the daily check-in's state.
		redPoint.mRedPointType = RedPointType.RT_EVERDAYACHIEVE;
		redPoint.RedPointObj = new GameObject("dot");
		EngineLoop.Frame();
		checkin.ShowWindow();
		return (box, checkin, redPoint);
	}

	[Fact]
	public void FreshInstallChecksInOnDayOneAndFindsItClaimedAfterRestart()
	{
		var (box, checkin, redPoint) = CheckinScreen();
		Assert.True(redPoint.RedPointObj.activeSelf);
		Assert.True(checkin.BtnAchieveReward.activeSelf);

		// Claiming day one pays 100 soft currency, opens the reward box and hides the claim
		// button.
		checkin.AchieveReward();
		EngineLoop.Frame();
		Assert.Equal(100f, UserPreferences.SoftCurrency);
		Assert.Equal("每日奖励", box.Tittle.text);
		Assert.False(checkin.BtnAchieveReward.activeSelf);
		string uid = Global.Instance.LocalPlayer.UID;

		Restart();
		(_, checkin, redPoint) = CheckinScreen();
		// The same UID after Restart shows that the login kept the player, so the claim counts
		// against it.
		Assert.Equal(uid, (string)Global.Instance.LocalPlayer.UID);
		Assert.False(redPoint.RedPointObj.activeSelf);
		Assert.False(checkin.BtnAchieveReward.activeSelf);
		// The first tile's child 2 is its "claimed" marker.
		Assert.True(checkin.EverdayItemListParent.GetChild(0).GetChild(2).gameObject.activeSelf);
	}

	/// <summary>A new install's first launch: nothing kept from before, the main menu's start logs it in.</summary>
	static void NewInstall()
	{
		// Wiping PlayerPrefs leaves no player id, so the login that follows creates a new player.
		PlayerPrefs.DeleteAll();
		Restart();
		Make<MainMenuLogic>("MainMenuLogic");
	}

	[Fact]
	public void EachFreshInstallRedeemsTheGiftCodeAsAPlayerOfItsOwn()
	{
		// Each install gets exactly 500, not 1000 and not a refusal, so the code is counted per
		// player and the wipe resets currency.
		for (int install = 1; install <= 2; install++)
		{
			NewInstall();
			RedeemCode redeem = Make<RedeemCode>("RedeemCode");
			redeem.uiinput = redeem.gameObject.AddComponent<UIInputClick>();
			Popups();
			redeem.uiinput.value = "WELCOME2015";
			redeem.OnClickOK();
			EngineLoop.Frame();
			Assert.Equal(500f, UserPreferences.SoftCurrency);
		}
	}

	[Fact]
	public void ServerMiscSettingsAreUsedAndKeptWithTheServerDown()
	{
		// This first main menu fetches the settings while the server is up. The second one starts
		// with the server down, so the popup can only use what was kept.
		Make<MainMenuLogic>("MainMenuLogic");
		Restart();
		server.Stop();
		Make<MainMenuLogic>("MainMenuLogic");
		// The armory's try offer with too few eagles: the purchase popup opens where the server allows buying in the game.
		GameObject go = new GameObject("ArmoryTryPopup");
		go.AddComponent<UIPlayTween>();
		ArmoryTryPopup popup = go.AddComponent<ArmoryTryPopup>();
		popup.purchasePopup = GearScreens.PurchasePopup();
		popup.buyButton = new GameObject("buy");
		popup.exitButton = new GameObject("exit");
		popup.labelCostPrice = Label("cost", go.transform);
		popup.labelReducePrice = Label("reduce", go.transform);
		popup.labelArmoryName = Label("name", go.transform);
		popup.weaponIcon = new GameObject("icon").AddComponent<UISprite>();
		WeaponItem weapon = RunScene.Weapon("ak47", 10f, 30);
		// The price of 50 is more eagles than the player holds, so buying needs the purchase
		// popup.
		weapon.price = 50;
		UISprite nameTag = GearScreens.Prefab("Prefabs/GUI/items/" + weapon.gameObjectName).GetComponent<UISprite>();
		nameTag.atlas = new GameObject("atlas").AddComponent<UIAtlas>();
		// One sprite in the atlas, named "Sprite", gives the weapon's name tag a sprite to show.
		nameTag.atlas.spriteList.Add(new UISpriteData());
		nameTag.spriteName = "Sprite";
		// The store offers one hard-currency product, which the purchase popup can show.
		new GameObject("Store").AddComponent<PMPurchaseController>().Products = new List<PMProductInfo> { new PMProductInfo { productType = PMProductType.HardCurrency, value = 100 } };
		popup.PushPanel(weapon, null, null);
		GearScreens.Click(popup.buyButton);
		Assert.True(popup.purchasePopup.gameObject.activeSelf);
	}

	[Fact]
	public void ScreensTakeTheirOfflineBranchWithTheServerDown()
	{
		server.Stop();
		// With the server stopped, NetLogic reports the network as unavailable right away, with no
		// frame needed.
		Assert.False(NetLogic.Instance.NetworkAvailable);
		var (_, _, checkin) = Popups();
		EngineLoop.Frame();
		checkin.ShowWindow();
		// Offline, the check-in window shows its log and hides both the day list and the claim
		// button.
		Assert.True(checkin.EverdayItemListParent.parent.FindChild("log").gameObject.activeSelf);
		Assert.False(checkin.EverdayItemListParent.gameObject.activeSelf);
		Assert.False(checkin.BtnAchieveReward.activeSelf);
	}

	/// <summary>A rank slot as the leaderboard's prefab holds it: number, name, score and the two backgrounds.</summary>
	static SlotLevelSummary SlotPrototype()
	{
		GameObject go = new GameObject("slot");
		// The prototype is inactive, so only its copies in the list wake up.
		go.SetActive(false);
		SlotLevelSummary slot = go.AddComponent<SlotLevelSummary>();
		slot.number = Label("number", go.transform).gameObject.AddComponent<UIText>();
		slot.userName = Label("name", go.transform);
		slot.highscore = Label("score", go.transform).gameObject.AddComponent<UIText>();
		slot.backgroundYou = new GameObject("you");
		slot.backgroundYou.transform.parent = go.transform;
		slot.backgroundFriend = new GameObject("friend");
		slot.backgroundFriend.transform.parent = go.transform;
		return slot;
	}

	[Fact]
	public void BestScoresShowInTheLeaderboardAndTheDeadRankList()
	{
		// Two installs' best scores, sent as their runs end.
		NewInstall();
		// Each install posts its best score and rank: 2000 with rank 5, then 1234 with rank 3. The
		// second install is the local player.
		NetLogic.Instance.SendBestScoreRequest(2000, 5);
		NewInstall();
		NetLogic.Instance.SendBestScoreRequest(1234, 3);
		Player player = Global.Instance.LocalPlayer;

		GameObject panel = new GameObject("PanelLeaderboard");
		// The panel stays inactive until its fields are set, so the list starts fully wired.
		panel.SetActive(false);
		panel.AddComponent<PanelLeaderboard>();
		UI_RankList list = Make<UI_RankList>("UI_RankList");
		list.transform.parent = panel.transform;
		list.slotPrototype = SlotPrototype();
		list.listRoot = list.transform;
		panel.SetActive(true);
		EngineLoop.Frame();
		SlotLevelSummary[] slots = list.listRoot.GetComponentsInChildren<SlotLevelSummary>();
		Assert.Equal(new[] { "2000", "1234" }, slots.Select(s => s.highscore.text));
		// The scores are sorted high to low, so the local player's 1234 is second and gets the
		// "you" background.
		Assert.Equal("2", slots[1].number.text);
		Assert.True(slots[1].backgroundYou.activeSelf);

		// The death screen's strip: the place and score of the next player up, and the gap to the run's score.
		GameObject dead = new GameObject("UI_DeadRankList");
		Transform strip = new GameObject("panel").transform;
		strip.parent = dead.transform;
		// The strip has three groups of labels (1, 2 and 2): place, next player's score, and gap.
		foreach (int labels in new[] { 1, 2, 2 })
		{
			Transform group = new GameObject("group").transform;
			group.parent = strip;
			for (int i = 0; i < labels; i++) Label("label", group);
		}
		Make<ScoreManager>("ScoreManager").AddToStageScore(1500);
		// The rank data is cleared, so the 5 and 3 checked below must come from a fresh fetch by
		// the death screen.
		player.RankAttrib.GGunStageScoreRankData.Clear();
		dead.AddComponent<UI_DeadRankList>();
		EngineLoop.Frame();
		Assert.True(strip.gameObject.activeSelf);
		Assert.Equal("1.", strip.GetChild(0).GetChild(0).GetComponent<UILabel>().text);
		Assert.Equal("2000", strip.GetChild(1).GetChild(1).GetComponent<UILabel>().text);
		// The next player up has 2000, and the run has 1500, so the gap is 2000 − 1500 = 500.
		Assert.Equal("500", strip.GetChild(2).GetChild(1).GetComponent<UILabel>().text);
		Assert.Equal(2, (int)player.RankAttrib.GGunStageScoreRankNum);
		Assert.Equal(new[] { 5, 3 }, player.RankAttrib.GGunStageScoreRankData.Select(u => (int)u.MulitaryRank));
		Assert.NotEqual(default, player.LastUpdateDataTime);
	}

	[Fact]
	public void NoticePanelShowsTheServersNotice()
	{
		NoticePanel notice = Make<NoticePanel>("NoticePanel");
		notice.label_body = Label("body", notice.transform);
		notice.closeButton = new GameObject("close");
		// Two frames: one for Start to send the request and one for the reply to arrive.
		EngineLoop.Frames(2);
		Assert.Equal(server.Config.Affiche, notice.label_body.text);
	}

	[Fact]
	public void PhoneFormJoinsTheActivity()
	{
		UI_InputInfoManager form = Make<UI_InputInfoManager>("UI_InputInfoManager");
		GameObject forms = new GameObject("forms");
		new GameObject("phone").transform.parent = forms.transform;
		form.PlayTween = Tween(forms);
		form.Mask = new GameObject("mask");
		form.TelePhoneInput = new GameObject("input").AddComponent<UIInput>();
		form.TelePhoneInput.label = Label("text", form.TelePhoneInput.transform);
		form.Label_Log = Label("log", form.transform);
		// The id and type choose which of the server's activity lists the phone number joins.
		form.activityId = 11;
		form.ActivityType = 1;

		form.ToggleWindowTeleOhone();
		form.TelePhoneInput.label.text = "13800000000";
		form.SendTelePhoneNumber();
		Assert.Equal("请等待......", form.Label_Log.text);
		EngineLoop.Frame();
		Assert.Equal("发送成功！", form.Label_Log.text);
		// Only one entry after activity type 1.
		Assert.Equal("13800000000", server.Phones.Values.Single());
		form.ActivityType = 2;
		form.SendTelePhoneNumber();
		EngineLoop.Frame();
		// Type 2 saves the number again, under a key that starts with "elite:11:".
		Assert.Equal("13800000000", server.Phones.Single(kv => kv.Key.StartsWith("elite:11:")).Value);
	}

	/// <summary>An activity screen (national and elite have the same fields), closed until the player opens it.</summary>
	static T ActivityScreen<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		// The object is inactive while its fields are filled by reflection, so the screen only
		// runs once it is fully wired.
		go.SetActive(false);
		T screen = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields())
		{
			GameObject part = new GameObject(field.Name);
			part.transform.parent = go.transform;
			Label("text", part.transform);
			// A Transform field gets the child's transform. Any other field gets a component of
			// its own type added to that child.
			field.SetValue(screen, field.FieldType == typeof(Transform) ? part.transform : part.AddComponent(field.FieldType));
		}
		return screen;
	}

	/// <summary>An endless run: its score made, one enemy killed, then the death whose revive countdown runs out.</summary>
	static void Run(int score)
	{
		RunScene scene = new RunScene();
		// A short revive countdown lets the death end the run within a few frames.
		scene.reviveProgress.ReviveMaxTime = 0.1f;
		scene.Play();
		EnemyWave wave = RunScene.Wave(RunScene.EnemyPrefab(0), RunScene.ShootingPath(new Vector3(0, 0, 10)));
		wave.Start();
		Assert.True(RunScene.RunUntil(() => wave.spawns[0].enemy != null, 5));
		// 100 damage against the enemy's 10 hp kills it, which counts for the elite activity's
		// kill target.
		EnemyHitHelpers.HitEnemyLogic(wave.spawns[0].enemy, 100, Vector3.zero, scene.weapon.CurrentWeapon, false);
		ScoreManager.Instance.AddToStageScore(score);
		scene.health.TakeDamage(1000);
		// The run ends when the battle result screen appears, within 90 frames.
		Assert.True(RunScene.RunUntil(() => scene.result.gameObject.activeSelf, 90));
	}

	[Fact]
	public void RunsCountTowardTheActivitiesWhoseScreensPayOnceTheTargetIsReached()
	{
		// The server's national activity wants 500 points, the elite one 2 kills.
		Make<MainMenuLogic>("MainMenuLogic");
		Run(150);
		Restart();
		Popups();
		UI_NationalActivity national = ActivityScreen<UI_NationalActivity>();
		UI_EliteActivity elite = ActivityScreen<UI_EliteActivity>();
		// The runs' kills pay coins of their own; the screens add only their rewards.
		float coins = UserPreferences.SoftCurrency, eagles = UserPreferences.HardCurrency;
		national.gameObject.SetActive(true);
		elite.gameObject.SetActive(true);
		// After one run, the national screen shows 250 earned and 500 − 250 = 250 still needed.
		// Elite shows 1 of its 2 kills.
		Assert.Equal("250", national.Label_CurAccumulateScore.text);
		Assert.Equal("250", national.Label_NeedScore.text);
		Assert.Equal("1", elite.Label_CurAccumulateScore.text);
		EngineLoop.Frame();
		// Neither target is met, so opening the screens pays nothing.
		Assert.Equal(coins, UserPreferences.SoftCurrency);
		national.gameObject.SetActive(false);
		elite.gameObject.SetActive(false);

		Run(150);
		// Coins are read after the run, so the check below sees only what the screens pay.
		coins = UserPreferences.SoftCurrency;
		national.gameObject.SetActive(true);
		elite.gameObject.SetActive(true);
		EngineLoop.Frame();
		// Both targets are now met: the screens pay 1000 coins and 10 eagles.
		Assert.Equal(coins + 1000, UserPreferences.SoftCurrency);
		Assert.Equal(eagles + 10, UserPreferences.HardCurrency);
		Assert.True(national.AchieveItemCanBeDone.gameObject.activeSelf);

		Restart();
		Make<MainMenuLogic>("MainMenuLogic");
		national = ActivityScreen<UI_NationalActivity>();
		national.gameObject.SetActive(true);
		ActivityScreen<UI_EliteActivity>().gameObject.SetActive(true);
		EngineLoop.Frame();
		Assert.Equal("500", national.Label_CurAccumulateScore.text);
		Assert.True(national.AchieveItemCanBeDone.gameObject.activeSelf);
		// After Restart the totals and the done mark remain, but the currency is unchanged, so
		// each reward is paid only once.
		Assert.Equal(coins + 1000, UserPreferences.SoftCurrency);
		Assert.Equal(eagles + 10, UserPreferences.HardCurrency);
	}
}
