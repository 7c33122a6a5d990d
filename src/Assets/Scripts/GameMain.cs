/*
 * Startup behaviour. Awake creates the core manager singletons, starts ads, registers OnPause with
 * the system manager and enables touch. OnPause runs on pause and on resume. On resume it may show
 * a delayed free-gift popup after sharing, and during a game it opens the pause screen unless a
 * challenge level has just been completed or the game-over popup is open. Otherwise the last touch
 * time is refreshed.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class GameMain : MonoBehaviour
{
	public GameMain()
	{
		
	}

	// Use this for initialization
	void Awake()
	{	
		TMonoSingleton<UserManager>.Create();
		TMonoSingleton<UIManager>.Create();
		TMonoSingleton<SoundManager>.Create();
		TMonoSingleton<OptionManager>.Create();
		TMonoSingleton<GameManager>.Create();

		TMonoSingleton<DRABEROAdManager>.Instance.ShowChartBoostInterstiscial();
		TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobBanner(TextAnchor.LowerCenter);
		TMonoSingleton<DRABEROAdManager>.Instance.LoadAdMobInterstitial();
		TMonoSingleton<SystemManager>.Instance.SetOnApplicationPauseCallback(OnPause);
		TMonoSingleton<DRABEROAdManager>.Instance.IsNoTouchAdsEnable = true;
		TMonoSingleton<TouchManager>.Instance.isTouchEnabled = true;
	}

	public void OnPause(bool isPause)
	{
		if(isPause == false)
		{
			if(TMonoSingleton<UIManager>.Instance.UIResult.IsActive() == true && TMonoSingleton<UIManager>.Instance.UIResult.IsClickShare == true)
			{
				TMonoSingleton<UIManager>.Instance.UIResult.ShowFreeGiftPopUpDelay(0.5f);
			}
		
			if(TMonoSingleton<UIManager>.Instance.UIGame.IsActive() == true)
			{
				// These early returns also skip UpdateLastTouchTime below.
				if(TMonoSingleton<GameManager>.Instance.IsChallengeLevelComplete == true) return;
			
				if(TMonoSingleton<UIManager>.Instance.UIGame.IsGameOverPopUpOpen() == true) return;
			
				TMonoSingleton<UIManager>.Instance.UIGame.CharDisAppear();
				TMonoSingleton<UIManager>.Instance.UIPause.Open();
			}
		}
		
		TMonoSingleton<TouchManager>.Instance.UpdateLastTouchTime();
	}
}
