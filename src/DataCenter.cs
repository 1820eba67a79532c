/*
 * Process-wide singleton that is built on first use of the class and holds shared lookups and
 * constants. It maps between level cell types and scene item types in both directions and maps
 * item types to prefabs loaded from Resources. It also holds a color palette and named colors,
 * plus the current game and map data objects. Colors are first written on a 0 to 255 scale, and
 * the end of the constructor divides every one by 255 into Unity's 0 to 1 range.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataCenter
{
	/// <summary>
	/// This map and the next are inverses over the same seven numbered kinds; LASER, PINGPONG and
	/// REFLECTED have no entry, so indexing either map with them throws KeyNotFoundException.
	/// </summary>
	public Dictionary<BBSCellType, CellsItemType> NumberedCellToCellItem;
	public Dictionary<CellsItemType, BBSCellType> CellItemToNumberedCell;
	/// <summary>
	/// Resources.Load returns null for a missing path, so an entry here can hold null rather than
	/// fail at startup.
	/// </summary>
	public Dictionary<CellsItemType, GameObject> CellGameObjDict;
	public Dictionary<BalssItemType, GameObject> BallsGameObjDict;
	public List<Color> colors;
	public Color MORE_BALLS_COLOR;
	public Color PING_PONG_COLOR;
	public Color MAP_BTN_DISABLE_COLOR;
	public Color GREEN_LAZER_COLOR;
	public int MAX_BRICK_CELL_NUMBER;

	/// <summary>
	/// Private, so the only instance is the static Instance field.
	/// </summary>
	private DataCenter()
	{
		NumberedCellToCellItem = new Dictionary<BBSCellType, CellsItemType>
		{
			{BBSCellType.BRICK, CellsItemType.BRICK}, 
			{BBSCellType.TRIANGLE_LT, CellsItemType.TRTL}, 
			{BBSCellType.TRIANGLE_RT, CellsItemType.TRTR}, 
			{BBSCellType.TRIANGLE_LB, CellsItemType.TRBL}, 
			{BBSCellType.TRIANGLE_RB, CellsItemType.TRBR}, 
			{BBSCellType.MORE_BALLS, CellsItemType.MORE_BALLS}, 
			{BBSCellType.NONE, CellsItemType.NONE}, 
		};

		CellItemToNumberedCell = new Dictionary<CellsItemType, BBSCellType>
		{
			{CellsItemType.BRICK, BBSCellType.BRICK}, 
			{CellsItemType.TRTL, BBSCellType.TRIANGLE_LT}, 
			{CellsItemType.TRTR, BBSCellType.TRIANGLE_RT}, 
			{CellsItemType.TRBL, BBSCellType.TRIANGLE_LB}, 
			{CellsItemType.TRBR, BBSCellType.TRIANGLE_RB}, 
			{CellsItemType.MORE_BALLS, BBSCellType.MORE_BALLS}, 
			{CellsItemType.NONE, BBSCellType.NONE}, 
		};

		CellGameObjDict = new Dictionary<CellsItemType, GameObject>
		{
			{CellsItemType.BRICK, Resources.Load<GameObject>("my_game_obj/cells/numbered_block")},
			{CellsItemType.TRTL, Resources.Load<GameObject>("my_game_obj/cells/numbered_tri_LT")},
			{CellsItemType.TRTR, Resources.Load<GameObject>("my_game_obj/cells/numbered_tri_RT")},
			{CellsItemType.TRBL, Resources.Load<GameObject>("my_game_obj/cells/numbered_tri_LB")},
			{CellsItemType.TRBR, Resources.Load<GameObject>("my_game_obj/cells/numbered_tri_RB")},
			{CellsItemType.MORE_BALLS, Resources.Load<GameObject>("my_game_obj/cells/more_balls")},
			{CellsItemType.LASER, Resources.Load<GameObject>("my_game_obj/cells/laser")},
			{CellsItemType.PINGPONG, Resources.Load<GameObject>("my_game_obj/cells/pingpong")},
			{CellsItemType.REFLECTED, Resources.Load<GameObject>("my_game_obj/cells/reflected")},
		};

		BallsGameObjDict = new Dictionary<BalssItemType, GameObject>
		{
			{BalssItemType.REGUALR, Resources.Load<GameObject>("my_game_obj/balls/regular")}
		};

		// These are the colors
		colors = new List<Color>
		{
			new Color(0xf0, 0xff, 0x4a, 0xff),
			new Color(0xbb, 0xd3, 0x21, 0xff),
			new Color(0xf0, 0x85, 0x1f, 0xff),
			new Color(0xff, 0x55, 0x3d, 0xff),
			new Color(0xe3, 0x14, 0x81, 0xff),
			new Color(0x0f, 0xb5, 0x2e, 0xff),
			new Color(0x29, 0xb5, 0x81, 0xff),
			new Color(0x00, 0xb5, 0xff, 0xff),
			new Color(0x00, 0x39, 0xd8, 0xff),
			new Color(0x55, 0x44, 0xb9, 0xff),
		};

		MORE_BALLS_COLOR = new Color(0xff, 0xd7, 0x00, 0xff);
		PING_PONG_COLOR = new Color(0xe9, 0x46, 0xbc, 0xff);

		MAP_BTN_DISABLE_COLOR = new Color(0xd3, 0xd3, 0xd3, 0x19);
		GREEN_LAZER_COLOR = new Color(0x0f, 0xf0, 0x0f, 0xff);
		MAX_BRICK_CELL_NUMBER = 50;

		// Normalizing to unity rgba format
		for (int i = 0; i < colors.Count; i++)
		{
			// Every color set above must pass through NormalRgba exactly once; a color added
			// without this step stays on the 0 to 255 scale.
			colors[i] = NormalRgba(colors[i]);
		}
		MORE_BALLS_COLOR = NormalRgba(MORE_BALLS_COLOR);
		PING_PONG_COLOR = NormalRgba(PING_PONG_COLOR);
		MAP_BTN_DISABLE_COLOR = NormalRgba(MAP_BTN_DISABLE_COLOR);
		GREEN_LAZER_COLOR = NormalRgba(GREEN_LAZER_COLOR);

		// These are created last, after the palette is ready.
		this.CurrentGameData = new CurrentGameData();
		MapData = new CuurentMapData();
	}

	/// <summary>
	/// True for the six kinds that carry a number; NONE is in the maps above but returns false
	/// here, as do LASER, PINGPONG and REFLECTED.
	/// </summary>
	public bool isNumberedCell(CellsItemType type)
	{
		return type == CellsItemType.BRICK ||
		type == CellsItemType.MORE_BALLS ||
		type == CellsItemType.TRBL ||
		type == CellsItemType.TRBR ||
		type == CellsItemType.TRTL ||
		type == CellsItemType.TRTR;
	}

	public CurrentGameData CurrentGameData
	{
		get; set;
	}

	public CuurentMapData MapData
	{
		get; set;
	}

	/// <summary>
	/// Not set in the constructor, so it is null until some caller assigns it.
	/// </summary>
	public IStartUpCB StartUpCB
	{
		get; set;
	}
	
	/// <summary>
	/// Initialized on first use of the class, which is when all the prefab loads in the constructor
	/// run.
	/// </summary>
	public static DataCenter Instance = new DataCenter();

	/// <summary>
	/// Color fields are floats, so this is float division: a channel of 0xff becomes 1 and 0x00
	/// stays 0. Calling it on an already normalized color shrinks it again.
	/// </summary>
	public static Color NormalRgba(Color clr) 
	{
		return new Color(
			clr.r / 0xff,
			clr.g / 0xff,
			clr.b / 0xff,
			clr.a / 0xff
		); 
	}
}
