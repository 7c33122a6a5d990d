/*
 * Main in-game HUD that GameManager drives while a board is played. Initialize caches the child
 * labels, sprites and panels. Open resets them for a new game, picks the character art and hand
 * colour from GameManager.m_mode, and registers this panel as UIManager.CurrentUI. During play,
 * the game pushes in move counts, elapsed time, the touch-blocking layer, the Ready/Go sequence
 * and swap-tile mode. Challenge games add a crying or normal character, an alert background and a
 * game-over popup that offers a rewarded-ad continue. Close stops every iTween and clears the
 * board.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class UIGame : UIBase
{
    // 챌린지 관련 캐릭터 애니메이션 플레이 이름들을 캐싱
    const string kChallengeCharCryStr = "cry";
    const string kChallengeCharNormal = "godNormal";
    const int m_charNum = 6;

    #region Value

    UILabel m_lbMove;
    UILabel m_lbMinute;
    UILabel m_lbSecond;
    GameObject m_spReady;
    GameObject m_spGo;
    GameObject m_spReadyBg;
    GameObject m_spGameOver;
    UILabel m_lbCurrentScore;
    GameObject m_btReset;
    UILabel m_lbSwapTilesNum;
    UIButton m_touchDisabled;
    GameObject m_imgClear;
    GameObject m_groundBox;
    GameObject m_uiChange;
    GameObject m_IconPress;
    UI2DSprite m_charHand;
    GameObject m_spExclam;
    UILabel m_lbScore;
    GameObject m_challengeClear;
    GameObject m_BgAlert;
    /// <summary>
    /// True while swap-tile mode is on. Only ChangeOn writes it; OnBackPressed and SetGameOverPopUp
    /// read it to cancel that mode first.
    /// </summary>
    bool m_isSwapMode;

    GameObject m_charSet;
    GameObject m_charChallenge;
    Animator m_charAnimatior;

    GameObject m_gameOverPopUp;
    #endregion

    #region Overrided Methods

    public UIGame() : base()
    {
    }

    public override void Initialize()
    {
        //Ground
        m_groundBox = this.transform.FindChild("Ground").gameObject;

        //Label Move & Time
        m_lbMove = this.transform.FindChild("GameBoard/GameLbPanel/LbMove").GetComponent<UILabel>();
        m_lbSecond = this.transform.FindChild("GameBoard/GameLbPanel/LbRecord/LbSecond").GetComponent<UILabel>();
        m_lbMinute = this.transform.FindChild("GameBoard/GameLbPanel/LbRecord/LbMinute").GetComponent<UILabel>();
        m_lbSwapTilesNum = this.transform.FindChild("LbMagicNum").GetComponent<UILabel>();

        //Button Reset, Swap Tiles, Exit
        m_IconPress = this.transform.FindChild("GameBoard/IconPress").gameObject;
        m_touchDisabled = this.transform.FindChild("TouchDisabled").GetComponent<UIButton>();
        m_uiChange = this.transform.FindChild("UIChange").gameObject;

        //Ready, Go Sprite
        m_spReady = this.transform.FindChild("SpReady").gameObject;
        m_spGo = this.transform.FindChild("SpGo").gameObject;
        m_spReadyBg = this.transform.FindChild("SpReadyBg").gameObject;

        //StartGame Character Hand
        m_charHand = this.transform.FindChild("GameBoard/SetExitObjects/CharHand").GetComponent<UI2DSprite>();

        //BtMagic Exclam
        m_spExclam = this.transform.FindChild("SpExclam").gameObject;

        //Button ReSet
        m_btReset = this.transform.FindChild("TopLeft/BtReSet").gameObject;

        //Label Score, Challenge Clear
        m_lbScore = this.transform.FindChild("ChallengeClear/SpLbBack/LbScore").GetComponent<UILabel>();
        m_challengeClear = this.transform.FindChild("ChallengeClear").gameObject;

        //Character Alert BG
        m_BgAlert = this.transform.FindChild("GameBoard/BgAlert").gameObject;

        //Character
        m_charSet = this.transform.FindChild("GameBoard/SetExitObjects").gameObject;
        m_charChallenge = this.transform.FindChild("GameBoard/ChallengeObjects").gameObject;
        m_charAnimatior = this.transform.FindChild("GameBoard/ChallengeObjects/CharHead").GetComponent<Animator>();

        //GameOverPopUp
        m_gameOverPopUp = this.transform.FindChild("GameOverPopUp").gameObject;

        m_isSwapMode = false;
        m_isInitialized = true;
        
    }
    
    /// <summary>
    /// Restores the normal-game layout every time, so SetChallengeMode must be called after Open
    /// for a challenge game. The ground box moves up 0.2 per mode step above 3: mode 3 leaves it at
    /// y 0, mode 5 puts it at 0.4 and mode 8 at 1.0.
    /// </summary>
    public void Open()
    {
        checkInitialize();
        
        this.gameObject.SetActive(true);
        m_btReset.SetActive(true);
        
        m_IconPress.SetActive(false);
        m_lbMove.text = "0";
        m_lbMinute.text = "00";
        m_lbSecond.text = "00";
        m_lbMove.fontSize = 26;

        // Touch stays blocked until SetTouchDisabledActive(false) is called; while it is blocked,
        // OnBackPressed swallows the back key.
        SetTouchDisabledActive(true);

        m_uiChange.SetActive(false);

        //Foucs Ground
        m_groundBox.transform.position = new Vector3(0, 0.2f * (TMonoSingleton<GameManager>.Instance.m_mode - 3), 0);

        //Sprite Ready Go Update
        m_spGo.transform.localScale = new Vector3(2, 2, 1);
        // The Go sprite waits hidden at scale 2 so that GoAnimation can shrink it to 1.
        m_spGo.SetActive(false);
        m_spReadyBg.SetActive(true);

        //Character
        this.transform.FindChild("GameBoard/SetExitObjects/CharHead").GetComponent<UI2DSprite>().sprite2D 
            = Resources.Load < Sprite > ( "title02_" + TMonoSingleton<GameManager>.Instance.m_mode);
        // Both the head sprite loaded above, named title02_ plus the mode number, and the hand
        // colour follow m_mode.
        SetCharHandColor();

        m_isSwapMode = false;

        // Registering as CurrentUI lets popups such as UIExit call this panel's BackClose when
        // they close.
        TMonoSingleton<UIManager>.Instance.CurrentUI = this;
        m_challengeClear.SetActive(false);

        m_BgAlert.SetActive(false);

        m_charSet.SetActive(true);
        m_charChallenge.SetActive(false);

        m_gameOverPopUp.SetActive(false);
    }

    /// <summary>
    /// Maps each mode from 3 to 8 to one hand colour; for example, mode 4 gives RGB 150, 209, 81
    /// out of 255. Any other mode keeps the previous colour.
    /// </summary>
    public void SetCharHandColor()
    {
        switch (TMonoSingleton<GameManager>.Instance.m_mode)
        {
            case 3:
                m_charHand.color = new Color(255.0f / 255.0f, 118.0f / 255.0f, 144.0f / 255.0f, 1);
            break;
            case 4:
                m_charHand.color = new Color(150.0f / 255.0f, 209.0f / 255.0f, 81.0f / 255.0f, 1);
            break;
            case 5:
                m_charHand.color = new Color(245.0f / 255.0f, 152.0f / 255.0f, 69.0f / 255.0f, 1);
            break;
            case 6:
                m_charHand.color = new Color(80.0f / 255.0f, 198.0f / 255.0f, 232.0f / 255.0f, 1);
            break;
            case 7:
                m_charHand.color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 1);
            break;
            case 8:
                m_charHand.color = new Color(133.0f / 255.0f, 109.0f / 255.0f, 100.0f / 255.0f, 1);
            break;
        }
    }
    
    public override void Close()
    {
        checkInitialize();

        //Clear board used new game.
        iTween.Stop(); //Wait all animation stop.
        // The iTween.Stop() above takes no arguments, so it halts every iTween in the scene,
        // including a running Go scale or camera shake, before the board is cleared.
        TMonoSingleton<GameManager>.Instance.BoardClear();
        this.gameObject.SetActive(false);
    }
        
    #endregion
    #region Public Methods

    /// <summary>
    /// Counts above 999 need four digits, so the font drops from 26 to 18. It returns to 26 only on
    /// the next Open.
    /// </summary>
    public void SetMove(int _moveConut)
    {
        if (_moveConut > 999)
        {
            m_lbMove.fontSize = 18;
        }
        m_lbMove.text = _moveConut.ToString();
    }

    /// <summary>
    /// Truncates to whole seconds and splits them: 125.7 becomes 125, shown as minutes "02" and
    /// seconds "05".
    /// </summary>
    public void SetRecordTime(float _recordTime)
    {
        m_lbSecond.text = string.Format("{0:00}", (int)_recordTime % 60);
        m_lbMinute.text = string.Format("{0:00}", (int)_recordTime / 60);
    }

    public void SetTouchDisabledActive(bool _isAtive)
    {
        m_touchDisabled.gameObject.SetActive(_isAtive);
    }

    /// <summary>
    /// Handles back in priority order. It cancels swap mode, then treats an open game-over popup as
    /// a request for the result, then swallows the key while touches are blocked. Otherwise it
    /// hides the character and opens the pause menu. Returns false only when this panel is
    /// inactive.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (IsActive())
        {
            if (m_isSwapMode)
            {
                OnClickSwapTilesCancel();

                return true;
            }
            else if(m_gameOverPopUp.activeSelf == true)
            {
                OnClickShowResult();

                return true;
            }
            else if (m_touchDisabled.gameObject.activeSelf)
            {
                return true;
            }
            else
            {
                CharDisAppear();
                TMonoSingleton<UIManager>.Instance.UIPause.Open();
                return true;
            }
        }
        return false;
    }

    //Window 상에서 뒤로 나갈때 생성된 팝업을 모두 종료한 후 게임 UI의 BackClose 가 수행됨.
    public override void BackClose()
    {   
        CharAppear();
    }

    public void ReadyActive(bool _isActive)
    {
        m_spReady.SetActive(_isActive);
    }

    /// <summary>
    /// Starts a timed chain: a 0.2 s shrink of the Go sprite, then a 0.3 s camera shake, then
    /// GoDisAppear hides Go and the ready background. iTween finds each next step by method name on
    /// this gameObject, so renaming GoShakeAniamtion or GoDisAppear breaks the chain.
    /// </summary>
    public void GoAnimation()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.Go);
        m_spGo.SetActive(true);
        iTween.ScaleTo(m_spGo, iTween.Hash("x", 1f, "y", 1f, "time", .2f
                                          , "easetype", iTween.EaseType.easeInCirc
                                          , "oncomplete", "GoShakeAniamtion"
                                          , "oncompletetarget", gameObject));
    }

    public void GoShakeAniamtion()
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", .1f, "y", .1f, "time", .3f
                                                    , "easetype", iTween.EaseType.linear
                                                    , "oncomplete", "GoDisAppear"
                                                    , "oncompletetarget", gameObject));
    }

    public void GoDisAppear()
    {
        m_spGo.SetActive(false);
        m_spReadyBg.SetActive(false);
    }

    /// <summary>
    /// Hides whichever character set belongs to the current mode; CharAppear shows the same set
    /// again.
    /// </summary>
    public void CharDisAppear()
    {
        if(TMonoSingleton<GameManager>.Instance.IsChallenge)
        {
            m_charChallenge.SetActive(false);
        }
        else
        {
            m_charSet.SetActive(false);
        }
    }

    public void CharAppear()
    {
        if (TMonoSingleton<GameManager>.Instance.IsChallenge)
        {
            m_charChallenge.SetActive(true);
        }
        else
        {
            m_charSet.SetActive(true);
        }
    }

    public void OpenPause()
    {
        TMonoSingleton<UIManager>.Instance.UIPause.Open();
    }

    #region SwapTiles
    public void SetSwapTilesLabel(int _num)
    {
        m_lbSwapTilesNum.text = _num.ToString();
    }

    public void SetPressIconActive(bool _isActive)
    {
        m_IconPress.SetActive(_isActive);
    }

    //UI 암막, SwapTiles 사용 모드 on/off
    public void ChangeOn(bool _isOn)
    {
        m_isSwapMode = _isOn;
        m_uiChange.SetActive(_isOn);
    }

    #endregion

    #region Challenge

    /// <summary>
    /// Challenge 모드에서만 사용하는 UI설정
    /// </summary>
    public void SetChallengeMode()
    {
        // Undoes Open's normal layout: it hides the reset button, shows the challenge character
        // instead of the normal set, and starts the normal animation.
        m_btReset.SetActive(false);
        m_charSet.SetActive(false);
        m_charChallenge.SetActive(true);
        m_charAnimatior.Play(kChallengeCharNormal);
    }

    /// <summary>
    /// 게임 종료 후 팝업 Setting.
    /// </summary>
    /// <param name="_isActive">Pop Up 활성상태</param>
    public void SetGameOverPopUp(bool _isActive)
    {
        // Showing the popup pauses the game and leaves swap mode first; hiding it resumes the
        // game.
        if (_isActive)
        {
            TMonoSingleton<SystemManager>.Instance.Pause();

            if (m_isSwapMode)
            {
                OnClickSwapTilesCancel();
            }
        }
        else
        {

            TMonoSingleton<SystemManager>.Instance.Resume();
        }
        m_gameOverPopUp.SetActive(_isActive);
    }

    public void SetChallengeValueActive(bool _isActive, int _score)
    {
        // The text is written even when the panel is being hidden; a score of 30 gives "+30
        // Score".
        m_lbScore.text = "+" + _score + " Score";

        m_challengeClear.SetActive(_isActive);
    }

    public void SetAlertBg()
    {
        // Plays cry only when the background is hidden or layer 0 is not already in the cry state,
        // so repeated calls during the alert do not play it again.
        if (!m_BgAlert.activeSelf || !m_charAnimatior.GetCurrentAnimatorStateInfo(0).IsName(kChallengeCharCryStr))
        {
            m_BgAlert.SetActive(true);
            m_charAnimatior.Play(kChallengeCharCryStr);
        }
    }

    public void SetAnimation()
    {
        if (TMonoSingleton<GameManager>.Instance.IsChallenge)
        {
            // Reads back the seconds label from SetRecordTime, so only the seconds part is
            // compared: "08" plays cry and "45" plays normal.
            if(int.Parse(m_lbSecond.text) <= 10)
            {
                m_charAnimatior.Play(kChallengeCharCryStr);
            }
            else
            {
                m_charAnimatior.Play(kChallengeCharNormal);
            }
        }
    }


    #endregion

    #endregion
    #region Register Events

    public void OnClickReSet()
    {
        // When an interstitial is loaded, the ad is shown and the pause menu opened behind it; the
        // board is reset either way.
        if (TMonoSingleton<DRABEROAdManager>.Instance.IsInterstitalLoaded())
        {
            TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);
            TMonoSingleton<UIManager>.Instance.UIPause.Open();
        }

        Close();
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        // Fades to cream (RGB 255, 252, 236) over 0.2 s and calls GameManager.SetGame while the
        // screen is covered. It then holds for 0.1 s and fades out over 0.2 s.
        TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255.0f / 255.0f, 252.0f / 255.0f, 236.0f / 255.0f), .2f, TMonoSingleton<GameManager>.Instance.SetGame, .2f, null, .1f);
    }
    
    public void OnClickSwapTiles()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        TMonoSingleton<GameManager>.Instance.SwapTilesMode();
    }

    public void OnClickSwapTilesCancel()
    {
        TMonoSingleton<GameManager>.Instance.SwapTilesCancel();
    }
    
    public void OnClickBtPause()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        CharDisAppear();
        TMonoSingleton<UIManager>.Instance.UIPause.Open();
    }

    /// <summary>
    /// 스왑 타일 처음 사용, Magic 버튼 Animation 실행.
    /// </summary>
    public void OpenExclam()
    {
        // The check on the exclamation mark's state means repeated calls do not enable the BtMagic
        // animator again; CloseExclam is the mirror of this method.
        if (!m_spExclam.activeSelf)
        {
            GameObject go = this.transform.FindChild("BtMagic").gameObject;
            go.GetComponent<Animator>().enabled = true;
            m_spExclam.SetActive(true);
        }
    }

    /// <summary>
    /// 스왑 타일 버튼 누를때 발생 Magic Animation 정지 & Exclamation setActive(false).
    /// </summary>
    public void CloseExclam()
    {
        if (m_spExclam.activeSelf)
        {
            GameObject go = this.transform.FindChild("BtMagic").gameObject;
            go.GetComponent<Animator>().enabled = false;
            m_spExclam.SetActive(false);
        }
    }

    public void OnClickContinueGame()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);

        // Continuing costs a rewarded ad. Only a Finished result clears the cry state and alert,
        // hides the popup, resumes play and clears IsChallengeContinue; any other result leaves
        // the popup open. Without a ready ad, the game goes straight to the result.
        if (TMonoSingleton<DRABEROAdManager>.Instance.IsUnityAdsReady(null))
        {
            TMonoSingleton<DRABEROAdManager>.Instance.ShowUnityRewardedAds(new UnityEngine.Advertisements.ShowOptions
            {
                pause = true,
                resultCallback = (result) => {
                    if (result != UnityEngine.Advertisements.ShowResult.Finished) return;
                    m_charAnimatior.Play(kChallengeCharNormal);
                    m_BgAlert.SetActive(false);
                    SetGameOverPopUp(false);
                    TMonoSingleton<GameManager>.Instance.GameContinue();
                    TMonoSingleton<GameManager>.Instance.IsChallengeContinue = false;
                }
            });
        }
        else
        {
            SetGameOverPopUp(false);
            TMonoSingleton<GameManager>.Instance.ChallengeResult();
        }
    }

    public bool IsGameOverPopUpOpen()
    {
        return m_gameOverPopUp.activeSelf;
    }

    public void OnClickShowResult()
    {
        // Hiding the popup first resumes the game before the result is shown.
        SetGameOverPopUp(false);
        TMonoSingleton<GameManager>.Instance.ChallengeResult();
    }
    #endregion
}
