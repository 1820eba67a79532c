/*
 * A single editable cell of the level builder grid: it shows an item prefab under dynamic_cell,
 * mirrors that item in a dropdown, and opens the editable panel when the mouse hovers over it and
 * Space is released. UpdatePosition stores the row and column. UpdateClickStrategy then resets the
 * cell and hands those coordinates to the strategy's Init. OkClicked reports the chosen type and
 * count back to that strategy. The two tables translate between dropdown text, item type and
 * dropdown index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBLBCell : MonoBehaviour
{
    public GameObject editable;
    public UnityEngine.UI.Dropdown dropDown;
    public UnityEngine.UI.InputField text;
    public GameObject dynamic_cell;

    public GameObject sprite;


    private int _col;
    private int _row;
    private IOnCellClickStrategy _on_click_strategy;

    /// <summary>
    /// Maps dropdown option text to item types; OkClicked looks up the selected option's text here,
    /// so every option put into dropDown must be a key of this table.
    /// </summary>
    private Dictionary<string, CellsItemType> _option_str_to_type = new Dictionary <string, CellsItemType>{
        {"EMPTY",CellsItemType.NONE},
        {"BRIC",CellsItemType.BRICK},
        {"TRTL",CellsItemType.TRTL},
        {"TRTR",CellsItemType.TRTR},
        {"TRBL",CellsItemType.TRBL},
        {"TRBR",CellsItemType.TRBR},
        {"MORE_BALLS",CellsItemType.MORE_BALLS},
        {"Laser",CellsItemType.LASER},
        {"Pingpong",CellsItemType.PINGPONG},
        {"Reflected",CellsItemType.REFLECTED},
    };

    /// <summary>
    /// Dropdown index for each type, listed in the same order as the entries of
    /// _option_str_to_type, from which UpdateClickStrategy builds the options.
    /// </summary>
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

    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
         if(editable != null && editable.activeSelf)
        {
            // While the panel is open, Return confirms the selection and Delete clears the cell to
            // an empty item with count 0.
            if (Input.GetKeyUp(KeyCode.Return))
            {
                OkClicked();
            }
            if (Input.GetKeyUp(KeyCode.Delete))
            {
                UpdateCurrentCellType(CellsItemType.NONE, 0);
            }
        }
      

        if(_mouse_on && Input.GetKeyUp(KeyCode.Space))
        {
            editable.SetActive(true);
        }
    }

    private bool _mouse_on;

    void OnMouseEnter()
    {
        _mouse_on = true;
        sprite.GetComponent<SpriteRenderer>().color = Color.white;
    }
   

    void OnMouseExit()
    {
        sprite.GetComponent<SpriteRenderer>().color = Color.black;
        _mouse_on = false;
    }


    public void UpdateClickStrategy(IOnCellClickStrategy strategy)
    {
        sprite.GetComponent<SpriteRenderer>().color = Color.black;
        
        editable.SetActive(false);
        // Options are cleared before they are re-added, so calling this again does not duplicate
        // entries.
        dropDown.options.Clear();
        foreach(var keyVal in _option_str_to_type)
        {
            dropDown.options.Add(new UnityEngine.UI.Dropdown.OptionData(keyVal.Key));
        }
        UpdateCurrentCellType(CellsItemType.NONE, 0);
        _on_click_strategy = strategy;
        // Init receives _row and _col as they are at this moment, so UpdatePosition has to run
        // before this method.
        _on_click_strategy.Init(this, _row, _col);        
    }

    public void UpdateEditableType(CellsItemType type)
    {
        if(editable != null && editable.activeSelf)
        {
            int count;
            // Empty or non-numeric text counts as 0.
            if (!int.TryParse(text.text, out count))
            {
                count = 0;
            }
            UpdateCurrentCellType(type, count);
        }
        
    }

    public void UpdateCurrentCellType(CellsItemType type, int count)
    {


        foreach (Transform child in dynamic_cell.transform)
        {
            Object.Destroy(child.gameObject);
        }

        // Setting 1 first makes the next assignment a change for any target index other than 1, so
        // the dropdown refreshes the option it shows.
        dropDown.value = 1;
        dropDown.value = _option_type_to_idx[type];

        if(type!=CellsItemType.NONE)
        {
            var obj = Object.Instantiate(DataCenter.Instance.CellGameObjDict[type], dynamic_cell.transform);
            obj.transform.localPosition = new Vector3(0,0,0);
            obj.transform.localScale = new Vector3(1,1,1);

            if(type==CellsItemType.LASER)
            {
                // For a laser the count picks the direction: 1 is vertical, any other value is horizontal.
                obj.GetComponent<MBLaser>().UpdateDirection(count==1 ?MBLaser.Direction.VERTICAL:MBLaser.Direction.HORIZONTAL);
            }
            else if(DataCenter.Instance.isNumberedCell(type))
            {
                obj.GetComponent<IMBNumberedCell>().UpdateNumber(count);
                // A count of 0 or less keeps the prefab's own colour; for example, count 3 shows
                // the number 3 and applies NumberedBlockColor.get(3).
                if(count > 0)
                {
                    obj.GetComponent<IMBNumberedCell>().UpdateBrickColor(NumberedBlockColor.get(count));
                }
                
            }
        }
    }

    public void UpdatePosition(int row, int col)
    {
        _row = row;
        _col = col;
    }

    public void OkClicked()
    {
        // Converts the selected option's text back to a type; for example, the option "Laser"
        // gives LASER.
        CellsItemType type = _option_str_to_type[this.dropDown.options[this.dropDown.value].text];
        int count;
        if (!int.TryParse(text.text, out count))
        {
            count = 0;
        }

        _on_click_strategy.OkClicked(this, _row, _col, type, count);
        // The panel closes only after the strategy has received the values.
        editable.SetActive(false);

    }
}
