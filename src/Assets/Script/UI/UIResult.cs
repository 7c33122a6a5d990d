/*
 * Drives the end-of-round result screen. Initialize caches labels and objects found by fixed child
 * paths and shows the game-service button that matches the running platform; Open resets the
 * screen for the current GameManager mode, and SetLabels plus the Set* methods fill in captions
 * and numbers. Open also starts a self-rescheduling confetti chain that spawns up to 65 paper
 * sprites, which Close destroys. The menu, retry and next buttons close the screen and fade into a
 * GameManager action, in modes 5 and above possibly after an interstitial ad. Both the
 * rewarded-video gift and the share gift add one swap tile to the saved user record.
 */
using UnityEngine;
using ChartboostSDK;
using System.Collections;
using System.Collections.Generic;
using PelbeLor;
using PelbeLor.Library.Unity;
using UnityEngine.Advertisements;
using System;

public class UIResult : UIBase
{
    public GameObject Paper;
	private UILabel m_lbResultMove;
	private UILabel m_lbResultMinute;
	private UILabel m_lbResultSecond;
    private UILabel m_lbBestMove;
    private UILabel m_lbBestMinute;
    private UILabel m_lbBestSecond;
	private UIButton m_btNext;
	private UILabel m_lbTitle;
	private UILabel m_lbTime;
	private UILabel m_lbMoves;
    private UILabel m_lbBestMoves;
    private UILabel m_lbBestTime;

    private GameObject m_spBestScoreNew;
    private GameObject m_spChallengeBg;
    private GameObject m_spBg;
    private UILabel m_lbScore;

	private GameObject m_btGift;
    private UI2DSprite m_charHand;
    /// <summary>
    /// Holds every spawned paper so ClearPaper can destroy them; m_paperCount counts spawned pieces
    /// and stops the chain at 65.
    /// </summary>
    private List<GameObject> m_paperList;
    private int m_paperCount;

    private GameObject m_freeGiftPopUp;
    private GameObject m_resultChar;
    private GameObject m_resultChallengeChar;
    private GameObject m_shareFreeGift;
    /// <summary>
    /// Set to true only when a share actually granted the share gift; Open and
    /// ShowFreeGiftPopUpDelay clear it.
    /// </summary>
    private bool m_isClickShare;
    public bool IsClickShare { get { return m_isClickShare; } }

	public override void Initialize()
	{
		m_isInitialized                     = true;
        m_paperList                         = new List<GameObject>();
		m_lbResultMove                      = transform.FindChild("MovePanel/LbMove").GetComponent<UILabel>();
		m_lbResultMinute                    = transform.FindChild("TimePanel/LbMinute").GetComponent<UILabel>();
		m_lbResultSecond                    = transform.FindChild("TimePanel/LbSecond").GetComponent<UILabel>();
        m_lbBestMove                        = transform.FindChild("InnerPanel/BestMove/LbMove").GetComponent<UILabel>();
        m_lbBestMinute                      = transform.FindChild("InnerPanel/BestRecord/LbMinute").GetComponent<UILabel>();
        m_lbBestSecond                      = transform.FindChild("InnerPanel/BestRecord/LbSecond").GetComponent<UILabel>();
		m_lbTitle                           = transform.FindChild("InnerPanel/LbTitle").GetComponent<UILabel>();
		m_lbTime                            = transform.FindChild("InnerPanel/LbTime").GetComponent<UILabel>();
		m_lbMoves                           = transform.FindChild("MovePanel/LbMoves").GetComponent<UILabel>();
        m_lbBestMoves                       = transform.FindChild("InnerPanel/LbBestMoves").GetComponent<UILabel>();
        m_lbBestTime                        = transform.FindChild("InnerPanel/LbBestTime").GetComponent<UILabel>();
        m_lbScore                           = transform.FindChild("LbScore").GetComponent<UILabel>();
        m_spBestScoreNew                    = transform.FindChild("InnerPanel/SpScoreNew").gameObject;
		m_btNext                            = transform.FindChild("InnerPanel/BtNext").GetComponent<UIButton>();
		m_btGift                            = transform.FindChild("InnerPanel/BtFreeGift").gameObject;
        m_charHand                          = transform.FindChild("SetExitObjects/CharHead/CharHand").GetComponent<UI2DSprite>();
        m_freeGiftPopUp                     = transform.FindChild("GiftBoard").gameObject;
        // Overwrites whatever prefab was assigned to the public Paper field with the one loaded
        // from Resources.
        Paper                               = Resources.Load("Prefabs/Paper") as GameObject;
        m_resultChar                        = transform.FindChild("SetExitObjects").gameObject;
        m_resultChallengeChar               = transform.FindChild("SetChallengeChar").gameObject;
        m_shareFreeGift                     = transform.FindChild("InnerPanel/ShareFree").gameObject;
        m_spChallengeBg                     = transform.FindChild("BoardBgSet/challengeBoardBg").gameObject;
        m_spBg                              = transform.FindChild("BoardBgSet/BoardBg").gameObject;

        // The iOS button is hidden before the switch, so on platforms other than Android and
        // iPhone it stays hidden while the Android button keeps its scene state.
        transform.FindChild("TopLeft/BtIosGameService").gameObject.SetActive(false);

        switch (Application.platform)
        {
        case RuntimePlatform.Android:
            transform.FindChild("TopLeft/BtIosGameService").gameObject.SetActive(false);
            transform.FindChild("TopLeft/BtAndroidGameService").gameObject.SetActive(true);
            break;
        case RuntimePlatform.IPhonePlayer:
            transform.FindChild("TopLeft/BtIosGameService").gameObject.SetActive(true);
            transform.FindChild("TopLeft/BtAndroidGameService").gameObject.SetActive(false);
            break;
        }
	}

