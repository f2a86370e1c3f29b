/*
 * Keeps one persistent boundaries object. A newer instance destroys the older one's GameObject and
 * takes its place, survives scene loads and registers itself with GameControllerBehavior. It
 * destroys itself when the network manager raises game start or early game end.
 */
using UnityEngine;

public class PlayerBoundariesBehavior : MonoBehaviour 
{
    public static PlayerBoundariesBehavior singleton;

    private void Awake()
    {
        if(singleton == null)
        {
            singleton = this;
        }
        else if(singleton != null)
        {
            Destroy(singleton.gameObject);
            singleton = this;
        }
    }

    void Start()
	{
        DontDestroyOnLoad(this.gameObject);
        GameControllerBehavior.PlayerBoundariesObject = this.gameObject;
        NetworkManagerBehavior.OnGameEndEarly += DestroySelf;
        NetworkManagerBehavior.OnStartGame += DestroySelf;
	}

    /// <summary>
    /// Unsubscribing here stops the static events from calling a disabled or destroyed instance.
    /// </summary>
    private void OnDisable()
    {
        NetworkManagerBehavior.OnGameEndEarly -= DestroySelf;
        NetworkManagerBehavior.OnStartGame -= DestroySelf;
    }


    void DestroySelf()
    {
        Debug.Log("Destroying self");
        singleton = null;
        Destroy(this.gameObject);
        Debug.Log("Finished destroying self");
    }
}
