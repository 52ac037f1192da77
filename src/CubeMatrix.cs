using System;
using System.Collections.Generic;
using UnityEngine;
using Teltetor;

/// <summary>
/// キューブマトリックスクラス.
/// </summary>
public class CubeMatrix : SingletonMonoBehaviour<CubeMatrix>
{
	/// <summary>最小のマッチ数.</summary>
	const int MatchCountMin = 3;
	/// <summary>初期マッチ数.</summary>
	const int InitialMatchCount = 1;

	/// <summary>
	/// キューブデータ.
	/// </summary>
	public class Data
	{
		/// <summary>位置.</summary>
		public CubePosition position{ get; private set; }
		/// <summary>キューブ.</summary>
		public CubeBase cube;
		/// <summary>
		/// Cleared to false by both Set and Remove; DumpLog shows it as "o" or "x".
		/// </summary>
		public bool matched;
		/// <summary>消えているか.</summary>
		public bool removed;
		/// <summary>
		/// A locked cell holds a cube that has been given this cell as its reserved target; Set
		/// with lockFlag true turns it on, and CanRemove and CanMove both refuse such a cell.
		/// </summary>
		public bool locked;
		/// <summary>着地しているか.</summary>
		public bool settled;
		/// <summary>素通り.</summary>
		public bool pass;
		/// <summary>触れると消えるギミック.</summary>
		public bool matchableGimmick;
		/// <summary>壁（Bottom）の上にいるか.</summary>
		public bool top;
		/// <summary>
		/// Separate from cube, and Remove does not clear it, so a background gimmick outlives the
		/// cubes that pass through its cell.
		/// </summary>
		public CubeMatrix.BackgroundGimmick backgroundGimmick;
		/// <summary>
		/// Initializes a new instance of the <see cref="Data"/> class.
		/// </summary>
		/// <param name="position">Position.</param>
		public Data(CubePosition position)
		{
			this.position = position;
		}

		/// <summary>
		/// Dump this instance.
		/// </summary>
		public void Dump()
		{
			Debug.Log("position:" + position);
		}
		
		/// <summary>
		/// Determines whether this instance can be removed.
		/// </summary>
		public bool CanRemove()
		{
			// matchableGimmick overrides every other flag, so such a cell counts as removable even
			// when it is locked, settled, pass or empty; otherwise the cell needs a cube and all
			// four blocking flags false.
			if(matchableGimmick == true)
			{
				return true;
			}
			if(removed == false 
			   && locked == false
			   && cube != null
			   && settled == false
			   && pass == false)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether this instance can move.
		/// </summary>
		/// <returns><c>true</c> if this instance can move; otherwise, <c>false</c>.</returns>
		public bool CanMove()
		{
			// Same blocking conditions as CanRemove, but matchableGimmick gives no exception here.
			if(removed == true 
			   || cube == null
			   || locked == true
			   || settled == true
			   || pass == true
			   )
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// キューブの種別.
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// Initialize compares the top row of the Main pattern against None to decide which cells
		/// get the top flag.
		/// </summary>
		None,
		/// <summary>通常マス</summary>
		Normal,
		/// <summary>外枠</summary>
		Bottom,
		/// <summary>窓枠</summary>
		Window,
		CubeRed,
		CubeGreen,
		CubeBlue,
		CubeYellow,
		CubePink,
		GimmickStone1,
		GimmickStone2,
		GimmickStone3,
		GimmickJailCell1,
		GimmickTomb1,
		GimmickTomb2,
		GimmickTomb3,
		GimmickCurse,
		GimmickDeath,
		SpecialCross,
		SpecialArea,
		SpecialColor,
		CubeZombieGray,
		CubeZombieRed,
		CubeZombieGreen,
		CubeZombieBlue,
		CubeZombieYellow,
		CubeZombiePink,
		GimmickDeathRed,
		GimmickDeathGreen,
		GimmickDeathBlue,
		GimmickDeathYellow,
		GimmickDeathPink,
		CubeOrange,
		CubeZombieOrange,
		GimmickDeathOrange,
		CubePrincess,
		GimmickPrincessExit,
		GimmickStone4,
		GimmickStone5,
		GimmickJailCell2,
		GimmickTomb4,
		GimmickTomb5,
	}

	/// <summary>
	/// Pairs a pattern type with the scene object placed behind a cell; FindCurse looks up the
	/// GimmickCurse component on go.
	/// </summary>
	public class BackgroundGimmick
	{
		public CubeMatrix.Type type;
		public GameObject go;
	}

	/// <summary>
	/// マッチの種別（大きいほうが強い）.
	/// </summary>
	public enum MatchType
	{
		/// <summary>
		/// The comparisons with &gt; and &lt; and the Sort in DetectChainMatch rely on this
		/// declaration order (None &lt; Normal &lt; Cross &lt; Area &lt; Color), so inserting or
		/// reordering members changes which match wins.
		/// </summary>
		None,
		Normal,
		Cross,
		Area,
		Color,
	}

	/// <summary>
	/// Indexed [row, column], that is [y, x]; Get, Set and the other accessors take (x, y) and swap
	/// the order.
	/// </summary>
	CubeMatrix.Data[,] cubes;

	/// <summary>消したキューブの数.</summary>
	int[] createdCubeCounts;

	/// <summary>
	/// Also indexed [y, x]; SetMatrixType writes into the Main grid in place, so later reads see
	/// the change.
	/// </summary>
	CubeMatrix.Type[,] patternMatrixMain;
	CubeMatrix.Type[,] patternMatrixSub1;
	CubeMatrix.Type[,] patternMatrixSub2;

	/// <summary>
	/// Only gates DebugLog; Debug.Log calls elsewhere are not affected.
	/// </summary>
	bool isDebug = false;

	/// <summary>
	/// Initialize the specified pattern.
	/// </summary>
	/// <param name="pattern">Pattern.</param>
	public static void Initialize(PuzzlePattern pattern)
	{
		// Must run before any other static member, since they all dereference Instance.cubes or
		// the pattern grids, which are null until this sets them.
		Instance.patternMatrixMain = pattern.GetMatrix(PuzzlePattern.Type.Main);

		Instance.cubes = new Data[PuzzleSettings.CountRow, PuzzleSettings.CountColumn];
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				// Each cell starts with no cube and every flag false, so a fresh cell is not
				// counted as removed until Remove is called on it.
				Instance.cubes[y,x] = new Data(new CubePosition(x, y));
			}
		}

		// Only the highest row gets the top flag, and only where the Main pattern there is not
		// None.
		int top = PuzzleSettings.CountRow - 1;
		for(int x = 0; x < PuzzleSettings.CountColumn; x++)
		{
			if(Instance.patternMatrixMain[top, x] != Type.None)
			{
				Instance.cubes[top, x].top = true;
			}
		}

		Instance.patternMatrixSub1 = pattern.GetMatrix(PuzzlePattern.Type.Sub1);
		Instance.patternMatrixSub2 = pattern.GetMatrix(PuzzlePattern.Type.Sub2);
	}

