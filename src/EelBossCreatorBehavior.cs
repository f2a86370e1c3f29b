/*
 * Runs the eel boss fight on the server and keeps the boss's health bar in line with its eels.
 * Start spawns the first eel controller. Update works out each eel's health fraction and averages
 * the two. It damages the boss so its health fraction falls to that average. It spawns a second
 * eel, using the alternative head, once the average drops to percentHealthToCreateEel2.
 */
using UnityEngine.Networking;
using UnityEngine;

public partial class EelBossCreatorBehavior : NetworkBehaviour
{
    private WormControllerBehavior eelController1;
    private WormControllerBehavior eelController2;
    private bool createdEel1;
    private bool createdEel2;

    [Header("Control Options")]
    [Range(0f, 1f)]
    public float percentHealthToCreateEel2 = 0.75f;

    public ExteriorEnemyHealth myHealth;
    public GameObject EelBossControllerPrefab;
    private float maxHealth = 100;

    private void Start()
    {
        if (isServer)
        {
            GameObject eel1 = Instantiate(EelBossControllerPrefab);
            eelController1 = eel1.GetComponent<WormControllerBehavior>();
            NetworkServer.Spawn(eel1);
            createdEel1 = true;
        }

        if (myHealth != null)
        {
            // Records the boss's starting health as the 100% mark. If myHealth is not set, the
            // default of 100 is kept.
            maxHealth = myHealth.health;
        }
        else
        {
            Debug.LogError("myHealth not rigged in EelBossCreator");
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (isServer)
        {
            // An eel not yet created counts as full health (1). One that was created but whose
            // controller is gone counts as dead (0).
            float eel1health = createdEel1 ? 0f : 1f;
            float eel2health = createdEel2 ? 0f : 1f;
            if (eelController1 != null)
            {
                eel1health = ((float)eelController1.currentWormHealth) / ((float)eelController1.maxWormHealth);
            }

            if (eelController2 != null)
            {
                eel2health = ((float)eelController2.currentWormHealth) / ((float)eelController2.maxWormHealth);
            }

            float percentHealth = myHealth.health / maxHealth;
            float totalPercentOfEels = (eel1health + eel2health) / 2f;
            // Example: maxHealth 100, boss at 100, eel1 at 0.5 and eel2 not yet created (1). The
            // average is 0.75, so 25 damage brings the boss to 75.
            float damageMagnitude = (percentHealth - totalPercentOfEels) * maxHealth;

            // This is applied every frame, so the boss's fraction keeps closing the gap to the
            // eels' average.
            myHealth.ApplyDamage((int)(damageMagnitude), true, new Vector3(), this.gameObject, true);

            // With the default 0.75, the second eel appears once the average falls to 75%, for
            // example when eel1 reaches half health.
            if (!createdEel2 && totalPercentOfEels <= percentHealthToCreateEel2)
            {
                GameObject eel2 = Instantiate(EelBossControllerPrefab);
                EelBossControllerBehavior eelScript = eel2.GetComponent<EelBossControllerBehavior>();
                // The second eel gets eelID 2 before its network spawn, so its CreateWorm sends
                // the head swap.
                eelScript.UseEelHead2();
                eelController2 = eel2.GetComponent<WormControllerBehavior>();
                NetworkServer.Spawn(eel2);
                createdEel2 = true;
            }
        }
    }
}
