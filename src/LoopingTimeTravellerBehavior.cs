/*
 * Hides this object when the boss-killed music event fires, unless the current water type is
 * TheWork; the handler is removed again on disable.
 */
using UnityEngine;

public class LoopingTimeTravellerBehavior : MonoBehaviour
{
	void Start ()
    {
        MusicManagerBehavior.OnBossKilledMusic += TTAppear;
	}

    void OnDisable()
    {
        MusicManagerBehavior.OnBossKilledMusic -= TTAppear;
    }
	

    void TTAppear()
    {
        if(GameControllerBehavior.AIDM.currentWaterType != (int)Water2DBehavior.WATERTYPE.TheWork)
            gameObject.SetActive(false);
    }

}
