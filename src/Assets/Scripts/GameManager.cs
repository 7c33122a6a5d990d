/*
 * Runs the puzzle game flow as a singleton: title, mode select, play, results, and a challenge run
 * that grows the board by one after each cleared round. Screen changes go through
 * UIFade.DoFadeInOut, passing the next step, e.g. Mode or SetGame, as a callback. m_mode is the
 * board's width and height, and m_mode − 3 indexes the six-entry per-size arrays and the saved
 * best records, so it must stay from 3 to 8. Challenge totals accumulate across rounds until
 * Result shows them.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class GameManager : TMonoSingleton<GameManager>
{
	const string kBestScore = "bestScore";

	PuzzleBoard	m_board;
	/// <summary>
	/// This array and the two below are filled in Initialize; index n holds the id for board size n
	/// + 3, e.g. index 0 is "Achi3".
	/// </summary>
	string []m_achievementId = new string[6];
	
	string []m_boardTimeId = new string[6];
	string []m_boardMovesId = new string[6];

	/// <summary>
	/// Board size for the current game; SetGame passes it as both width and height.
	/// </summary>
	public int m_mode;

	/// <summary>
	/// Read by Result to decide whether the gift button is offered in challenge mode.
	/// </summary>
	public bool IsChallengeContinue;

	bool m_isMoveBest;
	bool m_isTimeBest;
	bool m_isChallenge;

	/// <summary>
	/// Challenge time and move budgets per board size, indexed by m_mode − 3, e.g. a 5 by 5 board
	/// gets 120 and 300.
	/// </summary>
	float []m_challengeTime = { 60, 90, 120, 180, 240, 300 };
	int []m_challengeMove = { 100, 200, 300, 400, 600, 800 };

	bool m_isScoreBest;

	public float m_totalTime;
	public int m_totalMove;
	public int m_totalScore;
	/// <summary>
	/// Set when a non-final challenge round is cleared; OnPause and NextRound check it, and
	/// ModeSelected and SetGame reset it.
	/// </summary>
	bool m_isChallengeLevelComplete;

	public bool IsChallenge
	{
		set{ m_isChallenge = value; }
		get{ return m_isChallenge; }
	}
	
	public bool IsChallengeLevelComplete
	{
		set{ m_isChallengeLevelComplete = value; }
		get{ return m_isChallengeLevelComplete; }
	}
		
	public override void Initialize()
	{
		TMonoSingleton<GameServiceManager>.Instance.Initialize();
		// Only one board is instantiated; SetGame clears and rebuilds it for every game.
		m_board = ((GameObject)Object.Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<Object>("Prefabs/PuzzleBoard"))).GetComponent<PuzzleBoard>();

		for (int n = 0; n < 6; ++n)
		{
			m_achievementId[n] = "Achi" + (n + 3); 
			m_boardTimeId [n] = "boardTime" + (n + 3);
			m_boardMovesId [n] = "boardMoves" + (n + 3); 
		}

		// A successful "swaptiles" purchase adds 10 swaps and saves the user property at once.
		TMonoSingleton<PurchaseManager>.Instance.SetPurchaseCallback("swaptiles", OnPurchasSwapTiles);
	}

	public void OnPurchasSwapTiles(string purchaseId, bool isSuccess)
	{
		if(isSuccess == true)
		{
			TMonoSingleton<UserManager>.Instance.userProperty.swapTilesNum += 10;
			TMonoSingleton<UserManager>.Instance.SaveProperty(true);
		}
	}

	public void Title()
	{
		TMonoSingleton<UIManager>.Instance.UITitle.Open();
		Camera.main.backgroundColor = new Color(254/255.0F, 192/255.0F, 77/255.0F, 1);
	}

	public void TitlePlay()
	{
		TMonoSingleton<UIManager>.Instance.UITitle.Close();
		TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255/255.0F, 252/255.0F, 236/255.0F), 0.2f, Mode, 0.2f, null, 0.1f);
	}

	public void Mode()
	{
		Camera.main.backgroundColor = new Color(251/255.0F, 228/255.0F, 186/255.0F, 1);
		TMonoSingleton<UIManager>.Instance.UIMode.Open();
	}

	public void ModeSelected ()
	{
		TMonoSingleton<UIManager>.Instance.UIMode.Close ();
		m_isChallengeLevelComplete = false;
		TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255/255.0F, 252/255.0F, 236/255.0F), 0.2f, SetGame, 0.2f, null, 0.1f);
	}

	public void ChallengeResult ()
	{

		// Ends a challenge without a cleared round: the current round's moves and time are added
		// to the totals, but no round score is.
		m_totalMove += m_board.moveCount;
		m_totalTime += m_board.playTime;
		TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255/255.0F, 252/255.0F, 236/255.0F), 1f, Result, 0.2f, null, 0.1f);
	}

	public void ResetChallengeValue ()
	{
		m_totalMove = 0;
		m_totalTime = 0;
		m_totalScore = 0;
	}

	public void SetGame()
	{	
		m_board.ClearBlock();
		// The board is built at the origin, then shifted down to its play position.
		m_board.transform.position = new Vector2(0,0);
		m_board.Initialize(m_mode,m_mode);
		m_board.transform.position = new Vector2(0,-0.63F);
		
		TMonoSingleton<UIManager>.Instance.UIGame.Open();

		m_isChallengeLevelComplete = false;

		if(m_isChallenge)
		{
			// Challenge rounds get this size's budgets, e.g. m_mode 4 gives 90 and 200.
			m_board.SetChallengeMode(m_challengeTime[m_mode - 3], m_challengeMove[m_mode - 3]);
			TMonoSingleton<UIManager>.Instance.UIGame.SetRecordTime(m_challengeTime[m_mode - 3]);
			TMonoSingleton<UIManager>.Instance.UIGame.SetChallengeMode();
		}

		TMonoSingleton<UIManager>.Instance.UIGame.SetSwapTilesLabel(TMonoSingleton<UserManager>.Instance.userProperty.swapTilesNum);
		
		// Touch is turned off here; Shuffle is run 0.5 later by name through Invoke, so the method
		// must keep that name.
		TMonoSingleton<TouchManager>.Instance.isTouchEnabled = false;
		
		Invoke("Shuffle", 0.5f);

		if(m_isChallenge)
		{
			// Only a challenge round at size 3 is reported.
			if(m_mode == 3) GoogleAnalytics.Client.SendEventHit("game","start","challange");
		}
		else
		{
			GoogleAnalytics.Client.SendEventHit("game","start","normal", m_mode);
		}
	}

	public void ClearRound()
	{
		TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.Success);
		TMonoSingleton<SoundManager>.Instance.PlayFx(SoundFxType.Applause);


		// bestMode keeps the largest size cleared.
		if(TMonoSingleton<UserManager>.Instance.userProperty.bestMode < m_mode)
		{
			TMonoSingleton<UserManager>.Instance.userProperty.bestMode = m_mode;
		}

		m_isMoveBest = false;
		// Fewer moves or less time counts as better; each new best is saved per size and submitted
		// to that size's leaderboard id.
		if(TMonoSingleton<UserManager>.Instance.userProperty.bestMove[m_mode-3] > m_board.moveCount)
		{
			TMonoSingleton<UserManager>.Instance.userProperty.bestMove[m_mode-3] = m_board.moveCount;
			m_isMoveBest = true;
			TMonoSingleton<GameServiceManager>.Instance.SubmitScore(m_boardMovesId[m_mode - 3], m_board.moveCount);
		}

		m_isTimeBest = false;
		if(TMonoSingleton<UserManager>.Instance.userProperty.bestTime[m_mode-3] > m_board.playTime)
		{
			TMonoSingleton<UserManager>.Instance.userProperty.bestTime[m_mode-3] = m_board.playTime;
			m_isTimeBest = true;
			// Play time is truncated to a whole number for the leaderboard.
			TMonoSingleton<GameServiceManager>.Instance.SubmitScore(m_boardTimeId[m_mode - 3], (int)m_board.playTime);
		}

		TMonoSingleton<GameServiceManager>.Instance.IncrementAchievement(m_achievementId[m_mode-3], 100.0F);
		
		TMonoSingleton<UserManager>.Instance.SaveProperty(true);

		// AddBaordRigid then routes to challenge scoring or to the normal result screen.
		AddBaordRigid();
	}

	public void Stop()
	{
		TMonoSingleton<UIManager>.Instance.UIGame.Close();
		TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255/255.0F, 252/255.0F, 236/255.0F), 0.2f, Mode, 0.2f, null, 0.1f);
	}

	public void BoardClear()
	{
		m_board.ClearBlock();
	}

	public void Shuffle()
	{
		m_board.ShuffleNum();
	}

	public void AddBaordRigid()
	{
		m_board.AddRigid();

		if(m_isChallenge == true)
		{
			ResultChallengeStage();
		}
		else
		{
			TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255/255.0F, 252/255.0F, 236/255.0F), 1f, Result, 0.2f, null, 0.1f);
		}
	}

	public void ResultChallengeStage()
	{
		TMonoSingleton<UIManager>.Instance.UIGame.SetTouchDisabledActive(true);
		m_totalTime += m_board.playTime;
		m_totalMove += m_board.moveCount;

		// Round score, e.g. size 4 with 150 moves and time 70: 200 − 150 = 50, (90 − 70) × 2 = 40,
		// (4 − 2) × 100 = 200, adding 290 to the board score. Unused moves add only when positive,
		// while the time term is added even when negative.
		int moves = m_challengeMove[m_mode - 3] - m_board.moveCount;

		if (moves > 0)
		{
			m_board.score += moves;
		}

		m_board.score += (int)(m_challengeTime[m_mode - 3] - m_board.playTime) * 2;
		m_board.score += (m_mode - 2) * 100;
		m_totalScore += m_board.score;

		// Size 8 is the last challenge round, so the run ends in Result; smaller sizes show the
		// round score and advance through NextRound after 1.6.
		if(m_mode >= 8)
		{
			TMonoSingleton<UIManager>.Instance.UIFade.DoFadeInOut(new Color(255/255.0F, 252/255.0F, 236/255.0F), 1f, Result, 0.2f, null, 0.1f);
		}
		else
		{
			TMonoSingleton<UIManager>.Instance.UIGame.SetChallengeValueActive(true, m_board.score);
			m_isChallengeLevelComplete = true;
			Invoke("NextRound",1.6f);
		}
	}

	public void UpdateFreeGiftTime()
	{
		// Whole seconds since the Unix epoch, both sides converted with ToLocalTime; Result
		// compares the current value with the stored gift times.
		System.TimeSpan timeDiff = System.DateTime.Now.ToLocalTime() - new System.DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		int sec = (int)timeDiff.TotalSeconds;
		TMonoSingleton<UserManager>.Instance.userProperty.freeGiftTime = sec;
		TMonoSingleton<UserManager>.Instance.SaveProperty(true);
	}

	public void UpdateShareFreeGiftTime()
	{
		System.TimeSpan timeDiff = System.DateTime.Now.ToLocalTime() - new System.DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		int sec = (int)timeDiff.TotalSeconds;
		TMonoSingleton<UserManager>.Instance.userProperty.shareGiftTime = sec;
		TMonoSingleton<UserManager>.Instance.SaveProperty(true);
	}

	public void Result()
	{
		TMonoSingleton<UIManager>.Instance.UIGame.Close();
		TMonoSingleton<UIManager>.Instance.UIResult.Open();
		TMonoSingleton<UIManager>.Instance.UIResult.SetLabels(m_isChallenge);

		if(m_isChallenge == true)
		{
			// In challenge mode only the total score can be a new best; total moves and time are
			// shown without a best flag.
			m_isScoreBest = false;
			if(TMonoSingleton<UserManager>.Instance.userProperty.bestScore < m_totalScore)
			{
				TMonoSingleton<UserManager>.Instance.userProperty.bestScore = m_totalScore;
				m_isScoreBest = true;
				TMonoSingleton<GameServiceManager>.Instance.SubmitScore(kBestScore, m_totalScore);
				TMonoSingleton<UserManager>.Instance.SaveProperty(true);
			}

			TMonoSingleton<UIManager>.Instance.UIResult.SetResultScore(m_totalScore);
			TMonoSingleton<UIManager>.Instance.UIResult.SetBestScore(TMonoSingleton<UserManager>.Instance.userProperty.bestScore, m_isScoreBest);
			TMonoSingleton<UIManager>.Instance.UIResult.SetBestMove(m_totalMove, false);
			TMonoSingleton<UIManager>.Instance.UIResult.SetBestTime(m_totalTime, false);
		}
		else
		{
			TMonoSingleton<UIManager>.Instance.UIResult.SetResultMoves(m_board.moveCount);
			TMonoSingleton<UIManager>.Instance.UIResult.SetResultTime(m_board.playTime);
			TMonoSingleton<UIManager>.Instance.UIResult.SetBestMove(TMonoSingleton<UserManager>.Instance.userProperty.bestMove[m_mode-3], m_isMoveBest);
			TMonoSingleton<UIManager>.Instance.UIResult.SetBestTime(TMonoSingleton<UserManager>.Instance.userProperty.bestTime[m_mode-3], m_isTimeBest);
		}

		System.TimeSpan timeDiff = System.DateTime.Now.ToLocalTime() - new System.DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		int time = (int)timeDiff.TotalSeconds;

		// The video gift button needs more than 600 seconds since freeGiftTime and a ready ad; in
		// challenge mode IsChallengeContinue must also be true.
		if(time - TMonoSingleton<UserManager>.Instance.userProperty.freeGiftTime > 600 && TMonoSingleton<DRABEROAdManager>.Instance.IsUnityAdsReady())
		{
			if(m_isChallenge == true)
			{
				if(IsChallengeContinue == true)
					TMonoSingleton<UIManager>.Instance.UIResult.OpenGiftButton();
			}
			else
			{
				TMonoSingleton<UIManager>.Instance.UIResult.OpenGiftButton();
			}
		}

		// The share gift has its own 600-second cooldown, independent of ads.
		if(time - TMonoSingleton<UserManager>.Instance.userProperty.shareGiftTime > 600)
		{
			TMonoSingleton<UIManager>.Instance.UIResult.OpenShareFreeGift();
		}
	}

	public void Clear()
	{
		TMonoSingleton<UIManager>.Instance.UIGame.Close();
		Title();
	}

	public void NextRound ()
	{
		// After a round is marked complete, the next round starts only if the game screen is still
		// current, so leaving it during the 1.6 wait cancels the advance.
		if(m_isChallengeLevelComplete && TMonoSingleton<UIManager>.Instance.CurrentUI != TMonoSingleton<UIManager>.Instance.UIGame) return;

		m_mode++;
		SetGame();
	}

	public bool IsGameStart()
	{
		return m_board.IsStart;
	}

	public void SwapTilesMode()
	{
	
		if(TMonoSingleton<UserManager>.Instance.userProperty.swapTilesNum > 0)
		{
			TMonoSingleton<UIManager>.Instance.UIGame.ChangeOn(true);
			m_board.SetMagicMode();
		}
		else
		{
			TMonoSingleton<UIManager>.Instance.UIStore.Open();
		}
	}

	public void SwapTilesCancel()
	{
		m_board.CanCelMagic();
	}

	public void GameContinue()
	{
		// Continuing adds about one sixth of the size's time, e.g. 60 becomes about 70 with about
		// 10 shown as record time, and restores the full move budget.
		m_board.SetChallengeMode(m_challengeTime[m_mode - 3] * 0.1667F + m_challengeTime[m_mode - 3], m_challengeMove[m_mode - 3]);
		TMonoSingleton<UIManager>.Instance.UIGame.SetRecordTime(m_challengeTime[m_mode - 3] * 0.1667F);
		m_board.SetCountting();
	}
}
