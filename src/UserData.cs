/*
 * Shared singleton that stores the highest available level index in PlayerPrefs. On first
 * construction it writes 0 when the key is absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserData {
    private UserData() {
        if (PlayerPrefs.GetInt(HIGHEST_AVAILABLE_LEVEL_IDX, -1) == -1) {
            PlayerPrefs.SetInt(HIGHEST_AVAILABLE_LEVEL_IDX, 0);
        }
    }

    public static UserData Instance = new UserData();
    private const string HIGHEST_AVAILABLE_LEVEL_IDX = "gl";

    public int HighestAvailableLevel {
        get {
            // -1 means the key is missing; it is logged but still returned.
            var level = PlayerPrefs.GetInt(HIGHEST_AVAILABLE_LEVEL_IDX, -1);
            if (level == -1) {
                Debug.LogError("the Hightest level is -1, ?????");
            }

            return level;
        }
        set { PlayerPrefs.SetInt(HIGHEST_AVAILABLE_LEVEL_IDX, value); }
    }
}
