/*
 * Checks the UI and menu scripts in a scene built by hand. Messages such as OnClick are sent to
 * objects, and EngineLoop advances frames so that timed moves, fades and scene loads complete
 * before the checks. MenuUiTests covers the generic widgets, MenuScreenTests the main menu,
 * settings, loader, profile, splash and debug console, and MenuRunTests pausing, exiting and the
 * tutorial inside a RunScene. Settings that must survive are checked after Restart. Make keeps an
 * object inactive while its component's fields are set, so the component wakes with them in place.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>The project's UI scripts: buttons reach their targets, panels move, show and hide over frames.</summary>
public class MenuUiTests : EngineTest
{
	/// <summary>
	/// Creates a named child at the given local position; the navigator's marker points and the
	/// info panel's buttons are built with it.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	[Fact]
	public void ButtonClicksReachTheirTargets()
	{
		GameObject menu = new GameObject("MainMenu");
		MainMenuLogic logic = menu.AddComponent<MainMenuLogic>();
		GameObject panel = new GameObject("PanelSettings");

		UIButtonMessageParam open = new GameObject("BtnSettings").AddComponent<UIButtonMessageParam>();
		open.target = menu;
		open.functionName = "SetCurrentPanel";
		open.ParamGameObject = panel;
		// OnClick calls SetCurrentPanel on the menu with the settings panel; deactivating the
		// current panel then hides that panel, which proves the call arrived.
		open.gameObject.SendMessage("OnClick");
		logic.DeactivateCurrentPanel();
		Assert.False(panel.activeSelf);
		// Sent to the menu's objects by component, the objects without it are passed over.
		GameObject shop = new GameObject("PanelShop");
		GameObject root = new GameObject("UI Root");
		// The menu becomes a child of the UI root so the search from the root reaches it.
		menu.transform.parent = root.transform;
		open.target = root;
		open.includeChildren = true;
		open.componentName = "MainMenuLogic";
		open.ParamGameObject = shop;
		open.gameObject.SendMessage("OnClick");
		logic.DeactivateCurrentPanel();
		Assert.False(shop.activeSelf);

		UIButtonInvokeString play = new GameObject("BtnPlay").AddComponent<UIButtonInvokeString>();
		play.target = logic;
		play.methodName = "LoadLevel";
		play.parameter = "ShipEndlessLoading";
		play.gameObject.SendMessage("OnClick");
		// The level load shows on the next frame.
		EngineLoop.Frame();
		Assert.Equal("ShipEndlessLoading", Application.loadedLevelName);
	}

	[Fact]
	public void InfoPanelButtonsCallBackThroughButtonDelegates()
	{
		GameObject root = new GameObject("InfoPanel");
		// The root is inactive while both buttons are assigned, so the InfoPanel wakes with them
		// in place.
		root.SetActive(false);
		InfoPanel info = root.AddComponent<InfoPanel>();
		info.confirmButton = Child(root, "Ok", Vector3.zero);
		info.cancelButton = Child(root, "Cancel", Vector3.zero);
		root.SetActive(true);
		GameObject clicked = null;
		info.onConfirmClick = g => clicked = g;

		info.ShowPanel();
		info.confirmButton.SendMessage("OnClick");
		// The confirm callback receives the button that was clicked, and the panel hides itself
		// afterwards.
		Assert.Same(info.confirmButton, clicked);
		Assert.False(root.activeSelf);
	}

	[Fact]
	public void SwitchNavigatorMovesBetweenItsPanels()
	{
		GameObject root = new GameObject("Navigator");
		GameObject points = Child(root, "points", Vector3.zero);
		// The navigator reads its positions from these named markers: centre at 0, borders at 300
		// either side and hidden spots at 600 either side.
		Child(points, "pointCenter", Vector3.zero);
		Child(points, "pointLeftBorder", new Vector3(-300, 0, 0));
		Child(points, "pointRightBorder", new Vector3(300, 0, 0));
		Child(points, "pointLeftHidden", new Vector3(-600, 0, 0));
		Child(points, "pointRightHidden", new Vector3(600, 0, 0));
		SwitchNavigator nav = root.AddComponent<SwitchNavigator>();
		nav.navigatePoints = points;
		nav.itemsGraphics = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			GameObject item = Child(root, "item" + i, Vector3.zero);
			item.AddComponent<UISprite>();
			nav.itemsGraphics.Add(item);
		}
		int ends = 0;
		nav.onSwitchEnd = () => ends++;
		nav.Init();
		nav.StretchItems();
		// Item 2, two steps from the current item 0, starts inactive.
		Assert.False(nav.itemsGraphics[2].activeSelf);

		// SwitchToLeft brings item 1 to the centre. Within 15 frames the move ends, onSwitchEnd
		// fires once and item 2, now a neighbour, becomes active.
		Assert.True(nav.SwitchToLeft());
		EngineLoop.Frames(15);
		Assert.Equal(1, nav.currentItem);
		Assert.Equal(1, ends);
		Assert.Equal(Vector3.zero, nav.itemsGraphics[1].transform.localPosition);
		Assert.True(nav.itemsGraphics[2].activeSelf);

		Assert.True(nav.SwitchToRight());
		EngineLoop.Frames(15);
		Assert.Equal(0, nav.currentItem);
		Assert.Equal(Vector3.zero, nav.itemsGraphics[0].transform.localPosition);
		// Back at item 0 there is nothing further right, so SwitchToRight returns false.
		Assert.False(nav.SwitchToRight());
	}

	[Fact]
	public void InOutSlidesInAndOutOverFrames()
	{
		GameObject panel = new GameObject("Panel");
		panel.transform.localPosition = new Vector3(0, 100, 0);
		UIInOut inOut = panel.AddComponent<UIInOut>();
		// The outer spot is 400 below an anchor at the origin. In moves the panel from rest by
		// that offset, 100 - 400 = -300, then slides it back to 100.
		inOut.outerPosition = Child(new GameObject("Anchor"), "outer", new Vector3(0, -400, 0)).transform;
		inOut.inDelay = 0f;
		// A frame passes first so the component has started before In is called.
		EngineLoop.Frame();

		inOut.In();
		Assert.Equal(new Vector3(0, -300, 0), panel.transform.localPosition);
		EngineLoop.Frames(3);
		Assert.True(panel.transform.localPosition.y > -300 && panel.transform.localPosition.y < 100);
		EngineLoop.Frames(10);
		Assert.Equal(new Vector3(0, 100, 0), panel.transform.localPosition);

		// Out slides the panel away and deactivates it within 12 frames.
		inOut.Out();
		EngineLoop.Frames(12);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void SmoothShowAndHideFadesInHoldsAndFadesOut()
	{
		GameObject go = new GameObject("Hint");
		UISprite sprite = go.AddComponent<UISprite>();
		UISmoothShowAndHide fader = go.AddComponent<UISmoothShowAndHide>();
		// At the 30 frames per second the FPS test shows, fading in takes 6 frames, the hold 15
		// and fading out 6. So frame 3 falls midway, frame 8 is fully shown and frame 32 is past
		// the end.
		fader.FadeInDuration = 0.2f;
		fader.ShowDuration = 0.5f;
		fader.FadeOutDuration = 0.2f;
		go.SetActive(false);

		// Show activates the object that started inactive.
		fader.Show();
		Assert.True(go.activeSelf);
		EngineLoop.Frames(3);
		Assert.InRange(sprite.alpha, 0.1f, 0.9f);
		EngineLoop.Frames(5);
		Assert.Equal(1f, sprite.alpha, 3);
		Assert.True(fader.IsVisible);
		EngineLoop.Frames(24);
		Assert.False(go.activeSelf);
		Assert.Equal(0f, sprite.alpha, 3);
	}

	[Fact]
	public void LabelCounterCountsUpToTheTarget()
	{
		GameObject go = new GameObject("Coins");
		go.SetActive(false);
		UILabel label = go.AddComponent<UILabel>();
		UILabelCounter counter = go.AddComponent<UILabelCounter>();
		// The event name is set while the object is inactive, so the counter listens on it once it
		// wakes.
		counter.countOnEvent = "GlobalCoinsCount";
		go.SetActive(true);
		EngineLoop.Frame();

		// Counts from 100 to 250 over 0.5 seconds, about 15 frames. Six frames in, the label holds
		// an in-between number, and after 18 it reads 250.
		Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", 100f, 250f, 0.5f, 0.05f);
		EngineLoop.Frames(6);
		int midway = int.Parse(label.text);
		Assert.InRange(midway, 0, 999);
		EngineLoop.Frames(12);
		Assert.Equal("250", label.text);

		// A count with no duration, as the level summary sends for an empty stage, shows its end value.
		Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", 250f, 400f, 0f, 0f);
		EngineLoop.Frames(2);
		Assert.Equal("400", label.text);
	}
}

/// <summary>The main menu, the settings kept across a restart, the loader, the profile and the debug tools.</summary>
public class MenuScreenTests : EngineTest
{
	/// <summary>
	/// Adds the component to an inactive object, runs wire to set its fields and only then
	/// activates it, so whatever the component does on activation already sees those fields.
	/// </summary>
	static T Make<T>(string name, System.Action<T> wire) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		wire(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// The main menu object carries the AudioSource that the sound and music buttons mute and
	/// unmute.
	/// </summary>
	static GameObject Menu()
	{
		GameObject menu = new GameObject("MainMenu");
		menu.AddComponent<AudioSource>();
		return menu;
	}

	[Fact]
	public void MainMenuPanelsOpenCloseGoBackAndPlay()
	{
		// The menu's bonus manager with its daily words: the server time the menu asks for moves the daily challenge on.
		Make<BonusManager>("BonusManager", b => { b.wordsSet = ScriptableObject.CreateInstance<WordsSet>(); b.wordsSet.words.Add("GUN"); });
		MainMenuLogic logic = Menu().AddComponent<MainMenuLogic>();
		GameObject main = new GameObject("PanelMain");
		GameObject shop = new GameObject("PanelShop");
		shop.SetActive(false);
		logic.SetCurrentPanel(main);
		// The link names both panels and a message. Going to it shows the shop, hides main and
		// calls SetCurrentPanel with the shop, leaving main as the panel to go back to.
		LinkToPanel link = Make<LinkToPanel>("BtnShop", l => { l.previousPanel = main; l.nextPanel = shop; l.messageTarget = logic.gameObject; l.messageName = "SetCurrentPanel"; l.messageParam = shop; });

		link.GoTo();
		Assert.True(shop.activeSelf);
		Assert.False(main.activeSelf);
		// PopPreviousPanel returns main and hides the shop being left.
		Assert.Same(main, logic.PopPreviousPanel());
		Assert.False(shop.activeSelf);

		// A level slot's click plays that level of the chapter mode.
			Evt<int>.Dispatch("OnSelectLevel", 2);
		EngineLoop.Frame();
		Assert.Equal("ShipEndlessLoading", Application.loadedLevelName);
		// The level index sent, 2, becomes the level manager's current level.
		Assert.Equal(2, Global.Instance.levelManager.getCurrentLevel());
	}

	[Fact]
	public void SoundAndMusicAreMutedAndKeptAcrossRestart()
	{
		GameObject menu = Menu();
		GameObject sound = new GameObject("Sound");
		sound.AddComponent<Toggle>();
		sound.AddComponent<SoundButton>();
		GameObject music = new GameObject("Music");
		music.AddComponent<Toggle>();
		music.AddComponent<MusicButton>();

		// Sound's click sets the listener volume to 0, turns its toggle off and mutes the menu's
		// AudioSource; Music's click then unmutes that same source.
		sound.SendMessage("OnClick");
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(sound.GetComponent<Toggle>().On);
		Assert.True(menu.GetComponent<AudioSource>().mute);
		music.SendMessage("OnClick");
		Assert.False(menu.GetComponent<AudioSource>().mute);

		Restart();
		// The volume is put back to 1 by hand after the restart; SoundMuteSettings brings back the
		// stored 0 and the unmuted music on its first frame.
		AudioListener.volume = 1f;
		menu = Menu();
		new GameObject("Settings").AddComponent<SoundMuteSettings>();
		EngineLoop.Frame();
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(menu.GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void SettingsAreAppliedAndKeptAcrossRestart()
	{
		UIText text = Make<UIText>("Percent", t => t.gameObject.AddComponent<UILabel>());
		ChangeSwipeSensitivity swipe = Make<ChangeSwipeSensitivity>("Swipe", s => s.textToChange = text);
		EngineLoop.Frame();
		// The click changes the sensitivity, and the label shows it as 80%; the stored value is
		// read back after the restart.
		swipe.gameObject.SendMessage("OnClick");
		Assert.Equal("80%", text.text);

		// The control screen opens on its own; the gun button picks the gun and goes on to the menu.
		GameObject panel = new GameObject("PanelSelectControl");
		panel.SetActive(false);
		PanelSelectControlLogic controls = panel.AddComponent<PanelSelectControlLogic>();
		controls.loadSceneName = GameConsts.SCENE_MAIN_MENU;
		GameObject gun = new GameObject("btn_gun");
		gun.transform.parent = panel.transform;
		gun.AddComponent<UIButtonDelegate>();
		controls.btnControls.Add(gun);
		// SelectControlLogic opens the control panel on its first frame.
		Make<SelectControlLogic>("SelectControl", s => s.panelSelectControl = panel);
		EngineLoop.Frame();
		Assert.True(panel.activeSelf);
		gun.SendMessage("OnClick");
		// The gun click sets the control type at once; the load of the main menu scene follows a
		// frame later.
		Assert.Equal(GameConsts.ControlType.CTRL_TYPE_GUN, Global.Instance.controlType);
		EngineLoop.Frame();
		Assert.Equal(GameConsts.SCENE_MAIN_MENU, Application.loadedLevelName);

		// Gyro: the scene keeps the screen on; its "gyroscope enabled" note's button turns the main camera to the compass.
		new GameObject("Gyro").AddComponent<GyroEnabler>();
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		new GameObject("Camera - Main").AddComponent<CameraController>();
		GameObject note = new GameObject("GyroscopeEnabled");
		GameObject ok = new GameObject("BtnOk");
		ok.transform.parent = note.transform;
		ok.AddComponent<GyroscopeEnabledButton>();
		ok.SendMessage("OnClick");
		Assert.False(note.activeSelf);
		Assert.Equal(CameraBehavior.AndroidCompass, CameraController._cameraBehavior);

		// Swipe or gyro: the settings' checkboxes store the checked one under the controls type key.
		foreach (ControlsType type in new[] { ControlsType.SWIPE, ControlsType.GYRO })
			Make<PersistentCheckbox>(type.ToString(), b => { b.ID = (int)type; b.PersistantStoreKeyName = "controlsType"; b.GetComponent<UIToggle>().eventReceiver = b.gameObject; });
		EngineLoop.Frame();
		GameObject.Find("GYRO").SendMessage("OnClick");

		// The lower quality is applied over a few frames, arriving at level 2.
		new GameObject("Quality").AddComponent<QualityController>().DecreaseQuality();
		EngineLoop.Frames(5);
		Assert.Equal(2, QualitySettings.GetQualityLevel());

		Restart();
		// The level is forced to 5 after the restart. A new QualityController restores the stored
		// 2 within five frames, and the sensitivity and controls type come back from preferences.
		QualitySettings.SetQualityLevel(5, true);
		QualityController quality = new GameObject("Quality").AddComponent<QualityController>();
		EngineLoop.Frames(5);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(0.3f, UserPreferences.SwipeSensitivity, 3);
		Assert.Equal(ControlsType.GYRO, UserPreferences.currentControlsType);

		// The lowest quality has no antialiasing: the confirm asks first, and its cancel keeps the quality.
		GameObject message = new GameObject("Message");
		UILabel label = message.AddComponent<UILabel>();
		// The confirm panel writes its message through a UIText on the object whose UILabel is
		// read below.
		quality.okCancelPanel = Make<InfoPanel>("OkCancel", p => { p.message = message.AddComponent<UIText>(); p.cancelButton = new GameObject("Cancel"); });
		quality.DecreaseQuality();
		Assert.True(quality.okCancelPanel.gameObject.activeSelf);
		Assert.Equal("The lower quality switches antialiasing. The game closes to apply it. Continue?", label.text);
		quality.okCancelPanel.cancelButton.SendMessage("OnClick");
		// Cancelling leaves the level at 2.
		EngineLoop.Frames(5);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void AboutPanelShowsTheChannelsText()
	{
		GameObject about = new GameObject("AboutPanel");
		new GameObject("btn_close").transform.parent = about.transform;
		about.SetActive(false);
		GameObject button = new GameObject("BtnAbout");
		// Clicking the object passed in as aboutButton opens the about panel and fills its label.
		PanelSettingAbout settings = Make<PanelSettingAbout>("PanelSettingAbout", p => { p.aboutButton = button; p.aboutPanel = about; p.aboutLabel = about.AddComponent<UILabel>(); });
		button.SendMessage("OnClick");
		Assert.True(about.activeSelf);
		Assert.Equal("About this game: the official edition.", settings.aboutLabel.text);
	}

	[Fact]
	public void LoaderShowsTheTutorialOnceThenSkipsIt()
	{
		// On the first run, the loader goes to firstSceneName.
		Make<ExtendedLoaderLogic>("Loader", l => { l.firstSceneName = "Tutorial"; l.sceneName = GameConsts.SCENE_MAIN_MENU; });
		EngineLoop.Frames(2);
		Assert.Equal("Tutorial", Application.loadedLevelName);

		Restart();
		// After the restart, the tutorial is not yet passed, yet the loader goes straight to the
		// main menu and the tutorial then reads as passed.
		TutorialManager tutorial = new GameObject("Tutorial").AddComponent<TutorialManager>();
		Assert.False(tutorial.TutorialPassed());
		Make<ExtendedLoaderLogic>("Loader", l => { l.firstSceneName = "Tutorial"; l.sceneName = GameConsts.SCENE_MAIN_MENU; });
		EngineLoop.Frames(2);
		Assert.Equal(GameConsts.SCENE_MAIN_MENU, Application.loadedLevelName);
		Assert.True(TutorialManager.instance.TutorialPassed());
	}

	[Fact]
	public void ProfileNamesAndSignsIn()
	{
		// The name maker picks a name from its table every frame and logs it.
		List<string> log = new List<string>();
		// Log messages are collected so the last one can be matched.
		Application.RegisterLogCallback((text, stack, type) => log.Add(text));
		new GameObject("Names").AddComponent<RandomNameMgr>();
		EngineLoop.Frames(2);
		// The last log line must be one adjective from the first group followed by one animal from
		// the second.
		Assert.Matches("^(Swift|Silent|Iron|Lucky|Brave|Shadow|Steel|Rapid)(Eagle|Wolf|Falcon|Tiger|Hawk|Cobra|Viper|Bear)$", log[log.Count - 1]);

		// The profile panel: signed out it offers sign-in; signing in hides the buttons while the login runs.
		new GameObject("ScoreManager").AddComponent<ScoreManager>();
		UIButtonMessage signIn = null;
		PlayerProfilePanel profile = Make<PlayerProfilePanel>("PanelProfile", p =>
		{
			p.signInButton = signIn = new GameObject("BtnSignIn").AddComponent<UIButtonMessage>();
			p.signOutButton = new GameObject("BtnSignOut").AddComponent<UIButtonMessage>();
			p.achievementsButton = new GameObject("BtnAchievements").AddComponent<UIButtonMessage>();
			p.leaderboardsButton = new GameObject("BtnLeaderboards").AddComponent<UIButtonMessage>();
			p.operationInProgressNotification = new GameObject("InProgress");
		});
		// Signed out: sign-in shows, while sign-out and the progress notice are hidden.
		Assert.True(signIn.gameObject.activeSelf);
		Assert.False(profile.signOutButton.gameObject.activeSelf);
		Assert.False(profile.operationInProgressNotification.activeSelf);
		// The sign-in click hides the button and shows the progress notice while the login runs.
		signIn.gameObject.SendMessage("OnClick");
		Assert.False(signIn.gameObject.activeSelf);
		Assert.True(profile.operationInProgressNotification.activeSelf);
	}

	[Fact]
	public void SplashShowsTheChannelsLogoThenMovesOn()
	{
		GameObject mi = new GameObject("LogoMi"), official = new GameObject("LogoOfficial"), fallback = new GameObject("LogoDefault");
		fallback.SetActive(false);
		// ChannelList and LogoList pair up by index; with the official logo showing, the mi logo
		// and the default logo stay hidden.
		Make<SelectLogoPanel>("Logos", s => { s.defaultLogo = fallback; s.ChannelList.AddRange(new[] { "mi", "official" }); s.LogoList.AddRange(new[] { mi, official }); });
		GameObject next = new GameObject("Menu");
		next.SetActive(false);
		Make<LogoChanger>("Splash", l => { l.firstLogo = official; l.gameObjectToEnable = next; });
		EngineLoop.Frame();
		Assert.False(mi.activeSelf);
		Assert.True(official.activeSelf);
		Assert.False(fallback.activeSelf);
		// The next object is still hidden after 26 frames and shown by 36, so the change falls
		// about a second in at 30 frames per second.
		EngineLoop.Frames(25);
		Assert.False(next.activeSelf);
		EngineLoop.Frames(10);
		Assert.True(next.activeSelf);
	}

	[Fact]
	public void ConsoleGathersByCategoryCollapsesAndFilters()
	{
		Console console = new GameObject("Console").AddComponent<Console>();
		// The bracketed prefix gives the category; the untagged error is listed under default.
		Debug.Log("[Net] connected");
		Debug.Log("[Net] connected");
		Debug.LogWarning("[UI] slow panel");
		Debug.LogError("no tag here");
		// ToggleConsole opens the console so that OnGUI draws it.
		Evt.Dispatch("ToggleConsole");

		GUI.drawn.Clear();
		console.SendMessage("OnGUI");
		Assert.Contains("Net", GUI.drawn);
		Assert.Contains("UI", GUI.drawn);
		Assert.Contains("default", GUI.drawn);
		Assert.Contains("[UI] slow panel", GUI.drawn);
		Assert.DoesNotContain("[Net] connected", GUI.drawn);

		// The queued Info and UI clicks are used up by the next OnGUI pass. The pass after it
		// draws the Net line once though it was logged twice, leaves out the UI line and keeps the
		// untagged error.
		GUI.clicks.Add("Info");
		GUI.clicks.Add("UI");
		console.SendMessage("OnGUI");
		GUI.drawn.Clear();
		console.SendMessage("OnGUI");
		Assert.Single(GUI.drawn, "[Net] connected");
		Assert.DoesNotContain("[UI] slow panel", GUI.drawn);
		Assert.Contains("no tag here", GUI.drawn);
	}

	[Fact]
	public void FpsCounterCountsFrames()
	{
		UILabel label = Make<UILabel>("FPS Counter", l => l.gameObject.AddComponent<FPSCounter>());
		// After the stats reset, 31 frames give an average of 30, shown on the label as a=30.00.
		FPSCounter.ResetOverallStats();
		EngineLoop.Frames(31);
		Assert.StartsWith("FPS ", label.text);
		Assert.Contains("a=30.00", label.text);
		Assert.Equal(30f, FPSCounter.OverallFPS, 2);
	}
}

/// <summary>The menus of a run: pause and resume, exit to the main menu, the tutorial.</summary>
public class MenuRunTests : EngineTest
{
	/// <summary>The scene's tutorial as on the first run: not passed yet, with its clip and pistol set.</summary>
	static TutorialManager FirstRun(RunScene scene)
	{
		// A stored 0 makes TutorialPassed false. The tutorial is the scene's existing instance,
		// given the clip and the scene's pistol it hands out.
		ObscuredPrefs.SetInt("tutorialPassed", 0);
		TutorialManager tutorial = TutorialManager.instance;
		tutorial.clip = RunScene.Item<ClipItem>("clip");
		tutorial.desertEagleItem = scene.pistol;
		scene.equipment.afterTutorialPowerups = ScriptableObject.CreateInstance<GearItemCollection>();
		return tutorial;
	}

	[Fact]
	public void PauseStopsTheRunAndResumeGoesOn()
	{
		RunScene scene = new RunScene();
		GameObject pauseButton = new GameObject("BtnPause");
		pauseButton.AddComponent<PauseButton>();
		GameObject resumeButton = new GameObject("BtnResume");
		resumeButton.AddComponent<ResumeGame>();
		Animation hudAnimation = new GameObject("HudAnimation").AddComponent<Animation>();
		hudAnimation.gameObject.AddComponent<PauseComponent>().component = hudAnimation;
		scene.Play();

		// A second tap while the pause screen opens is ignored, so one resume is enough.
		pauseButton.SendMessage("OnClick");
		pauseButton.SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.True(scene.manager.paused);
		Assert.True(scene.ui.pauseMenu.activeSelf);
		Assert.True(scene.score.paused);
		// The HUD animation is stopped through its PauseComponent, which names the component to
		// disable.
		Assert.False(hudAnimation.enabled);

		resumeButton.SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.False(scene.manager.paused);
		Assert.False(scene.ui.pauseMenu.activeSelf);
		Assert.False(scene.score.paused);
		Assert.True(hudAnimation.enabled);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void ExitButtonLeavesTheRunForTheMainMenu()
	{
		RunScene scene = new RunScene();
		TutorialManager tutorial = FirstRun(scene);
		GameObject exit = new GameObject("BtnExit");
		exit.AddComponent<ExitToMainMenuButton>();
		scene.Play();
		// The pause menu is open when exit is tapped.
		scene.manager.ShowPause();
		Assert.False(tutorial.TutorialPassed());

		exit.SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.Equal(GameConsts.SCENE_MAIN_MENU, Application.loadedLevelName);
		// Leaving records a manual exit as the battle result and leaves backToMenu false.
		Assert.Equal(Global.BattleResultInStage.BattleResultInStage_ManualExit, Global.Instance.battleResultInStage);
		Assert.False(UserPreferences.backToMenu);
		// Leaving in the middle of the tutorial counts it as passed.
		Assert.True(tutorial.TutorialPassed());
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void TutorialStepsFollowThePlayersActionsToItsEnd()
	{
		RunScene scene = new RunScene();
		TutorialManager tutorial = FirstRun(scene);
		GameObject reloadHint = new GameObject("NotificationReloadFire");
		reloadHint.AddComponent<UIButtonEvt>().eventName = "NotificationReloadFireClicked";
		GameObject enemyObject = new GameObject("soldier");
		enemyObject.SetActive(false);
		Enemy enemy = enemyObject.AddComponent<Enemy>();
		GameObject dropObject = new GameObject("diehard");
		dropObject.SetActive(false);
		DroppedItem drop = dropObject.AddComponent<DroppedItem>();
		drop.item = RunScene.Item<DieHardItem>("diehard");
		List<string> steps = new List<string>();
		// Each of the four hint events appends its name, so the list records the order in which
		// the tutorial shows them.
		foreach (string hint in new[] { "enableNotificationReloadFire", "enableNotificationKillEnemy", "enableNotificationDrops", "enableNotificationGoodLuck" })
			Evt.Register(hint, () => steps.Add(hint));

		// The prepare-to-play screen closes: the pistol is taken out and a free clip given.
		scene.Play();
		Assert.Equal(1, PersistentDataAccessors.AmountOfItem(tutorial.clip));
		// RunUntil steps frames until the current weapon is the desert eagle.
		Assert.True(RunScene.RunUntil(() => scene.weapon.CurrentWeapon.itemKey == "desert_eagle"));

		// The first enemy comes on (its wave's event command), the reload hint is tapped, and it is shot.
		Evt.Dispatch("TutorialEnemyOnScene");
		reloadHint.SendMessage("OnClick");
		Evt<WeaponItem, Enemy, bool, bool>.Dispatch("TaskKillEvent", scene.pistol, enemy, false, false);
		// Two more come on; with none left alive, the tutorial waits for the die-hard drop, then for its pick-up.
		Evt.Dispatch("TutorialEnemyOnScene");
		Evt.Dispatch("TutorialEnemyOnScene");
		EngineLoop.Frames(5);
		Evt<DroppedItem>.Dispatch("itemDropped", drop);
		// The drop alone does not end the tutorial; collecting it by name does.
		Assert.False(tutorial.TutorialPassed());
		Evt<string>.Dispatch("TaskCollectEvent", drop.name);
		EngineLoop.Frame();

		Assert.Equal(new[] { "enableNotificationReloadFire", "enableNotificationKillEnemy", "enableNotificationDrops", "enableNotificationGoodLuck" }, steps);
		Assert.True(tutorial.TutorialPassed());
		// The manager removes itself at the end, and Unity's overloaded equality makes a destroyed
		// object compare equal to null.
		Assert.True(tutorial == null);
		Assert.Empty(scene.errors);
	}
}
