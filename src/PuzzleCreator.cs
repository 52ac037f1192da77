/*
 * Builds the puzzle board for a stage and supplies the random cube colors used for refills. Awake
 * fills two dispatch tables keyed by cell type: one creates the main-layer object for a cell, and
 * the other applies the Sub1 and Sub2 layers over it. When a non-paused Ready event arrives,
 * Initialize loads the stage's color rates, fills every cell, and removes ready-made matches. It
 * then reseeds and recolors until at least one move can make a match, and a coroutine drops the
 * cubes in column by column. During play, CreateNewCubes spawns replacement cubes above a column
 * and starts their fall, with colors drawn from cumulative rate tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reached through the SingletonMonoBehaviour Instance, which the static helpers below also use, so
/// they need a live instance in the scene.
/// </summary>
public class PuzzleCreator : SingletonMonoBehaviour<PuzzleCreator>
{
	/// <summary>
	/// Static read of the instance's public withinMatch flag; this class only gives it its default
	/// and never assigns it.
	/// </summary>
	public static bool WithinMatch {
		get { return Instance.withinMatch; }
	}

	/// <summary>
	/// Prefab cloned once per cell by CreateCubeBackground.
	/// </summary>
	public GameObject prefabCubeBackground;

	public bool withinMatch = false;

	private Rect area;
	private float cubeWidth;
	private float cubeHeight;
	private float drawOffsetX;
	private float drawOffsetY;

	/// <summary>
	/// Stage settings copied from StageData.cachedStageDetail at each Initialize;
	/// InitializeCreateCubeRate reads its cubeRate1st and cubeRate2nd values.
	/// </summary>
	private StageList.Detail stageDetail;
	/// <summary>
	/// Cumulative thresholds on a 0–100 scale for colors used while the board is first built
	/// (isFirst). Only colors with a positive rate have an entry, and entries are added in
	/// ascending threshold order.
	/// </summary>
	private Dictionary<CubeColor, float> createCubeRate1st;
	/// <summary>
	/// Cumulative thresholds used for refill cubes during play; GetCreateCubeList and
	/// GetCubeRate2nd also read it.
	/// </summary>
	private Dictionary<CubeColor, float> createCubeRate2nd;
	/// <summary>
	/// Equal-share thresholds over the six plain colors only, with no zombie colors, used instead
	/// of the other tables once InGameEnd.isEnd is set.
	/// </summary>
	private Dictionary<CubeColor, float> createCubeRateNormalize;

	/// <summary>
	/// Maps each main-layer cell type to the method that spawns its object; Initialize indexes it
	/// directly, so a type missing here throws KeyNotFoundException.
	/// </summary>
	private Dictionary<CubeMatrix.Type, delegatePuzzleCreate> createCubeMethodsMain;
	/// <summary>
	/// Maps Sub1 and Sub2 layer types to methods that modify what the main layer already placed;
	/// most gimmick types map to Nop.
	/// </summary>
	private Dictionary<CubeMatrix.Type, delegatePuzzleCreate> createCubeMethodsSub;

	/// <summary>
	/// One background object per cell, indexed [y, x]; rebuilt as a new array on every Initialize.
	/// </summary>
	private GameObject[,] cubeBackgrounds;

	/// <summary>
	/// Z depths that order the layers: background 20, curse and exit markers 10, normal cubes 0,
	/// other gimmicks -10.
	/// </summary>
	private const float BackgroundPositionZ = 20.0f;
	private const float CursePositionZ = 10.0f;
	private const float CubeNormalPositionZ = 0.0f;
	private const float GimmickPositionZ = -10.0f;

	///////////////////////////////////////////////////////

	private delegate void delegatePuzzleCreate( int x, int y, CubeMatrix.Type type );


	////////////////////////////////////////////////////////////////
	// MonoBehaviour methods.
	////////////////////////////////////////////////////////////////

	void Awake()
	{
		// Subscribed here and removed in OnDestroy, so a destroyed instance stops receiving
		// events.
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;

		// Main用関数群
		this.createCubeMethodsMain = new Dictionary<CubeMatrix.Type, delegatePuzzleCreate> {
			{ CubeMatrix.Type.CubeRed, CreateCubeNormal },
			{ CubeMatrix.Type.CubeGreen, CreateCubeNormal },
			{ CubeMatrix.Type.CubeBlue, CreateCubeNormal },
			{ CubeMatrix.Type.CubePink, CreateCubeNormal },
			{ CubeMatrix.Type.CubeYellow, CreateCubeNormal },
			{ CubeMatrix.Type.CubeOrange, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombieGray, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombieRed, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombieGreen, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombieBlue, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombiePink, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombieYellow, CreateCubeNormal },
			{ CubeMatrix.Type.CubeZombieOrange, CreateCubeNormal },
			{ CubeMatrix.Type.CubePrincess, CreateCubeNormal },
			{ CubeMatrix.Type.Normal, CreateCubeNormal },
			{ CubeMatrix.Type.GimmickStone1, CreateGimmickStone1 },
			{ CubeMatrix.Type.GimmickStone2, CreateGimmickStone2 },
			{ CubeMatrix.Type.GimmickStone3, CreateGimmickStone3 },
			{ CubeMatrix.Type.GimmickStone4, CreateGimmickStone4 },
			{ CubeMatrix.Type.GimmickJailCell1, CreateGimmickJailCell1 },
			{ CubeMatrix.Type.GimmickJailCell2, CreateGimmickJailCell2 },
			{ CubeMatrix.Type.GimmickDeath, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickDeathRed, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickDeathGreen, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickDeathBlue, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickDeathYellow, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickDeathPink, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickDeathOrange, CreateGimmickDeath },
			{ CubeMatrix.Type.GimmickTomb1, CreateGimmickTomb1 },
			{ CubeMatrix.Type.GimmickTomb2, CreateGimmickTomb2 },
			{ CubeMatrix.Type.GimmickTomb3, CreateGimmickTomb3 },
			{ CubeMatrix.Type.GimmickTomb4, CreateGimmickTomb4 },
			{ CubeMatrix.Type.GimmickCurse, CreateGimmickCurse },
			{ CubeMatrix.Type.GimmickPrincessExit, CreateGimmickPrincessExit },
			{ CubeMatrix.Type.None, CreateEmptyCell },
			{ CubeMatrix.Type.Window, CreateWindow },
			{ CubeMatrix.Type.SpecialCross, CreateCubeSpecial },
			{ CubeMatrix.Type.SpecialArea , CreateCubeSpecial },
			{ CubeMatrix.Type.SpecialColor, CreateCubeSpecial },
		};

		// Sub用関数群
		this.createCubeMethodsSub = new Dictionary<CubeMatrix.Type, delegatePuzzleCreate> {
			{ CubeMatrix.Type.CubeRed, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeGreen, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeBlue, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubePink, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeYellow, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeOrange, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombieGray, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombieRed, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombieGreen, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombieBlue, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombiePink, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombieYellow, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubeZombieOrange, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.CubePrincess, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.Normal, ChangeTypeCubeNormal },
			{ CubeMatrix.Type.GimmickStone1, Nop },
			{ CubeMatrix.Type.GimmickStone2, Nop },
			{ CubeMatrix.Type.GimmickStone3, Nop },
			{ CubeMatrix.Type.GimmickStone4, Nop },
			{ CubeMatrix.Type.GimmickJailCell1, Nop },
			{ CubeMatrix.Type.GimmickJailCell2, Nop },
			{ CubeMatrix.Type.GimmickDeath, Nop },
			{ CubeMatrix.Type.GimmickDeathRed, Nop },
			{ CubeMatrix.Type.GimmickDeathGreen, Nop },
			{ CubeMatrix.Type.GimmickDeathBlue, Nop },
			{ CubeMatrix.Type.GimmickDeathYellow, Nop },
			{ CubeMatrix.Type.GimmickDeathPink, Nop },
			{ CubeMatrix.Type.GimmickDeathOrange, Nop },
			{ CubeMatrix.Type.GimmickTomb1, Nop },
			{ CubeMatrix.Type.GimmickTomb2, Nop },
			{ CubeMatrix.Type.GimmickTomb3, Nop },
			{ CubeMatrix.Type.GimmickTomb4, Nop },
			{ CubeMatrix.Type.GimmickCurse, ChangeTypeGimmickCurse },
			{ CubeMatrix.Type.GimmickPrincessExit, ChangeTypeGimmickPrincessExit },
			{ CubeMatrix.Type.None, Nop },
			{ CubeMatrix.Type.Window, Nop },
			{ CubeMatrix.Type.SpecialCross, ChangeTypeCubeSpecial },
			{ CubeMatrix.Type.SpecialArea , ChangeTypeCubeSpecial },
			{ CubeMatrix.Type.SpecialColor, ChangeTypeCubeSpecial },
		};
	}

	void Start()
	{
	}

	void Update()
	{

	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}


	/// <summary>
	/// Only Ready is handled; every other event id is ignored.
	/// </summary>
	private void ReceiveInGameEvent( InGameEvent eventId, object data )
	{
		switch ( eventId )
		{
		case InGameEvent.Ready:
			// For Ready the payload must be a boxed bool, or the cast throws. A true value
			// (pausing) skips the rebuild, so resuming does not regenerate the board.
			bool isPausing = (bool)data;
			if ( !isPausing )
			{
				// Initialize must finish before the fall coroutine starts, because
				// InitialFallAllCubes reads the matrix types and cubes that Initialize registers.
				this.Initialize();
				StartCoroutine(this.InitialFallAllCubes());
			}
			break;
		}
	}


	/// <summary>
	/// stageDetailから確率を算出し内部データとして一時保持する.
	/// </summary>
	private void InitializeCreateCubeRate()
	{
		// ========== createCubeRate1st.

		float currentRate = 0.0f;
		// Each entry stores the running total up to and including that color. For example, red 30,
		// blue 30 and green 40 give Red 30, Blue 60, Green 100. A roll of 45 therefore lands on
		// Blue in GetRandomCubeColorByRate. Colors with rate 0 or below get no entry and can never
		// be chosen.
		createCubeRate1st = new Dictionary<CubeColor, float>();
		if ( stageDetail.cubeRate1st.red > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.Red, currentRate + stageDetail.cubeRate1st.red );
			currentRate += stageDetail.cubeRate1st.red;
		}
		if ( stageDetail.cubeRate1st.blue > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.Blue, currentRate + stageDetail.cubeRate1st.blue );
			currentRate += stageDetail.cubeRate1st.blue;
		}
		if ( stageDetail.cubeRate1st.green > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.Green, currentRate + stageDetail.cubeRate1st.green );
			currentRate += stageDetail.cubeRate1st.green;
		}
		if ( stageDetail.cubeRate1st.yellow > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.Yellow, currentRate + stageDetail.cubeRate1st.yellow );
			currentRate += stageDetail.cubeRate1st.yellow;
		}
		if ( stageDetail.cubeRate1st.pink > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.Pink, currentRate + stageDetail.cubeRate1st.pink );
			currentRate += stageDetail.cubeRate1st.pink;
		}
		if ( stageDetail.cubeRate1st.orange > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.Orange, currentRate + stageDetail.cubeRate1st.orange );
			currentRate += stageDetail.cubeRate1st.orange;
		}
		if ( stageDetail.cubeRate1st.zombieGray > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombieGray, currentRate + stageDetail.cubeRate1st.zombieGray );
			currentRate += stageDetail.cubeRate1st.zombieGray;
		}
		if ( stageDetail.cubeRate1st.zombieRed > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombieRed, currentRate + stageDetail.cubeRate1st.zombieRed );
			currentRate += stageDetail.cubeRate1st.zombieRed;
		}
		if ( stageDetail.cubeRate1st.zombieBlue > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombieBlue, currentRate + stageDetail.cubeRate1st.zombieBlue );
			currentRate += stageDetail.cubeRate1st.zombieBlue;
		}
		if ( stageDetail.cubeRate1st.zombieGreen > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombieGreen, currentRate + stageDetail.cubeRate1st.zombieGreen );
			currentRate += stageDetail.cubeRate1st.zombieGreen;
		}
		if ( stageDetail.cubeRate1st.zombieYellow > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombieYellow, currentRate + stageDetail.cubeRate1st.zombieYellow );
			currentRate += stageDetail.cubeRate1st.zombieYellow;
		}
		if ( stageDetail.cubeRate1st.zombiePink > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombiePink, currentRate + stageDetail.cubeRate1st.zombiePink );
			currentRate += stageDetail.cubeRate1st.zombiePink;
		}
		if ( stageDetail.cubeRate1st.zombieOrange > 0.0f )
		{
			createCubeRate1st.Add( CubeColor.ZombieOrange, currentRate + stageDetail.cubeRate1st.zombieOrange );
			currentRate += stageDetail.cubeRate1st.zombieOrange;
		}


		// ========== createCubeRate2nd.

		createCubeRate2nd = new Dictionary<CubeColor,float>();
		createCubeRateNormalize = new Dictionary<CubeColor,float>();		// ゾンビカラー以外の出現率の匂配が100%になるようノーマライズした値.
		// Counts how many of the six plain colors have a positive 2nd rate, so each one can get an
		// equal share of 100 in the normalized table.
		List<float> normalColorRates = new List<float> {
			stageDetail.cubeRate2nd.red,
			stageDetail.cubeRate2nd.blue,
			stageDetail.cubeRate2nd.green,
			stageDetail.cubeRate2nd.yellow,
			stageDetail.cubeRate2nd.pink,
			stageDetail.cubeRate2nd.orange,
		};
		int currentCount = 0;
		foreach ( float rate in normalColorRates )
		{
			if ( rate > 0.0f )
			{
				++currentCount;
			}
		}
		currentRate = 0.0f;
		float currentNormalRate = 0.0f;
		// With four plain colors, normalizeRate is 25 and the normalized thresholds become 25, 50,
		// 75, 100 in red, blue, green, yellow, pink, orange order, whatever their actual 2nd rates
		// were.
		float normalizeRate = 100.0f / currentCount;
		// The 2nd and normalized tables share the same color order. The normalized table only gets
		// the six plain colors, and the zombie colors below go into createCubeRate2nd alone.
		if ( stageDetail.cubeRate2nd.red > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.Red, currentRate + stageDetail.cubeRate2nd.red );
			currentRate += stageDetail.cubeRate2nd.red;
			createCubeRateNormalize.Add( CubeColor.Red, currentNormalRate + normalizeRate );
			currentNormalRate += normalizeRate;
		}
		if ( stageDetail.cubeRate2nd.blue > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.Blue, currentRate + stageDetail.cubeRate2nd.blue );
			currentRate += stageDetail.cubeRate2nd.blue;
			createCubeRateNormalize.Add( CubeColor.Blue, currentNormalRate + normalizeRate );
			currentNormalRate += normalizeRate;
		}
		if ( stageDetail.cubeRate2nd.green > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.Green, currentRate + stageDetail.cubeRate2nd.green );
			currentRate += stageDetail.cubeRate2nd.green;
			createCubeRateNormalize.Add( CubeColor.Green, currentNormalRate + normalizeRate );
			currentNormalRate += normalizeRate;
		}
		if ( stageDetail.cubeRate2nd.yellow > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.Yellow, currentRate + stageDetail.cubeRate2nd.yellow );
			currentRate += stageDetail.cubeRate2nd.yellow;
			createCubeRateNormalize.Add( CubeColor.Yellow, currentNormalRate + normalizeRate );
			currentNormalRate += normalizeRate;
		}
		if ( stageDetail.cubeRate2nd.pink > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.Pink, currentRate + stageDetail.cubeRate2nd.pink );
			currentRate += stageDetail.cubeRate2nd.pink;
			createCubeRateNormalize.Add( CubeColor.Pink, currentNormalRate + normalizeRate );
			currentNormalRate += normalizeRate;
		}
		if ( stageDetail.cubeRate2nd.orange > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.Orange, currentRate + stageDetail.cubeRate2nd.orange );
			currentRate += stageDetail.cubeRate2nd.orange;
			createCubeRateNormalize.Add( CubeColor.Orange, currentNormalRate + normalizeRate );
			currentNormalRate += normalizeRate;
		}
		// Zombie colors continue the running total after the plain colors, so they occupy the top
		// of the 0–100 range in createCubeRate2nd.
		if ( stageDetail.cubeRate2nd.zombieGray > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombieGray, currentRate + stageDetail.cubeRate2nd.zombieGray );
			currentRate += stageDetail.cubeRate2nd.zombieGray;
		}
		if ( stageDetail.cubeRate2nd.zombieRed > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombieRed, currentRate + stageDetail.cubeRate2nd.zombieRed );
			currentRate += stageDetail.cubeRate2nd.zombieRed;
		}
		if ( stageDetail.cubeRate2nd.zombieBlue > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombieBlue, currentRate + stageDetail.cubeRate2nd.zombieBlue );
			currentRate += stageDetail.cubeRate2nd.zombieBlue;
		}
		if ( stageDetail.cubeRate2nd.zombieGreen > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombieGreen, currentRate + stageDetail.cubeRate2nd.zombieGreen );
			currentRate += stageDetail.cubeRate2nd.zombieGreen;
		}
		if ( stageDetail.cubeRate2nd.zombieYellow > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombieYellow, currentRate + stageDetail.cubeRate2nd.zombieYellow );
			currentRate += stageDetail.cubeRate2nd.zombieYellow;
		}
		if ( stageDetail.cubeRate2nd.zombiePink > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombiePink, currentRate + stageDetail.cubeRate2nd.zombiePink );
			currentRate += stageDetail.cubeRate2nd.zombiePink;
		}
		if ( stageDetail.cubeRate2nd.zombieOrange > 0.0f )
		{
			createCubeRate2nd.Add( CubeColor.ZombieOrange, currentRate + stageDetail.cubeRate2nd.zombieOrange );
			currentRate += stageDetail.cubeRate2nd.zombieOrange;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		// 内部データの構築
		stageDetail = StageData.cachedStageDetail;
		// Rates must exist before any cell is created, because CreateCubeNormal and the jail
		// creators draw colors through GetRandomCubeColor.
		this.InitializeCreateCubeRate();

		// 各値の初期化.
		cubeWidth = PuzzleSettings.CubeWidth;
		cubeHeight = PuzzleSettings.CubeHeight;
		int countY = PuzzleSettings.CountRow;
		int countX = PuzzleSettings.CountColumn;
		// A fresh array means backgrounds from an earlier Initialize are no longer tracked here,
		// so every cell gets a new background.
		cubeBackgrounds = new GameObject[countY, countX];

		// Main用
		for ( int y = 0; y < countY; ++y )
		{
			for ( int x = 0; x < countX; ++x )
			{
				// For each cell the main layer runs first, because the Sub handlers read the
				// main-layer type and the object that CubeMatrix.Get returns for that cell.
				CubeMatrix.Type matrixType = CubeMatrix.GetMatrixType( PuzzlePattern.Type.Main, x, y );
				this.createCubeMethodsMain[matrixType]( x, y, matrixType );
				// Sub1 and then Sub2 are applied over the same cell. Sub types that are not Nop
				// only take effect on cells whose main type is a jail cell or curse (see
				// IsValidMainType), except the curse and exit markers.
				matrixType = CubeMatrix.GetMatrixType( PuzzlePattern.Type.Sub1, x, y );
				this.createCubeMethodsSub[matrixType]( x, y, matrixType );
				matrixType = CubeMatrix.GetMatrixType( PuzzlePattern.Type.Sub2, x, y );
				this.createCubeMethodsSub[matrixType]( x, y, matrixType );
			}
		}

		// Each pass uses the next seed: 0, 1, 2 and so on. It removes every ready-made match and
		// then asks HintObserver whether any move can still produce one. If none can, all plain
		// cubes are recolored and the next seed is tried. The loop ends only when a playable board
		// is found.
		bool isSuccess = false;
		int seed = 0;
		while ( !isSuccess )
		{
			// Seed値に0から連番を指定している理由は、同じ盤面が出続けることで「なんで今回も同じ盤面なんだよ…」とユーザーから認識されることを防ぐため.
			Teltetor.Utils.InitializeRandomSeed( seed++ );
			// 先に新たなマッチを作ることの責任を確実に取ります.
			this.CheckAndReCreateMatchExists();
			// セーブデータとかたまに途中でゾンビカラーが混ざるので、そこをきちんとInvalidと判定する.
			if ( HintObserver.Instance.CheckMatch( CubeColor.Invalid, true ) != null )
			{
				// マッチ成立可能だったので終了.
				isSuccess = true;
			}
			else
			{
				// マッチ成立可能でない場合は、各キューブの色を新たに再生成する.
				this.ResetAllCubeColors();
				Debug.LogWarning( "ResetAllCubeColors" );
			}
		}

		// Logs the final board through CubeMatrix once a playable layout is settled.
		CubeMatrix.DumpLog();
	}

	/// <summary>
	/// Recolors cubes until the board has no existing match, scanning every cell and repeating the
	/// whole scan whenever any cube changed.
	/// </summary>
	private void CheckAndReCreateMatchExists()
	{
		bool isReCreate = true;

		int countY = PuzzleSettings.CountRow;
		int countX = PuzzleSettings.CountColumn;

		while ( isReCreate )
		{
			isReCreate = false;
			for ( int y = 0; y < countY; ++y )
			{
				for ( int x = 0; x < countX; ++x )
				{
					// Empty cells, cells with an active releasable gimmick, and cells where
					// GimmickDeath reports a position are all left out of the match check.
					CubeMatrix.Data matrix = CubeMatrix.Get( x, y );
					if ( matrix.cube == null )
					{
						continue;
					}

					// 成立条件の判定用ギミックがある場合は評価から除外.
					if ( matrix.cube.releasableGimmick != null )
					{
						if ( matrix.cube.releasableGimmick.type != ReleasableGimmick.Type.None )
						{
							continue;
						}
					}

					// Deathがシーケンス評価対象中に入ってきた場合の処理.
					if ( GimmickDeath.ComparePosition( x, y ) == true )
					{
						continue;
					}

					// The match is detected from this cell, and only its own cube is recolored,
					// not the whole run. Later cells or passes handle the rest.
					List<CubeMatrix.Data> list = CubeMatrix.DetectMatch( x, y, true, PuzzleDirection.Nop );
					// Uses the shared minimum run length. For example, with a minimum of 3, a run
					// of three reds starting here makes this cube take a different color.
					if ( list.Count >= PuzzleSettings.MatchMinCount )
					{
						// このままだとnewされつづけそうだけど、フレームまたぐから問題なく解放される模様.
						CubeColor thisColor = matrix.cube.GetCubeColor();
						( matrix.cube as CubeNormal ).SetSprite( GetRandomCubeColor( thisColor, true ) );
						// A recolor can form a new run elsewhere, so another full pass is
						// required. The loop stops only after a pass in which nothing changed.
						isReCreate = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gives every plain cube a new random color from the 1st table. Cubes with an active
	/// releasable gimmick and cubes whose type is not Normal (for example special cubes) keep what
	/// they have.
	/// </summary>
	private void ResetAllCubeColors()
	{
		int countY = PuzzleSettings.CountRow;
		int countX = PuzzleSettings.CountColumn;

		for ( int y = 0; y < countY; ++y )
		{
			for ( int x = 0; x < countX; ++x )
			{
				CubeMatrix.Data matrix = CubeMatrix.Get( x, y );
				if ( matrix.cube == null )
				{
					continue;
				}

				// 成立条件の判定用ギミックがある場合は評価から除外.
				if ( matrix.cube.releasableGimmick != null )
				{
					if ( matrix.cube.releasableGimmick.type != ReleasableGimmick.Type.None )
					{
						continue;
					}
				}

				if ( matrix.cube.type != CubeType.Normal )
				{
					continue;
				}

				// このままだとnewされつづけそうだけど、フレームまたぐから問題なく解放される模様.
				( matrix.cube as CubeNormal ).SetSprite( GetRandomCubeColor( CubeColor.Invalid, true ) );
			}
		}
	}

	/// <summary>
	/// Checks whether the main layer at this cell is one of the types a sub layer may decorate:
	/// JailCell1, JailCell2 or Curse.
	/// </summary>
	bool IsValidMainType( int x, int y )
	{
		CubeMatrix.Type typeMain = CubeMatrix.GetMatrixType( PuzzlePattern.Type.Main, x, y );
		switch ( typeMain )
		{
		case CubeMatrix.Type.GimmickJailCell1:
		case CubeMatrix.Type.GimmickCurse:
		case CubeMatrix.Type.GimmickJailCell2:
			return true;
		}

		return false;
	}


	/// <summary>
	/// Places a plain cube for a main-layer cell. A Normal cell gets a random first-phase color,
	/// and a colored cell type gets its fixed color.
	/// </summary>
	private void CreateCubeNormal( int x, int y, CubeMatrix.Type matrixType )
	{
		// 色はランダム.
		CubeColor target;
		if ( matrixType == CubeMatrix.Type.Normal )
		{
			target = GetRandomCubeColor( CubeColor.Invalid, true );
		}
		else
		{
			target = ConvertMatrixTypeToCubeColor( matrixType );
		}

		// The cube is spawned one board height above its cell. With 9 rows, a cube for y = 2
		// appears at row 11, and InitialFallAllCubes later drops it into place.
		int matrixSizeY = PuzzleSettings.CountRow;
		CreateCubeBackground( x, y );
		CubeNormal cube = CreateCubeNormal( x, y + matrixSizeY, target );
		// The cube is registered at its final cell and given its final logical position right
		// away, even though it is drawn above the board.
		CubeMatrix.Set( x, y, cube );
		cube.SetCurrentPosition( new CubePosition( x, y ) );
		cube.EnableInput( false );		// initialで動的に落下させているので、ここでは全カットしておく.
		// Every cell created this way is marked Normal, including fixed-color, special, death,
		// curse and exit cells. InitialFallAllCubes uses this type to decide which cubes to drop.
		CubeMatrix.SetMatrixType( x, y, CubeMatrix.Type.Normal );
	}

	/// <summary>
	/// Sub-layer color for a cube held inside a jail cell. It only repaints the jail's sprite and
	/// creates nothing new.
	/// </summary>
	private void ChangeTypeCubeNormal( int x, int y, CubeMatrix.Type matrixType )
	{
		// 鳥籠がここにあるかのサンプルを作らないといけないので、仕方ないのでCubeMatrix.Get()に突っ込む.
		if ( IsValidMainType( x, y ) == false )
		{
			return;
		}

		// 色はランダム.
		CubeColor target;
		if ( matrixType == CubeMatrix.Type.Normal )
		{
			target = GetRandomCubeColor( CubeColor.Invalid, true );
		}
		else
		{
			target = ConvertMatrixTypeToCubeColor( matrixType );
		}

		// A curse main cell needs nothing further here, and any other main type has already
		// returned through IsValidMainType.
		CubeMatrix.Type baseType = CubeMatrix.GetMatrixType( PuzzlePattern.Type.Main, x, y );
		CubeMatrix.Data baseData = CubeMatrix.Get( x, y );
		switch ( baseType )
		{
		case CubeMatrix.Type.GimmickJailCell1:
			GimmickJailCell1 type1 = baseData.cube as GimmickJailCell1;
			type1.SetSprite( target );
			break;
		case CubeMatrix.Type.GimmickJailCell2:
			GimmickJailCell2 type2 = baseData.cube as GimmickJailCell2;
			type2.SetSprite( target );
			break;
		case CubeMatrix.Type.GimmickCurse:
			// 処理なしでよい.
			break;
		}
	}

	/// <summary>
	/// Creates a plain cube and then switches it to a special kind. Other types return before
	/// anything is spawned.
	/// </summary>
	private void CreateCubeSpecial( int x, int y, CubeMatrix.Type matrixType )
	{
		CubeType targetType = CubeType.Normal;

		switch ( matrixType )
		{
		case CubeMatrix.Type.SpecialCross:
			targetType = CubeType.Cross;
			break;
		case CubeMatrix.Type.SpecialArea:
			targetType = CubeType.Area;
			break;
		case CubeMatrix.Type.SpecialColor:
			targetType = CubeType.Color;
			break;

		default:
			return;
		}

		// The special type is passed through unchanged, so CreateCubeNormal takes its color from
		// ConvertMatrixTypeToCubeColor, whose fallback yields Red for these types, before
		// ForceChangeType runs.
		CreateCubeNormal( x, y, matrixType );

		CubeMatrix.Data matrix = CubeMatrix.Get( x, y );
		CubeNormal normalMatrix = matrix.cube as CubeNormal;
		// The cast relies on CreateCubeNormal having just stored a CubeNormal at this cell.
		normalMatrix.ForceChangeType( targetType );
	}

	/// <summary>
	/// Sub-layer version of CreateCubeSpecial. Instead of spawning, it turns the cube inside an
	/// existing jail cell into a special kind.
	/// </summary>
	private void ChangeTypeCubeSpecial( int x, int y, CubeMatrix.Type matrixType )
	{
		// 鳥籠がここにあるかのサンプルを作らないといけないので、仕方ないのでCubeMatrix.Get()に突っ込む.
		if ( IsValidMainType( x, y ) == false )
		{
			return;
		}

		CubeType targetType = CubeType.Normal;

		switch ( matrixType )
		{
		case CubeMatrix.Type.SpecialCross:
			targetType = CubeType.Cross;
			break;
		case CubeMatrix.Type.SpecialArea:
			targetType = CubeType.Area;
			break;
		case CubeMatrix.Type.SpecialColor:
			targetType = CubeType.Color;
			break;

		default:
			return;
		}

		// 鳥籠がここにあるかのサンプルを作らないといけないので、仕方ないのでCubeMatrix.Get()に突っ込む.
		CubeMatrix.Type baseType = CubeMatrix.GetMatrixType( PuzzlePattern.Type.Main, x, y );
		CubeMatrix.Data baseData = CubeMatrix.Get( x, y );
		switch ( baseType )
		{
		case CubeMatrix.Type.GimmickJailCell1:
			GimmickJailCell1 gimmickJailCell1 = baseData.cube as GimmickJailCell1;
			// The jail's color is set to Invalid before its child becomes special, so the jail
			// itself no longer carries a plain color.
			gimmickJailCell1.SetColor( CubeColor.Invalid );
			CubeNormal child1 = gimmickJailCell1.GetChild();
			child1.ForceChangeType( targetType );
			break;
		case CubeMatrix.Type.GimmickJailCell2:
			GimmickJailCell2 gimmickJailCell2 = baseData.cube as GimmickJailCell2;
			gimmickJailCell2.SetColor( CubeColor.Invalid );
			CubeNormal child2 = gimmickJailCell2.GetChild();
			child2.ForceChangeType( targetType );
			break;
		case CubeMatrix.Type.GimmickCurse:
			// 処理なしでよい.
			break;
		}
	}


	/// <summary>
	/// Stones and tombs fill their cell with the gimmick itself and have no cube underneath. The
	/// cell is marked settled and passable at once, since nothing will fall into it.
	/// </summary>
	private void CreateGimmickStone1( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickStone1 gimmickMatrix = this.CreateGimmick<GimmickStone1>( ObjectPool.GimmickStone1, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		// Marks the cell settled so the initial fall does not wait on it.
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	private void CreateGimmickStone2( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickStone2 gimmickMatrix = this.CreateGimmick<GimmickStone2>( ObjectPool.GimmickStone2, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	private void CreateGimmickStone3( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickStone3 gimmickMatrix = this.CreateGimmick<GimmickStone3>( ObjectPool.GimmickStone3, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	private void CreateGimmickStone4( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickStone4 gimmickMatrix = this.CreateGimmick<GimmickStone4>( ObjectPool.GimmickStone4, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	/// <summary>
	/// A jail cell also gets a random first-phase color, so it can line up with plain cubes of that
	/// color. It is registered in the matrix like a stone.
	/// </summary>
	private void CreateGimmickJailCell1( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickJailCell1 gimmickMatrix = this.CreateGimmick<GimmickJailCell1>( ObjectPool.GimmickJailCell1, x, y, GimmickPositionZ );
		CubeColor target = GetRandomCubeColor( CubeColor.Invalid, true );
		gimmickMatrix.SetSprite( target );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
		CubeMatrix.SetMatchableGimmick( x, y, true );		// ギミックの同時消し方向判定を可能としておく.
	}

	private void CreateGimmickJailCell2( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickJailCell2 gimmickMatrix = this.CreateGimmick<GimmickJailCell2>( ObjectPool.GimmickJailCell2, x, y, GimmickPositionZ );
		CubeColor target = GetRandomCubeColor( CubeColor.Invalid, true );
		gimmickMatrix.SetSprite( target );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
		CubeMatrix.SetMatchableGimmick( x, y, true );		// ギミックの同時消し方向判定を可能としておく.
	}

	/// <summary>
	/// A death gimmick is spawned and told its cell, but it is not stored in the matrix. A plain
	/// cube is created in the same cell, and that cube is what the matrix holds.
	/// </summary>
	private void CreateGimmickDeath( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickDeath gimmickMatrix = this.CreateGimmick<GimmickDeath>( ObjectPool.GimmickDeath, x, y, GimmickPositionZ );
		gimmickMatrix.SetMatrixPosition( new CubePosition( x, y ) );
		CubeColor target;
		switch ( matrixType )
		{
		case CubeMatrix.Type.GimmickDeathRed:	target = CubeColor.ZombieRed;		break;
		case CubeMatrix.Type.GimmickDeathGreen:	target = CubeColor.ZombieGreen;		break;
		case CubeMatrix.Type.GimmickDeathBlue:	target = CubeColor.ZombieBlue;		break;
		case CubeMatrix.Type.GimmickDeathYellow:target = CubeColor.ZombieYellow;	break;
		case CubeMatrix.Type.GimmickDeathPink:	target = CubeColor.ZombiePink;		break;
		case CubeMatrix.Type.GimmickDeathOrange:target = CubeColor.ZombieOrange;	break;
		// Plain GimmickDeath and any type not listed fall back to gray.
		default:								target = CubeColor.ZombieGray;		break;
		}
		gimmickMatrix.Initialize( target );
		// CreateCubeNormal calls CreateCubeBackground again, which does nothing because the
		// background for this cell already exists.
		CreateCubeNormal( x, y, CubeMatrix.Type.Normal );
	}

	private void CreateGimmickTomb1( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickTomb1 gimmickMatrix = this.CreateGimmick<GimmickTomb1>( ObjectPool.GimmickTomb1, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	private void CreateGimmickTomb2( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickTomb2 gimmickMatrix = this.CreateGimmick<GimmickTomb2>( ObjectPool.GimmickTomb2, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	private void CreateGimmickTomb3( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickTomb3 gimmickMatrix = this.CreateGimmick<GimmickTomb3>( ObjectPool.GimmickTomb3, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	private void CreateGimmickTomb4( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickTomb4 gimmickMatrix = this.CreateGimmick<GimmickTomb4>( ObjectPool.GimmickTomb4, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
		CubeMatrix.SetPass( x, y, true );
	}

	/// <summary>
	/// A curse sits between the background and the cube along z and is registered as the cell's
	/// background gimmick. A plain cube still fills the cell above it.
	/// </summary>
	private void CreateGimmickCurse( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickCurse gimmickMatrix = this.CreateGimmick<GimmickCurse>( ObjectPool.GimmickCurse, x, y, CursePositionZ );
		gimmickMatrix.Initialize( x, y );
		CubeMatrix.SetBackgroundGimmick( x, y, CubeMatrix.Type.GimmickCurse, gimmickMatrix.gameObject );
		// 呪いのキューブは、生成時はきちんとしたテクスチャを張り付けておく.
		CreateCubeNormal( x, y, CubeMatrix.Type.Normal );
	}

	/// <summary>
	/// Sub-layer curse: only adds the marker and its background-gimmick registration, with no
	/// background tile or cube, over whatever the main layer placed.
	/// </summary>
	private void ChangeTypeGimmickCurse( int x, int y, CubeMatrix.Type matrixType )
	{
		GimmickCurse gimmickMatrix = this.CreateGimmick<GimmickCurse>( ObjectPool.GimmickCurse, x, y, CursePositionZ );
		gimmickMatrix.Initialize( x, y );
		CubeMatrix.SetBackgroundGimmick( x, y, CubeMatrix.Type.GimmickCurse, gimmickMatrix.gameObject );
	}

	/// <summary>
	/// Works like the curse: an exit marker at curse depth, registered as a background gimmick,
	/// with a plain cube created on top.
	/// </summary>
	private void CreateGimmickPrincessExit( int x, int y, CubeMatrix.Type matrixType )
	{
		CreateCubeBackground( x, y );
		GimmickPrincessExit gimmickMatrix = this.CreateGimmick<GimmickPrincessExit>( ObjectPool.GimmickPrincessExit, x, y, CursePositionZ );
		gimmickMatrix.Initialize( x, y );
		CubeMatrix.SetBackgroundGimmick( x, y, CubeMatrix.Type.GimmickPrincessExit, gimmickMatrix.gameObject );
		// プリンセス脱出キューブは、生成時はきちんとしたテクスチャを張り付けておく.
		CreateCubeNormal( x, y, CubeMatrix.Type.Normal );
	}

	private void ChangeTypeGimmickPrincessExit( int x, int y, CubeMatrix.Type matrixType )
	{
		GimmickPrincessExit gimmickMatrix = this.CreateGimmick<GimmickPrincessExit>( ObjectPool.GimmickPrincessExit, x, y, CursePositionZ );
		gimmickMatrix.Initialize( x, y );
		CubeMatrix.SetBackgroundGimmick( x, y, CubeMatrix.Type.GimmickPrincessExit, gimmickMatrix.gameObject );
	}

	/// <summary>
	/// An empty cell has no object and no background. It is only marked settled so falling logic
	/// treats it as done.
	/// </summary>
	private void CreateEmptyCell( int x, int y, CubeMatrix.Type matrixType )
	{
		CubeMatrix.SetSettled( x, y, true );
	}

	/// <summary>
	/// A window fills its cell with a gimmick but gets no background, unlike stones and tombs, and
	/// is not marked passable.
	/// </summary>
	private void CreateWindow( int x, int y, CubeMatrix.Type matrixType )
	{
		GimmickWindow gimmickMatrix = this.CreateGimmick<GimmickWindow>( ObjectPool.GimmickWindow, x, y, GimmickPositionZ );
		CubeMatrix.Set( x, y, gimmickMatrix );
		gimmickMatrix.SetCurrentPosition( new CubePosition( x, y ) );
		CubeMatrix.SetSettled( x, y, true );
	}

	/// <summary>
	/// Used for Sub layer types that must not change the main layer's result.
	/// </summary>
	private void Nop( int x, int y, CubeMatrix.Type matrixType )
	{
		// ノーオペレーション
	}

	/// <summary>
	/// パズルの初期フィルインを行う.
	/// </summary>
	IEnumerator InitialFallAllCubes()
	{
		// Drops every Normal cell's cube, one column at a time. Within a column, rows go from y =
		// 0 upward, with 0.1 seconds between columns, so 7 columns take about 0.7 seconds to
		// start.
		int matrixSizeY = PuzzleSettings.CountRow;
		int matrixSizeX = PuzzleSettings.CountColumn;

		// ガチャ盤面と見た目をあわせるため下から上に向かい「列」ごとに順番に配置.
		for ( int x = 0; x < matrixSizeX; ++x )
		{
			for ( int y = 0; y < matrixSizeY; ++y )
			{
				// Only cells typed Normal are dropped. Stones, tombs, windows and jail cells stay
				// where they were spawned.
				if ( CubeMatrix.GetMatrixType( x, y ) != CubeMatrix.Type.Normal )
				{
					continue;
				}

				CubeMatrix.Data cubeData = CubeMatrix.Get( x, y );

				// Each cube's logical position is moved one board height up to match where it was
				// spawned, so InitialFall starts from above the board.
				cubeData.cube.SetCurrentPosition( new CubePosition( x, y + PuzzleSettings.CountRow ) );
				CubeNormal normalCube = cubeData.cube as CubeNormal;
				normalCube.InitialFall();
			}
			yield return new WaitForSeconds( 0.1f );
		}
	}

	/// <summary>
	/// Spawns a pooled cube as a child of this object at cell (x, y), where y may lie above the
	/// board. It sets only the sprite and the Normal type; the caller registers it in the matrix.
	/// </summary>
	public CubeNormal CreateCubeNormal( int x, int y, CubeColor cubeColor )
	{
		// World position is AreaStartPosition plus the column times cubeWidth and the row times
		// cubeHeight. For example, x = 3 with width 1.2 puts the cube 3.6 units right of the
		// start.
		CubeNormal cube = ObjectPool.Cube.Spawn( new Vector3( PuzzleSettings.AreaStartPosition.x + ( x * cubeWidth ), PuzzleSettings.AreaStartPosition.y + ( y * cubeHeight ), CubeNormalPositionZ ), transform ) as CubeNormal;
		cube.SetSprite( cubeColor );
		cube.type = CubeType.Normal;
		return cube;
	}

	/// <summary>
	/// Same cell-to-world mapping as the cube, with a caller-chosen depth so curse and exit markers
	/// can sit behind cubes.
	/// </summary>
	public T CreateGimmick<T>( BehaviourPool pool, int x, int y, float depth = GimmickPositionZ ) where T : PoolBehaviour
	{
		return pool.Spawn<T>( new Vector3( PuzzleSettings.AreaStartPosition.x + ( x * cubeWidth ), PuzzleSettings.AreaStartPosition.y + ( y * cubeHeight ), depth ), transform );
	}

	/// <summary>
	/// キューブ用背景の生成.
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public void CreateCubeBackground( int x, int y )
	{
		// Keeps one background per cell, so creators that call this more than once for a cell
		// (such as death, curse and exit) do not stack duplicates.
		if ( this.cubeBackgrounds[y,x] != null )
		{
			return;
		}
		this.cubeBackgrounds[y,x] = Teltetor.Utils.InstantiateGameObject(
			this.prefabCubeBackground,
			new Vector3( PuzzleSettings.AreaStartPosition.x + ( x * cubeWidth ), PuzzleSettings.AreaStartPosition.y + ( y * cubeHeight ), BackgroundPositionZ ),
			this.transform
		);
	}

	/// <summary>
	/// 出現確率をもとにキュービットの「色」をランダムに決定する.
	/// </summary>
	/// <param name="exclutionType">指定した色は除外する. Invalidならば加味しない.</param>
	/// <param name="isFirst">初期生成用の出現確率を使用する.</param>
	/// <returns>The random cube color.</returns>
	public CubeColor GetRandomCubeColor( CubeColor exclutionType = CubeColor.Invalid, bool isFirst = false )
	{
		// Starts from the excluded color so the loop runs at least once, then rerolls until the
		// result differs from it. With the default Invalid, rolls that match no threshold are
		// retried too.
		CubeColor colorType = exclutionType;
		while ( colorType == exclutionType )
		{
			colorType = this.GetRandomCubeColorByRate( isFirst );
		}

		return colorType;
	}

	/// <summary>
	/// Returns the live 2nd-rate dictionary itself, so changes made by a caller affect later rolls.
	/// </summary>
	public static Dictionary<CubeColor, float> GetCubeRate2nd()
	{
		return PuzzleCreator.Instance.createCubeRate2nd;
	}

	// 生成対象のPositionXを指定することで必要な新キューブを生成する.
	public static void CreateNewCubes( int positionX )
	{
		// CubeMatrix decides how many cubes this column needs; the rest of the method spawns them
		// and starts their fall.
		int createCubeCount = CubeMatrix.GetCreateCubeCount( positionX );

		List<CubeNormal> cubes = PuzzleCreator.Instance.CreateNewCubeList( positionX, createCubeCount );
		if ( cubes == null )
		{
			return;
		}

		// The fall runs as a coroutine on the instance, so the caller returns before the cubes
		// have landed.
		PuzzleCreator.Instance.StartCoroutine( PuzzleCreator.Instance.StartInitialFall( positionX, cubes ) );
	}

	/// <summary>
	/// Starts each new cube's fall 0.02 seconds after the previous one, in the order the list was
	/// built.
	/// </summary>
	IEnumerator StartInitialFall( int positionX, List<CubeNormal> cubes )
	{
		// 形式的にはコルーチンを使うが、生成などがあるためスピード感は個別に実施させる必要がある.
		foreach ( CubeNormal cube in cubes )
		{
			cube.InitialFall();
			yield return new WaitForSeconds( 0.02f );
		}
	}

	/// <summary>
	/// 自然落下によって追加されるキューブのリストを作成する.
	/// </summary>
	/// <param name="x">Position x.</param>
	/// <param name="count">Create cube count.</param>
	public List<CubeNormal> CreateNewCubeList( int x, int count )
	{
		List<CubeNormal> list = new List<CubeNormal>();
		int maxPositionY = PuzzleSettings.CountRow;

		for ( int i = 0; i < count; ++i )
		{
			// Cube i is spawned at row CountRow + i and stored at row CountRow - (count - i). With
			// 9 rows and count 3, rows 9, 10 and 11 map to cells 6, 7 and 8, so the lowest spawn
			// fills the lowest empty top cell.
			int positionY = maxPositionY + i;
			CubeMatrix.Data cubeData = CubeMatrix.Get( x, PuzzleSettings.CountRow - ( count - i ) ); // Fallは、盤面の最下層側から上に向かい実行されるので、今回新たに生成するのは「盤の上部から」何個目かを計算し直す.
			// If that top cell is already occupied, nothing is spawned for this index, and the
			// returned list can hold fewer than count cubes.
			if ( cubeData.cube != null )
			{
				continue;
			}

			// No exclusion and isFirst false, so refills use the 2nd table, or the normalized one
			// after the game ends.
			CubeNormal gotCube = this.CreateCubeNormal( x, positionY, this.GetRandomCubeColor() );		// 生成直後は「静的に」配置した後に移動させる.
			list.Add( gotCube );
			gotCube.SetCurrentPosition( new CubePosition( x, positionY ) );
			CubeMatrix.Set( x, PuzzleSettings.CountRow - ( count - i ), gotCube, true );		// 枠の上にオブジェクト生成するので、Fallとは逆側の配置処理が入る.
		}

		return list;
	}

	/// <summary>
	/// 生成対象キューブ(マッチで消えうる)の一覧を1：色配列で返却する.2：自然落下で増えるキューブは対象外.3：超激レアは対象外.
	/// </summary>
	/// <returns></returns>
	public static List<CubeColor> GetCreateCubeList()
	{
		// Works back from the cumulative 2nd table to each color's own rate. A plain color is
		// listed only if that rate is above 0.1, and zombie colors are never listed.
		List<CubeColor> cubeColorList = new List<CubeColor>();
		float lastRate = 0.0f;
		foreach ( KeyValuePair<CubeColor, float> pair in PuzzleCreator.Instance.createCubeRate2nd )
		{
			// ゾンビでなくかつ、今回の比較結果が0.1f以下なら排除.
			if ( CubeColorExtension.IsZombie( pair.Key ) == false )
			{
				// The difference from the previous threshold is this color's own rate. For
				// example, Red 30 then Blue 30.05 gives Blue 0.05, so Blue is left out.
				if ( ( pair.Value - lastRate ) > 0.1f )
				{
					cubeColorList.Add( pair.Key );
				}
			}
			// Updated for zombie entries as well, so each difference is always taken against the
			// entry just before it.
			lastRate = pair.Value;
		}

		return cubeColorList;
	}

	/// <summary>
	/// Draws a color from one of the three tables. Ending the game takes priority over isFirst.
	/// </summary>
	public CubeColor GetRandomCubeColorByRate( bool isFirst = false )
	{
		Dictionary<CubeColor, float> list;
		if ( InGameEnd.isEnd == true )
		{
			list = this.createCubeRateNormalize;
		}
		else if ( isFirst == true )
		{
			list = this.createCubeRate1st;
		}
		else
		{
			list = this.createCubeRate2nd;
		}
		// The roll is on the same 0–100 scale as the thresholds. The first entry whose threshold
		// is at or above the roll wins, so a color's chance equals its rate.
		float random = Random.Range( 0.0f, 100.0f );
		CubeColor target = CubeColor.Invalid;
		// If the rates add up to less than the roll, no entry matches and Invalid is returned.
		// GetRandomCubeColor then rerolls when its exclusion is Invalid.
		foreach ( KeyValuePair<CubeColor, float> pair in list )
		{
			if ( random <= pair.Value )
			{
				target = pair.Key;
				break;
			}
		}

		return target;
	}

	/// <summary>
	/// Maps fixed-color cell types to cube colors, and Princess to Princess. Any other type,
	/// including Normal, special types and gimmicks, falls through to Red.
	/// </summary>
	public CubeColor ConvertMatrixTypeToCubeColor( CubeMatrix.Type type )
	{
		switch ( type )
		{
		case CubeMatrix.Type.CubeOrange:
			return CubeColor.Orange;
		case CubeMatrix.Type.CubeZombieOrange:
			return CubeColor.ZombieOrange;
		case CubeMatrix.Type.CubeZombieRed:
			return CubeColor.ZombieRed;
		case CubeMatrix.Type.CubeZombieGreen:
			return CubeColor.ZombieGreen;
		case CubeMatrix.Type.CubeZombieBlue:
			return CubeColor.ZombieBlue;
		case CubeMatrix.Type.CubeZombieYellow:
			return CubeColor.ZombieYellow;
		case CubeMatrix.Type.CubeZombieGray:
			return CubeColor.ZombieGray;
		case CubeMatrix.Type.CubeZombiePink:
			return CubeColor.ZombiePink;
		case CubeMatrix.Type.CubePrincess:
			return CubeColor.Princess;
		}

		switch ( type )
		{
		case CubeMatrix.Type.CubeRed:
			return CubeColor.Red;
		case CubeMatrix.Type.CubeGreen:
			return CubeColor.Green;
		case CubeMatrix.Type.CubeBlue:
			return CubeColor.Blue;
		case CubeMatrix.Type.CubeYellow:
			return CubeColor.Yellow;
		case CubeMatrix.Type.CubePink:
			return CubeColor.Pink;
		}

		// Fallback reached by every type not listed above.
		return CubeColor.Red;
	}
}
