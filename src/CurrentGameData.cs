/*
 * Mutable holder for the running game's callback, current level and grid layout sizes, all public
 * fields with defaults.
 */
using UnityEngine;

public class CurrentGameData
{
    public IGameCB GameCb;
	public BBSLevel CurrentLevel;
    public int EMPTY_ROW_FROM_BOTTOM = 3;
    public int GP_ROW_COUNT = 12;
    public int GP_COLS_COUNT = 7;
    public float ROW_GB_SIZE = 1f;
	public float COL_GB_SIZE = 1.618f;
    public float COL_MARGIN_SIZE = 0.1f;
    public float ROW_MARGIN_SIZE = 0.1f;
}
