/*
 * Persistent singleton that restarts networking by destroying the active NetworkManager's object
 * and then loading a scene in Single mode. The singleton getter creates the object on first use,
 * and Awake removes any duplicate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MasterRestarterBehavior : MonoBehaviour
{
    private static MasterRestarterBehavior instance;

    public static MasterRestarterBehavior singleton
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("MasterRestarter").AddComponent<MasterRestarterBehavior>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // A second copy destroys itself so that one restarter survives scene loads.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void BeginMasterRestart(string sceneName)
    {
        StartCoroutine(MasterRestart(sceneName));
    }

    IEnumerator MasterRestart(string sceneName)
    {
        Debug.Log("Beginning master restart. Next scene is " + sceneName);

        if (NetworkManager.singleton != null)
        {
            Destroy(NetworkManager.singleton.gameObject);
        }

        // Destroy takes effect at the end of the frame, so waiting one frame lets the manager go
        // before the new scene loads.
        yield return null;

        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }
}
