/*
 * Applies the effects of afflictions to the player this object belongs to. Each public method is
 * one affliction, and every one does nothing unless afflicted is true and the player is the local
 * one. Puke, BarnacleSpawn, AncientSick, Madness and TimeSick repeat by rescheduling themselves
 * with Invoke until afflicted turns false. The others change health, speed or GlobalStats boosters
 * once per call.
 */
using UnityEngine;
using System;

public partial class MouthBehavior : MonoBehaviour, IMainSceneChange {
    public HealthController myHealthController;
    public MoveCharacter myMoveScript;
    public GameObject myPlayer;
    public GameObject[] madnessSpawns;

    public bool afflicted;
    public float afflictionTimer;

    public int bloodLoss;

    private bool isMyPlayer;
    public GameObject afflictedUI;
    public GameObject afflictedHeart;

    // Use this for initialization
    void Start () {
        MainSceneChange();
    }

    public void MainSceneChange () {
        // isMyPlayer is only ever set to true, and only when this player is the network manager's
        // local player.
        if (myPlayer == NetworkManagerBehavior.myLocalPlayer) {
            isMyPlayer = true;
        }
        afflictedUI = GameObject.Find("AfflictionText");
        afflictedHeart = GameObject.Find("AfflictionHeart");
    }

    void OnDisable () {
        CancelInvoke();
    }

    public void Puke() {
        if (afflicted && isMyPlayer) {
            // The next puke comes between afflictionTimer - 15 and afflictionTimer + 30 seconds
            // later; with afflictionTimer at 60, that is between 45 and 90 seconds.
            float variation = UnityEngine.Random.Range(-15f, 30f);
            myMoveScript.incapacitatedByAffliction = true;
            Invoke("MoveUnlock", 1);
            NetworkManagerBehavior.myPlayerNetworking.CallCmdCreatePuke(NetworkManagerBehavior.myLocalPlayer);
            Invoke("Puke", afflictionTimer + variation);
        }
    }

    public void BarnacleSpawn () {
        if (afflicted && isMyPlayer) {
            float variation = UnityEngine.Random.Range(-15f, 30f);
            NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateBarnacleCrab(NetworkManagerBehavior.myLocalPlayer);
            Invoke("BarnacleSpawn", afflictionTimer + variation);
        }
    }

    public void HypothermiaEffect () {
        if (afflicted && isMyPlayer) {
            myMoveScript.AddSpeedEffect(-.3f, afflictionTimer);
        }
    }

    public void Curse () {
        if (afflicted && isMyPlayer) {
            // Each call takes away one more point of maxHealth.
            myHealthController.maxHealth -= 1;
            myHealthController.cursed = true;
        }
    }

    public void BloodSick () {
        if (afflicted && isMyPlayer) {
            // Integer division: a maxHealth of 10 loses 2 (10 / 4) and becomes 8, and bloodLoss
            // records the 2.
            int portion = myHealthController.maxHealth / 4;
            myHealthController.maxHealth -= portion;
            bloodLoss = portion;
        }
    }

    public void OilSick () {
        if (afflicted && isMyPlayer) {
            // The boosters are static values, so each call lowers them further.
            GlobalStats.repairBooster -= 3;
            GlobalStats.damageBooster -= 5;
        }
    }

    public void JellySick () {
        if (afflicted && isMyPlayer) {
            myHealthController.maxHealth += 2;
            GlobalStats.damageBooster -= 2;
            GlobalStats.repairBooster -= 2;
            GlobalStats.breathBooster -= 2;
            myMoveScript.AddSpeedEffect(-.2f, afflictionTimer);
        }
    }

    public void AncientSick () {
        if (afflicted && isMyPlayer) {
            // The negative variation makes this repeat sooner than afflictionTimer; with
            // afflictionTimer at 60, it repeats every 30 to 45 seconds.
            float variation = UnityEngine.Random.Range(-30f, -15f);
            myMoveScript.incapacitatedByAffliction = true;
            Invoke("MoveUnlock", .5f);
            NetworkManagerBehavior.myPlayerNetworking.CallCmdCreatePhlegm(NetworkManagerBehavior.myLocalPlayer);
            Invoke("AncientSick", afflictionTimer + variation);
        }
    }

    public void HeatSick () {
        if (afflicted && isMyPlayer) {
            myMoveScript.AddSpeedEffect(-.1f, afflictionTimer);
            GlobalStats.breathBooster -= 5;
        }
    }

    public void Madness () {
        if (afflicted && isMyPlayer) {
            // The int overload excludes the upper bound, so every index is valid, but
            // madnessSpawns needs at least one entry.
            int spawnToSpawn = UnityEngine.Random.Range(0, madnessSpawns.Length);
            float variationX = UnityEngine.Random.Range(-3f, 3f);
            // The spawn lands within 3 units horizontally of the root's local position, at z 1.
            float spawnX = transform.root.localPosition.x + variationX;

            float spawnY = transform.root.localPosition.y;

            Instantiate(madnessSpawns[spawnToSpawn], new Vector3(spawnX, spawnY, 1), Quaternion.identity);

            float variation = UnityEngine.Random.Range(-30f, -15f);
            Invoke("Madness", afflictionTimer + variation);
        }
    }

    public void TimeSick () {
        if (afflicted && isMyPlayer) {
            PlayerNetworking pn = myPlayer.GetComponent<PlayerNetworking>();
            myPlayer.GetComponent<IDamageable>().ApplyDamage(1, pn.isLocalPlayer, pn.gameObject.transform.transform.position, gameObject, false);

            NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateTimeCough(NetworkManagerBehavior.myLocalPlayer);
            // Unlike the other repeating afflictions, this interval has no random part.
            Invoke("TimeSick", afflictionTimer + 10);
        }
    }

    private void MoveUnlock () {
        myMoveScript.incapacitatedByAffliction = false;
    }
}
