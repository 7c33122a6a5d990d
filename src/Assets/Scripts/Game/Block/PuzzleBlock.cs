/*
 * Runs one tile of the sliding puzzle: its digit sprites, its row colour, its grid coordinates and
 * the drag that slides it toward the empty cell. A touch Began calls CanMove, which picks a
 * direction relative to the blank tile and asks the PuzzleBoard to collect the tiles between this
 * tile and the blank. The board then passes drags to Move and the release to TouchEnded, which
 * either restores the tiles or commits the slide through SwapAll. The gesture and the blank tile
 * are static fields shared by all instances, so only one drag is tracked at a time.
 */
using UnityEngine;

public class PuzzleBlock : MonoBehaviour
{
	#region const or readonly
	private const string m_kAnimationMoveRightString = "PuzzleBlock_Bounce";
	#endregion
	#region field
	int m_num;
	int m_x;
	int m_y;
	bool m_isBlank;
	bool m_isMagic;

	/// <summary>
	/// Shared by every tile: whether the current gesture armed a slide, the tile it began on, the
	/// blank tile, the touch coordinate on the slide axis at touch start, and the slide direction.
	/// </summary>
	static bool m_isCanMove;
	static PuzzleBlock m_beganBlock;
	static PuzzleBlock m_blankBlock;
	static float m_beganPos;
	static PuzzleBoard.MOVE m_direction;

	SpriteRenderer[] m_SpNum;

	/// <summary>
	/// Captured by SetMovePosition before a drag; Move offsets from it and ResetMovePosition
	/// returns to it.
	/// </summary>
	Vector3 m_movePosition;
	/// <summary>
	/// Saved when this tile is the first magic pick, so the board can restore it after the grey
	/// highlight.
	/// </summary>
	public Color m_firstSwapBlockColor;

	PuzzleBoard m_parentBoard;
	#endregion
	#region property
	public int Num
	{
		get { return m_num; }
	}
	public int X
	{
		get { return m_x; }
	}
	public int Y
	{
		get { return m_y; }
	}
	public int Pos
	{
		// Cell index x + y * Height; on a 3x3 board, x 2 and y 1 give 5.
		get { return m_x + m_y * m_parentBoard.Height; }
	}
	public bool IsBlank
	{
		get { return m_isBlank; }
	}
	public bool IsMagic
	{
		get { return m_isMagic; }
		set { m_isMagic = value; }
	}

	private Animator m_animator;
	#endregion
	#region method
	public void Initialize(int num, int x, int y, bool isBlank, PuzzleBoard parentBoard)
	{
		m_num = num;
		m_x = x;
		m_y = y;
		m_isBlank = isBlank;
		m_parentBoard = parentBoard;

		// Each Initialize clears the shared gesture state, so rebuilding a board drops any drag in
		// progress.
		m_isCanMove = false;
		m_beganBlock = null;

		m_SpNum = new SpriteRenderer[2];
		for (int i = 0; i < 2; i++)
			m_SpNum[i] = transform.FindChild("SNum" + i).GetComponent <SpriteRenderer>();

		// One digit hides SNum1 and shifts SNum0 left by 0.3; two digits put the ones digit in
		// SNum0 and the tens digit in SNum1, so 12 shows 2 in SNum0 and 1 in SNum1.
		if(num.ToString().Length < 2)
		{
			m_SpNum[1].gameObject.SetActive(false);
			m_SpNum[0].transform.Translate(-0.3f, 0, 0);
			m_SpNum[0].sprite = Resources.Load<Sprite>("string0" + m_num);
		}
		else
		{
			m_SpNum[0].sprite = Resources.Load<Sprite>("string0" + m_num.ToString()[1]);
			m_SpNum[1].sprite = Resources.Load<Sprite>("string0" + m_num.ToString()[0]);
		}

		TouchUtility.SetCallback(gameObject, OnTouch);

		transform.FindChild("LbNum").GetComponent<TextMesh>().text = isBlank ? string.Empty : num.ToString();

		// Colour band by row of the solved layout: on a 4-wide board, 1-4 give kind 0, 5-8 give
		// kind 1 and 9 gives kind 2; kinds past 7 use the near-black default.
		int kind = (num - 1) / parentBoard.Width;

		switch(kind)
		{
		case 0:
			renderer.material.color = new Color(246f/255f, 69f/255f, 103f/255f, 255f/255f);
			break;
		case 1:
			renderer.material.color = new Color(239f/255f, 119f/255f, 13f/255f, 255f/255f);
			break;
		case 2:
			renderer.material.color = new Color(255f/255f, 193f/255f, 77f/255f, 255f/255f);
			break;
		case 3:
			renderer.material.color = new Color(142f/255f, 216f/255f, 55f/255f, 255f/255f);
			break;
		case 4:
			renderer.material.color = new Color(30f/255f, 178f/255f, 47f/255f, 255f/255f);
			break;
		case 5:
			renderer.material.color = new Color(47f/255f, 187f/255f, 224f/255f, 255f/255f);
			break;
		case 6:
			renderer.material.color = new Color(47f/255f, 137f/255f, 224f/255f, 255f/255f);
			break;
		case 7:
			renderer.material.color = new Color(107f/255f, 88f/255f, 223f/255f, 255f/255f);
			break;
		default:
			renderer.material.color = new Color(1f/255f, 1f/255f, 1f/255f, 255f/255f);
			break;
		}
		// The blank is hidden and stored as the shared blank that CanMove measures against.
		if (isBlank)
		{
			gameObject.SetActive(false);
			m_blankBlock = this;
		}

		m_animator = transform.GetComponent<Animator>();
	}

