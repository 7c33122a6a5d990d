/*
 * Panel for leaderboards and achievements whose buttons forward to GameServiceManager. Initialize
 * shows the pair of buttons that matches the running platform, and Open displays the panel at
 * depth 2.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

/// <summary>
/// UIGameService : Leaderborad, Achievement 구현 클래스는 GameServiceManager에 존재.
/// </summary>
public class UIGameService : UIBase
{
    #region Value

    #endregion

    #region Overrided Methods

    public UIGameService() : base()
    {

    }

    public override void Initialize()
    {
        // The flag is set before the button lookups, and the iOS buttons are hidden first. On
        // platforms other than Android and iPhone, the iOS pair therefore stays hidden and the
        // Android pair keeps the state the prefab gave it.
        m_isInitialized = true;

        this.transform.FindChild("BtIosLeaderboards").gameObject.SetActive(false);
        this.transform.FindChild("BtIosAchievements").gameObject.SetActive(false);
        
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            {
                this.transform.FindChild("BtAndroidLeaderboards").gameObject.SetActive(true);
                this.transform.FindChild("BtAndroidAchievements").gameObject.SetActive(true);
                this.transform.FindChild("BtIosLeaderboards").gameObject.SetActive(false);
                this.transform.FindChild("BtIosAchievements").gameObject.SetActive(false);
                break;
            }
            case RuntimePlatform.IPhonePlayer:
            {
                this.transform.FindChild("BtIosLeaderboards").gameObject.SetActive(true);
                this.transform.FindChild("BtIosAchievements").gameObject.SetActive(true);
                this.transform.FindChild("BtAndroidLeaderboards").gameObject.SetActive(false);
                this.transform.FindChild("BtAndroidAchievements").gameObject.SetActive(false);
                break;
            }
        }
    }

    public override bool OnBackPressed()
    {
        return base.OnBackPressed();
    }
    
    public void Open()
    {
        checkInitialize();
        this.gameObject.SetActive(true);
    }
    
    public override void Close()
    {
        // The button sound is played here, so every close of this panel plays it, whatever path
        // leads to Close.
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);

        this.gameObject.SetActive(false);
    }
    
    public override int GetDepth()
    {
        return 2;
    }
    
    #endregion
    #region Public Methods

    public void OnClickBtLeaderboard()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        TMonoSingleton<GameServiceManager>.Instance.ShowLeaderBoardsUI();
    }

    public void OnClickBtAcheievement()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        TMonoSingleton<GameServiceManager>.Instance.ShowAchivmentsUI();
    }
    #endregion
    #region Register Events
    #endregion
}