    /// <summary>
    /// While shown, back acts exactly like the menu button and reports the press as handled;
    /// otherwise it returns false.
    /// </summary>
    public override bool OnBackPressed()
    {
        if (IsActive())
        {
            OnClickMenu();
            return true;
        }
        return false;
    }

	public void Open()
	{
        // Resets the counter before MakePapers so each opening gets a fresh batch of 65 pieces.
        m_paperCount = 0;
		checkInitialize();
		gameObject.SetActive(true);
        m_btGift.SetActive(false);
        // Needed on every open because SetLabels(true) disables the Next button and
        // SetLabels(false) never re-enables it.
        UpdateNextButton();
        // The head sprite is chosen by name from the mode, e.g. mode 4 loads "title02_4".
        transform.FindChild("SetExitObjects/CharHead").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("title02_" + TMonoSingleton<GameManager>.Instance.m_mode);
        SetCharHandColor();
        m_freeGiftPopUp.SetActive(false);
        m_spBestScoreNew.SetActive(false);
        m_shareFreeGift.SetActive(false);
        MakePapers();
        m_isClickShare = false;
	}
    /// <summary>
    /// Challenge results reuse the normal labels with other captions: the moves label shows best
    /// score, the minute and second labels are hidden, the score label is shown and Next is
    /// disabled. The normal branch restores the normal captions and character but leaves the Next
    /// button to UpdateNextButton.
    /// </summary>
    public void SetLabels(bool _isChallenge)
    {
        if(_isChallenge)
        {
            m_lbTitle.text = "Challenge Mode Result!";
            m_lbTime.text = "Score";
            m_lbMoves.text = "Best Score";
            m_lbBestMoves.text = "Total Moves";
            m_lbBestTime.text = "Total Time";
            m_spBg.SetActive(false);
            m_spChallengeBg.SetActive(true);
            m_lbResultMinute.gameObject.SetActive(false);
            m_lbResultSecond.gameObject.SetActive(false);
            m_lbScore.gameObject.SetActive(true);

            m_btNext.GetComponent<UIButtonScale>().enabled = false;
            m_btNext.enabled = false;
            m_btNext.UpdateColor(false, true);
            m_resultChar.SetActive(false);
            m_resultChallengeChar.SetActive(true);
        }
        else
        {
            // The format repeats the mode number, e.g. mode 5 gives "5x5 Clear! Congratulations!".
            m_lbTitle.text = string.Format("{0}x{0} Clear! Congratulations!", TMonoSingleton<GameManager>.Instance.m_mode);
            m_lbTime.text = "TIME";
            m_lbMoves.text = "MOVES";
            m_lbBestMoves.text = "Best Moves";
            m_lbBestTime.text = "Best Time";
            m_spBg.SetActive(true);
            m_spChallengeBg.SetActive(false);
            m_lbResultMinute.gameObject.SetActive(true);
            m_lbResultSecond.gameObject.SetActive(true);
            m_lbScore.gameObject.SetActive(false);
            m_resultChar.SetActive(true);
            m_resultChallengeChar.SetActive(false);
        }
    }
	/// <summary>
	/// Destroys the confetti before hiding so reopening starts with an empty PaperSet.
	/// </summary>
	public override void Close()
	{
        ClearPaper ();
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Re-shows only the character group matching the current game type; it hides nothing.
	/// </summary>
	public override void BackClose()
	{
        if(TMonoSingleton<GameManager>.Instance.IsChallenge)
        {
            m_resultChallengeChar.SetActive(true);    
        }
        else
        {
			m_resultChar.SetActive(true);
        }
	}
    /// <summary>
    /// Tints the hand for modes 3 to 8; any other mode keeps the tint from the previous opening.
    /// </summary>
    public void SetCharHandColor()
    {
        switch(TMonoSingleton<GameManager>.Instance.m_mode)
        {
        case 3:
            m_charHand.color = new Color(1f,0.4627451f, 0.5647059f, 1f );
            break;
        case 4:
            m_charHand.color = new Color( 0.5882353f, 0.81960785f, 0.31764707f, 1f  );
            break;
        case 5:
            m_charHand.color = new Color( 0.9607843f, 0.59607846f, 0.27058825f, 1f  );
            break;
        case 6:
            m_charHand.color = new Color( 0.3137255f, 0.7764706f, 0.9098039f, 1f );
            break;
        case 7:
            m_charHand.color = new Color( 1f,1f,1f, 1f  );
            break;
        case 8:
            m_charHand.color = new Color( 0.52156866f, 0.42745098f, 0.39215687f, 1f );
            break;
        }
    }
    /// <summary>
    /// Each call spawns one piece and, until 65 exist, schedules itself again after 0 to 0.099
    /// seconds. Invoke finds the method by name, so renaming it breaks the chain.
    /// </summary>
    public void MakePapers()
    {
        if( m_paperCount < 65 )
        {
            var obj = Instantiate(Paper) as GameObject;
            obj.transform.parent = transform.FindChild("PaperSet");
            // Random.Range with ints excludes the upper bound, so x falls in -1.0 to 0.999 and y
            // in 1.4 to 5.999 world units.
            obj.transform.position = new Vector3(UnityEngine.Random.Range(-1000,1000)*0.001f, UnityEngine.Random.Range(1400,6000)*0.001f, 1.0f);
            float _scale = UnityEngine.Random.Range(800,1550)*0.001f;
            obj.transform.localScale = new Vector3( _scale, _scale, 1f );
            // Colors cycle by spawn index: pieces 0, 3, 6 get the first color, 1, 4, 7 the second,
            // and 2, 5, 8 the third.
            if( m_paperCount%3 == 0 )
            {
                obj.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().color = new Color( 0.9674f, 0.2705f, 0.403f, 1f );
            }
            else if( m_paperCount%3 == 1 )
            {
                obj.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().color = new Color( 1f, 0.713f, 0f, 1f );
            }
            else
            {
                obj.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().color = new Color( 0.094f, 0.729f, 0.894f, 1f );
            }
            m_paperCount++;
            m_paperList.Add( obj );
            Invoke( "MakePapers", UnityEngine.Random.Range(0,100)*0.001f );
        }
    }
	/// <summary>
	/// In modes 5 and above the interstitial is requested without the loaded check that retry and
	/// next use; the screen then closes and GameManager.Mode is handed to the fade as the delegate.
	/// </summary>
	public void OnClickMenu()
	{
        if(TMonoSingleton<GameManager>.Instance.m_mode >= 5)
        {
            TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);
        }
        Close();

        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(1f, 0.98823529411f, 0.92549019607f), 0.2f, GameManager.Instance.Mode, 0.2f, null, 0.1f, string.Empty);
	}
	
	/// <summary>
	/// In modes 5 and above an interstitial plus the pause UI appear only when an ad is loaded. A
	/// challenge retry sets mode 3, flags the challenge as continuing and resets challenge values
	/// before the fade starts, so they are in place when SetGame is called.
	/// </summary>
	public void OnClickReTry()
	{
        if(TMonoSingleton<GameManager>.Instance.m_mode >= 5)
        {
            if(TMonoSingleton<DRABEROAdManager>.Instance.IsInterstitalLoaded())
            {
                TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);
                TMonoSingleton<UIManager>.Instance.UIPause.Open();
            }
        }
        Close();

        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        if(TMonoSingleton<GameManager>.Instance.IsChallenge)
        {
            TMonoSingleton<GameManager>.Instance.m_mode = 3;
            TMonoSingleton<GameManager>.Instance.IsChallengeContinue = true;
            GameManager.Instance.ResetChallengeValue();
        }
		TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(1f, 0.98823529411f, 0.92549019607f), 0.2f, GameManager.Instance.SetGame, 0.2f, null, 0.1f, string.Empty);
	}
	
	/// <summary>
	/// The ad check runs in any mode from 5 up, but from mode 8 on nothing else happens: no sound,
	/// no close and no fade into NextRound.
	/// </summary>
	public void OnClickNext()
	{
	    if(TMonoSingleton<GameManager>.Instance.m_mode >= 5)
        {
            if(TMonoSingleton<DRABEROAdManager>.Instance.IsInterstitalLoaded())
            {
                TMonoSingleton<DRABEROAdManager>.Instance.ShowAdMobInterstisial(true);
                TMonoSingleton<UIManager>.Instance.UIPause.Open();
            }
        }

        if(TMonoSingleton<GameManager>.Instance.m_mode < 8)
        {
            TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
            Close();
            TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(1f, 0.98823529411f, 0.92549019607f), 0.2f, GameManager.Instance.NextRound, 0.2f, null, 0.1f, string.Empty);
        }
	}

	public void OpenGiftButton()
	{
        m_btGift.SetActive(true);
	}

	/// <summary>
	/// The cast truncates before the arithmetic, e.g. 125.7 seconds becomes 125, shown as "02"
	/// minutes and "05" seconds.
	/// </summary>
	public void SetResultTime(float _time )
	{
		m_lbResultSecond.text = string.Format("{0:00}",(int)_time%60);
		m_lbResultMinute.text = string.Format("{0:00}",(int)_time/60);
	}

	public void SetResultMoves(int _moves)
	{
		m_lbResultMove.text = _moves.ToString();
	}

    public void SetResultScore(int _score)
    {
        m_lbScore.text = _score.ToString();
    }

	/// <summary>
	/// Writes into the moves label, which SetLabels(true) captions as best score in challenge mode,
	/// and toggles the new-record badge.
	/// </summary>
	public void SetBestScore(int _score, bool _isNew)
	{
		m_lbResultMove.text = _score.ToString();
        if(_isNew)
        {
            m_spBestScoreNew.SetActive(true);
        }
        else
        {
            m_spBestScoreNew.SetActive(false);
        }
	}

	/// <summary>
	/// Same formatting as SetResultTime; minutes are not wrapped at 60, so 3725 seconds shows "62"
	/// and "05".
	/// </summary>
	public void SetBestTime( float _playTime, bool _isNew )
	{
		m_lbBestSecond.text = string.Format("{0:00}",(int)_playTime%60);
		m_lbBestMinute.text = string.Format("{0:00}",(int)_playTime/60);
        if(_isNew)
        {
            transform.FindChild("InnerPanel/BestRecord/SpNew").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("InnerPanel/BestRecord/SpNew").gameObject.SetActive(false);
        }
	}

    public void SetBestMove( int _moveCount, bool _isNew )
    {
        m_lbBestMove.text = _moveCount.ToString();
        if(_isNew)
        {
			transform.FindChild("InnerPanel/BestMove/SpNew").gameObject.SetActive(true);
        }
        else
        {
			transform.FindChild("InnerPanel/BestMove/SpNew").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the Next button to enabled each time, then disables and greys it in mode 8.
    /// </summary>
    public void UpdateNextButton()
	{ 
		m_btNext.enabled = true; 
		m_btNext.transform.GetComponent<UIButtonScale>().enabled = true;
		if(TMonoSingleton<GameManager>.Instance.m_mode == 8)
		{
			m_btNext.transform.GetComponent<UIButtonScale>().enabled = false;
			m_btNext.enabled = false;
			m_btNext.UpdateColor(false, true);
		}
	}

	/// <summary>
	/// Does nothing unless a rewarded ad is ready. Only a Finished result grants the gift; skipped
	/// or failed views give nothing.
	/// </summary>
	public void OnClickFreeGift()
	{
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
		if(TMonoSingleton<DRABEROAdManager>.Instance.IsUnityAdsReady(null))
        {
            TMonoSingleton<DRABEROAdManager>.Instance.ShowUnityRewardedAds(new ShowOptions {
                pause = true,
                resultCallback = result => 
                {
                    if (result != ShowResult.Finished) return;
                    // Adds one swap tile and saves the whole user record at once, so the reward
                    // survives a restart.
                    TMonoSingleton<UserManager>.Instance.userProperty.swapTilesNum++;
                    TMonoSingleton<UserManager>.Instance.SaveProperty(true);
                    TMonoSingleton<GameManager>.Instance.UpdateFreeGiftTime();
                    m_btGift.SetActive(false);
                    // Hides the gift button so the reward cannot be claimed twice, then shows the
                    // pop-up half a second later.
                    Invoke( "ShowFreeGiftPopUp", 0.5f );
                }
            });
        }
	}
    /// <summary>
    /// The tween is reset before playing so the board slides in from its start position every time.
    /// </summary>
    public void ShowFreeGiftPopUp()
    {
        m_freeGiftPopUp.SetActive(true);
        transform.FindChild("GiftBoard").GetComponent<TweenPosition>().ResetToBeginning();
        transform.FindChild("GiftBoard").GetComponent<TweenPosition>().PlayForward();
    }
    public void OnClickGameService()
    {
        TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.ButtonPress);
        TMonoSingleton<UIManager>.Instance.UIGameService.Open();
    }

	/// <summary>
	/// Waits for the end of the frame so the full rendered screen can be read into an RGB24 texture
	/// of screen size, then shares it with a text built from the current labels.
	/// </summary>
	IEnumerator ScreenshotShare() {
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

        string mode = TMonoSingleton<GameManager>.Instance.m_mode.ToString();
        string address = "http://slidegame.example/get";
        string shareString = string.Empty;
        if(TMonoSingleton<GameManager>.Instance.IsChallenge)
        {
            // The challenge text reads the score label and the moves label, which SetBestScore
            // fills with the best score.
            shareString = string.Format("{0} in #SlidetheNUMBER Challenge. Best score is {1}. Can you beat it? [{2}]",m_lbScore.text, m_lbResultMove.text, address); 
        }
        else
        {
            shareString = string.Format("I cleared the {0}x{0} mode by moving {1} times & {2}:{3} in #SlidetheNUMBER. Can  you beat it? [{4}]", TMonoSingleton<GameManager>.Instance.m_mode, m_lbResultMove.text, m_lbResultMinute.text, m_lbResultSecond.text, address); 
        }
		UM_ShareUtility.ShareMedia("Slide The NUMBER",  shareString, tex);

		// The gift is granted only while the share-gift label is visible, and hiding it means a
		// second share on the same screen grants nothing. It is granted right after the share call
		// returns.
		if(m_shareFreeGift.activeSelf)
		{
			m_shareFreeGift.SetActive(false);
			TMonoSingleton<UserManager>.Instance.userProperty.swapTilesNum++;
			TMonoSingleton<UserManager>.Instance.SaveProperty(true);
            TMonoSingleton<GameManager>.Instance.UpdateShareFreeGiftTime();
            m_isClickShare = true;
		}
        // Releases the screenshot texture once the share call has returned.
        DestroyImmediate (tex);
	}

    /// <summary>
    /// Clears the share flag, then shows the gift pop-up after the given delay.
    /// </summary>
    public void ShowFreeGiftPopUpDelay(float _time)
    {
        m_isClickShare = false;
        Invoke("ShowFreeGiftPopUp", _time);
    }

    /// <summary>
    /// Same effect as ShareFreeLabelOpen: shows the share-gift label that makes the next share
    /// grant a swap tile.
    /// </summary>
    public void OpenShareFreeGift()
    {
		m_shareFreeGift.SetActive(true);
    }

    public void ShareFreeLabelOpen()
    {
		m_shareFreeGift.SetActive(true);
    }

	/// <summary>
	/// The coroutine is started by name, so renaming ScreenshotShare breaks the share button.
	/// </summary>
	public void OnClickShare()
	{
		StartCoroutine( "ScreenshotShare" );
	}

    /// <summary>
    /// Destroys every tracked paper and empties the list so Close leaves no confetti behind.
    /// </summary>
    public void ClearPaper()
    {
        foreach (GameObject paper in m_paperList)
        {
            Destroy( paper );
        }
        m_paperList.Clear();
    }

}
