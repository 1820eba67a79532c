using UnityEngine;
using Core;
using UnityEngine.SceneManagement;

public class MBStartUp : MonoBehaviour
{
    public GARBEDORNoDestroyGameObj NoDestoryObject;
    int _counter; //wait for update cycles as workaround for AdMob issue.
    /// <summary>
    /// Static, so it keeps its value across scene reloads and the services start only once a
    /// process.
    /// </summary>
    static bool update_once = false;
    // Start is called before the first frame update
    void Start()
    {
        MainFlow init = MainFlow.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs on the fourth Update (counter 3) and afterwards never again, since the counter
        // keeps rising; Finish is called once per instance.
        if (_counter == 3) //workaround - wait for update cycles for AdMob
        {
            if (!update_once) {
                update_once = true; //make sure just 1 time will call Init.
                GARBEDORFireBase.Init();
                Core.UnityInapp.Instance.InitializePurchasing();
                AdMobManager.Instance.Init();
                ConnectionManager.Instance.init(NoDestoryObject);
            }
            DataCenter.Instance.StartUpCB.Finish();
        }
        _counter++;
    }
}
