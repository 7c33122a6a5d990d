/*
 * Title screen. Initialize registers callbacks with the ad manager that show a TouchDisabled
 * blocker while the Chartboost more-apps view is open and hide it when it closes, and shows only
 * the game-service button for the running platform. Start plays the background music and, while
 * the saved play count is 0, opens how-to-play and saves the count as 1. Buttons route to
 * GameManager, the ad manager and the UIManager pop-ups, and back hides the exit objects and opens
 * the exit dialog.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;
using ChartboostSDK;

public class UITitle : UIBase 
{
	private GameObject m_touchDisabled;

    public override void Initialize()
    {
        m_isInitialized = true;
        // The callbacks only use m_touchDisabled when called, after it has been looked up below.
        TMonoSingleton<DRABEROAdManager>.Instance.ChartboostMoreAppOpenFunc( OepnTouchDisabled );
        TMonoSingleton<DRABEROAdManager>.Instance.ChartboostMoreAppCloseFunc( CloseTouchDisbled );

		m_touchDisabled = transform.FindChild("TouchDisabled").gameObject;
        m_touchDisabled.SetActive(false);

        // Hiding the iOS button first means platforms other than Android and iPhone never show it.
        transform.FindChild("TopRight/BtIosGameService").gameObject.SetActive(false);

        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            transform.FindChild("TopRight/BtAndroidGameService").gameObject.SetActive(true);
            transform.FindChild("TopRight/BtIosGameService").gameObject.SetActive(false);
            break;
        case RuntimePlatform.IPhonePlayer:
            transform.FindChild("TopRight/BtAndroidGameService").gameObject.SetActive(false);
            transform.FindChild("TopRight/BtIosGameService").gameObject.SetActive(true);
            break;
        }
    }

    private void Start()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.Bgm);
        // Because the count is raised and saved right away, the tutorial opens only while the
        // stored count is still 0.
        if(TMonoSingleton<UserManager>.Instance.userProperty.playCount == 0)
        {
            TMonoSingleton<UIManager>.Instance.UIHowToPlay.Open();
            TMonoSingleton<UserManager>.Instance.userProperty.playCount++;
            TMonoSingleton<UserManager>.Instance.SaveProperty(true);
        }
    }
        
    public void Open()
    {
        checkInitialize();
        gameObject.SetActive(true);
    }
	/// <summary>
	/// Re-shows the exit objects that OnBackPressed hid before opening the exit dialog.
	/// </summary>
	public override void BackClose()
	{
		gameObject.transform.FindChild("Panel/SetExitObjects").gameObject.SetActive(true);
	}
    public override void Close()
    {
        checkInitialize();
        gameObject.SetActive(false);
    } 

    public void OnClickBtPlay()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        TMonoSingleton<GameManager>.Instance.TitlePlay();
    }
    public void OnClickBtMoreApps()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<DRABEROAdManager>.Instance.ShowChartBoostMoreApps();
    }    
    public void OnClickBtGameService()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        TMonoSingleton<UIManager>.Instance.UIGameService.Open();
    }
	public void OnClickStore()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<UIManager>.Instance.UIStore.Open();
	}
	public void OnClickSetting()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<UIManager>.Instance.UISetting.Open();
	}

    public void CloseTouchDisbled(CBLocation location)
    {
        m_touchDisabled.SetActive(false);
    }

    public void OepnTouchDisabled(CBLocation location)
    {
        m_touchDisabled.SetActive(true);
    }

	/// <summary>
	/// Hides the title's exit objects, records this screen as the current UI and opens the exit
	/// dialog; BackClose shows the objects again.
	/// </summary>
	public override bool OnBackPressed()
	{
		if(IsActive())
		{
			gameObject.transform.FindChild("Panel/SetExitObjects").gameObject.SetActive(false);
			TMonoSingleton<UIManager>.Instance.CurrentUI = this;
            TMonoSingleton<UIManager>.Instance.UIExit.Open();
			return true;
		}
		return false;
	}
}
