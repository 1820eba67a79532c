/*
 * Tests for the level rules: the level helper's row count, highest number and per-cell lookup;
 * banded brick colours; the cells matrix; and the level builder's conversion to and from level
 * data. Later classes play the game through GameTest. They build a board in the level builder
 * scene, drive it with scripted Run commands, and read results back through Text and Find on scene
 * object paths. The map test measures how long a button is held in frames before release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelHelperRuleTests
{
    /// <summary>
    /// Appends every visited cell in call order, so one list shows which cell, if any, each
    /// VisitAtIndex call dispatched.
    /// </summary>
    class Recorder : IBBSCellVisitor
    {
        public List<IBBSLevelCell> Seen = new List<IBBSLevelCell>();

        public void Visit(BBSNumberedLevelCell cell)
        {
            Seen.Add(cell);
        }

        public void Visit(BBSLazerCell cell)
        {
            Seen.Add(cell);
        }

        public void Visit(BBSPingpongCell cell)
        {
            Seen.Add(cell);
        }

        public void Visit(BBSReflectedCell cell)
        {
            Seen.Add(cell);
        }
    }

    /// <summary>
    /// Row and column are cast to byte and the number to short, so the test values stay small.
    /// </summary>
    static BBSNumberedLevelCell Num(int row, int col, BBSCellType type, int number)
    {
        return new BBSNumberedLevelCell { row = (byte)row, col = (byte)col, type = type, number = (short)number };
    }

    [Fact]
    public void RowsComeFromHighestIndexMaxSkipsBonusesAndLaterCellsWin()
    {
        var level = new BBSLevel();
        var first = Num(4, 1, BBSCellType.BRICK, 5);
        var later = Num(4, 1, BBSCellType.TRIANGLE_LT, 8);
        var laser = new BBSLazerCell { row = 0, col = 3 };
        // Brick 5 and triangle 8 share (4,1). The laser sits at (0,3) in the top row.
        level.Data.AddRange(new IBBSLevelCell[] { first, Num(0, 0, BBSCellType.MORE_BALLS, 99), Num(0, 2, BBSCellType.NONE, 77), laser, later });
        // The helper is built after Data is filled, so it sees all five cells.
        var helper = new BBSLevelHelper(level);

        // Only rows 0 and 4 hold cells: two filled rows, but five rows.
        Assert.Equal(5, helper.GetRowCount());
        // 99 (more balls) and 77 (NONE) are left out.
        Assert.Equal(8, helper.GetMaxNumber());

        var recorder = new Recorder();
        // An empty cell in an empty row, an empty column in a filled row and an index outside the
        // level all visit nothing and throw nothing.
        helper.VisitAtIndex(2, 1, recorder);
        helper.VisitAtIndex(4, 0, recorder);
        helper.VisitAtIndex(9, 9, recorder);
        Assert.Empty(recorder.Seen);
        helper.VisitAtIndex(4, 1, recorder);
        helper.VisitAtIndex(0, 3, recorder);
        // The list matches the call order. The triangle, not the first brick at (4,1), answers
        // that index.
        Assert.Equal(new IBBSLevelCell[] { later, laser }, recorder.Seen);

        var bonuses = new BBSLevel();
        bonuses.Data.Add(Num(1, 0, BBSCellType.MORE_BALLS, 9));
        // Only a bonus present gives a highest number of 0. Its row 1 still counts, giving 1 + 1 =
        // 2 rows.
        Assert.Equal(0, new BBSLevelHelper(bonuses).GetMaxNumber());
        Assert.Equal(2, new BBSLevelHelper(bonuses).GetRowCount());
        // An empty level has no highest index, so it has zero rows.
        Assert.Equal(0, new BBSLevelHelper(new BBSLevel()).GetRowCount());
    }
}

public class BrickColorRuleTests
{
    [Fact]
    public void BandsSpreadOverMaxNumberAndTopNumbersShareLastBand()
    {
        // MAX_NUMBER is static and shared by every test. It is saved here and put back in finally
        // even when an assertion fails.
        var saved = NumberedBlockColor.MAX_NUMBER;
        var colors = DataCenter.Instance.colors;
        try
        {
            // 10 colours over 50: bands of 5 numbers.
            NumberedBlockColor.MAX_NUMBER = 50;
            // The expected indexes fit (n - 1) / band, capped at the last colour: 6 gives 5 / 5 =
            // 1, 23 gives 22 / 5 = 4, 49 gives 48 / 5 = 9, and 500 is capped at 9.
            Assert.Equal(colors[0], NumberedBlockColor.get(1));
            Assert.Equal(colors[0], NumberedBlockColor.get(5));
            Assert.Equal(colors[1], NumberedBlockColor.get(6));
            Assert.Equal(colors[4], NumberedBlockColor.get(23));
            Assert.Equal(colors[9], NumberedBlockColor.get(49));
            Assert.Equal(colors[9], NumberedBlockColor.get(50));
            Assert.Equal(colors[9], NumberedBlockColor.get(500));

            // 10 colours over 20: bands of 2 numbers.
            NumberedBlockColor.MAX_NUMBER = 20;
            // With bands of 2: 3 gives 2 / 2 = 1, 10 gives 9 / 2 = 4, and 21 is past the top, so
            // it is capped at 9.
            Assert.Equal(colors[0], NumberedBlockColor.get(2));
            Assert.Equal(colors[1], NumberedBlockColor.get(3));
            Assert.Equal(colors[4], NumberedBlockColor.get(10));
            Assert.Equal(colors[9], NumberedBlockColor.get(20));
            Assert.Equal(colors[9], NumberedBlockColor.get(21));

            // A dead brick has no colour.
            Assert.Throws<ArgumentOutOfRangeException>(() => NumberedBlockColor.get(0));
        }
        finally
        {
            NumberedBlockColor.MAX_NUMBER = saved;
        }
    }
}

public class CellsMatrixRuleTests
{
    /// <summary>
    /// Drains the enumerator from its current position into a list. The enumerator is spent
    /// afterwards, so each check asks the matrix for a fresh one.
    /// </summary>
    static List<ICellMatrix> All(IEnumerator<ICellMatrix> cells)
    {
        var list = new List<ICellMatrix>();
        while (cells.MoveNext())
        {
            list.Add(cells.Current);
        }
        return list;
    }

    [Fact]
    public void CellsAreAddedCountedListedAndRemovedWithRangeChecks()
    {
        var mat = new CellsMatrix();
        // Three rows of four columns. GetRows later reports this size, not the number of filled
        // rows.
        mat.InitWithSize(3, 4);
        var brick = new NumberdCellItem(1, 2, null, null, 5);
        var bonus = new MoreBallsCellItem(1, 0, null, null, 2);
        var laser = new LaserCellItem(2, 3, null, null, LaserCellItem.Driection.HORIZONTAL);
        mat.AddCell(brick);
        mat.AddCell(bonus);
        mat.AddCell(laser);

        Assert.Equal(3, mat.GetRows());
        Assert.Equal(3, mat.GetCount());
        // The bonus was added after the brick but is listed first, so a row comes back in column
        // order. GetAll goes row by row in the same way.
        Assert.Equal(new ICellMatrix[] { bonus, brick }, All(mat.GetRow(1)));
        Assert.Empty(All(mat.GetRow(0)));
        Assert.Equal(new ICellMatrix[] { bonus, brick, laser }, All(mat.GetAll()));
        Assert.True(mat.IsRowEmpty(0));
        Assert.False(mat.IsRowEmpty(1));
        Assert.Same(brick, mat.GetItem(1, 2));

        // IfExist answers false for a row or column past the size. HasCell throws for the same
        // index instead.
        Assert.True(mat.IfExist(1, 2));
        Assert.False(mat.IfExist(0, 0));
        Assert.False(mat.IfExist(3, 0));
        Assert.False(mat.IfExist(1, 4));
        Assert.Throws<ArgumentOutOfRangeException>(() => mat.HasCell(3, 0));

        // RemoveCell hands back the item it took out, and the count drops with it.
        Assert.Same(brick, mat.RemoveCell(1, 2));
        Assert.Equal(2, mat.GetCount());
        Assert.False(mat.HasCell(1, 2));
        Assert.Equal(new ICellMatrix[] { bonus }, All(mat.GetRow(1)));
        mat.RemoveCell(1, 0);
        Assert.True(mat.IsRowEmpty(1));
        Assert.Equal(1, mat.GetCount());
    }
}

public class BuilderCollectionRuleTests
{
    static LBCellsCollection.CellData Data(CellsItemType type, int count)
    {
        return new LBCellsCollection.CellData(type, count);
    }

    [Fact]
    public void BuiltLevelDropsNoneGivesSpecialCellsTheirKindsAndMapsNumberedTypes()
    {
        // A null level gives an empty collection to fill by hand.
        var collection = new LBCellsCollection(null);
        // This NONE cell has a count of 5 and is still left out of the built level.
        collection.UpdateOrCreateCell(0, 0, Data(CellsItemType.NONE, 5));
        // The laser count sets its direction: 1 becomes vertical and 5 becomes horizontal.
        collection.UpdateOrCreateCell(0, 1, Data(CellsItemType.LASER, 1));
        collection.UpdateOrCreateCell(0, 2, Data(CellsItemType.LASER, 5));
        collection.UpdateOrCreateCell(1, 3, Data(CellsItemType.PINGPONG, 4));
        collection.UpdateOrCreateCell(2, 4, Data(CellsItemType.REFLECTED, 4));
        collection.UpdateOrCreateCell(3, 5, Data(CellsItemType.TRBL, 7));
        collection.UpdateOrCreateCell(3, 6, Data(CellsItemType.MORE_BALLS, 4));
        // The second call at (5,0) replaces the brick with NONE, so nothing is built there.
        collection.UpdateOrCreateCell(5, 0, Data(CellsItemType.BRICK, 2));
        collection.UpdateOrCreateCell(5, 0, Data(CellsItemType.NONE, 0));

        var level = collection.GenerateBBSLevel();
        // The six built cells are two lasers, one ping-pong, one reflected cell, the triangle and
        // the more-balls cell.
        Assert.Equal(6, level.Data.Count);
        var lasers = level.Data.FindAll(c => c is BBSLazerCell).ConvertAll(c => (BBSLazerCell)c);
        Assert.Equal(2, lasers.Count);
        Assert.True(lasers.Find(l => l.col == 1).is_ver);
        Assert.False(lasers.Find(l => l.col == 2).is_ver);
        var pingpong = (BBSPingpongCell)level.Data.Find(c => c is BBSPingpongCell);
        Assert.Equal(1, pingpong.row);
        Assert.Equal(3, pingpong.col);
        var reflected = (BBSReflectedCell)level.Data.Find(c => c is BBSReflectedCell);
        Assert.Equal(2, reflected.row);
        Assert.Equal(4, reflected.col);
        var numbered = level.Data.FindAll(c => c is BBSNumberedLevelCell).ConvertAll(c => (BBSNumberedLevelCell)c);
        Assert.Equal(2, numbered.Count);
        var tri = numbered.Find(n => n.col == 5);
        // The builder's TRBL type is stored as TRIANGLE_LB, and the row and count carry over as
        // row and number.
        Assert.Equal(BBSCellType.TRIANGLE_LB, tri.type);
        Assert.Equal(3, tri.row);
        Assert.Equal(7, tri.number);
        Assert.Equal(BBSCellType.MORE_BALLS, numbered.Find(n => n.col == 6).type);

        // Read back: a vertical laser is count 1, any other count comes back 0.
        var back = new LBCellsCollection(level);
        Assert.Equal(1, back.GetDataAtIndex(0, 1).Text);
        Assert.Equal(CellsItemType.LASER, back.GetDataAtIndex(0, 2).Type);
        Assert.Equal(0, back.GetDataAtIndex(0, 2).Text);
        Assert.Equal(CellsItemType.PINGPONG, back.GetDataAtIndex(1, 3).Type);
        Assert.Equal(CellsItemType.REFLECTED, back.GetDataAtIndex(2, 4).Type);
        Assert.Equal(CellsItemType.NONE, back.GetDataAtIndex(0, 0).Type);
        Assert.Equal(0, back.GetDataAtIndex(0, 0).Text);
        Assert.Equal(CellsItemType.NONE, back.GetDataAtIndex(5, 0).Type);
        Assert.Equal(CellsItemType.NONE, back.GetDataAtIndex(9, 9).Type);
    }

    [Fact]
    public void LoadingALevelMapsNumberedTypesBackAndLaterCellsReplaceEarlier()
    {
        var level = new BBSLevel();
        level.Data.Add(new BBSNumberedLevelCell { row = 2, col = 3, type = BBSCellType.TRIANGLE_RT, number = 6 });
        level.Data.Add(new BBSNumberedLevelCell { row = 4, col = 1, type = BBSCellType.BRICK, number = 3 });
        // The laser shares (4,1) with the brick loaded before it.
        level.Data.Add(new BBSLazerCell { row = 4, col = 1, is_ver = true });

        var collection = new LBCellsCollection(level);
        // The collection keeps the very level object it was given.
        Assert.Same(level, collection.LevelData);
        var tri = collection.GetDataAtIndex(2, 3);
        // TRIANGLE_RT reads back as the builder's TRTR type, and its number becomes Text.
        Assert.Equal(CellsItemType.TRTR, tri.Type);
        Assert.Equal(6, tri.Text);
        var replaced = collection.GetDataAtIndex(4, 1);
        Assert.Equal(CellsItemType.LASER, replaced.Type);
        Assert.Equal(1, replaced.Text);
        Assert.Equal(CellsItemType.NONE, collection.GetDataAtIndex(2, 4).Type);
    }
}

/// <summary>
/// Builds a level cell by cell in the level builder grid, as a designer does, and test-plays it.
/// </summary>
public abstract class BoardRuleTest : GameTest
{
    /// <summary>
    /// A row number is appended to this prefix to reach one row's container in the board.
    /// </summary>
    protected const string Rows = "game_board/cell_container/cells_row_";
    protected const string Ball = "game_board/regular(Clone)";

    /// <summary>
    /// Runs one frame before placing cells, sets the move count, and presses Play. It then runs 70
    /// frames before any assertion.
    /// </summary>
    protected void Play(int moves, params (int Row, int Col, CellsItemType Type, int Count)[] cells)
    {
        // The game's own starting value; the builder colours pieces with it.
        NumberedBlockColor.MAX_NUMBER = 50;
        Start("level_builder");
        Run("frames 1");
        foreach (var cell in cells)
        {
            SetCell(cell.Row, cell.Col, cell.Type, cell.Count);
        }
        Run("type level_builder/moves " + moves, "call level_builder Play", "frames 70");
    }
}

public class SpecialCellRuleTests : BoardRuleTest
{
    [Fact]
    public void OnlyAHorizontalLaserHitsItsRowAndMoreBallsAddItsNumber()
    {
        // Row 0 holds bricks 3 and 1 and a horizontal laser (count 0). Row 1 holds brick 2, a
        // vertical laser (count 1) and more-balls 3.
        Play(3, (0, 0, CellsItemType.BRICK, 3), (0, 1, CellsItemType.BRICK, 1), (0, 3, CellsItemType.LASER, 0),
            (1, 0, CellsItemType.BRICK, 2), (1, 3, CellsItemType.LASER, 1), (1, 6, CellsItemType.MORE_BALLS, 3));
        var row0 = Rows + "0/numbered_block(Clone)#";
        var row1 = Rows + "1/numbered_block(Clone)/skillText";
        Assert.Equal("3/3", Text("game_bar/obj_number"));

        // Touching the vertical laser leaves every number and the 3/3 counter as they were.
        Run("touch " + Rows + "1/laser(Clone) " + Ball);
        Assert.Equal("2", Text(row1));
        Assert.Equal("3", Text(row0 + "1/skillText"));
        Assert.Equal("3/3", Text("game_bar/obj_number"));

        // The horizontal laser takes one from each brick in its row. The 3 becomes 2 and the 1
        // reaches 0 and is gone, so the counter drops to 2/3.
        Run("touch " + Rows + "0/laser(Clone) " + Ball);
        Assert.Equal("2", Text(row0 + "1/skillText"));
        Assert.Null(Find(row0 + "2/skillText"));
        Assert.Equal("2", Text(row1));
        Assert.Equal("2/3", Text("game_bar/obj_number"));

        Assert.Equal("X1", Text("game_board/balls_count_txt"));
        // More-balls 3 raises the ball count from 1 to 1 + 3 = 4.
        Run("touch " + Rows + "1/more_balls(Clone) " + Ball, "frames 70");
        Assert.Equal("X4", Text("game_board/balls_count_txt"));
    }
}

public class RowClearingRuleTests : BoardRuleTest
{
    [Fact]
    public void RowsWithoutBricksAreClearedAndTheLastOneWins()
    {
        // Three moves. Row 0 has a brick of 2 beside a laser and a ping-pong, row 1 has only a
        // more-balls cell, and row 2 has a brick of 2.
        Play(3, (0, 0, CellsItemType.BRICK, 2), (0, 3, CellsItemType.LASER, 1), (0, 5, CellsItemType.PINGPONG, 0),
            (1, 6, CellsItemType.MORE_BALLS, 2), (2, 0, CellsItemType.BRICK, 2));
        var win = Find("game_board/magic_time_txt");

        // A row with a brick left is kept.
        Shoot();
        // One hit takes row 0's brick from 2 to 1. The row stays.
        Run("hit " + Rows + "0/numbered_block(Clone) " + Ball);
        Land();
        Assert.NotNull(Find(Rows + "0/laser(Clone)"));
        Assert.False(win.activeSelf);

        // Its last brick gone, the row's laser and ping-pong go too; a more-balls stays.
        Shoot();
        // Each shot uses a move, so 3 becomes 1 here and 0 on the last shot.
        Assert.Equal("1", Text("game_bar/moves_number"));
        Run("hit " + Rows + "0/numbered_block(Clone) " + Ball);
        Land();
        Assert.Null(Find(Rows + "0/laser(Clone)"));
        Assert.Null(Find(Rows + "0/pingpong(Clone)"));
        Assert.NotNull(Find(Rows + "1/more_balls(Clone)/Ring"));
        Assert.False(win.activeSelf);

        Shoot();
        Assert.Equal("0", Text("game_bar/moves_number"));
        // Two hits clear row 2's brick of 2 on the final move. That leaves no brick anywhere, so
        // the win text shows and the failed text does not.
        Run("hit " + Rows + "2/numbered_block(Clone) " + Ball, "hit " + Rows + "2/numbered_block(Clone) " + Ball);
        Land();
        Assert.True(win.activeSelf);
        Assert.False(Find("game_board/failed_txt").activeSelf);
    }
}

public class MapTapRuleTests : GameTest
{
    [Fact]
    public void OnlyAQuickTapOnAnOpenButtonStartsItsLevel()
    {
        Start(GameHost.START_UP, 1);
        Run("frames 5");
        var buttons = "map/Scroller/ScrollerContainer/map_btn(Clone)#";
        // Reads the start-up output first, so each check below sees only what one tap printed.
        Printed();

        // Held for 0.77 s.
        Run("down " + buttons + "2", "frames 45", "up " + buttons + "2", "frames 5");
        Assert.DoesNotContain("scene: game_scene", Printed());

        // Held for 0.68 s.
        Run("down " + buttons + "2", "frames 40", "up " + buttons + "2", "frames 5");
        Assert.Contains("scene: game_scene", Printed());
    }
}
