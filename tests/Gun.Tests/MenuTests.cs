using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>The project's UI scripts: buttons reach their targets, panels move, show and hide over frames.</summary>
public class MenuUiTests : EngineTest
{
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
		open.gameObject.SendMessage("OnClick");
		logic.DeactivateCurrentPanel();
		Assert.False(panel.activeSelf);

		UIButtonInvokeString play = new GameObject("BtnPlay").AddComponent<UIButtonInvokeString>();
		play.target = logic;
		play.methodName = "LoadLevel";
		play.parameter = "ShipEndlessLoading";
		play.gameObject.SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.Equal("ShipEndlessLoading", Application.loadedLevelName);
	}

	[Fact]
	public void InfoPanelButtonsCallBackThroughButtonDelegates()
	{
		GameObject root = new GameObject("InfoPanel");
		root.SetActive(false);
		InfoPanel info = root.AddComponent<InfoPanel>();
		info.confirmButton = Child(root, "Ok", Vector3.zero);
		info.cancelButton = Child(root, "Cancel", Vector3.zero);
		root.SetActive(true);
		GameObject clicked = null;
		info.onConfirmClick = g => clicked = g;

		info.ShowPanel();
		info.confirmButton.SendMessage("OnClick");
		Assert.Same(info.confirmButton, clicked);
		Assert.False(root.activeSelf);
	}

	[Fact]
	public void SwitchNavigatorMovesBetweenItsPanels()
	{
		GameObject root = new GameObject("Navigator");
		GameObject points = Child(root, "points", Vector3.zero);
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
		Assert.False(nav.itemsGraphics[2].activeSelf);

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
		Assert.False(nav.SwitchToRight());
	}

	[Fact]
	public void InOutSlidesInAndOutOverFrames()
	{
		GameObject panel = new GameObject("Panel");
		panel.transform.localPosition = new Vector3(0, 100, 0);
		UIInOut inOut = panel.AddComponent<UIInOut>();
		inOut.outerPosition = Child(new GameObject("Anchor"), "outer", new Vector3(0, -400, 0)).transform;
		inOut.inDelay = 0f;
		EngineLoop.Frame();

		inOut.In();
		Assert.Equal(new Vector3(0, -300, 0), panel.transform.localPosition);
		EngineLoop.Frames(3);
		Assert.True(panel.transform.localPosition.y > -300 && panel.transform.localPosition.y < 100);
		EngineLoop.Frames(10);
		Assert.Equal(new Vector3(0, 100, 0), panel.transform.localPosition);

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
		fader.FadeInDuration = 0.2f;
		fader.ShowDuration = 0.5f;
		fader.FadeOutDuration = 0.2f;
		go.SetActive(false);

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
		counter.countOnEvent = "GlobalCoinsCount";
		go.SetActive(true);
		EngineLoop.Frame();

		Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", 100f, 250f, 0.5f, 0.05f);
		EngineLoop.Frames(6);
		int midway = int.Parse(label.text);
		Assert.InRange(midway, 0, 999);
		EngineLoop.Frames(12);
		Assert.Equal("250", label.text);
	}
}