	/// <summary>
	/// Any pattern type other than Sub1 or Sub2 falls through to the Main grid.
	/// </summary>
	public static CubeMatrix.Type GetMatrixType(PuzzlePattern.Type type, int x, int y)
	{
		CubeMatrix.Type[,] matrix;
		switch(type)
		{
		case PuzzlePattern.Type.Sub1:
			{
				matrix = Instance.patternMatrixSub1;
			}
			break;
		case PuzzlePattern.Type.Sub2:
			{
				matrix = Instance.patternMatrixSub2;
			}
			break;
		case PuzzlePattern.Type.Main:
		default:
			{
				matrix = Instance.patternMatrixMain;
			}
			break;
		}
		return matrix[y, x];
	}


	void Awake()
	{
		base.Awake();
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}

	/// <summary>
	/// Prints only while isDebug is true, which keeps the per-cube logging in Set quiet by default.
	/// </summary>
	void DebugLog(string log)
	{
		if(isDebug == true)
		{
			Debug.Log(log);
		}
	}

	/// <summary>
	/// 指定した列を詰める.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="newCubeList">New cube list.</param>
	public static List<CubeBase> ResetColumn(int x, List<CubeBase> newCubeList)
	{
		// Compacts column x: every loose cube slides down over the removed cells below it, and
		// then each cube in newCubeList goes into a remaining empty cell; the returned list holds
		// the moved cubes followed by the new ones.
		List<CubeBase> resetCubeList = new List<CubeBase>();
		
		int moveValue = 0;
		int passCount = 0;

		// Walks from the bottom up, so lower cubes move first and the cells they vacate are
		// already marked removed when the cubes above them are measured.
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			if(Instance.cubes[y, x].settled == true)
			{
				// Settled cells and removed cells never move.
				continue;
			}
			
			if(Instance.cubes[y, x].removed == true)
			{
				continue;
			}

			moveValue = 0;
			passCount = 0;
			// Counts how far the cube can drop. A pass cell only adds to the distance once a
			// removed cell lies below it. Example: cube at y=4, y=3 pass, y=2 removed, y=1
			// occupied gives passCount 1, then moveValue 1+1 = 2, so the cube moves to y=2.
			for(int checkY = y-1; checkY >= 0; checkY--)
			{
				CubeMatrix.Data data = Instance.cubes[checkY, x];

				// The first cell that is neither removed nor pass blocks the fall.
				if(data.removed == false && data.pass == false)
				{
					break;
				}

				if(data.pass == false)
				{
					moveValue++;
					if(passCount != 0)
					{
						moveValue += passCount;
						passCount = 0;
					}
				}
				else
				{
					passCount++;
				}
			}
			if(moveValue > 0)
			{
				resetCubeList.AddRange(Instance.MoveDown(x, y, moveValue));
			}
		}

