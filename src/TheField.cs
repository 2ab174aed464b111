/*
 * Runs the playing field. A mouse drag is read as a swipe along one board axis, each item slides
 * as far as it can that way, and one new item spawns once all movement stops. Sliding visits cells
 * starting from the edge being swiped toward. Each cell's willAssign string serves as a
 * reservation for the current move, so items behind stop short of claimed cells or target the cell
 * of an item with the same name. Spawns use a random empty enabled cell and a weighted random
 * prefab; when no cell is empty, the game ends. Points come from CellItem's global destroy event,
 * and Drop launches DropItem flyers for rewards.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TheField : FieldBase
{
	[SerializeField]
	private DropItem dropPrefab;

	[SerializeField]
	private GameObject bonusItemPrefab;

	/// <summary>
	/// Set in OnInit from the board size and passed to the game over screen alongside the score.
	/// </summary>
	private static int _maxScore = 0;

	private static TheField instance;

	/// <summary>
	/// Set on each spawn; the moveAllowed getter latches it false as soon as it sees an item
	/// moving, blocking further swipes until the next spawn.
	/// </summary>
	private bool _moveAllowed;

	public static GameObject BonusPrefab
	{
		get
		{
			return instance.bonusItemPrefab;
		}
	}

    // CellItem	 Y+
    //			 |
    //	 	X- __|__ X+
    //			 |
    //		    Y-
    //

    CellItem randomPrefab
    {
        get
        {
            // Range with two ints returns 0 to 99. Subtracting each spawn chance picks the first
            // prefab whose running total reaches the roll: with chances 50, 30 and 20, a roll of
            // 60 falls to 10 and then to -20, choosing index 1. A roll above the sum of all
            // chances falls back to index 0.
            float sum = UnityEngine.Random.Range(0, 100);
            for (int j = 0; j < spawnChanses.Length; j++)
            {
                sum -= spawnChanses[j];
                if (sum <= 0f)
                {
                    return ItemsPrefabs[j];
                }
            }
            Debug.Log("not found " + sum);
            return ItemsPrefabs[0];
        }
    }

	void Awake()
	{
		// The static helpers all go through instance, so they need a live field; OnDestroy removes
		// the subscription and clears instance.
		instance = this;
		CellItem.OnGlobalDestroy += OnGlobalItemDestroy;
	}

	void OnDestroy()
	{
		CellItem.OnGlobalDestroy -= OnGlobalItemDestroy;
		instance = null;
	}

	public void Show(string pFieldName)
	{
		JsonObject json = null;

		// An empty name, or JSON that does not parse, leaves json null, and the field falls back
		// to Init.
		if (!string.IsNullOrEmpty(pFieldName))
		{
			fieldset = pFieldName;
			string jsonString = LoadFromFile(fieldset);
			json = JsonObject.FromJson(jsonString);
		}

		if (json != null)
		{
			Serialized = json;
		}
		else
		{
			Init();
		}
	}
		
	private void Score(Cell pCell, CellItem pItem)
	{
		_score += pItem.score;
		GUIManager.Score(pCell, pItem.score);
		// Random.Range(1, 5) excludes 5, so a bonus item grants 1 to 4 coins; ItemAdd also shows
		// one coin drop at the cell.
		if (pItem.haveBonus)
		{
			Player.ItemAdd(Item.coinID, UnityEngine.Random.Range(1, 5), pCell.gameObject);
		}
	}
		
    /// <summary>
    /// Gives the next cell to visit after the previous one, starting from (-1,-1) and signalling
    /// the end with curX = -2. The first line visited is the edge the swipe points to, then the
    /// lines step away from it. On a 4x4 board with dY = 1, the order is
    /// (0,3),(1,3),(2,3),(3,3),(0,2) and so on to (3,0). Horizontal swipes walk columns the same
    /// way, each from y = 0 upward.
    /// </summary>
    void nextCell(int dX, int dY, int iX, int iY, out int curX, out int curY)
    {

        curX = iX;
        curY = iY;

        if (curX == -1)
        {
            if (dY != 0)
            {//UP_DOWN||
                curX = 0;
                if (dY > 0)
                {
                    curY = (int)fieldSize.y - 1;
                }
                else
                {
                    curY = 0;
                }
            }
            else
            {
                curY = 0;
                if (dX > 0)
                {
                    curX = (int)fieldSize.x - 1;
                }
                else {
                    curX = 0;
                }
            }
        }
        else
        {
            if (dY > 0)
            {
                curX = curX + 1;
                if (curX >= fieldSize.x)
                {
                    curY = curY - 1;
                    curX = 0;
                    if (curY < 0)
                    {
                        curX = -2;
                    }
                }
            }
            else if (dY < 0)
            {
                curX = curX + 1;
                if (curX >= fieldSize.x)
                {
                    curY = curY + 1;
                    curX = 0;
                    if (curY >= fieldSize.y)
                    {
                        curX = -2;
                    }
                }
            }
            else if (dX > 0)
            {
                curY = curY + 1;
                if (curY >= fieldSize.y)
                {
                    curX = curX - 1;
                    curY = 0;
                    if (curX < 0)
                    {
                        curX = -2;
                    }
                }
            }
            else if (dX < 0)
            {
                curY = curY + 1;
                if (curY >= fieldSize.y)
                {
                    curX = curX+1;
                    curY = 0;
                    if (curX >= fieldSize.x)
                    {
                        curX = -2;
                    }
                }
            }
        }
    }

    bool moveAllowed
    {
        get
        {
            if (!_moveAllowed)
            {
                return false;
            }
            if (CellItem.anyMoving)
            {
                _moveAllowed = false;
            }
            return _moveAllowed;
        }
    }

    private IEnumerator MakeMove(int dX, int dY)
	{
		yield return null;
		// Reservations from the previous move are cleared first, so canIMove sees only claims made
		// during this move.
		for (int j = cells.Count - 1; j >= 0; j--)
		{
			cells[j].willAssign = string.Empty;
			
		}
		
		yield return null;
		int curX = -1;
		int curY = -1;
        while(curX > -2)
        {
            nextCell(dX, dY, curX, curY, out curX, out curY);
            if (curX >= 0 && curY >= 0)
            {
                Cell thisCell = cells2D[curX, curY] as Cell;
                // canIMove returns the item's own cell when it cannot advance, and reserves that
                // cell so later items stop before it.
                if (thisCell.busy && thisCell.isEnabled)
                {
                    Cell c = canIMove(thisCell.myItem, curX, curY, dX, dY);
                    if (!thisCell.Equals(c))
                    {
                        Debug.LogFormat("{0},{1} move to {2},{3}", thisCell.X, thisCell.Y, c.X, c.Y);
                        thisCell.myItem.MoveTo(c);
                        // Clearing myItem frees the source cell; the yield spaces the moves one
                        // frame apart.
                        thisCell.myItem = null;
                        yield return null;
                    }
                }
            }
            else
            {
                break;
            }
        }
        yield return null;
		// Waits, checking every two frames, until every slide has finished, so the new item spawns
		// on the settled board.
		while(CellItem.anyMoving)
		{
			yield return null;
			yield return null;
		}
        spawn();
    }

    public static void Retry()
	{
        // Clears every occupied cell, resets the score and refills the board with the same number
        // of items as a new board gets.
        List<CellBase> busyCells = instance.cells.FindAll((cl) => cl.busy && cl.enabled);
        foreach (CellBase cb in busyCells)
        {
            Cell c = cb as Cell;
            if (c.myItem != null)
            {
                c.myItem.Kill(true);
            }
            c.myItem = null;
            c.UnTouch();
        }
		instance._score = 0;
        
        // The starting count is fieldSize.magnitude truncated: a 4x4 board gives 5.66, so 5 items.
        for (int j = (int)instance.fieldSize.magnitude; j > 0; j--)
        {
            instance.spawn();
        }
	}

	public static void Remove(int pCost)
	{
        // Needs at least three occupied enabled cells. Three different random items are removed,
        // then the ruby cost is charged through ItemAdd with a negative amount, which also shows a
        // ruby drop at the last cleared cell.
        List<CellBase> busyCells = instance.cells.FindAll((cl) => cl.busy && cl.isEnabled);
		Cell c = null;
		for (int j=0; j < 3; j++)
		{
			
			c = busyCells[UnityEngine.Random.Range(0, busyCells.Count)] as Cell;
			busyCells.Remove(c);
			c.myItem.Kill(false);
			c.myItem = null;
		}
		Player.ItemAdd(Item.rubyID, -pCost, c.gameObject);
	}

	private void GameOver()
	{
		Player.GameOver();
		UIGameOver.Show(_score, _maxScore);
	}
		
	public static void Drop(int pItemID, GameObject pObject)
	{
		// The flyer is parented to the field and placed at the source object, shifted along x by
		// the difference of two random values (between -1 and 1) so that several drops spread out.
		DropItem di = GameObject.Instantiate(instance.dropPrefab.gameObject).GetComponent<DropItem>();
		di.transform.parent = instance.gameObject.transform;
		di.transform.localScale = UnityEngine.Vector3.one;
		di.transform.localRotation = Quaternion.Euler(Vector3.zero);
		di.transform.position = pObject.transform.position + UnityEngine.Vector3.left * (UnityEngine.Random.value - UnityEngine.Random.value);
		di.Show(pItemID);
	}

    /// <summary>
    /// startPos equal to Vector3.zero marks that no drag is in progress; exCell is the cell
    /// currently highlighted under the pointer.
    /// </summary>
    Vector3 startPos;
	Vector3 curPos;
	Cell exCell;

	void Update()
	{
        if (Input.GetMouseButton(0))
        {
			if (GUIManager.AnyWindowsOpened(true)) return;
			
			curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(curPos, Vector2.zero);
			
			
			if (startPos.Equals(Vector3.zero)) startPos = curPos;
			
			if (hit && hit.collider != null)
			{
                Cell c = hit.collider.GetComponent<Cell>();
                if (c != null)
                {
					// Touch runs only on entering a different cell, and the previously touched
					// cell is released, so only one cell stays highlighted.
					if (!c.Equals(exCell) || exCell == null)
                    {
						c.Touch();
						if (exCell != null)
						{
							exCell.UnTouch();
						}
                    }
                    exCell = c;
                }
            }
        }
        else
        {
			if (exCell != null)
			{
				exCell.UnTouch();
				exCell = null;
			}
			
			if (!startPos.Equals(Vector3.zero))
			{
				// startPos becomes start minus end, the reverse of the drag, so each diagonal
				// quadrant maps to one board axis. A drag from (1,1) to (2,3) gives (-1,-2) and dY
				// = 1. A drag down and right gives dX = 1, one down and left gives dY = -1, and
				// the remaining cases give dX = -1.
				startPos = startPos - curPos;
				int dX = 0;
				int dY = 0;
				
				if (startPos.x < 0f && startPos.y < 0f)
				{
					dY = 1;
				}
				else if (startPos.x > 0f && startPos.y > 0f)
				{
					dY = -1;
				}
				else if (startPos.x < 0f && startPos.y > 0f)
				{
					dX = 1;
				}
				else
				{
					dX = -1;
				}
				
				// Prevents division by zero in the absX/absY ratio.
				if (startPos.y == 0f) startPos.y = 0.01f;
				
				float absX = (startPos.x > 0f) ? startPos.x : -startPos.x;
				float absY = (startPos.y > 0f) ? startPos.y : -startPos.y;
				// Example: a reversed drag of (-2,-2) gives a ratio of 1 and a squared length of
				// 8, so it is accepted when moves are allowed; (-1,-2) gives exactly 0.5 and is
				// rejected.
				float accuracy= absX / absY;
				// Ratios near 1 are pure diagonals. A swipe is accepted when |x|/|y| is between
				// 0.5 and 25, the squared length is over 0.5 world units and no piece is still sliding.
				if (accuracy > 0.5f && accuracy < 25f && startPos.sqrMagnitude > 0.5f && moveAllowed)
				{
					StartCoroutine(MakeMove(dX, dY));
				}
				else
				{
					Debug.Log("-- not slided! slide: " + startPos + "  dist: " + startPos.sqrMagnitude+" accuracy: "+accuracy);
					
				}
				// Resetting the sentinel ends the drag whether or not the swipe was accepted.
				startPos = Vector3.zero;
			}
		}
		WaveFunctionUpdate();
	}

    protected override void OnInit()
    {
        base.OnInit();
        _score = 0;
        _maxScore = FieldBase.maxScore((int)fieldSize.x, (int)fieldSize.y);
		
		// Links each prefab to the next one as its nextItem and gives index j a score of 2^j (1,
		// 2, 4, 8…). bonusChance runs backwards: the last prefab gets 0 and each earlier one 5
		// more, capped at 100, so with four prefabs the chances are 15, 10, 5 and 0.
		int bigger = 0;
		for (int j = ItemsPrefabs.Length - 1; j >= 0; j--)
		{
			if (j > 0)
			{
				ItemsPrefabs[j-1].nextItem = ItemsPrefabs[j];
			}
			ItemsPrefabs[j].score = (int)Math.Pow(2, j);
			ItemsPrefabs[j].bonusChance = bigger;
			bigger += 5; if (bigger > 100) bigger = 100;
		}
		
		for (int j = (int)fieldSize.magnitude; j > 0; j--)
        {
            spawn();
        }
    }

    void spawn(Cell pCell = null, CellItem pItem = null)
    {
        // With no explicit cell, a random empty one is used; null here means the board is full,
        // and the game ends without spawning.
        Cell c = pCell ?? randomCell;
        if (c == null)
        {
			GameOver();
            Debug.Log("No free cell");
            return;
        }
        CellItem pf = pItem ?? randomPrefab;
		
		CellItem ins = GameObject.Instantiate(pf.gameObject).GetComponent<CellItem>();
        ins.name = pf.name;
		// The new item is parented under the cell's item holder with a reset local transform, then
		// assigned to the cell, and _moveAllowed reopens swiping.
		ins.transform.SetParent(c.item.transform);
		ins.transform.localScale = Vector3.one;
		ins.transform.localPosition = Vector3.zero;
		ins.transform.localRotation = Quaternion.Euler(Vector3.zero);
		ins.Init();
		Debug.LogFormat("spawn at {0} {1},{2}", ins.name, c.X, c.Y);
		
		c.myItem = ins;
		c.Show();
		_moveAllowed = true;

    }
	
	public static void Spawn(Cell pCell = null, CellItem pItem = null)
	{
		instance.spawn(pCell, pItem);
	}
	
	public static void Spawn(Cell pCell, string pName)
	{
		instance.spawn(pCell, getByName(pName));
	}

    /// <summary>
    /// Walks from the item's own cell in the swipe direction and keeps the furthest enabled cell
    /// that is either unreserved or reserved by an item of the same name. It stops at a disabled
    /// cell, at the board edge, or at any other reservation. The item's own cell was cleared at the
    /// start of the move, so the result is at least that cell. Example, swiping right on [A, empty,
    /// A]: the right A stays and reserves its cell with its name, and the left A passes the empty
    /// cell and reaches it.
    /// </summary>
    Cell canIMove(CellItem pItem, int pX, int pY, int dX, int dY)
    {
        if (pItem == null)
        {
			return null;
		}
		
        Cell result = null;
        while (true)
        {
            if (pX >= 0 && pX < fieldSize.x && pY >= 0 && pY < fieldSize.y)
            {
                Cell newCell = cells2D[pX, pY] as Cell;
                if (!newCell.isEnabled)
                {
                    break;
                }
                if (string.IsNullOrEmpty(newCell.willAssign))
                {
                    result = newCell;
                }
				else if (newCell.willAssign.Equals(pItem.name))
				{
					result = newCell;
				}
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
            pX += dX;
            pY += dY;
        }
		
		// A fresh target is reserved with the item's name. A target that already holds that name
		// becomes "-", so a third item of that name stops short instead of choosing it too.
		if (string.IsNullOrEmpty(result.willAssign))
		{
			result.willAssign = pItem.name;
		}
		else 
		{
			result.willAssign = "-";
		}
		return result;
    }
	
	private void OnGlobalItemDestroy(CellItem pItem, bool pUpdating)
	{
		// Only items with a positive score award points when destroyed, and none while the board is
		// being cleared.
		if (pItem.score > 0 && !pUpdating)
		{
			// Points are credited at the cell holding the destroyed item.
			Cell c = pItem.GetComponentInParent<Cell>();
			Score(c, pItem);
		}
	}

    static CellItem getByName(string pName)
    {
        // Unknown names fall back to the first prefab.
        foreach (CellItem c in instance.ItemsPrefabs)
        {
            if (c.name.Equals(pName))
            {
                return c;
            }
        }
        return instance.ItemsPrefabs[0];
    }

    protected Cell randomCell
    {
        get
        {
            // Only unoccupied enabled cells qualify; returns null when none remain, which spawn
            // treats as game over.
            List<CellBase> emptyCells = cells.FindAll((cl) => !cl.busy && cl.isEnabled);
            if (emptyCells.Count < 1)
            {
                return null;
            }
            return emptyCells[UnityEngine.Random.Range(0, emptyCells.Count)] as Cell;
        }
    }
}
