using System;
using UnityEngine;
using System.Collections.Generic;

using PelbeLor;
using PelbeLor.Library.Unity;
using PelbeLor.Library.Native;
using PelbeLor.Library.Patterns;

/// <summary>
/// UI Manager.
/// </summary>
public class UIManager : TMonoSingleton<UIManager>
{
	/// <summary>
	/// UITitle.
	/// </summary>
	private UITitle m_uiTitle = null;

	/// <summary>
	/// Gets the UITitle.
	/// </summary>
	/// <value>The UITitle.</value>
	public UITitle UITitle{ get { return m_uiTitle; } }

	/// <summary>
	/// UIFade.
	/// </summary>
	private UIFade m_uiFade = null;

	/// <summary>
	/// Gets the UIFade.
	/// </summary>
	/// <value>The UIFade.</value>
	public UIFade UIFade{ get { return m_uiFade; } }

	/// <summary>
	/// UIPause.
	/// </summary>
	private UIPause m_uiPause = null;

	/// <summary>
	/// Gets the UIPause.
	/// </summary>
	/// <value>The UIPause.</value>
	public UIPause UIPause{ get { return m_uiPause; } }

	/// <summary>
	/// UIExit.
	/// </summary>
	private UIExit m_uiExit = null;

	/// <summary>
	/// Gets the UIExit.
	/// </summary>
	/// <value>The UIExit.</value>
	public UIExit UIExit{ get { return m_uiExit; } }

	/// <summary>
	/// UIGameService.
	/// </summary>
	private UIGameService m_uiGameService = null;

	/// <summary>
	/// Gets the UIGameService.
	/// </summary>
	/// <value>The UIGameService.</value>
	public UIGameService UIGameService{ get { return m_uiGameService; } }

	/// <summary>
	/// UIGame.
	/// </summary>
	private UIGame m_uiGame = null;

	/// <summary>
	/// Gets the UIGame.
	/// </summary>
	/// <value>The UIGame.</value>
	public UIGame UIGame{ get { return m_uiGame; } }

	/// <summary>
	/// UIMode.
	/// </summary>
	private UIMode m_uiMode = null;

	/// <summary>
	/// Gets the UIMode.
	/// </summary>
	/// <value>The UIMode.</value>
	public UIMode UIMode{ get { return m_uiMode; } }

	/// <summary>
	/// UISetting.
	/// </summary>
	private UISetting m_uiSetting = null;

	/// <summary>
	/// Gets the UISetting.
	/// </summary>
	/// <value>The UISetting.</value>
	public UISetting UISetting{ get { return m_uiSetting; } }

	/// <summary>
	/// UIResult.
	/// </summary>
	private UIResult m_uiResult = null;

	/// <summary>
	/// Gets the UIResult.
	/// </summary>
	/// <value>The UIResult.</value>
	public UIResult UIResult{ get { return m_uiResult; } }

	/// <summary>
	/// UIStore.
	/// </summary>
	private UIStore m_uiStore = null;

	/// <summary>
	/// Gets the UIStore.
	/// </summary>
	/// <value>The UIStore.</value>
	public UIStore UIStore{ get { return m_uiStore; } }

	/// <summary>
	/// UIHowToPlay.
	/// </summary>
	public UIHowToPlay m_uiHowToPlay = null;

	/// <summary>
	/// Gets the UIHowToPlay.
	/// </summary>
	/// <value>The UIHowToPlay.</value>
	public UIHowToPlay UIHowToPlay{ get { return m_uiHowToPlay; } }

	/// <summary>
	/// The current UI.
	/// </summary>
	public IUI CurrentUI = null;

	/// <summary>
	/// The UI root.
	/// </summary>
	private Transform m_uiRoot;

	/// <summary>
	/// The UI list.
	/// </summary>
	private List<IUI> m_uiList;

	/// <summary>
	/// The main background.
	/// </summary>
	private UI2DSprite m_mainBg;

	/// <summary>
	/// The back pressed lock.
	/// </summary>
	private UnityEngine.Object m_backPressedLock;

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	override public void Initialize()
	{
		m_uiList = new List<IUI>();
		// GameObject.Find only returns active objects, so "UI Root" must be active when this runs.
		m_uiRoot = GameObject.Find("UI Root").transform;

		//리스트 저장
		m_uiTitle = m_uiRoot.FindChild("UITitle").GetComponent<UITitle>();
		// UITitle is the only screen initialized here.
		m_uiTitle.Initialize();
		m_uiList.Add(m_uiTitle);

		m_uiFade = m_uiRoot.FindChild("UIFade").GetComponent<UIFade>();
		m_uiList.Add(m_uiFade);

		m_uiPause = m_uiRoot.FindChild("UIPause").GetComponent<UIPause>();
		m_uiList.Add(m_uiPause);

		m_uiGameService = m_uiRoot.FindChild("UIGameService").GetComponent<UIGameService>();
		m_uiList.Add(m_uiGameService);

		m_uiSetting = m_uiRoot.FindChild("UISetting").GetComponent<UISetting>();
		m_uiList.Add(m_uiSetting);

		m_uiGame = m_uiRoot.FindChild("UIGame").GetComponent<UIGame>();
		m_uiList.Add(m_uiGame);

		m_uiMode = m_uiRoot.FindChild("UIMode").GetComponent<UIMode>();
		m_uiList.Add(m_uiMode);

		m_uiResult = m_uiRoot.FindChild("UIResult").GetComponent<UIResult>();
		m_uiList.Add(m_uiResult);

		m_uiStore = m_uiRoot.FindChild("UIStore").GetComponent<UIStore>();
		m_uiList.Add(m_uiStore);

		m_uiExit = m_uiRoot.FindChild("UIExit").GetComponent<UIExit>();
		m_uiList.Add(m_uiExit);

		m_uiHowToPlay = m_uiRoot.FindChild("UIHowToPlay").GetComponent<UIHowToPlay>();
		m_uiList.Add(m_uiHowToPlay);

		//Depth 순으로 정렬
		m_uiList.Sort(delegate(IUI x, IUI y)
		{
			return y.GetDepth()-x.GetDepth();
		});

		//현 UI 초기화
		CurrentUI = null;

		//백키 이벤트 추가
		PelbeLor.Library.Unity.TMonoSingleton<SystemManager>.Instance.SetOnBackPressCallback(OnBackPressed);

		//어플 동작중단 이벤트 추가
		PelbeLor.Library.Unity.TMonoSingleton<SystemManager>.Instance.SetOnApplicationPauseCallback(OnApplicationPauseCallback);
	}

	/// <summary>
	/// Closes all.
	/// </summary>
	public void CloseAll()
	{
		// Every registered screen is closed, including UIPause. Its Close also resumes the system
		// and calls CurrentUI.BackClose.
		foreach (var ui in m_uiList)
		{
			ui.Close();
		}
	}

	/// <summary>
	/// Raises the back pressed callback event.
	/// </summary>
	public void OnBackPressed()
	{
		// The first screen that returns true consumes the press, so only one screen reacts to each
		// back key. If none handles it, nothing happens.
		foreach (var ui in m_uiList)
		{
			if (ui.OnBackPressed())
			{
				return;
			}
		}
	}

	/// <summary>
	/// Raises the application pause callback event.
	/// </summary>
	/// <param name="pauseStatus">The pause status.</param>
	public void OnApplicationPauseCallback(bool pauseStatus)
	{
	}
}