	public void SetMovePosition()
	{
		m_movePosition = transform.position;
	}

	/// <summary>
	/// Returns false unless the tile shares a row or column with the blank. Y grows downward, so a
	/// tile below the blank slides UP and a tile to its right slides LEFT. The touch coordinate on
	/// that axis becomes the drag origin; the shuffle passes the zero vector.
	/// </summary>
	public bool CanMove(Vector3 _pos = default(Vector3))
	{
		if (m_x == m_blankBlock.X)
		{
			if (m_y - m_blankBlock.Y > 0)
				m_direction = PuzzleBoard.MOVE.UP;
			else
				m_direction = PuzzleBoard.MOVE.DOWN;
			
			m_beganPos = _pos.y;
		}
		else if (m_y == m_blankBlock.Y)
		{
			if(m_x - m_blankBlock.X > 0)
				m_direction = PuzzleBoard.MOVE.LEFT;
			else
				m_direction = PuzzleBoard.MOVE.RIGHT;
			
			m_beganPos = _pos.x;
		}
		else
			return false;

		m_parentBoard.SetCanMoveList(Pos, m_direction, this, _pos);
		return true;
	}

	/// <summary>
	/// Exchanges world positions and grid coordinates, and both tiles play the animation; used with
	/// the blank and for magic swaps.
	/// </summary>
	public bool Swap(PuzzleBlock block, bool force = false)
	{
		int tempX = m_x;
		int tempY = m_y;
		Vector3 position = transform.position;

		MoveComplete (block.transform.position, block.X, block.Y);
		block.MoveComplete (position, tempX, tempY);
		
		return true;
	}

	public void MoveComplete (Vector3 position, int x, int y)
	{
		transform.position = position;
		m_x = x;
		m_y = y;
		m_animator.Play (m_kAnimationMoveRightString);
	}

