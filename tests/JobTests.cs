/*
 * Plays each game feature through the host's text commands, as a player would, and asserts on
 * scene objects found by hierarchy path, the lines the game prints, Time.timeScale and saved
 * progress. A '#N' suffix on a path tells apart objects of the same name, and "frames N" advances
 * time, so many checks depend on exact frame counts of the game's timed steps and must change with
 * them. OpenLevel, Shoot, Land and ClearLevelOne chain commands into fixed openings and level-one
 * solutions that later tests build on. Printed() drains the captured output, so each assertion on
 * it sees only lines since the previous call.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played through the host.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Path prefixes for the host; MAP_BTN and CELL end in '#' so that a level or cell number can
    /// be appended, cells counting row * 7 + col + 1 as in SetCell.
    /// </summary>
    const string ROW_0 = "game_board/cell_container/cells_row_0/";
    const string ROW_1 = "game_board/cell_container/cells_row_1/";
    const string BALL = "game_board/regular(Clone)";
    const string MAP_BTN = "map/Scroller/ScrollerContainer/map_btn(Clone)#";
    const string CELL = "level_builder/cells_container/cell(Clone)#";

    /// <summary>
    /// Opens level N as a player does and waits until aiming opens.
    /// </summary>
    void OpenLevel(int level)
    {
        // A progress of level - 1 leaves exactly this level open on the map: progress 2 opens
        // level 3, as the map test checks.
        Start(progress: level - 1);
        Run("frames 5");
        // Level 1 needs no tap, since the start-up opens it by itself, as the first test checks.
        if (level > 1)
        {
            Run("down " + MAP_BTN + level, "up " + MAP_BTN + level, "frames 1");
        }
        // The 70 frames cover the rows sliding in; the board test reads a row's position before
        // and after this wait and expects it to have moved.
        Run("frames 70");
    }

    /// <summary>
    /// Reads a private field of the board's GameBoardMB by reflection; if the field is renamed,
    /// GetField returns null and this throws a NullReferenceException.
    /// </summary>
    T Board<T>(string field)
    {
        return (T)typeof(GameBoardMB).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find("game_board").GetComponent<GameBoardMB>());
    }

    /// <summary>
    /// Tests compare this with NumberedBlockColor.get of the number the piece shows.
    /// </summary>
    Color BrickColor(string piece)
    {
        return Find(piece + "/brick").GetComponent<Renderer>().material.color;
    }

    [Fact]
    public void StartUpCountsTheSessionOnTheFourthFrameAndOpensLevelOneFirst()
    {
        Start();
        // Read before the frames so the check is relative to the sessions saved by earlier tests,
        // which share the prefs folder.
        var sessions = Core.UserData.Instance.GetSessionCount();
        Run("frames 3");
        Assert.Equal(sessions, Core.UserData.Instance.GetSessionCount());
        // The count must not move during the first three frames and must rise by exactly one on
        // the fourth.
        Run("frames 1");
        Assert.Equal(sessions + 1, Core.UserData.Instance.GetSessionCount());
        Assert.Contains("analytics: z_lvl_strt idx=1", Printed());
        Run("frames 1");
        // One frame later level 1 is open with its 6 moves.
        Assert.Equal("6", Text("game_bar/moves_number"));
    }

    [Fact]
    public void MapShowsWonOpenAndLockedLevelsScrollsToTheOpenOneAndStartsItOnATap()
    {
        // Progress 2 means levels 1 and 2 are won, 3 is open and 4 onward are locked, which the
        // checks below read off the buttons.
        Start(progress: 2);
        Run("frames 5");
        Assert.Contains("scene: map_scene", Printed());
        var container = Find("map/Scroller/ScrollerContainer").transform;
        Assert.Equal(50, container.childCount);
        Assert.True(Find(MAP_BTN + "2/V").activeSelf);
        Assert.Equal("3", Text(MAP_BTN + "3"  + "/LevelTxt"));
        Assert.False(Find(MAP_BTN + "3/V").activeSelf);
        Assert.False(Find(MAP_BTN + "3/Locker").activeSelf);
        // A locked button shows no number, and its number text is faded to alpha 0.25.
        Assert.Equal("", Text(MAP_BTN + "4/LevelTxt"));
        Assert.True(Find(MAP_BTN + "4/Locker").activeSelf);
        Assert.Equal(0.25f, Find(MAP_BTN + "4/LevelTxt").GetComponent<TextMesh>().color.a);
        // The container is scrolled to -3 times its own y scale, compared to 3 decimal places,
        // which puts the open level 3 in view.
        Assert.Equal(-3 * container.localScale.y, container.localPosition.y, 3);

        // A tap on locked level 4 loads nothing; a tap on open level 3 loads the game scene one
        // frame later.
        Run("down " + MAP_BTN + "4", "up " + MAP_BTN + "4", "frames 1");
        Assert.DoesNotContain("scene:", Printed());
        Run("down " + MAP_BTN + "3", "up " + MAP_BTN + "3", "frames 1");
        Assert.Contains("scene: game_scene", Printed());

        // On a fresh start on the map, Escape asks the application to quit.
        Start(progress: 2);
        Run("frames 5", "key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LevelStartReadsTheLevelFileShowsAnInterstitialAndLogsTheStart()
    {
        // With progress 3, a tap on won level 2 replays it, while the open level 4 has no file.
        Start(progress: 3);
        Run("frames 5", "down " + MAP_BTN + "2", "up " + MAP_BTN + "2");
        var printed = Printed();
        Assert.Contains("ads: interstitial shown", printed);
        Assert.Contains("ads: banner shown", printed);
        Assert.Contains("analytics: z_lvl_strt idx=2", printed);
        var level = DataCenter.Instance.CurrentGameData.CurrentLevel;
        // Level 2's file holds 8 moves and 6 cells.
        Assert.Equal(8, level.Moves);
        Assert.Equal(6, level.Data.Count);
        // The analytics index is 1 for level 2, while the printed start line says idx=2.
        Assert.Equal(1, bbs.AnalyiticsData.Instance.GameData.Idx);
        Assert.NotNull(bbs.AnalyiticsData.Instance.GameData.InterStartClosed);
        Assert.Contains("scene: game_scene", printed);

        Start(progress: 3);
        Run("frames 5", "down " + MAP_BTN + "4", "up " + MAP_BTN + "4", "frames 1");
        printed = Printed();
        // Opening level 4, which has no file, logs an error and loads no scene.
        Assert.Contains("ERROR: level number 4 not found", printed);
        Assert.DoesNotContain("scene: game_scene", printed);
    }

    [Fact]
    public void BoardBuildsEveryCellFitsTheScreenLessTheBannerAndSlidesTheRowsIn()
    {
        Start();
        Run("frames 5");
        // Taken before the 70 frames so the later check can tell that the row slid in.
        var row_start = Find("game_board/cell_container/cells_row_1").transform.localPosition.y;
        Run("frames 70");
        // Level 1 holds a 2 block and a +1 extra ball in row 0 and a 3 block in row 1, with three
        // objectives and one ball.
        Assert.Equal("2", Text(ROW_0 + "numbered_block(Clone)#1/skillText"));
        Assert.Equal(NumberedBlockColor.get(2), BrickColor(ROW_0 + "numbered_block(Clone)#1"));
        Assert.Equal("+1", Text(ROW_0 + "more_balls(Clone)/CountText"));
        Assert.Equal("3", Text(ROW_1 + "numbered_block(Clone)/skillText"));
        Assert.Equal("3/3", Text("game_bar/obj_number"));
        Assert.Equal("X1", Text("game_board/balls_count_txt"));
        Assert.NotEqual(row_start, Find("game_board/cell_container/cells_row_1").transform.localPosition.y);

        var board = Find("game_board").transform;
        var world_bottom = board.TransformPoint(Find("game_board/bottom_wall").transform.localPosition).y;
        var world_right = board.TransformPoint(Find("game_board/right_wall").transform.localPosition).x;
        // The lower bound works out to -10 + 20 * 150 / 1920 = -8.4375, with 150 the banner's
        // pixel height and 1920 the screen's.
        Assert.InRange(world_bottom, -10f + 20f * 150 / 1920, 0f);
        // The upper bound is 11.25 / 2 + 1 = 6.625, where 11.25 is 20 * 1080 / 1920, the 20 scaled
        // by the screen's width over its height.
        Assert.InRange(world_right, 0f, 11.25f / 2 + 1);
        var game_board = board.GetComponent<GameBoardMB>();
        // The game bar's y scale must be the 20 less both board margins, divided by 13.1 + 1 =
        // 14.1, to 3 decimals.
        Assert.Equal((20 - game_board.margin_from_bottom - game_board.margin_from_top) / (13.1f + 1), Find("game_bar").transform.localScale.y, 3);

        Run("down game_board/target_surface");
        Assert.True(Find("game_board/target_surface/line_path").GetComponent<Renderer>().enabled);

        // Levels 2 and 3 each bring their own piece types, found here by prefab name.
        OpenLevel(2);
        Assert.Equal("1", Text(ROW_0 + "numbered_tri_RT(Clone)/skillText"));
        Assert.NotNull(Find(ROW_0 + "laser(Clone)"));
        OpenLevel(3);
        Assert.NotNull(Find(ROW_0 + "pingpong(Clone)"));
        Assert.NotNull(Find(ROW_1 + "reflected(Clone)"));
    }

    [Fact]
    public void AimingShowsTheLineAndReleaseSpendsAMoveAndFiresTheBallsApart()
    {
        OpenLevel(1);
        // A pointer at x 200, left of the 540 middle of the 1080-pixel-wide screen, aims up and to
        // the left, so the ball's velocity below has y > 0 and x < 0.
        Run("mouse 200 1400", "down game_board/target_surface", "drag game_board/target_surface");
        Assert.True(Find("game_board/target_surface/ball_indactor").GetComponent<Renderer>().enabled);
        // Release hides the line and spends a move, taking 6 to 5.
        Run("up game_board/target_surface");
        Assert.False(Find("game_board/target_surface/line_path").GetComponent<Renderer>().enabled);
        Assert.Equal("5", Text("game_bar/moves_number"));
        Assert.True(Find(BALL).GetComponent<Rigidbody>().velocity.y > 0);
        Assert.True(Find(BALL).GetComponent<Rigidbody>().velocity.x < 0);
        // Touching the extra-ball cell gives a second ball for the next shot.
        Run("touch " + ROW_0 + "more_balls(Clone) " + BALL);
        Land();

        // Shoot aims at x 540, straight up, so the first ball has no sideways speed; the second
        // ball still rests and starts only a few frames later, so the balls leave apart.
        Shoot();
        Assert.Equal(0, Find(BALL).GetComponent<Rigidbody>().velocity.x);
        Assert.Equal(0, Find(BALL + "#2").GetComponent<Rigidbody>().velocity.y);
        Run("frames 7");
        Assert.True(Find(BALL + "#2").GetComponent<Rigidbody>().velocity.y > 0);
        // Calling Shoot while balls are still out is refused with an error line rather than
        // firing.
        Board<BallsManger>("_balls_manager").Shoot(Vector3.zero, Vector3.one);
        Assert.Contains("ERROR: Try shoot but not all balls collected", Printed());
        // After 300 frames of flight the fast button appears.
        Run("frames 300");
        Assert.True(Find("game_board/fast_btn").activeSelf);
    }

    [Fact]
    public void ABallHitTakesOneFromABrickOrTriangleAndAtZeroDestroysIt()
    {
        OpenLevel(1);
        Shoot();
        // One hit takes the 2 block to 1, shows its gray overlay and plays the hit sound.
        Run("hit " + ROW_0 + "numbered_block(Clone)#1 " + BALL);
        Assert.Equal("1", Text(ROW_0 + "numbered_block(Clone)#1/skillText"));
        Assert.True(Find(ROW_0 + "numbered_block(Clone)#1/GrayBlock").GetComponent<Renderer>().material.color.a > 0);
        Assert.Contains("sound: BrickHit volume 1", Printed());
        // The second row-0 block holds 1, so one hit destroys it: the objectives go to 2/3 and its
        // number disappears at once, while the block itself is gone 60 frames later.
        Run("hit " + ROW_0 + "numbered_block(Clone)#2 " + BALL);
        Assert.Equal("2/3", Text("game_bar/obj_number"));
        Assert.Null(Find(ROW_0 + "numbered_block(Clone)#2/skillText"));
        Run("frames 60");
        Assert.Null(Find(ROW_0 + "numbered_block(Clone)#2"));
        // With one block left in row 0, its path needs no suffix, and its colour follows its new
        // number 1.
        Assert.Equal(NumberedBlockColor.get(1), BrickColor(ROW_0 + "numbered_block(Clone)"));

        OpenLevel(2);
        Shoot();
        // A hit on a triangle's colliders child counts against the triangle.
        Run("hit " + ROW_0 + "numbered_tri_LT(Clone)/colliders " + BALL);
        Assert.Equal("1", Text(ROW_0 + "numbered_tri_LT(Clone)/skillText"));
    }

    [Fact]
    public void SpecialCellsAddBallsFireTheLaserColourThePingPongBallAndReflect()
    {
        OpenLevel(1);
        Shoot();
        // The extra ball shows in the count 70 frames after the touch; the cell itself is gone 130
        // frames after that.
        Run("touch " + ROW_0 + "more_balls(Clone) " + BALL, "frames 70");
        Assert.Equal("X2", Text("game_board/balls_count_txt"));
        Run("frames 130");
        Assert.Null(Find(ROW_0 + "more_balls(Clone)"));

        OpenLevel(2);
        Shoot();
        // The laser takes one from each piece it reaches: both row-0 triangles read 1, the row-1
        // block reads 2, the objectives read 3/5, and the laser line is drawn.
        Run("touch " + ROW_0 + "laser(Clone) " + BALL);
        Assert.Equal("1", Text(ROW_0 + "numbered_tri_LT(Clone)/skillText"));
        Assert.Equal("1", Text(ROW_0 + "numbered_tri_LB(Clone)/skillText"));
        Assert.Equal("3/5", Text("game_bar/obj_number"));
        Assert.Equal("2", Text(ROW_1 + "numbered_block(Clone)/skillText"));
        Assert.True(Find(ROW_0 + "laser(Clone)/LaserLine").GetComponent<Renderer>().enabled);

        OpenLevel(3);
        Shoot();
        Run("touch " + ROW_0 + "pingpong(Clone) " + BALL);
        // The ping-pong cell recolours the ball to DataCenter's ping-pong colour.
        Assert.Equal(DataCenter.Instance.PING_PONG_COLOR, Find(BALL).GetComponent<Renderer>().material.color);
        Run("hit game_board/bottom_wall " + BALL, "frames 130");
        // After this landing 7 moves remain, and a press on the surface still shows no aiming
        // line.
        Assert.Equal("7", Text("game_bar/moves_number"));
        Run("down game_board/target_surface");
        Assert.False(Find("game_board/target_surface/line_path").GetComponent<Renderer>().enabled);

        var ball = Find(BALL).transform;
        // The ball is sent downward and moved a unit lower before touching the reflector, which
        // must turn its y speed positive.
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
        ball.localPosition -= new Vector3(0, 1, 0);
        Run("touch " + ROW_1 + "reflected(Clone) " + BALL);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void LandedBallsGatherAtTheFirstSpotThenRowsClearAndAimingReopens()
    {
        OpenLevel(1);
        Shoot();
        Run("touch " + ROW_0 + "more_balls(Clone) " + BALL);
        Land();
        Shoot();
        Run("frames 70");
        // Both balls are in flight 70 frames after the shot; the three hits use up row 0, two on
        // the 2 block and one on the 1 block.
        Assert.NotEqual(0, Find(BALL + "#1").GetComponent<Rigidbody>().velocity.x);
        Run("hit " + ROW_0 + "numbered_block(Clone)#1 " + BALL + "#1", "hit " + ROW_0 + "numbered_block(Clone)#1 " + BALL + "#1", "hit " + ROW_0 + "numbered_block(Clone)#2 " + BALL + "#1");
        var row_1 = Find("game_board/cell_container/cells_row_1").transform.localPosition.y;
        // Ball 1 lands first at x 2; ball 2, landing at x -1, must move to x 2 and to ball 1's y
        // within 62 frames.
        Find(BALL + "#1").transform.localPosition = new Vector3(2, -3, 0);
        Find(BALL + "#2").transform.localPosition = new Vector3(-1, -4, 0);
        Run("hit game_board/bottom_wall " + BALL + "#1", "hit game_board/bottom_wall " + BALL + "#2", "frames 62");
        Assert.Equal(2, Find(BALL + "#2").transform.localPosition.x, 3);
        Assert.Equal(Find(BALL + "#1").transform.localPosition.y, Find(BALL + "#2").transform.localPosition.y);
        // Another 62 frames bring the rows down.
        Run("frames 62");
        Assert.True(Find("game_board/cell_container/cells_row_1").transform.localPosition.y < row_1);
        Run("mouse 540 1500", "down game_board/target_surface");
        Assert.True(Find("game_board/target_surface/line_path").GetComponent<Renderer>().enabled);
        // The aiming line starts at the gathered spot: its first point, divided by the line's x
        // scale, gives 2 to 2 decimals.
        var line = Find("game_board/target_surface/line_path").GetComponent<LineRenderer>().GetPosition(0);
        Assert.Equal(2, line.x / Find("game_board/target_surface/line_path").transform.localScale.x, 2);
    }

    /// <summary>
    /// Level 1 in three shots: 2 and 1 in row 0, then 3 in row 1.
    /// </summary>
    void ClearLevelOne()
    {
        // Shot one: the 2 block goes to 1 and the 1 block is destroyed, after 10 frames of flight.
        Shoot();
        Run("frames 10", "hit " + ROW_0 + "numbered_block(Clone)#1 " + BALL, "hit " + ROW_0 + "numbered_block(Clone)#2 " + BALL);
        Land();
        Shoot();
        // Shot two: the row-0 block, now at 1, is destroyed, and the row-1 block goes from 3 to 2.
        Run("frames 10", "hit " + ROW_0 + "numbered_block(Clone) " + BALL, "hit " + ROW_1 + "numbered_block(Clone) " + BALL);
        Land();
        Shoot();
        // Shot three: two hits clear the row-1 block; the landing then waits only 62 frames, where
        // Land waits 130, so the tests pick up right at the win.
        Run("frames 10", "hit " + ROW_1 + "numbered_block(Clone) " + BALL, "hit " + ROW_1 + "numbered_block(Clone) " + BALL);
        Run("hit game_board/bottom_wall " + BALL, "frames 62");
    }

    [Fact]
    public void WinningDestroysTheBoardPlaysFireworksUnlocksTheNextLevelAndOpensTheMap()
    {
        OpenLevel(1);
        ClearLevelOne();
        // The win text shows at once, along with the win sound.
        Assert.True(Find("game_board/magic_time_txt").activeSelf);
        Assert.Contains("sound: WinLevel volume 1", Printed());
        // 185 frames later, twenty firework particles sit under the board, and the win is not yet
        // logged.
        Run("frames 185");
        Assert.Equal(20, Enumerable.Range(0, Find("game_board").transform.childCount).Count(i => Find("game_board").transform.GetChild(i).name == "magic_time_parti(Clone)"));
        Assert.DoesNotContain("z_lvl_won", Printed());
        // After 120 more frames the win is logged, the map loads and progress moves from 0 to 1.
        Run("frames 120");
        var printed = Printed();
        Assert.Contains("analytics: z_lvl_won idx=1", printed);
        Assert.Contains("scene: map_scene", printed);
        Assert.Equal(1, UserData.Instance.HighestAvailableLevel);

        OpenLevel(1);
        ClearLevelOne();
        // A press with no target, 215 frames in, skips the rest of the wait and goes to the map.
        Run("frames 215");
        Assert.DoesNotContain("z_lvl_won", Printed());
        Run("down");
        Assert.Contains("scene: map_scene", Printed());

        OpenLevel(1);
        ClearLevelOne();
        // A press at frame 253, near the end of the wait, must still log the win just once.
        Run("frames 253", "down");
        Assert.Single(Printed().Split('\n'), l => l.Contains("z_lvl_won"));
    }

    [Fact]
    public void LosingClosesTheWallsGrowsTheFailedTextThenShowsAnInterstitialAndTheMap()
    {
        OpenLevel(1);
        // Five shots and landings spend five of the six moves, so the sixth shot is the last.
        for (var i = 0; i < 5; i++)
        {
            Shoot();
            Land();
        }
        Shoot();
        var left = Find("game_board/left_wall").transform.localPosition.x;
        // Landing the last ball with pieces left fails the level.
        Run("hit game_board/bottom_wall " + BALL, "frames 62");
        Assert.Contains("sound: LevelFailed volume 1", Printed());
        Run("frames 60");
        // 60 frames later the left wall has moved in by more than a unit.
        Assert.True(Find("game_board/left_wall").transform.localPosition.x > left + 1);
        // A block touching the wall is destroyed; by the end of the 130 frames the failed text
        // shows and the left wall is back where it was, to 2 decimals.
        Run("touch " + ROW_1 + "numbered_block(Clone) game_board/left_wall", "frames 130");
        Assert.Null(Find(ROW_1 + "numbered_block(Clone)"));
        Assert.True(Find("game_board/failed_txt").activeSelf);
        Assert.Equal(left, Find("game_board/left_wall").transform.localPosition.x, 2);
        Assert.DoesNotContain("z_lvl_lse", Printed());
        // The loss is logged only after 180 more frames, together with an interstitial and the
        // map, and progress stays at 0.
        Run("frames 180");
        var printed = Printed();
        Assert.Contains("ads: interstitial shown", printed);
        Assert.Contains("analytics: z_lvl_lse idx=1", printed);
        Assert.Contains("scene: map_scene", printed);
        Assert.Equal(0, UserData.Instance.HighestAvailableLevel);
    }

    [Fact]
    public void EscapeInALevelShowsAnInterstitialAndGoesBackToTheMap()
    {
        OpenLevel(1);
        // Escape mid-level shows an interstitial, logs the back event and returns to the map.
        Run("key Escape");
        var printed = Printed();
        Assert.Contains("ads: interstitial shown", printed);
        Assert.Contains("analytics: z_lvl_bck idx=1", printed);
        Assert.Contains("scene: map_scene", printed);
    }

    [Fact]
    public void FastButtonSpeedsTimeUpToSixWhilePressedAndHidesWhenTheBallsLand()
    {
        OpenLevel(1);
        Shoot();
        // Holding the fast button for 20 frames turns its text and ring green and doubles time;
        // 300 more frames raise it to 6.
        Run("frames 300", "down game_board/fast_btn", "frames 20");
        Assert.Equal(Color.green, Find("game_board/fast_btn/Txt").GetComponent<TextMesh>().color);
        Assert.Equal(Color.green, Find("game_board/fast_btn/Ring").GetComponent<SpriteRenderer>().color);
        Assert.Equal(2, Time.timeScale);
        Run("frames 300");
        Assert.Equal(6, Time.timeScale);
        // Releasing goes back to 1 with white text; hovering alone sets 2, and leaving sets 1.
        Run("up game_board/fast_btn", "frames 30");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Color.white, Find("game_board/fast_btn/Txt").GetComponent<TextMesh>().color);
        Run("enter game_board/fast_btn");
        Assert.Equal(2, Time.timeScale);
        Run("exit game_board/fast_btn");
        Assert.Equal(1, Time.timeScale);
        Land();
        Assert.False(Find("game_board/fast_btn").activeSelf);
    }

    [Fact]
    public void LevelBuilderShowsTheGridTheListsAndScrollsWithinItsBounds()
    {
        Start("level_builder");
        Run("frames 1");
        var container = Find("level_builder/cells_container").transform;
        // There are 350 cells: 50 rows of 7.
        Assert.Equal(350, container.childCount);
        // Cell 349 is column 6 of row 49, at 6 * 1.718 = 10.308 and 49 * 1.1 + 0.5 = 54.4;
        // comparing the stub's two-decimal strings, (10.31, 54.4, 0), tolerates small float error.
        Assert.Equal(new Vector3(6 * 1.718f, 49 * 1.1f + 0.5f, 0).ToString(), container.GetChild(349).localPosition.ToString());
        // The lists offer one objective choice and ten cell types.
        Assert.Equal("CLEAR_LEVEL", Find("level_builder/dd_objective").GetComponent<Dropdown>().options.Single().text);
        Assert.Equal(10, Find("level_builder/g_cellTyep").GetComponent<Dropdown>().options.Count);
        // Scrolling up at the top stays at 0, one step down moves 2 units, and thirty steps of -3
        // stop at the bound -56.
        Run("wheel 1");
        Assert.Equal(0, container.localPosition.y);
        Run("wheel -1");
        Assert.Equal(-2, container.localPosition.y);
        for (var i = 0; i < 30; i++)
        {
            Run("wheel -3");
        }
        Assert.Equal(-56, container.localPosition.y);
    }

    [Fact]
    public void EditingACellShowsItsPieceAndPutsItInTheLevel()
    {
        Start("level_builder");
        Run("frames 1");
        // Pointer on cell 1 and Space open its editor; picking type 1, typing 5, Return and
        // leaving close it and place a 5 block.
        Run("enter " + CELL + "1", "key Space");
        Assert.True(Find(CELL + "1/editable").activeSelf);
        Run("pick " + CELL + "1/editable/dropDown 1", "type " + CELL + "1/editable/text 5", "key Return", "exit " + CELL + "1");
        Assert.False(Find(CELL + "1/editable").activeSelf);
        Assert.Equal("5", Text(CELL + "1/dynamic_cell/numbered_block(Clone)/skillText"));
        Assert.Equal(NumberedBlockColor.get(5), BrickColor(CELL + "1/dynamic_cell/numbered_block(Clone)"));
        // Row 0, column 1 is cell 2; its laser's private direction field reads VERTICAL.
        SetCell(0, 1, CellsItemType.LASER, 1);
        var laser = Find(CELL + "2/dynamic_cell/laser(Clone)").GetComponent<MBLaser>();
        Assert.Equal(MBLaser.Direction.VERTICAL, typeof(MBLaser).GetField("_direction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(laser));

        // Cells 3 and 4 both receive Space, and after type 6 is picked in the global list,
        // ChangeGTypes gives both of them an extra-ball piece.
        Run("enter " + CELL + "3", "key Space", "key Delete");
        Run("enter " + CELL + "4", "key Space", "exit " + CELL + "4", "pick level_builder/g_cellTyep 6", "call level_builder ChangeGTypes");
        Assert.NotNull(Find(CELL + "3/dynamic_cell/more_balls(Clone)"));
        Assert.NotNull(Find(CELL + "4/dynamic_cell/more_balls(Clone)"));
        // Delete then empties cell 4.
        Run("key Delete");
        Assert.Equal(0, Find(CELL + "4/dynamic_cell").transform.childCount);

        // With 3 moves typed, Play opens the board with the built pieces two frames later: the 5
        // block and the laser in row 0.
        Run("type level_builder/moves 3", "call level_builder Play", "frames 2");
        Assert.Equal("5", Text(ROW_0 + "numbered_block(Clone)/skillText"));
        Assert.NotNull(Find(ROW_0 + "laser(Clone)"));
    }

    [Fact]
    public void SaveWritesTheLevelFileAndLoadReadsItBackWhileBadInputWritesNothing()
    {
        // The test uses a folder of its own, removed in the finally block even when an assertion
        // fails.
        var folder = Path.Combine(Path.GetTempPath(), "levels-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            Start("level_builder");
            Run("frames 1");
            // Points the builder's saves and loads at that folder.
            Find("level_builder").GetComponent<MBLBMain>().LevelsPath = folder;
            // Row 1, column 1 is cell 1 * 7 + 1 + 1 = 9, which is read back after loading.
            SetCell(1, 1, CellsItemType.TRTL, 4);
            // A level index of x, and then moves of y, each log an error and write no file.
            Run("type level_builder/level_input x", "type level_builder/moves 4", "call level_builder Save");
            Assert.Contains("ERROR: The levels index incorrect, value:x", Printed());
            Run("type level_builder/level_input 7", "type level_builder/moves y", "call level_builder Save");
            Assert.Contains("ERROR: The levels moves incorrect, value:y", Printed());
            Assert.Empty(Directory.GetFiles(folder));

            Run("type level_builder/moves 4", "call level_builder Save");
            BBSLevel saved;
            // The saved file is a Deflate stream holding a BinaryFormatter-serialized BBSLevel.
            using (var stream = new DeflateStream(File.OpenRead(Path.Combine(folder, "7.bytes")), CompressionMode.Decompress))
            {
                saved = (BBSLevel)new BinaryFormatter().Deserialize(stream);
            }
            Assert.Equal(4, saved.Moves);
            var cell = (BBSNumberedLevelCell)saved.Data.Single();
            Assert.Equal(new[] { 1, 1, 4 }, new int[] { cell.row, cell.col, cell.number });
            // The builder's TRTL type is saved as TRIANGLE_LT at row 1, column 1 with number 4.
            Assert.Equal(BBSCellType.TRIANGLE_LT, cell.type);

            // A fresh builder loads level 7 back into the moves field and cell 9.
            Start("level_builder");
            Run("frames 1");
            Find("level_builder").GetComponent<MBLBMain>().LevelsPath = folder;
            Run("type level_builder/level_input 7", "call level_builder Load", "frames 1");
            Assert.Equal("4", Find("level_builder/moves").GetComponent<InputField>().text);
            Assert.Equal("4", Text(CELL + "9/dynamic_cell/numbered_tri_LT(Clone)/skillText"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TestPlayOpensTheBuiltLevelAndBackOrWinReturnsToTheBuilder()
    {
        Start("level_builder");
        Run("frames 1");
        // A 2 brick at cell 1 with 2 moves; after Play the bar shows 2 moves.
        SetCell(0, 0, CellsItemType.BRICK, 2);
        Run("type level_builder/moves 2", "call level_builder Play", "frames 70");
        Assert.Equal("2", Text("game_bar/moves_number"));
        // Escape from a test play returns to the builder, not the map.
        Run("key Escape");
        Assert.Contains("scene: level_builder", Printed());

        Run("frames 1");
        SetCell(0, 0, CellsItemType.BRICK, 2);
        Run("type level_builder/moves 2", "call level_builder Play", "frames 70");
        Shoot();
        // Drops the output so far, so the next check sees only what follows.
        Printed();
        // Two hits clear the brick; 200 frames after landing still load no scene, and 150 more
        // load the builder.
        Run("hit " + ROW_0 + "numbered_block(Clone) " + BALL, "hit " + ROW_0 + "numbered_block(Clone) " + BALL, "hit game_board/bottom_wall " + BALL, "frames 200");
        Assert.DoesNotContain("scene:", Printed());
        Run("frames 150");
        Assert.Contains("scene: level_builder", Printed());
    }

    [Fact]
    public void EachEventPlaysItsOwnClipAtItsOwnVolume()
    {
        OpenLevel(3);
        Shoot();
        Run("touch " + ROW_0 + "pingpong(Clone) " + BALL, "hit " + ROW_0 + "numbered_block(Clone)#1 " + BALL);
        var ball = Find(BALL).transform;
        ball.localPosition -= new Vector3(0, 1, 0);
        Run("touch " + ROW_1 + "reflected(Clone) " + BALL);
        // Trim removes a trailing \r on systems where WriteLine ends lines with \r\n.
        var sounds = Printed().Split('\n').Where(l => l.StartsWith("sound:")).Select(l => l.Trim()).ToArray();
        // The sounds come in this order: level start, ping-pong at volume 0.3, brick hit,
        // reflector at volume 0.1.
        Assert.Equal(new[] { "sound: StartLevel volume 1", "sound: Pingpong volume 0.3", "sound: BrickHit volume 1", "sound: Reflected volume 0.1" }, sounds);
    }

    [Fact]
    public void RateUsStarRocksRightLeftAndBackThenRestsAndLoops()
    {
        Start(progress: 1);
        Run("frames 5");
        var star = Find("rate_us/start_image").transform;
        // Each pair gives frames to run and the expected z angle, within a degree: at frames 55,
        // 175, 235, 465 and 535 the star is at 20, -20, 0, 0 and 20; the stub keeps angles as set,
        // so -20 is not read as 340.
        foreach (var step in new[] { new[] { 55, 20 }, new[] { 120, -20 }, new[] { 60, 0 }, new[] { 230, 0 }, new[] { 70, 20 } })
        {
            Run("frames " + step[0]);
            Assert.InRange(star.localEulerAngles.z, step[1] - 1, step[1] + 1);
        }
    }

    [Fact]
    public void MapTitleTakesAColourFromThePalette()
    {
        Start(progress: 1);
        Run("frames 6");
        // Six frames in, the title's colour must be one of DataCenter's colors.
        Assert.Contains(Find("title").GetComponent<TextMesh>().color, DataCenter.Instance.colors);
    }

    [Fact]
    public void EachTrianglePieceGetsTheThreePointMeshOfItsDirection()
    {
        OpenLevel(2);
        var meshes = new[] { "LT", "RT", "LB", "RB" }
            .Select(d => Find(ROW_0 + "numbered_tri_" + d + "(Clone)/tri").GetComponent<MeshFilter>().mesh).ToList();
        // Each mesh has the single triangle 0, 1, 2, and the four directions give four different
        // vertex sets.
        Assert.All(meshes, m => Assert.Equal(new[] { 0, 1, 2 }, m.triangles));
        Assert.Equal(4, meshes.Select(m => string.Join(" ", m.vertices)).Distinct().Count());
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), meshes[0].vertices[0]);
        Assert.Equal(new Vector3(-0.5f, -0.5f, 0), meshes[0].vertices[2]);
        // Clockwise as the camera sees them, so no piece is culled as a back face.
        Assert.All(meshes.Select(m => m.vertices), v => Assert.True((v[1].x - v[0].x) * (v[2].y - v[0].y) - (v[1].y - v[0].y) * (v[2].x - v[0].x) < 0));
    }

    [Fact]
    public void ProgressSessionsAndTheRemoveAdsFlagSurviveARestart()
    {
        Start(progress: 2);
        Run("frames 5");
        var sessions = Core.UserData.Instance.GetSessionCount();
        // Setting the folder to itself drops the stub's cached values, so the next reads come from
        // playerprefs.txt as after a restart.
        Core.UserData.Instance.RemoveAds();
        PlayerPrefs.Folder = PlayerPrefs.Folder;
        Assert.Equal(2, UserData.Instance.HighestAvailableLevel);
        Assert.Equal(sessions, Core.UserData.Instance.GetSessionCount());
        Assert.True(Core.UserData.Instance.isRemovedAds());
        // Writes 0 under "ra" before going on, so later tests, which share the prefs folder, do
        // not see the value RemoveAds saved.
        PlayerPrefs.SetInt("ra", 0);
        // Restarts through GameHost rather than Start, which would reset progress; the map then
        // shows level 3 open from the saved progress 2.
        GameHost.Start(GameHost.START_UP);
        Run("frames 5");
        Assert.Equal("3", Text(MAP_BTN + "3/LevelTxt"));
    }

    [Fact]
    public void ServicesLogAnalyticsGiveABannerAndCloseInterstitialsWithNothingBought()
    {
        Start(progress: 2);
        Run("frames 5", "down " + MAP_BTN + "3", "up " + MAP_BTN + "3", "frames 1");
        Assert.Contains("analytics: z_lvl_strt idx=3", Printed());
        Assert.NotNull(bbs.AnalyiticsData.Instance.GameData.InterStartClosed);
        // The banner spans the screen width and is 150 pixels high; both sides are compared as
        // text.
        Assert.Equal(new Vector2(Screen.width, 150).ToString(), Core.AdMobManager.Instance.GetBunnerSize().ToString());
        Assert.False(Core.UserData.Instance.isRemovedAds());
    }
}
