/*
 * Owns the grid of PuzzleBlock tiles and runs a round. Initialize builds and lays out the tiles,
 * ShuffleNum scrambles them with random legal slides, and Countting runs the countdown that sets
 * m_isStart. Update then keeps the clock and polls the touch while a drag is armed. A slide goes
 * from a tile's CanMove into SetCanMoveList, then to MoveAll while dragging and to SwapAll on
 * release, after which CheckOrder decides whether the round is cleared. In magic mode MagicBlock
 * swaps two picked tiles instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelbeLor;
using PelbeLor.Library.Unity;

public class PuzzleBoard : MonoBehaviour
{
	#region enum
	public enum MOVE
	{
		LEFT,
		RIGHT,
		UP,
		DOWN
	}
	#endregion

	#region const or readonly
	private const int m_kWidthOffset = 10;
	private const int m_kHeightOffset = 10; //블럭 하나의 예상 픽셀
	private const float m_kBoardOffset = 15f; //보드 크기 추가분
	/// <summary>
	/// Seconds of playTime without a tile touch before Update opens the exclam hint.
	/// </summary>
	private const float m_exclamTime = 6.0f;
	#endregion

	#region field
	public GameObject PuzzleBlock;
	int m_widthBlock = 3;
	int m_heightBlock = 3;

	float m_touchPressTime;
	float m_posStep;
	bool m_isMagicFirst = false;
	bool m_isStart = false;

	public int moveCount = 0;
	public float playTime = 0f;
	public float limitTime;
	public int score;

	public bool IsblockTouch = false;

	int m_shuffleCount = 0;

	/// <summary>
	/// Tiles armed by the current slide, ordered from the touched tile to the one next to the
	/// blank.
	/// </summary>
	List<PuzzleBlock> m_moveableBlockList;
	bool m_isIconActive = false;
	List<PuzzleBlock> m_puzzleBlockList;
	PuzzleBlock m_currentClickedBlock;
	PuzzleBlock m_blankBlock;
	PuzzleBlock m_magicBlock;
	int m_couttingNum;
	/// <summary>
	/// playTime of the latest tile touch or shuffle step, compared against m_exclamTime.
	/// </summary>
	float m_blockTouchTime;
	bool m_isChallenge = false;
	#endregion

	#region property
	public int Width
	{
		get { return m_widthBlock; }
	}
	public int Height
	{
		get { return m_heightBlock; }
	}
	public float TouchPressTime
	{
		get { return m_touchPressTime; }
	}
	public float PosStep
	{
		get { return m_posStep; }
	}
	public bool IsMagicFrist
	{
		get { return m_isMagicFirst; }
	}
	public bool IsStart
	{
		get { return m_isStart; }
	}
	#endregion

	#region method

	void Start () 
	{
		m_moveableBlockList = new List<PuzzleBlock>();
		m_puzzleBlockList = new List<PuzzleBlock>();
		m_currentClickedBlock = null;
	}

	public void Update()
	{
		if(m_isStart)
		{
			playTime += Time.deltaTime;

			// Challenge mode shows the time left and sets the alert background each frame in the
			// last ten seconds; otherwise elapsed time is shown, capped at 5999 seconds.
			if(m_isChallenge)
			{
				if(limitTime - playTime > 0)
				{
					UIManager.Instance.UIGame.SetRecordTime(limitTime - playTime);
					if(limitTime - playTime <= 10)
					{
						UIManager.Instance.UIGame.SetAlertBg ();
					}
				}
				else
				{
					UIManager.Instance.UIGame.SetRecordTime(0.0f);
					m_isStart = false;

					// On timeout, if continuing is allowed and the ad manager reports ready, a
					// game-over popup is shown instead of the result.
					if(GameManager.Instance.IsChallengeContinue)
					{
						if(DRABEROAdManager.Instance.IsUnityAdsReady())
						{
							UIManager.Instance.UIGame.SetGameOverPopUp(true);
						}
						else
						{
							GameManager.Instance.ChallengeResult();
						}
					}
					else
						GameManager.Instance.ChallengeResult();
				}
			}
			else
				if(playTime >= 5999)
					UIManager.Instance.UIGame.SetRecordTime(5999f);
				else
					UIManager.Instance.UIGame.SetRecordTime(playTime);

			if(playTime - m_blockTouchTime > m_exclamTime)
			{
				UIManager.Instance.UIGame.OpenExclam();
			}
			else
			{
				UIManager.Instance.UIGame.CloseExclam();
			}

			// While a drag is armed, each frame refreshes the idle timer and adds to
			// m_touchPressTime; past one second the press icon is shown once.
			if(IsblockTouch)
			{
				m_blockTouchTime = playTime;

				m_touchPressTime +=Time.deltaTime;
				if(m_touchPressTime > 1.0f && !m_isIconActive)
				{
					UIManager.Instance.UIGame.SetPressIconActive(true);
					m_isIconActive = true;
				}

				// Stays the zero vector on frames without a touch; passed to TouchEnded, it makes
				// IsCancel report no cancel, so the slide commits.
				Vector3 _pos = default(Vector3); 
				if(Input.touchCount > 0 )
				{
					Touch touch = Input.GetTouch(0);
					_pos = Camera.main.ScreenToWorldPoint(touch.position);

					if(touch.phase == TouchPhase.Moved)
						MoveAll(_pos);
				}
				
				if(Input.GetMouseButtonUp(0) && null != m_currentClickedBlock)
				{
					IsblockTouch = false;
					m_isIconActive = false;
					m_currentClickedBlock.TouchEnded(_pos);
				}
			}
		}
	}

	public void Initialize(int width, int height)
	{
		m_touchPressTime = 0f;
		transform.localScale = new Vector3(1, 1);
		moveCount = 0;
		playTime = 0;
		m_blockTouchTime = 0;
		m_isStart = false;
		m_couttingNum = 1;
		m_widthBlock = width;
		m_heightBlock = height;
		IsblockTouch = false;
		m_isChallenge = false;
		score = 0;
		m_isMagicFirst = false;

		// Cell pitch in sprite pixels is the tile texture size plus 10. Tiles are placed at 0.01
		// world units per pixel, and the background covers the grid plus 15 pixels.
		int widthOffset = PuzzleBlock.GetComponent<SpriteRenderer>().sprite.texture.width + m_kWidthOffset;
		int heightOffset = PuzzleBlock.GetComponent<SpriteRenderer>().sprite.texture.height + m_kHeightOffset;

		SpriteRenderer bg = transform.FindChild("Bg").GetComponent<SpriteRenderer>();
		bg.transform.localScale =new Vector3((widthOffset * m_widthBlock + m_kBoardOffset)/bg.sprite.texture.width,
		                                 	 (heightOffset * m_heightBlock + m_kBoardOffset) / bg.sprite.texture.height);

		int blockCount = m_widthBlock * m_heightBlock;

		for (int y = 0; y < m_heightBlock; y++) 
		{
			for (int x = 0; x < m_widthBlock; x++) 
			{
				// Numbers run row by row from 1, and the cell where newNum equals blockCount is
				// the blank: on 3x3, tiles 1-8 fill the grid and cell (2,2) is the blank numbered
				// 9.
				int newNum = y * m_heightBlock + x + 1;

				GameObject newBlock = Instantiate(PuzzleBlock) as GameObject;
				newBlock.transform.parent = transform;
				newBlock.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				// Centred on the board: on a 3-wide board, x 0, 1 and 2 map to -1, 0 and 1
				// pitches, and y 0 is the top row.
				newBlock.transform.position = new Vector3(
					(x - (m_widthBlock - 1) / 2f) * widthOffset * 0.01f,
					(m_heightBlock - 1 - y - (m_heightBlock - 1) / 2f) * heightOffset * 0.01f);

				PuzzleBlock pBlock = newBlock.GetComponent<PuzzleBlock>();
				pBlock.Initialize(newNum + ((newNum > blockCount) ? -1 : 0), x, y, newNum == blockCount, this);

				m_puzzleBlockList.Add(pBlock);

				if(newNum == blockCount)
					m_blankBlock = pBlock;
			}
		}
		// A background scaled past 31.5 shrinks the whole board to that width. m_posStep is then
		// taken as the world distance between the first two tiles; Move and IsCancel use it as one
		// cell.
		if(bg.transform.localScale.x > 31.5f)
		{
			transform.localScale = new Vector3(31.5f / bg.transform.localScale.x,31.5f / bg.transform.localScale.x);
			m_posStep = m_puzzleBlockList[1].transform.position.x - m_puzzleBlockList[0].transform.position.x;
		}
	}

	public void ShuffleNum()
	{
		StartCoroutine("Shuffle");	
	}

	IEnumerator Shuffle()
	{
		m_moveableBlockList.Clear();
		UIManager.Instance.UIGame.ReadyActive(true);
		
		float shuffleTime = 0;
		SoundManager.Instance.PlayFx(SoundFxType.Ready);

		// The first Width-1 entries hold the cells in the blank's row and the next Width-1 hold
		// the cells in its column, with the blank left out.
		var tempSwapAbleNumm = new int[(m_widthBlock - 1) * 2];
		int tempDiv=0;
		int tempMod=0;
		bool IsWidth = true;

		// Steps are Height squared times 5, or 100 above width 7, or Height squared times 2 at
		// width 7. Each step waits 2/(count*2) seconds, so the waits add up to about one second: a
		// 4x4 board gives 80 steps of 0.0125 s.
		float shuffleTimeCount = m_heightBlock * m_heightBlock * 5;

		if(m_widthBlock > 7)
			shuffleTimeCount = 100f;
		else if(m_widthBlock > 6)
			shuffleTimeCount = m_heightBlock * m_heightBlock * 2;

		while(m_shuffleCount < shuffleTimeCount)
		{
			// Leaving the game screen stops the shuffle and resets the step counter.
			if(false == UIManager.Instance.UIGame.gameObject.activeSelf)
			{
				m_shuffleCount = 0;
				yield break;
			}
			
			for (int i = 0; i < 2; i++) 
			{
				tempMod = m_blankBlock.Pos  % m_widthBlock;
				tempDiv = m_blankBlock.Pos  / m_widthBlock;
				int tempCount = 0;
				
				m_blockTouchTime = playTime;
				
				for(int j = 0; j < m_widthBlock; j++)
				{
					if(tempDiv * m_widthBlock + j != m_blankBlock.Pos)
					{
						tempSwapAbleNumm[tempCount] = tempDiv * m_widthBlock + j;
						tempCount++;
					}
				}
				for(int j = 0; j < m_widthBlock; j++)
				{
					if(tempMod + j * m_widthBlock != m_blankBlock.Pos)
					{
						tempSwapAbleNumm[tempCount] = tempMod + j * m_widthBlock;
						tempCount++;
					}
				}
				// Alternates a random row slide and a random column slide. The integer
				// Random.Range excludes its maximum, so each pick stays in its half. SwapAll(true)
				// commits the slide without counting a move.
				if(IsWidth)
				{
					if(FindBlock(tempSwapAbleNumm[Random.Range(0, Width-1)]).CanMove())
					{
						SwapAll(true);
						IsWidth = false;
					}
				}
				else
				{
					if(FindBlock(tempSwapAbleNumm[Random.Range(Width-1, (Width-1) * 2)]).CanMove())
					{
						IsWidth = true;
						SwapAll(true);
					}
				}
			}
			m_shuffleCount++;			
			
			shuffleTime += Time.deltaTime;
			
			if(shuffleTime % 1.5f <= 0.03f)
				SoundManager.Instance.PlayFx(SoundFxType.Shuffle);			
			m_blockTouchTime = playTime;
			yield return new WaitForSeconds(2.0f / (shuffleTimeCount * 2f));
		}
		SoundManager.Instance.StopFx(SoundFxType.Shuffle);
		Countting();
	}

	/// <summary>
	/// Repeats through Invoke every 0.5 s until -1. Starting from 1 (after Shuffle) it plays Go,
	/// and play starts 1 s later. Starting from 4 (SetCountting) it passes 3 and 2 first, so Go
	/// comes at 1.5 s and play at 2.5 s.
	/// </summary>
	public void Countting()
	{
		if(m_couttingNum == 1)
		{
			UIManager.Instance.UIGame.ReadyActive(false);
			UIManager.Instance.UIGame.GoAnimation();
		}
		else if(m_couttingNum == -1)
		{
			TouchManager.Instance.isTouchEnabled = true;
			UIManager.Instance.UIGame.SetTouchDisabledActive(false);
			m_shuffleCount = 0;
			m_couttingNum = 1;
			m_isStart = true;
			return;
		}

		m_couttingNum--;
		Invoke("Countting", 0.5f);
	}

	public void SetCountting()
	{
		m_couttingNum = 4;
		UIManager.Instance.UIGame.ReadyActive(true);
		SoundManager.Instance.PlayFx(SoundFxType.Ready);
		Countting();
	}

	public void ClearBlock()
	{
		m_isStart = false;
		foreach(PuzzleBlock block in m_puzzleBlockList)
			Destroy(block.gameObject);

		m_puzzleBlockList.Clear();
	}

	/// <summary>
	/// The last list entry, the blank, must be in the final cell. Each numbered tile's next
	/// occupied cell, skipping the blank, must then hold the number one higher: on 3x3, tile 4 at
	/// cell 3 needs tile 5 at cell 4. The last numbered tile finds only the blank and then null, so
	/// it passes.
	/// </summary>
	public bool CheckOrder()
	{
		if(m_puzzleBlockList[m_puzzleBlockList.Count - 1].Pos == m_puzzleBlockList.Count -1)
		{
			foreach(PuzzleBlock block in m_puzzleBlockList)
			{
				if(block.IsBlank){}
				else
				{
					int i = 1;
					PuzzleBlock nextBlock =  FindBlock(block.Pos+i);
					while(null != nextBlock)
					{
						if(nextBlock.IsBlank)
						{
							i++;
							nextBlock =  FindBlock(block.Pos+i);
						}
						else
						{
							if(nextBlock.Num - block.Num != 1)
								return false;

							break;
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	public PuzzleBlock FindBlock(int position)
	{
		return m_puzzleBlockList.Find(x => x.Pos == position);
	}

	/// <summary>
	/// Resets press time and first restores any previously armed tiles. It then collects tiles from
	/// the touched cell toward the blank: on 3x3 with the blank at cell 7, touching cell 1 (DOWN)
	/// collects cells 1 and 4.
	/// </summary>
	public void SetCanMoveList(int _movePoint, MOVE _direction, PuzzleBlock _block, Vector3 _pos)
	{
		m_touchPressTime = 0;
		m_currentClickedBlock = _block;

		if(m_moveableBlockList.Count != 0)
		{
			ReSetAllMovePosition();
			m_moveableBlockList.Clear();
		}
		switch(_direction)
		{
		case MOVE.DOWN:
			PuzzleBlock tempMoveBlock;
			for(int i = _movePoint; i < m_blankBlock.Pos; i+=m_widthBlock)
			{
				tempMoveBlock = FindBlock(i);
				tempMoveBlock.SetMovePosition();
				m_moveableBlockList.Add(tempMoveBlock);
			}
			break;
		case MOVE.UP:
			for(int i = _movePoint; i > m_blankBlock.Pos; i-=m_widthBlock)
			{
				tempMoveBlock = FindBlock(i);
				tempMoveBlock.SetMovePosition();
				m_moveableBlockList.Add(tempMoveBlock);
			}
			break;
		case MOVE.RIGHT:
			for(int i = _movePoint; i < m_blankBlock.Pos; i++)
			{
				tempMoveBlock = FindBlock(i);
				tempMoveBlock.SetMovePosition();
				m_moveableBlockList.Add(tempMoveBlock);
			}
			break;
		case MOVE.LEFT:
			for(int i = _movePoint; i > m_blankBlock.Pos; i--)
			{
				tempMoveBlock = FindBlock(i);
				tempMoveBlock.SetMovePosition();
				m_moveableBlockList.Add(tempMoveBlock);
			}
			break;
		}
	}

	public void ReSetAllMovePosition()
	{
		foreach(PuzzleBlock block in m_moveableBlockList)
			block.ResetMovePosition();
	}

	/// <summary>
	/// Works backward through the list and swaps each tile with the blank: with cells [1, 4] and
	/// the blank at 7, tile 4 goes to 7 and tile 1 goes to 4, leaving the blank at 1. A player move
	/// then plays the sound, adds to moveCount and checks for a clear.
	/// </summary>
	public void SwapAll(bool _isShuffle = false)
	{
		for(int i = m_moveableBlockList.Count-1; i >= 0; i--)
		{
			m_blankBlock.Swap(m_moveableBlockList[i], false);
		}

		m_moveableBlockList.Clear();

		if(true == _isShuffle)
			return;

		SoundManager.Instance.PlayFx(SoundFxType.TileMove);
		UIManager.Instance.UIGame.SetMove(moveCount += 1);

		if(CheckOrder())
		{
			m_isStart = false;
			GameManager.Instance.ClearRound();
		}
	}


	public void MoveAll(Vector3 _pos = default(Vector3))
	{
		for(int i = m_moveableBlockList.Count-1; i >= 0 ; i--)
			m_moveableBlockList[i].Move(_pos);
	}
	/// <summary>
	/// Drops each tile with a random sideways force from -30 to 29 and a gravity scale from 1 to 3.
	/// </summary>
	public void AddRigid()
	{
		foreach(PuzzleBlock block in m_puzzleBlockList)
		{
			Rigidbody2D tempRigid = block.gameObject.AddComponent<Rigidbody2D>();
			tempRigid.AddForce (new Vector2(Random.Range (-30,30), 0));
			tempRigid.gravityScale = Random.Range(1,4);
		}
	}

	/// <summary>
	/// Arms magic mode once; m_isMagicFirst marks that the first pick is still pending.
	/// </summary>
	public void SetMagicMode()
	{
		if(m_isMagicFirst) return;

		m_isMagicFirst = true;

		foreach(PuzzleBlock block in m_puzzleBlockList)
		{
			block.IsMagic = true;
		}
	}
	public void CanCelMagic()
	{
		// Once m_isMagicFirst is false, the picked tile's saved colour is put back.
		if(!m_isMagicFirst)
			m_magicBlock.gameObject.transform.renderer.material.color = m_magicBlock.m_firstSwapBlockColor;

		m_isMagicFirst = false;

		foreach(PuzzleBlock block in m_puzzleBlockList)
			block.IsMagic = false;

		m_magicBlock = null;
		UIManager.Instance.UIGame.ChangeOn(false);
	}
	/// <summary>
	/// The first call records the tile and clears m_isMagicFirst. A later call on a different tile
	/// swaps the two, spends and saves one swap item, restores the first tile's colour, ends magic
	/// mode and checks for a clear.
	/// </summary>
	public void MagicBlock(PuzzleBlock _block)
	{
		if(m_isMagicFirst)
		{
			m_isMagicFirst = false;
			m_magicBlock = _block;
		}
		else
		{
			if(_block == m_magicBlock)
				return;

			_block.Swap(m_magicBlock);
			UserManager.Instance.userProperty.swapTilesNum--;
			UserManager.Instance.SaveProperty(true);
			UIManager.Instance.UIGame.SetSwapTilesLabel(UserManager.Instance.userProperty.swapTilesNum);

			m_magicBlock.gameObject.transform.renderer.material.color = m_magicBlock.m_firstSwapBlockColor;
			m_magicBlock = null;

			foreach(PuzzleBlock block in m_puzzleBlockList)
				block.IsMagic = false;

			UIManager.Instance.UIGame.ChangeOn(false);

			if(CheckOrder())
			{
				m_isStart = false;
				GameManager.Instance.ClearRound();
			}
		}
	}

	public void SetChallengeMode(float _limitTime, int moveVlaue)
	{
		// Switches Update to counting down against limitTime.
		m_isChallenge = true;
		limitTime = _limitTime;
	}
	#endregion
}
