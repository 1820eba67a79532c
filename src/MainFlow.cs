/*
 * Runs the game's top-level scene flow as a singleton. Its constructor registers a start-up
 * callback in DataCenter, and when start-up finishes a player with nothing unlocked goes straight
 * into the first level while others go to the map. The map and game scenes report back through the
 * small callback classes, which call RunGame and RunMap, so control keeps passing between those
 * two methods. RunGame also loads the level from Resources, fills DataCenter's current level and
 * the analytics data, and shows interstitial and banner ads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;

using System.IO;

using System;

using System.Linq;
using Unity.IO.Compression;
using Core;


public class MainFlow
{
    public static MainFlow Instance = new MainFlow();

    private MainFlow()
    {
        // Creating Instance registers this callback, so MainFlow.Instance has to be touched before
        // anything calls DataCenter's StartUpCB.Finish.
        DataCenter.Instance.StartUpCB = new StartUpCB(RunAfterStartUp);
    }

    private class StartUpCB : IStartUpCB
    {
        private Action _action;
        public StartUpCB(Action action)
        {
            _action = action;
        }

        public void Finish()
        {
            _action();
        }
    }

    public void RunAfterStartUp()
    {
        //analitics also using UserData, so have to be after UserData started
        Core.UserData.Instance.SessionStarted(); 
        // With HighestAvailableLevel at 0 the map is skipped and level index 0 starts directly.
        if(UserData.Instance.HighestAvailableLevel == 0)
        {
            RunGame(0);
        }
        else
        {
            RunMap();
        }
    }

    /*****************MAP*****************/
    public void RunMap()
    {
        // A map button click runs RunGame with the clicked level index.
        DataCenter.Instance.MapData.MapCb = new MapCB(RunGame);
        SceneManager.LoadScene("map_scene", LoadSceneMode.Single);
    }

    private class MapCB : IMapCB
    {
        private Action<int> _action;
        public MapCB(Action<int> action)
        {
            _action = action;
        }
        public void ButtonClicked(int level_idx)
        {
            _action(level_idx);
        }
    }
    /*****************GAME*****************/
    public void RunGame(int level_idx)
    {
        Core.AdMobManager.Instance.setInterClosedAction(null);
        bbs.AnalyiticsData.Instance.GameData.Reset();

        DataCenter.Instance.CurrentGameData.GameCb = new GameCB(RunMap, level_idx);
        // Resource names are 1-based: level index 0 loads "Levels/1".
        string levelPath = "Levels/" + (level_idx+1);

        TextAsset levelAsset = Resources.Load(levelPath) as TextAsset;

        if(levelAsset==null)
        {
            Debug.LogError("level number "+(level_idx+1)+" not found");    
            return;
        }
        

        Stream levelStream = new MemoryStream(levelAsset.bytes);
        DeflateStream deflateStream = new DeflateStream(levelStream, CompressionMode.Decompress);

        BinaryFormatter formatter = new BinaryFormatter();

        try
        {
            // Any failure while deserializing or filling the data is logged by the catch block,
            // and no scene is loaded.
            var obj = (BBSLevel)formatter.Deserialize(deflateStream);
            LBCellsCollection collection = new LBCellsCollection(obj);
            // The level is rebuilt through LBCellsCollection, and then the objective and moves are
            // copied from the stored level onto it.
            DataCenter.Instance.CurrentGameData.CurrentLevel = collection.GenerateBBSLevel();
            DataCenter.Instance.CurrentGameData.CurrentLevel.Obj = obj.Obj;
            DataCenter.Instance.CurrentGameData.CurrentLevel.Moves = obj.Moves;
            var anaData = bbs.AnalyiticsData.Instance.GameData;
            anaData.Idx = level_idx; 
            anaData.StartMoves = anaData.CurrentMoves = obj.Moves;
            anaData.TimeBeforeRunScene = DateTime.Now.Ticks;
            
            //don;t show before first game (dont want lose "clean players").
            if (level_idx > 0)
            {
                // When the interstitial closes, its close time in ticks is stored in the analytics
                // data.
                AdMobManager.Instance
                    .setInterClosedAction(() => { anaData.InterStartClosed = DateTime.Now.Ticks; });
                AdMobManager.Instance.ShowInter();
            }
            SceneManager.LoadScene("game_scene", LoadSceneMode.Single);

            AdMobManager.Instance.ShowBunner();
            bbs.Analyitics.Instance.GameStart();
        }
        catch (System.Exception ex)
        {
            Debug.LogError("ERROR " + ex.Message);
        }

    }

    private class GameCB : IGameCB
    {
        private Action _map_action;
        private int _level_idx;
        public GameCB(Action map_action, int level_idx)
        {
            _map_action = map_action;
            _level_idx = level_idx;
      
        }
        public void BackPressed()
        {
            // Back and loss clear the close action and show an interstitial before returning to
            // the map; a win shows none.
            Core.AdMobManager.Instance.setInterClosedAction(null);
            Core.AdMobManager.Instance.ShowInter();
            bbs.Analyitics.Instance.GameBack();
            _map_action();
        }

        public void GameLoose()
        {
            Core.AdMobManager.Instance.setInterClosedAction(null);
            Core.AdMobManager.Instance.ShowInter();
            bbs.Analyitics.Instance.GameLoose();
            
            _map_action();
        }

        public void GameWon()
        {
            AdMobManager.Instance.setInterClosedAction(null);
            bbs.Analyitics.Instance.GameWon();
            // Winning only ever raises the unlock: winning index 3 with 2 unlocked stores 4, while
            // replaying index 0 with 5 unlocked keeps 5.
            UserData.Instance.HighestAvailableLevel = Math.Max(_level_idx + 1, UserData.Instance.HighestAvailableLevel);

            _map_action();
        }
    }
}
