/*
 * Drives the level builder scene. It owns the cell collection, the strategy built on it and the
 * renderer that lays the cells out in cells_container, and it turns the grid plus the moves and
 * objective fields into a BBSLevel. Start sets up an empty grid and fills the objective dropdown.
 * Load replaces the collection, strategy and renderer with ones built from a saved file, while
 * Save and Play both get their level from GetLevel. Levels are stored as deflate-compressed
 * BinaryFormatter data in LevelsPath, named by the index typed into level_input.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MBLBMain : MonoBehaviour
{
    /// <summary>
    /// Option names for the global type dropdown g_cellTyep; ChangeGTypes maps the selected name
    /// back to a type.
    /// </summary>
    private Dictionary<string, CellsItemType> _option_str_to_type = new Dictionary<string, CellsItemType>{
        {"EMPTY",CellsItemType.NONE},
        {"BRIC",CellsItemType.BRICK},
        {"TRTL",CellsItemType.TRTL},
        {"TRTR",CellsItemType.TRTR},
        {"TRBL",CellsItemType.TRBL},
        {"TRBR",CellsItemType.TRBR},
        {"MORE_BALLS",CellsItemType.MORE_BALLS},
        {"Lazer",CellsItemType.LASER},
        {"ping_pong",CellsItemType.PINGPONG},
        {"ping_reflected",CellsItemType.REFLECTED},
    };
    
    
    private Dictionary<CellsItemType,int> _option_type_to_idx = new Dictionary <CellsItemType, int>{
        {CellsItemType.NONE,0},
        {CellsItemType.BRICK,1},
        {CellsItemType.TRTL,2},
        {CellsItemType.TRTR,3},
        {CellsItemType.TRBL,4},
        {CellsItemType.TRBR,5},
        {CellsItemType.MORE_BALLS,6},
        {CellsItemType.LASER,7},
        {CellsItemType.PINGPONG,8},
        {CellsItemType.REFLECTED,9},
    };
    


    public string LevelsPath; 
    public UnityEngine.UI.InputField level_input;
    public UnityEngine.UI.InputField moves;
    public UnityEngine.UI.Dropdown dd_objective;
    public GameObject cells_container;
    public UnityEngine.UI.InputField g_number;
    public UnityEngine.UI.Dropdown g_cellTyep;




    private LBCellsCollection _cells_collection;
    /// <summary>
    /// Maps each objective dropdown index to its enum value; Start fills it in the order
    /// System.Enum.GetValues returns, which is sorted by the values' underlying numbers.
    /// </summary>
    private Dictionary<int, BBSLevelObj> _obj_idx_to_type = new Dictionary<int, BBSLevelObj>();
    private LBStrategy _strategy;
    // Start is called before the first frame update
    void Start()
    {

        _cells_collection = new LBCellsCollection(null);
        _strategy = new LBStrategy(_cells_collection);
        // The strategy wraps _cells_collection, and the renderer is given that strategy.
        LBRenderer renderer = new LBRenderer(cells_container, _strategy);
        renderer.Start();


        System.Array objvalues = System.Enum.GetValues(typeof(BBSLevelObj));
        dd_objective.options.Clear();

        int idx = 0;
        foreach (var objv in objvalues)
        {
            dd_objective.options.Add(new UnityEngine.UI.Dropdown.OptionData(objv.ToString()));
            _obj_idx_to_type[idx] = (BBSLevelObj)(objv);
            idx++;
        }

        _initGlobal();

    }

    void Update()
    {

    }

    public void Play()
    {
        var level = GetLevel();
        if(level==null)
        {
            return;
        }
        DataCenter.Instance.CurrentGameData.CurrentLevel = level;
        // LBGameTransitor sends back, loss and win all to the level_builder scene, so a test play
        // returns here.
        DataCenter.Instance.CurrentGameData.GameCb = new LBGameTransitor();
        SceneManager.LoadScene("game_scene", LoadSceneMode.Single);

    }

    private void _initGlobal()
    {
        g_cellTyep.options.Clear();
        foreach (var keyVal in _option_str_to_type)
        {
            g_cellTyep.options.Add(new UnityEngine.UI.Dropdown.OptionData(keyVal.Key));
        }
    }

    public void ChangeGTypes()
    {
        // Applies the chosen type to every editable cell through the strategy.
        CellsItemType type = _option_str_to_type[this.g_cellTyep.options[this.g_cellTyep.value].text];
        _strategy.UpdateTypeForAllEditableCells(type);
    }


    private class LBGameTransitor : IGameCB
    {



        public void BackPressed()
        {
            SceneManager.LoadScene("level_builder", LoadSceneMode.Single);
        }

        public void GameLoose()
        {
            SceneManager.LoadScene("level_builder", LoadSceneMode.Single);
        }

        public void GameWon()
        {
            SceneManager.LoadScene("level_builder", LoadSceneMode.Single);
        }
    }

    private BBSLevel GetLevel()
    {
        
        int iMoves;
        // A non-numeric moves field stops the build: the error is logged, and null tells Save and
        // Play to do nothing.
        if (!int.TryParse(moves.text, out iMoves))
        {
            Debug.LogError("The levels moves incorrect, value:" + moves.text);
            return null;
           
        }
        BBSLevel newLevel = _cells_collection.GenerateBBSLevel();

        // The objective comes from the dropdown index through the table built in Start.
        newLevel.Obj = _obj_idx_to_type[dd_objective.value];
        newLevel.Moves = iMoves;

        return newLevel;
    }


    public void Validate()
    {
       
    }
    

    public void Load()
    {
        int idx;
        if (!int.TryParse(level_input.text, out idx))
        {
            Debug.LogError("The levels index incorrect, value:" + level_input.text);
            return;
        }
        
         // For example, index 5 with LevelsPath "Levels" opens "Levels" joined with "5.bytes"; a
         // missing file throws at the FileStream, before the try block.
         string combWithIdx = Path.Combine(LevelsPath, idx.ToString());
         string fileNameWithDataIdx = combWithIdx + ".bytes";
        FileStream stream = new FileStream(fileNameWithDataIdx, FileMode.Open, FileAccess.Read);
        DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);

        BinaryFormatter formatter = new BinaryFormatter();

        try
        {
            var obj = (BBSLevel)formatter.Deserialize(deflateStream);
            moves.text = obj.Moves.ToString();
            // Setting 1 first makes the next assignment a change for any objective other than 1,
            // so the dropdown refreshes; the objective's numeric value is used directly as the
            // index.
            dd_objective.value = 1;
            dd_objective.value = (int)obj.Obj;
            // A loaded level replaces the collection, strategy and renderer rather than editing
            // the current ones.
            _cells_collection = new LBCellsCollection(obj);
            _strategy = new LBStrategy(_cells_collection);
            LBRenderer renderer = new LBRenderer(cells_container, _strategy);
            renderer.Start();

        }
        catch (System.Exception ex)
        {
            Debug.LogError("ERROR " + ex.Message);
        }
        finally
        {
            // The file stream is closed in finally, so it runs whether or not deserialization
            // failed.
            stream.Close();
        }

    }


   
      public void Save()
    {
        int idx;
        if (!int.TryParse(level_input.text, out idx))
        {
            Debug.LogError("The levels index incorrect, value:" + level_input.text);
            return;
        }

        BinaryFormatter formatter = new BinaryFormatter();
        // A null result means the moves field was invalid, so nothing is written.
        BBSLevel SaveMe = GetLevel();

        if(SaveMe==null)
        {
            return;
        }       

        string combWithIdx = Path.Combine(LevelsPath, idx.ToString());
        string fileNameWithDataIdx = combWithIdx + ".bytes";
        // FileMode.Create creates the file, or truncates an existing one with the same index.
        FileStream stream = new FileStream(fileNameWithDataIdx, FileMode.Create, FileAccess.Write);
        DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Compress);
        try
        {
            formatter.Serialize(deflateStream, SaveMe);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("ERROR " + ex.Message);
        }
        finally
        {
            // The deflate stream is closed before the file stream, so its last compressed bytes
            // reach the file.
            deflateStream.Close();
            stream.Close();
        }

   
    }


}
