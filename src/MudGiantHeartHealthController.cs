/*
 * Runs the base damage handling each LateUpdate. Once health falls below 1, it raises the static
 * heart-destroyed event a single time and deletes the enemy 0.1 seconds later.
 */
using UnityEngine.Networking;

public class MudGiantHeartHealthController : InteriorEnemyDamageController {
    public delegate void HeartDestroyed ();
    public static event HeartDestroyed MudGiantHeartDestroyed;

    bool calledMudGiantHeartDestroyed = false;

    void LateUpdate () {
        base.Update();
        // With no subscribers, neither the event nor the deletion happens.
        if (health < 1 && MudGiantHeartDestroyed != null && !calledMudGiantHeartDestroyed) {
            calledMudGiantHeartDestroyed = true;
            MudGiantHeartDestroyed();
            Invoke("DeleteEnemy", .1f);
        }
    }
}