	/// <summary>
	/// Clamps the offset from m_beganPos between zero and one PosStep toward the blank: with
	/// PosStep 1.2, a 0.5 DOWN drag moves the tile down 0.5, a 2.0 drag pins it one step down, and
	/// an upward drag leaves it at rest.
	/// </summary>
	public void Move(Vector3 _pos)
	{
		switch(m_direction)
		{
		case PuzzleBoard.MOVE.DOWN:
			if(_pos.y < m_beganPos - m_parentBoard.PosStep)
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y - m_parentBoard.PosStep, m_movePosition.z);
			else if(_pos.y > m_beganPos)
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y, m_movePosition.z);
			else
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y + (_pos.y - m_beganPos), m_movePosition.z);
			break;
		case PuzzleBoard.MOVE.UP:
			if(_pos.y > m_beganPos + m_parentBoard.PosStep)
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y + m_parentBoard.PosStep, m_movePosition.z);
			else if(_pos.y < m_beganPos)
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y, m_movePosition.z);
			else
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y + (_pos.y - m_beganPos), m_movePosition.z);
			break;
		case PuzzleBoard.MOVE.LEFT:
			if(_pos.x < m_beganPos - m_parentBoard.PosStep)
				transform.position = new Vector3(m_movePosition.x - m_parentBoard.PosStep, m_movePosition.y, m_movePosition.z);
			else if(_pos.x > m_beganPos)
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y, m_movePosition.z);
			else
				transform.position = new Vector3(m_movePosition.x + (_pos.x - m_beganPos), m_movePosition.y, m_movePosition.z);
			break;
		case PuzzleBoard.MOVE.RIGHT:
			if(_pos.x > m_beganPos + m_parentBoard.PosStep)
				transform.position = new Vector3(m_movePosition.x + m_parentBoard.PosStep,m_movePosition.y, m_movePosition.z);
			else if(_pos.x < m_beganPos)
				transform.position = new Vector3(m_movePosition.x,m_movePosition.y, m_movePosition.z);
			else
				transform.position = new Vector3(m_movePosition.x + (_pos.x - m_beganPos), m_movePosition.y, m_movePosition.z);
			break;
		}
	}

	public void ResetMovePosition()
	{
		transform.position = m_movePosition;
	}

	/// <summary>
	/// Cancels when the release travelled less than a third of PosStep: with PosStep 1.2 and a DOWN
	/// drag that began at y 2.0, ending at 1.7 cancels, while ending at 1.5 commits. The zero
	/// vector never cancels.
	/// </summary>
	public bool IsCancel(Vector3 _endPos)
	{
		if(_endPos == default(Vector3)) 
			return false;
		switch(m_direction)
		{
		case PuzzleBoard.MOVE.DOWN:
			if(m_beganPos - m_parentBoard.PosStep/3 < _endPos.y)
				return true;
			break;
		case PuzzleBoard.MOVE.UP:
			if(m_beganPos + m_parentBoard.PosStep/3 > _endPos.y)
				return true;
			break;
		case PuzzleBoard.MOVE.LEFT:
			if(m_beganPos - m_parentBoard.PosStep/3 < _endPos.x)
				return true;
			break;
		case PuzzleBoard.MOVE.RIGHT:
			if(m_beganPos + m_parentBoard.PosStep/3 > _endPos.x)
				return true;
			break;
		}
		return false;
	}
	#endregion
	#region Touch
	/// <summary>
	/// Only Began is handled here; the board's Update polls the drag and the release while
	/// IsblockTouch is set.
	/// </summary>
	public void OnTouch(TouchPhase phase, Vector3 _pos)
	{
		if(phase == TouchPhase.Began)
		{
			// In magic mode the touch picks a tile for a free swap instead of sliding. Only the
			// first pick is greyed out.
			if(m_isMagic)
			{
				if(m_parentBoard.IsMagicFrist)
				{
					m_firstSwapBlockColor = transform.renderer.material.color;
					transform.renderer.material.color = new Color (0.44f, 0.44f, 0.44f, 255f/255f);
				}
				
				m_parentBoard.MagicBlock(this);
				return;
			}

			m_beganBlock = this;
			// The assignment keeps the result for TouchEnded and turns on board polling only when
			// a slide was armed.
			if(m_isCanMove = CanMove(_pos))
				m_parentBoard.IsblockTouch = true;
		}
	}

	public void TouchEnded(Vector3 _endPos)
	{
		if(m_beganBlock != null)
		{
			if(m_isCanMove)
			{
				m_parentBoard.ReSetAllMovePosition();
				m_beganBlock = null;
				m_isCanMove = false;

				// Only presses held longer than one second can cancel, and they hide the press
				// icon that the board showed; shorter presses always commit.
				if(m_parentBoard.TouchPressTime > 1.0f)
				{
					//Input.GetMouseButtonUp(0) 시에 _endPos = default 인 (0,0,0) 을 읽어오는 문제가 발생.
					UIManager.Instance.UIGame.SetPressIconActive(false);
					if(IsCancel(_endPos)) 
						return;
				}
				m_parentBoard.SwapAll();
			}
		}
	}
	#endregion
}