		// New cubes are placed only after compaction, so SetNewCube finds the empty cells that are
		// left above the moved cubes. A new cube is still added to the result even when SetNewCube
		// finds no free cell for it.
		if(newCubeList != null)
		{
			foreach(CubeBase cube in newCubeList)
			{
				Instance.SetNewCube(x, cube);
			}
			resetCubeList.AddRange(newCubeList);
		}
		return resetCubeList;
	}

	/// <summary>
	/// 指定した位置のキューブを下に下げる.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="value">Value.</param>
	/// <returns>The down.</returns>
	List<CubeBase> MoveDown(int x, int y, int value)
	{
		// Moves the cube at (x, y) to (x, y - value) and reserves the new cell for it. The caller
		// guarantees value > 0, so source and target are different cells.
		List<CubeBase> cubeList = new List<CubeBase>();

		CubeMatrix.Data data = Get(x, y);
		CubeBase cube = data.cube;

		// Unlocks the source before Remove clears the cell; Lock leaves Gimmick cubes untouched.
		Lock(x, y, false);

		/// 移動対象の位置は消しておく（Removeだとリピートしてしまう）.
		Remove(x, y);

		// lockFlag true marks the target cell as reserved, which keeps it out of matching
		// (CanRemove) and out of SetNewCube until the lock is lifted.
		Set(x, y-value, cube, true);
		cubeList.Add(cube);
		
		(cube as CubeNormal).reservePosition = new CubePosition(x, y-value);
		return cubeList;
	}

	/// <summary>
	/// True when any cell has no cube and is not settled, for example a removed cell that is still
	/// waiting to be refilled.
	/// </summary>
	public static bool IsExistRemovedCubes()
	{
		int countRow = PuzzleSettings.CountRow;
		int countColumn = PuzzleSettings.CountColumn;
		for(int y = 0; y < countRow; y++)
		{
			for(int x = 0; x < countColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data.cube == null && data.settled == false)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Scans from row 0 upward and puts the cube in the first removed, unlocked cell. Set clears
	/// removed, so the next call for the same column lands one free cell higher. If no cell
	/// qualifies, the cube is not placed.
	/// </summary>
	void SetNewCube(int x, CubeBase cube)
	{
		// 上から順に空きを探す
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			if(cubes[y, x].removed == true && cubes[y, x].locked == false)
			{
				Set(x, y, cube, true);
				
				(cube as CubeNormal).reservePosition = new CubePosition(x, y);
				break;
			}
		}
	}

	/// <summary>
	/// Picks the special type to create from the run lengths, which include the origin. Priority is
	/// Color if either length reaches MatchSpecialColorCount, then Area if both reach
	/// MatchMinCount, then Cross if either reaches MatchSpecialLineCount. For every direction case
	/// the Cross test ends up the same. A PuzzleDirection outside the five listed values stays
	/// Normal.
	/// </summary>
	static CubeType GetCubeType(int countVertical, int countHorizontal, PuzzleDirection direction)
	{
		CubeType type = CubeType.Normal;
		
		if(countVertical  >= PuzzleSettings.MatchSpecialColorCount 
		   || countHorizontal >= PuzzleSettings.MatchSpecialColorCount)
		{
			type = CubeType.Color;
		}
		else if(countVertical >= PuzzleSettings.MatchMinCount 
		        && countHorizontal >= PuzzleSettings.MatchMinCount)
		{
			type = CubeType.Area;
		}
		else if(direction != PuzzleDirection.Nop)
		{
			switch(direction)
			{
			case PuzzleDirection.Up:
			case PuzzleDirection.Bottom:
				{
					if(countVertical >= PuzzleSettings.MatchSpecialLineCount
					   || countHorizontal >= PuzzleSettings.MatchSpecialLineCount)
					{
						type = CubeType.Cross;
					}
				}
				break;
			case PuzzleDirection.Left:
			case PuzzleDirection.Right:
				{
					if(countVertical >= PuzzleSettings.MatchSpecialLineCount
					   || countHorizontal >= PuzzleSettings.MatchSpecialLineCount)
					{
						type = CubeType.Cross;
					}
				}
				break;
			}
		}
		else
		{
			if(countHorizontal >= PuzzleSettings.MatchSpecialLineCount)
			{
				type = CubeType.Cross;
			}
			else if(countVertical >= PuzzleSettings.MatchSpecialLineCount)
			{
				type = CubeType.Cross;
			}
		}
		
		return type;
	}

	/// <summary>
	/// Mirrors GetCubeType rule for rule but yields a MatchType, which DetectChainMatch can compare
	/// and sort; the two must be changed together to keep their results consistent.
	/// </summary>
	static CubeMatrix.MatchType GetMatchType(int countVertical, int countHorizontal, PuzzleDirection direction)
	{
		CubeMatrix.MatchType type = CubeMatrix.MatchType.Normal;

		if(countVertical  >= PuzzleSettings.MatchSpecialColorCount
		   || countHorizontal >= PuzzleSettings.MatchSpecialColorCount)
		{
			type = CubeMatrix.MatchType.Color;
		}
		else if(countVertical >= PuzzleSettings.MatchMinCount 
		        && countHorizontal >= PuzzleSettings.MatchMinCount)
		{
			type = CubeMatrix.MatchType.Area;
		}
		else if(direction != PuzzleDirection.Nop)
		{
			switch(direction)
			{
			case PuzzleDirection.Up:
			case PuzzleDirection.Bottom:
				{
					if(countVertical >= PuzzleSettings.MatchSpecialLineCount
					   || countHorizontal >= PuzzleSettings.MatchSpecialLineCount)
					{
						type = CubeMatrix.MatchType.Cross;
					}
				}
				break;
			case PuzzleDirection.Left:
			case PuzzleDirection.Right:
				{
					if(countVertical >= PuzzleSettings.MatchSpecialLineCount
					   || countHorizontal >= PuzzleSettings.MatchSpecialLineCount)
					{
						type = CubeMatrix.MatchType.Cross;
					}
				}
				break;
			}
		}
		else
		{
			if(countHorizontal >= PuzzleSettings.MatchSpecialLineCount)
			{
				type = CubeMatrix.MatchType.Cross;
			}
			else if(countVertical >= PuzzleSettings.MatchSpecialLineCount)
			{
				type = CubeMatrix.MatchType.Cross;
			}
		}
		
		return type;
	}

	/// <summary>
	/// 指定した位置から縦方向に同じ色のキューブが3つ以上ならば消しリストを返す.
	/// </summary>
	/// <returns>The match.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="checkOnly">If set to <c>true</c> check only.</param>
	public static List<CubeMatrix.Data> DetectMatch(int x, int y, bool checkOnly = false, PuzzleDirection direction = PuzzleDirection.Nop)
	{
		// Returns the cells to clear around (x, y): each axis counts only if it adds at least
		// MatchMinCount - 1 same-colored neighbours. When checkOnly is false, it may also promote
		// the origin's cube. (x, y) must be in range, because Get returns null otherwise and that
		// null is dereferenced here.
		List<CubeMatrix.Data> removeList = new List<CubeMatrix.Data>();
		
		CubeMatrix.Data data = Get(x, y);
		
		if(data.CanRemove() == false)
		{
			return removeList;
		}

		// マッチ禁止のキューブ
		if(data.cube.color == CubeColor.Princess)
		{
			// A Princess cube never matches by color; it is returned alone, and only when it
			// stands on a PrincessExit gimmick. This single-element list is returned before the
			// MatchMinCount check, so the caller receives it as it is.
			if( data.backgroundGimmick != null 
			   && data.backgroundGimmick.type == Type.GimmickPrincessExit)
			{
				removeList.Add(data);
			}
			return removeList;
		}

		// Colors are compared after GetPuzzleColor, both here and in the recursive walk.
		CubeColor color = data.cube.color.GetPuzzleColor();

		List<CubeMatrix.Data> verticalMatchList = new List<CubeMatrix.Data>();
		DetectMatch(x, y, PuzzleDirection.Up, color, verticalMatchList, checkOnly);
		DetectMatch(x, y, PuzzleDirection.Bottom, color, verticalMatchList, checkOnly);

		// Neighbours above and below are collected into one list, which excludes the origin, hence
		// the MatchMinCount - 1 threshold.
		if(verticalMatchList.Count >= PuzzleSettings.MatchMinCount - 1)
		{
			removeList.AddRange(verticalMatchList);
		}

		List<CubeMatrix.Data> horizonalMatchList = new List<CubeMatrix.Data>();
		DetectMatch(x, y, PuzzleDirection.Left, color, horizonalMatchList, checkOnly);
		DetectMatch(x, y, PuzzleDirection.Right, color, horizonalMatchList, checkOnly);
		
		if(horizonalMatchList.Count >= PuzzleSettings.MatchMinCount - 1)
		{
			removeList.AddRange(horizonalMatchList);
		}

		/// マッチしているキューブに特殊化フラグを付ける.
		if(checkOnly == false)
		{
			if(removeList.Count > 0)
			{
				if(data.cube.type == CubeType.Normal)
				{
					// Both counts add 1 for the origin, and the horizontal count is passed even
					// when that axis fell short and was not added. Example: with 3 same-colored
					// cells vertically and 1 horizontally, the call receives 4 and 2.
					data.cube.type = GetCubeType(verticalMatchList.Count + 1, horizonalMatchList.Count + 1, direction);
					if(data.cube.type != CubeType.Normal)
					{
						// The promoted cube is flagged so it is not destroyed with the rest of the
						// match.
						data.cube.dontDestroy = true;
					}
				}
			}
		}
		
		removeList.Add(data);
		
		// A non-empty removeList already holds at least MatchMinCount - 1 neighbours, so with the
		// origin added it passes this check and a promotion made above is never left on an
		// unmatched cube.
		if(removeList.Count < PuzzleSettings.MatchMinCount)
		{
			removeList.Clear();
		}
		
		return removeList;
	}

	/// <summary>
	/// マッチチェック.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="checkDirection">Check direction.</param>
	/// <param name="matchList">Match list.</param>
	public static void DetectMatch(int x, int y, PuzzleDirection checkDirection, CubeColor cubeColor, List<CubeMatrix.Data> matchList, bool checkOnly)
	{
		// Steps one cell in checkDirection and recurses while cells are in range, removable and of
		// cubeColor, appending each one to matchList from nearest to farthest.
		int nextX = x + checkDirection.GetMoveValueIntX();
		int nextY = y + checkDirection.GetMoveValueIntY();

		CubeMatrix.Data data = Get(nextX, nextY);
		if(data == null)
		{
			return;
		}

		if(data.CanRemove() == false)
		{
			return;
		}

		// A Random color never matches anything, so the walk stops before it collects any cell.
		if(cubeColor == CubeColor.Random)
		{
			return;
		}
		
		if(data.cube.color.GetPuzzleColor() != cubeColor)
		{
			return;
		}

		matchList.Add(data);
		DetectMatch(nextX, nextY, checkDirection, cubeColor, matchList, checkOnly);
	}

	/// <summary>
	/// 連続消し用のマッチ判定.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static List<CubeMatrix.Data> DetectChainMatch(int x, int y, bool detectOnly = false)
	{
		// Chain variant of DetectMatch. Besides straight lines it detects Area shapes through side
		// branches, takes the strongest MatchType found, and promotes either the cube at the Area
		// corner or the origin. As in DetectMatch, (x, y) must be in range.
		List<CubeMatrix.Data> removeList = new List<CubeMatrix.Data>();

		CubeMatrix.Data data = Get(x, y);
		if(data.CanRemove() == false)
		{
			return removeList;
		}

		// マッチ禁止のキューブ
		if(data.cube.color == CubeColor.Princess)
		{
			if( data.backgroundGimmick != null 
			   && data.backgroundGimmick.type == Type.GimmickPrincessExit)
			{
				removeList.Add(data);
			}
			return removeList;
		}

		// Unlike DetectMatch, this reads the color through GetCubeColor() before mapping it with
		// GetPuzzleColor.
		CubeColor color = data.cube.GetCubeColor().GetPuzzleColor();
		
		List<CubeMatrix.Data> verticalFewList = new List<CubeMatrix.Data>();
		List<CubeMatrix.Data> horizonalFewList = new List<CubeMatrix.Data>();

		// マッチタイプ外のチェック用
		List<CubeMatrix.Data> verticalOutMatchTypeList = new List<CubeMatrix.Data>();
		List<CubeMatrix.Data> horizonalOutMatchTypeList = new List<CubeMatrix.Data>();

		// The origin is put in the list for the duration of the walk so that matchList.Count
		// inside the recursion measures the whole line including the origin; it is taken out again
		// before the list is used.
		verticalOutMatchTypeList.Add(data);
		CubeMatrix.Data tempChangeCube = null;
		CubeMatrix.MatchType verticalOutMatchType = 
			DetectChainMatch(x, y + 1, PuzzleDirection.Up, color, CubeMatrix.MatchType.None, verticalOutMatchTypeList, verticalFewList, ref tempChangeCube);
		CubeMatrix.MatchType verticalOutMatchType2 = 
			DetectChainMatch(x, y - 1, PuzzleDirection.Bottom, color, CubeMatrix.MatchType.None, verticalOutMatchTypeList, verticalFewList, ref tempChangeCube);
		verticalOutMatchTypeList.Remove(data);
		
		// Keeps the vertical line when it has two or more other cells, or when either arm reported
		// a match stronger than Normal, for example an Area found through a side branch.
		if(verticalOutMatchTypeList.Count >= 2 || verticalOutMatchType > MatchType.Normal || verticalOutMatchType2 > MatchType.Normal)
		{
			removeList.AddRange(verticalOutMatchTypeList);
		}
		

		horizonalOutMatchTypeList.Add(data);
		CubeMatrix.MatchType horizonalOutMatchType = DetectChainMatch(x-1, y, PuzzleDirection.Left, color, CubeMatrix.MatchType.None, horizonalOutMatchTypeList, horizonalFewList, ref tempChangeCube);
		CubeMatrix.MatchType horizonalOutMatchType2 = DetectChainMatch(x+1, y, PuzzleDirection.Right, color, CubeMatrix.MatchType.None, horizonalOutMatchTypeList, horizonalFewList, ref tempChangeCube);
		horizonalOutMatchTypeList.Remove(data);
		
		if(horizonalOutMatchTypeList.Count >= 2 || horizonalOutMatchType > MatchType.Normal || horizonalOutMatchType2 > MatchType.Normal)
		{
			removeList.AddRange(horizonalOutMatchTypeList);
		}


		List<CubeMatrix.MatchType> sortList = new List<CubeMatrix.MatchType>();
		// The combined line lengths count as one candidate type (with the origin added back as
		// +1), and each arm's own result is another; after the ascending sort, the last element is
		// the strongest.
		sortList.Add(GetMatchType(verticalOutMatchTypeList.Count + 1, horizonalOutMatchTypeList.Count + 1, PuzzleDirection.Nop));
		sortList.Add(verticalOutMatchType);
		sortList.Add(verticalOutMatchType2);
		sortList.Add(horizonalOutMatchType);
		sortList.Add(horizonalOutMatchType2);
		sortList.Sort();

		CubeMatrix.MatchType type = sortList[sortList.Count-1];

		// When no Area corner was recorded, the origin itself is the cube to promote.
		if(tempChangeCube == null)
		{
			tempChangeCube = data;
		}

		if(detectOnly == false && type > MatchType.Normal)
		{
			// A Gimmick cube cannot be promoted, so the first Normal cube in removeList is taken
			// instead. removeList does not yet contain the origin or the side branches. If no
			// Normal cube is found, nothing is promoted.
			if(tempChangeCube.cube.type == CubeType.Gimmick)
			{
				tempChangeCube = null;

				Debug.LogWarning("Change CubeType is Gimmick:" + type);

				foreach(CubeMatrix.Data d in removeList)
				{
					if(d.cube.type == CubeType.Normal)
					{
						tempChangeCube = d;
						break;
					}
				}
				Debug.LogWarning("Change CubeType:" + tempChangeCube);
			}

			if(tempChangeCube != null)
			{
				tempChangeCube.cube.dontDestroy = true;

				// The switch has no Normal or None case, and only types above Normal reach it.
				switch(type)
				{
				case MatchType.Cross:
					{
						tempChangeCube.cube.type = CubeType.Cross;
					}
					break;
				case MatchType.Area:
					{
						tempChangeCube.cube.type = CubeType.Area;
					}
					break;
				case MatchType.Color:
					{
						tempChangeCube.cube.type = CubeType.Color;
					}
					break;
				}
			}
		}
		
		// The origin goes in after promotion. verticalFewList and horizonalFewList hold the side
		// branches of an Area shape, so they are cleared along with the rest.
		removeList.Add(data);
		removeList.AddRange(verticalFewList);
		removeList.AddRange(horizonalFewList);

		if(removeList.Count < PuzzleSettings.MatchMinCount)
		{
			removeList.Clear();
		}


		return removeList;
	}
	
	/// <summary>
	/// マッチチェック（連続消し用）.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="checkDirection">Check direction.</param>
	/// <param name="matchList">Match list.</param>
	/// <param name="otherDirectionMatchList">マッチしたキューブのリスト（それ以外のパターンで作成したリスト）.</param>
	public static CubeMatrix.MatchType DetectChainMatch(int x, int y, PuzzleDirection checkDirection, CubeColor cubeColor, 
		CubeMatrix.MatchType matchType, List<CubeMatrix.Data> matchList, List<CubeMatrix.Data> otherDirectionMatchList,
		ref CubeMatrix.Data changeCube)
	{
		// Walks the line in checkDirection and returns the strongest MatchType seen. Side-branch
		// walks (the calls that pass null for otherDirectionMatchList) also get Normal, Cross or
		// Color from their own length, but they never branch again and never set changeCube.
		CubeMatrix.Data data = Get(x, y);

		if(data == null)
		{
			return matchType;
		}

		if(data.CanRemove() == false)
		{
			return matchType;
		}

		CubeColor color = cubeColor.GetPuzzleColor();

		if(color == CubeColor.Random)
		{
			return matchType;
		}

		// cubeColorをdataの色にすると色が崩れる（消したときとか、矢印上に流したとき）
		if(data.cube.color.GetPuzzleColor() != color)
		{
			return matchType;
		}

		// The cell is appended before recursing, so matchList holds the line from near to far. It
		// is shared with the opposite arm, so the second arm's count includes the first arm's
		// cells as well.
		matchList.Add(data);

		List<PuzzleDirection> directions = checkDirection.GetRotateDirections();
		
		int nextX = x + checkDirection.GetMoveValueIntX();
		int nextY = y + checkDirection.GetMoveValueIntY();

		// Recurses to the end of the line first; the Area and length checks below then run on the
		// way back, when matchList already holds the whole line.
		CubeMatrix.MatchType lineMatchType = 
			DetectChainMatch(nextX, nextY, checkDirection, color, matchType, matchList, otherDirectionMatchList, ref changeCube);

		if(matchType < lineMatchType)
		{
			matchType = lineMatchType;
		}

		List<CubeMatrix.Data> otherList = new List<CubeMatrix.Data>();
		List<CubeMatrix.Data> otherList2 = new List<CubeMatrix.Data>();

		// Only top-level arms probe the two directions from GetRotateDirections at each cell along
		// the line.
		if(otherDirectionMatchList != null)
		{
			DetectChainMatch(x + directions[0].GetMoveValueIntX(), y + directions[0].GetMoveValueIntY(), directions[0], color, 
				matchType, otherList, null, ref changeCube);
			DetectChainMatch(x + directions[1].GetMoveValueIntX(), y + directions[1].GetMoveValueIntY(), directions[1], color, 
				matchType, otherList2, null, ref changeCube);

			// Area needs a line of at least MatchMinCount, and either exactly one matching cell on
			// each side or two or more on one side. Those side cells go into
			// otherDirectionMatchList, and changeCube points at this junction cell.
			if(matchList.Count >= PuzzleSettings.MatchMinCount)
			{
				// 縦が3つ以上
				if(otherList.Count == 1 && otherList2.Count == 1)
				{
					otherDirectionMatchList.AddRange(otherList);
					otherDirectionMatchList.AddRange(otherList2);
					Debug.Log("area1");
					matchType = MatchType.Area;
					changeCube = data;
				}
				else if(otherList.Count >= 2 || otherList2.Count >= 2)
				{
					otherDirectionMatchList.AddRange(otherList);
					otherDirectionMatchList.AddRange(otherList2);
					Debug.Log("area2");
					matchType = MatchType.Area;
					changeCube = data;
				}
			}
		}
		

		// Upgrades only, never downgrades: a line of length [MatchMinCount, MatchSpecialLineCount)
		// gives at least Normal, [MatchSpecialLineCount, MatchSpecialColorCount) gives at least
		// Cross, and anything longer gives Color.
		if(matchList.Count >= PuzzleSettings.MatchMinCount && matchList.Count < PuzzleSettings.MatchSpecialLineCount)
		{
			if(matchType < MatchType.Normal)
			{
				matchType = MatchType.Normal;
			}
		}
		else if(matchList.Count >= PuzzleSettings.MatchSpecialLineCount && matchList.Count < PuzzleSettings.MatchSpecialColorCount)
		{
			if(matchType < MatchType.Cross)
			{
				matchType = MatchType.Cross;
			}
		}
		else if(matchList.Count >= PuzzleSettings.MatchSpecialColorCount && matchType < MatchType.Color)
		{
			matchType = MatchType.Color;
		}

		return matchType;
	}

	/// <summary>
	/// 指定した位置から縦方向に同じ色のキューブが3つ以上ならば消しリストを返す.
	/// </summary>
	/// <returns>The match.</returns>
	public static List<CubeMatrix.Data> FindMatch(CubeColor color, CubePosition checkPosition, CubePosition ignoreCheckPosition, bool first = false)
	{
		// Tests whether color placed at checkPosition would complete a line, skipping
		// ignoreCheckPosition in the walk. It returns only the neighbours, not the cell at
		// checkPosition itself, and the color of that cell's own cube is not compared.
		List<CubeMatrix.Data> removeList = new List<CubeMatrix.Data>();
		
		CubeMatrix.Data data = Get(checkPosition.x, checkPosition.y);

		// The cell at checkPosition needs a cube that is not settled, and its raw color must not
		// be Random.
		if(data == null || data.cube == null || data.settled == true || data.cube.color == CubeColor.Random)
		{
			return removeList;
		}

		// With first set, cells on a GimmickDeath position are excluded, both the starting cell
		// and, in the walk, every neighbour.
		if(first == true)
		{
			if(GimmickDeath.ComparePosition(checkPosition.x, checkPosition.y) == true)
			{
				return removeList;
			}
		}

		CubeColor matchColor = color.GetPuzzleColor();

		List<CubeMatrix.Data> verticalMatchList = new List<CubeMatrix.Data>();
		FindMatch(matchColor, checkPosition, ignoreCheckPosition, PuzzleDirection.Up, verticalMatchList, first);
		FindMatch(matchColor, checkPosition, ignoreCheckPosition, PuzzleDirection.Bottom, verticalMatchList, first);

		// Vertical is tried first and returned as soon as it is long enough, so the two axes are
		// never combined and a horizontal run is only looked at when the vertical one falls short.
		if(verticalMatchList.Count >= PuzzleSettings.MatchMinCount - 1)
		{
			return verticalMatchList;
		}
		
		verticalMatchList.Clear();
		
		FindMatch(matchColor, checkPosition, ignoreCheckPosition, PuzzleDirection.Left, verticalMatchList, first);
		FindMatch(matchColor, checkPosition, ignoreCheckPosition, PuzzleDirection.Right, verticalMatchList, first);
		
		if(verticalMatchList.Count >= PuzzleSettings.MatchMinCount - 1)
		{
			return verticalMatchList;
		}
		
		verticalMatchList.Clear();
		
		return removeList;
	}
	
	public static void FindMatch(CubeColor cubeColor, 
	                             CubePosition checkPosition, 
	                             CubePosition ignoreCheckPosition, 
	                             PuzzleDirection checkDirection, 
	                             List<CubeMatrix.Data> matchList,
		bool first = false)
	{
		// Recursive walk: stops at ignoreCheckPosition, at the edge, at a Random or missing color,
		// at a GimmickDeath cell when first is set, at a cell that cannot be removed, or at a
		// different color.
		int nextX = checkPosition.x + checkDirection.GetMoveValueIntX();
		int nextY = checkPosition.y + checkDirection.GetMoveValueIntY();

		if(nextX == ignoreCheckPosition.x
		   && nextY == ignoreCheckPosition.y)
		{
			return;
		}

		CubeMatrix.Data data = Get(nextX, nextY);
		if(data == null)
		{
			return;
		}

		if(cubeColor == CubeColor.Random 
		   || data.cube == null 
		   || data.cube.color.GetPuzzleColor() == CubeColor.Random)
		{
			return;
		}

		if(first == true)
		{
			if(GimmickDeath.ComparePosition(nextX, nextY) == true)
			{
				return;
			}
		}
		
		if(data.CanRemove() == false)
		{
			return;
		}
		
		if(data.cube.color.GetPuzzleColor() != cubeColor)
		{
			return;
		}
		
		matchList.Add(data);

		FindMatch(cubeColor, new CubePosition(nextX, nextY), ignoreCheckPosition, checkDirection, matchList, first);
	}

	/// <summary>
	/// マトリクスの中身を表示.
	/// </summary>
	public static void DumpLog()
	{
		// Logs the board with the highest row first. An occupied cell prints its color initial
		// plus "o" or "x" for matched; an empty or removed cell prints "D" followed by "l" when it
		// is locked.
		string textAll = string.Empty;
		for(int y = PuzzleSettings.CountRow-1; y >= 0; y--)
		{
			string textRow = string.Empty;
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Get(x, y);
				CubeBase cube = data.cube;
				if(cube != null && data.removed == false)
				{
					string matched;
					if(data.matched == true)
					{
						matched = "o";
					}
					else
					{
						matched = "x";
					}

					textRow += cube.GetCubeColor().ToInitialString() + matched + " ";
				}
				else
				{
					textRow += "D";
					if(data.locked == true)
					{
						textRow += "l";
					}
					else
					{
						textRow += " ";
					}
				}
			}
			textAll += textRow + "\n";
		}
		Debug.Log(textAll);
	}

	/// <summary>
	/// Returns null outside the grid, which is why the directional walks can probe past the edge
	/// safely.
	/// </summary>
	public static CubeMatrix.Data Get(int x, int y)
	{
		if(IsValidRange(x, y) == false)
		{
			return null;
		}
		
		return Instance.cubes[y, x];
	}

	/// <summary>
	/// Returns the live array, so any writes through it change the board directly.
	/// </summary>
	public static CubeMatrix.Data[,] GetAll()
	{
		return Instance.cubes;
	}

	/// <summary>
	/// Places cube at (x, y), sets locked to lockFlag and clears removed and matched, while
	/// settled, pass and matchableGimmick keep their values. cube must not be null, since it is
	/// dereferenced to set its matrix position.
	/// </summary>
	public static void Set(int x, int y, CubeBase cube, bool lockFlag = false)
	{
		if(IsValidRange(x, y) == false)
		{
			Debug.LogError("ST" + StageData.cachedStageDetail.stageId +":set invalid range x:" + x + " y:" + y);
			return;
		}
		CubeMatrix.Data data = Instance.cubes[y, x];
		
		if(lockFlag == true)
		{
			Instance.DebugLog("Reserve Set:x:" + x + " " + y + " id=" + cube.id);
		}
		data.locked = lockFlag;
		data.removed = false;
		data.matched = false;
		data.cube = cube;
		
		// messy
		data.cube.SetMatrixPosition(data.position);
	}

	/// <summary>
	/// Has no range check and replaces any gimmick already recorded for the cell.
	/// </summary>
	public static void SetBackgroundGimmick(int x, int y, CubeMatrix.Type type, GameObject go)
	{
		CubeMatrix.Data data = Instance.cubes[y, x];
		data.backgroundGimmick = new BackgroundGimmick();
		data.backgroundGimmick.type = type;
		data.backgroundGimmick.go = go;
	}

	/// <summary>
	/// Only drops the reference; the GameObject in go is not touched here.
	/// </summary>
	public static void RemoveBackgroundGimmick(int x, int y)
	{
		CubeMatrix.Data data = Instance.cubes[y, x];
		data.backgroundGimmick = null;
	}

	/// <summary>
	/// Empties the cell and resets every flag to its default except removed, which becomes true.
	/// backgroundGimmick and top are kept. Only the reference to the cube is dropped.
	/// </summary>
	public static void Remove(int x, int y)
	{
		if(IsValidRange(x, y) == false)
		{
			Debug.LogError("remove invalid range x:" + x + " y:" + y);
			return;
		}

		Instance.cubes[y, x].locked = false;
		Instance.cubes[y, x].removed = true;
		Instance.cubes[y, x].matched = false;
		Instance.cubes[y, x].cube = null;
		Instance.cubes[y, x].settled = false;
		Instance.cubes[y, x].pass = false;
		Instance.cubes[y, x].matchableGimmick = false;
	}

	public static void SetMatched(int x, int y, bool matched)
	{
		if(IsValidRange(x, y) == false)
		{
			return;
		}
		Instance.cubes[y, x].matched = matched;
	}

	public static void SetSettled(int x, int y, bool settled)
	{
		if(IsValidRange(x, y) == false)
		{
			return;
		}
		Instance.cubes[y, x].settled = settled;
	}

	public static void SetPass(int x, int y, bool pass)
	{
		if(IsValidRange(x, y) == false)
		{
			return;
		}
		Instance.cubes[y, x].pass = pass;
	}

	public static void SetMatchableGimmick(int x, int y, bool matchableGimmick)
	{
		if(IsValidRange(x, y) == false)
		{
			return;
		}
		Instance.cubes[y, x].matchableGimmick = matchableGimmick;
	}

	/// <summary>
	/// Cells that hold a Gimmick cube ignore locking and unlocking.
	/// </summary>
	public static void Lock(int x, int y, bool lockFlag)
	{
		if(IsValidRange(x, y) == false)
		{
			return;
		}
		if(Instance.cubes[y, x].cube != null
		   && Instance.cubes[y, x].cube.type == CubeType.Gimmick)
		{
			return;
		}

		Instance.cubes[y, x].locked = lockFlag;
	}

	// dataListは消えているもののリストなので呼ぶ前に消えてるか判定しなくていい
	public static void Lock(List<Data> dataList, bool lockFlag)
	{
		// Unlike the single-cell overload, this one does not skip Gimmick cubes and reads the
		// coordinates from each Data's own position.
		foreach(CubeMatrix.Data data in dataList)
		{
			if(IsValidRange(data.position.x, data.position.y) == false)
			{
				continue;
			}

			Instance.cubes[data.position.y, data.position.x].locked = lockFlag;
		}
	}

	/// <summary>
	/// 指定した色のCubeを検索する（作らない、作れない）.
	/// </summary>
	/// <returns>The by color.</returns>
	/// <param name="color">Color.</param>
	public static List<CubeNormal> FindByColor(CubeColor color)
	{
		// Compares the exact color, without GetPuzzleColor. A cube that is not a CubeNormal is
		// added as null because of the as cast.
		int countRow = PuzzleSettings.CountRow;
		List<CubeNormal> list = new List<CubeNormal>();
		for(int y = 0; y < countRow; y++)
		{
			int countColumn = PuzzleSettings.CountColumn;
			for(int x = 0; x < countColumn; x++)
			{
				if(Instance.cubes[y, x].cube != null && Instance.cubes[y, x].cube.color == color)
				{
					list.Add(Instance.cubes[y, x].cube as CubeNormal);
				}
			}
		}
		
		return list;
	}

	/// <summary>
	/// Example: position (2, 1) maps to (start.x + 2 * CubeWidth, start.y + 1 * CubeHeight, 0).
	/// </summary>
	public static Vector3 ConvertCubePositionToVector3(CubePosition cubePosition)
	{
		Vector2 areaStartPosition = PuzzleSettings.AreaStartPosition;
		return new Vector3(areaStartPosition.x + cubePosition.x * PuzzleSettings.CubeWidth, 
		                   PuzzleSettings.AreaStartPosition.y + cubePosition.y * PuzzleSettings.CubeHeight,
		                   0);
	}

	/// <summary>
	/// Valid means 0 &lt;= x &lt; CountColumn and 0 &lt;= y &lt; CountRow.
	/// </summary>
	public static bool IsValidRange(int x, int y)
	{
		if(IsValidRangeY(y) == false)
		{
			return false;
		}
		
		if(IsValidRangeX(x) == false)
		{
			return false;
		}
		
		return true;
	}

	public static bool IsValidRangeX(int x)
	{
		if(x >= PuzzleSettings.CountColumn || x < 0)
		{
			return false;
		}
		return true;
	}

	public static bool IsValidRangeY(int y)
	{
		if(y >= PuzzleSettings.CountRow || y < 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the Main grid only, and reports Bottom cells as Normal.
	/// </summary>
	public static CubeMatrix.Type GetMatrixType(int x, int y)
	{
		CubeMatrix.Type type = Instance.patternMatrixMain[y,x];
		if(type == Type.Bottom)
		{
			return Type.Normal;
		}
		return Instance.patternMatrixMain[y,x];
	}

	public static void SetMatrixType(int x, int y, CubeMatrix.Type type)
	{
		Instance.patternMatrixMain[y,x] = type;
	}

	/// <summary>
	/// Counts every removed cell in the column, whether or not it is locked or settled.
	/// </summary>
	public static int CountEmptyCell(int x)
	{
		int count = 0;
		for(int y = PuzzleSettings.CountRow-1; y >= 0; y--)
		{
			if(Instance.cubes[y, x].removed == true)
			{
				count++;
			}
		}
		
		return count;
	}

	/// <summary>
	/// A column is empty when every cell is either removed or settled with no cube in it.
	/// </summary>
	public static bool IsEmptyColumn(int x)
	{
		for(int y = PuzzleSettings.CountRow-1; y >= 0; y--)
		{
			if(Instance.cubes[y, x].settled == true && Instance.cubes[y, x].cube != null)
			{
				return false;
			}
			if(Instance.cubes[y, x].settled == false && Instance.cubes[y, x].removed == false)
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Counts removed cells from the top row down and stops at the first settled cell. Example,
	/// from the top: removed, removed, occupied, settled gives 2.
	/// </summary>
	public static int GetCreateCubeCount(int x)
	{
		int count = 0;
		for(int y = PuzzleSettings.CountRow-1; y >= 0; y--)
		{
			if(Instance.cubes[y, x].settled == true)
			{
				break;
			}

			if(Instance.cubes[y, x].removed == true)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// From the bottom up, finds the first removed cell, then returns the first non-Gimmick cube
	/// above it; a settled cell met along the way cancels that gap, and the search waits for
	/// another removed cell.
	/// </summary>
	public static CubeNormal GetFallStartCube(int x)
	{
		bool go = false;
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			if(go == false)
			{
				if(Instance.cubes[y, x].removed == true)
				{
					go = true;
				}
			}
			else
			{
				if(Instance.cubes[y, x].removed == false && Instance.cubes[y, x].cube != null && Instance.cubes[y, x].cube.type != CubeType.Gimmick)
				{
					Debug.Log("x:" + x + " y:" + y + " cubeId=" + Instance.cubes[y, x].cube.id);
					return Instance.cubes[y, x].cube as CubeNormal;
				}
				if(Instance.cubes[y, x].settled == true)
				{
					go = false;
				}
			}
		}

		return null;
	}

	public static bool CanCreateCube(int x, int y)
	{
		/// 待てるYから配置ずみYがあればfalse.
		for(; y < PuzzleSettings.CountRow; y++)
		{
			// Any settled cell at y or above blocks creation.
			if(Instance.cubes[y, x].settled == true)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// より落下できる位置のy座標を返す.
	/// 落下できる位置がない場合はnull.
	/// </summary>
	/// <param name="y">The y coordinate.</param>
	public static CubePosition FindFallPositionY(int x, int y)
	{
		// The cell must be removed. It scans down from y - 1 and returns the position of the first
		// occupied cell below, not of the empty cell above it. Example: y=5 with y=4 and y=3
		// removed and y=2 occupied returns (x, 2). If every cell below is removed, the loop leaves
		// y at -1 and the result is null.
		CubeMatrix.Data data = Get(x, y);
		if(data == null || data.removed == false)
		{
			return null;
		}

		bool findOtherCube = false;
		y--;
		for(; y >= 0; y--)
		{
			if(Instance.cubes[y, x].removed == false)
			{
				findOtherCube = true;
				break;
			}
		}

		if(y > 0)
		{
			findOtherCube = true;
		}

		if(findOtherCube == true)
		{
			return new CubePosition(x, y);
		}
		return null;
	}

	/// <summary>
	/// Matches by id within one column.
	/// </summary>
	public static bool IsExistCube(string id, int x)
	{
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			if(Instance.cubes[y, x].cube != null && Instance.cubes[y, x].cube.id == id)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// False while any unsettled cube is still locked at its reserved cell, or while any unsettled
	/// cell is empty and removed and waiting to be refilled.
	/// </summary>
	public static bool CanMatchAllCube()
	{
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data.cube != null && data.settled == false && data.removed == false && data.locked == true)
				{
					return false;
				}
				// removedかつsettledはリザーブ
				if(data.cube == null && data.settled == false && data.removed == true)
				{
					return false;
				}
			}
		}
		return true;
	}

	public static bool ExistFallCube()
	{
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				// Reports falling when an unlocked, unsettled CubeNormal has withinFall,
				// initialFall or withinSlip set.
				if(data.settled == false && data.locked == false)
				{
					CubeNormal cube = data.cube as CubeNormal;
					if(cube != null)
					{
						if(cube.withinFall == true || cube.initialFall == true || cube.withinSlip == true)
						{
							return true;
						}
					}
				}
				// ロックしているのに--
				if(data.locked == true)
				{
					// Any locked cell, settled or not, counts as still falling.
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 指定した位置とその上に今動いているキューブがあるか.
	/// </summary>
	/// <returns><c>true</c>, if fall cube around was existsed, <c>false</c> otherwise.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static bool ExistsFallCubeAround(int x, int y)
	{
		// A filled cell at (x, y) counts as falling. Otherwise it scans upward: the first
		// unsettled cube counts as falling, while a settled one ends the search as false unless a
		// neighbouring column has a falling cube from that row up.
		if(IsValidRange(x, y) == false)
		{
			return false;
		}

		if(Instance.cubes[y, x].removed == false)
		{
			return true;
		}

		y += 1;
		for(; y < PuzzleSettings.CountRow; y++)
		{
			CubeMatrix.Data data = Instance.cubes[y, x];
			if(data.removed == true)
			{
				continue;
			}

			if(data.removed == false && data.settled == false)
			{
				break;
			}
			
			if(data.removed == false && data.settled == true)
			{
				bool rightExist = ExistsFallCube(x+1, y);
				bool leftExist = ExistsFallCube(x-1, y);

				if(rightExist == false && leftExist == false)
				{
					return false;
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Looks up column x from row y: the first cell that is not removed decides, true if it is
	/// unsettled and false if it is settled. A column that is removed all the way to the top gives
	/// true, and a column outside the grid gives false.
	/// </summary>
	static bool ExistsFallCube(int x, int y)
	{
		if(IsValidRange(x, y) == false)
		{
			return false;
		}

		for(; y < PuzzleSettings.CountRow; y++)
		{
			CubeMatrix.Data data = Instance.cubes[y, x];
			if(data.removed == true)
			{
				continue;
			}
			
			if(data.removed == false && data.settled == false)
			{
				return true;
			}
			
			if(data.removed == false && data.settled == true)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 呪いギミックを探す.
	/// </summary>
	public static List<GimmickCurse> FindCurse()
	{
		List<GimmickCurse> curseList = new List<GimmickCurse>();
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data.backgroundGimmick != null && data.backgroundGimmick.type == CubeMatrix.Type.GimmickCurse)
				{
					// GetComponent returns null when the object has no GimmickCurse, so the list
					// can contain nulls.
					curseList.Add(data.backgroundGimmick.go.GetComponent<GimmickCurse>());
				}
			}
		}

		return curseList;
	}

	/// <summary>
	/// 指定した色のキューブが存在するか.
	/// </summary>
	/// <returns><c>true</c>, if cube color was existsed, <c>false</c> otherwise.</returns>
	/// <param name="color">Color.</param>
	public static bool ExistsCubeColor(CubeColor color)
	{
		// Exact color comparison, without GetPuzzleColor.
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data == null || data.cube == null)
				{
					continue;
				}

				if(data.cube.color == color)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 空いていない外枠以外の通常キューブを全て返す.
	/// </summary>
	/// <returns>The normal cube all exclude outer cubes.</returns>
	public static List<CubeBase> GetNormalCubeAllExcludeOuterCubes()
	{
		List<CubeBase> list = new List<CubeBase>();
		
		// Skips row 0, the top row, column 0 and the last column, and keeps only Normal-type cubes
		// that are not Random.
		for(int y = 1; y < PuzzleSettings.CountRow-1; y++)
		{
			for(int x = 1; x < PuzzleSettings.CountColumn-1; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data == null || data.cube == null)
				{
					continue;
				}
				
				if(data.cube.color != CubeColor.Random && data.cube.type == CubeType.Normal)
				{
					list.Add(data.cube);
				}
			}
		}
		
		return list;
	}

	/// <summary>
	/// 空いていないすべての通常キューブを返す.
	/// </summary>
	/// <returns>The normal cube all.</returns>
	public static List<CubeBase> GetNormalCubeAll()
	{
		List<CubeBase> list = new List<CubeBase>();
		
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data == null || data.cube == null)
				{
					continue;
				}

				if(data.cube.color != CubeColor.Random && data.cube.type == CubeType.Normal)
				{
					list.Add(data.cube);
				}
			}
		}
		
		return list;
	}

	/// <summary>
	/// 空いていないすべての通常キューブのからランダムに返す.
	/// </summary>
	/// <returns>The random normal cube.</returns>
	public static CubeNormal GetRandomNormalCube()
	{
		List<CubeBase> list = GetNormalCubeAll();
		if(list.Count <= 0)
		{
			return null;
		}

		// Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count -
		// 1; the as cast yields null for a cube that is not a CubeNormal.
		Utils.InitializeRandomSeed();
		return list[UnityEngine.Random.Range(0, list.Count)] as CubeNormal;
	}

	/// <summary>
	/// 空いていない外枠以外の通常キューブのからランダムに返す.
	/// </summary>
	/// <returns>The random normal cube exclude outer cubes.</returns>
	public static CubeNormal GetRandomNormalCubeExcludeOuterCubes()
	{
		List<CubeBase> list = GetNormalCubeAllExcludeOuterCubes();
		if(list.Count <= 0)
		{
			// Falls back to the whole board when the inner area has no candidates.
			list = GetNormalCubeAll();
		}
		if(list.Count <= 0)
		{
			return null;
		}

		Utils.InitializeRandomSeed();
		return list[UnityEngine.Random.Range(0, list.Count)] as CubeNormal;
	}

	/// <summary>
	/// 墓ギミックがあるか.
	/// </summary>
	public static bool ExistsGimmickTomb1()
	{
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data == null || data.cube == null)
				{
					continue;
				}
				
				// Checks the cube's matrixType for Tomb1, Tomb2 and Tomb3 only; Tomb4 and Tomb5 do
				// not count.
				if(data.cube.matrixType == Type.GimmickTomb1 || data.cube.matrixType == Type.GimmickTomb2 || data.cube.matrixType == Type.GimmickTomb3)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// エクストラ・コンボに必要な特殊キューブを返す.
	/// </summary>
	/// <returns>The special cube.</returns>
	public static CubeNormal FindSpecialCube()
	{
		// Returns the first Area, Cross or Color cube in scan order, row 0 upward and left to
		// right within each row.
		for(int y = 0; y < PuzzleSettings.CountRow; y++)
		{
			for(int x = 0; x < PuzzleSettings.CountColumn; x++)
			{
				CubeMatrix.Data data = Instance.cubes[y, x];
				if(data == null || data.cube == null)
				{
					continue;
				}
				
				if(data.cube.type == CubeType.Area || data.cube.type == CubeType.Cross || data.cube.type == CubeType.Color)
				{
					return data.cube as CubeNormal;
				}
			}
		}

		return null;
	}
}
