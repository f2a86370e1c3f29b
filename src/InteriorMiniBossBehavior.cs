/*
 * Turns some interior enemies into named minibosses with extra stats. Once networking is up, the
 * server rolls a chance and picks a type and a name index, and both travel to clients as SyncVars.
 * The hooks store the name and schedule BossTypeSet. BossTypeSet keeps retrying each fixed
 * timestep until every component and the name are ready, and then applies the color, title and
 * stat changes for the type.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;

public partial class InteriorMiniBossBehavior : NetworkBehaviour {

    public bool caveBoss;

    /// <summary>
    /// Percentage on a 0 to 100 scale. For example, 25 makes about one enemy in four a boss.
    /// </summary>
    public float bossChance;

    [SyncVar]
    public int bossType;

    /// <summary>
    /// Index into BossNames, resolved to the actual string by the hook.
    /// </summary>
    [SyncVar(hook = "SetBossName")]
    public int bossNameSend;
    public string[] BossTitles;
    public string[] BossNames;

    public Color[] BossColors;

    public GameObject namePrefab;

    private Color currentColor;

    private string bossName;

    private string bossTitle;

    private SpriteRenderer[] mySprite;

    private InteriorEnemyDamageController myDamageController;

    private InteriorEnemyWalkerBehavior myWalkerBehavior;

    private InteriorEnemyAttackBehavior myAttackBehavior;

    private bool nameTurnedOff;

    [SyncVar (hook = "SyncIsBoss")]
    public bool isBoss;

    public bool doneCalculatingIsBoss = false;

    public float maxSize = 1;

	void Start () {
        namePrefab.SetActive(false);
        mySprite = GetComponentsInChildren<SpriteRenderer>();
        myDamageController = GetComponent<InteriorEnemyDamageController>();
        myWalkerBehavior = GetComponent<InteriorEnemyWalkerBehavior>();
        myAttackBehavior = GetComponentInChildren<InteriorEnemyAttackBehavior>();
        StartCoroutine(WaitForNetworkSpawn());
    }

    /// <summary>
    /// Runs both hooks with the values received at spawn, so a client that joins after the roll
    /// still gets the boss setup.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        SyncIsBoss(isBoss);
        SetBossName(bossNameSend);
    }

    IEnumerator WaitForNetworkSpawn()
    {
        // The roll needs to know whether this instance is the server, so it waits until either
        // flag is set.
        while (!isServer && !isClient)
        {
            yield return null;
        }

        if (isServer)
        {
            float randomNum = Random.Range(0.0f, 100.0f);

            if (randomNum <= bossChance)
            {
                Debug.Log(gameObject.ToString() + " is a miniboss!");
                // The integer Range excludes its upper bound, so bossType is 1, 2 or 3. The value
                // 0 means no type has been chosen.
                bossType = Random.Range(1, 4);
                int randomName = Random.Range(0, BossNames.Length);
                bossNameSend = randomName;
                isBoss = true;
            }
            // Set whether or not the roll succeeded, so other code can tell the decision has been
            // made.
            doneCalculatingIsBoss = true;
        }        
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void SyncIsBoss(bool bossBool)
    {
        isBoss = bossBool;
        if (bossBool)
        {
            // Deferred instead of called directly, because Start may not have cached the
            // components yet.
            Invoke("BossTypeSet", Time.fixedDeltaTime);
        }
    }

    void SetBossName(int nameArrayPos)
    {
        // Leaves bossName empty when the index is out of range. BossTypeSet then never passes its
        // check and keeps rescheduling itself.
        if (BossNames != null && BossNames.Length > nameArrayPos)
        {
            bossName = BossNames[nameArrayPos];
        }
        else
        {
            Debug.LogError("Either string[] BossNames was null or nameArrayPos was out of bounds when running InteriorMiniBossBehavior.SetBossName()");
        }
    }

    public void BossTypeSet ()
    {
        // Every reference and the name must be present. If any is missing, the else branch tries
        // again one fixed timestep later.
        if (bossType != 0 && myWalkerBehavior != null && !string.IsNullOrEmpty(bossName) && namePrefab != null && myDamageController != null && myAttackBehavior != null && mySprite != null)
        {
            // Type 1 makes the enemy tougher and slower. Health is tripled and damage doubled,
            // speed drops to 0.8x, and scale is maxSize, so 1 by default.
            if (bossType == 1)
            {
                namePrefab.SetActive(true);
                currentColor = BossColors[0];
                bossTitle = BossTitles[0]; //this gets the title
                namePrefab.GetComponentInChildren<Text>().text = bossName + " " + bossTitle; //this sets the title and the name
                namePrefab.GetComponentInChildren<Text>().color = currentColor;
                //change the stats
                myDamageController.myColor = currentColor;
                TurnColor();
                myDamageController.health = myDamageController.health * 3;
                myAttackBehavior.damage = myAttackBehavior.damage * 2;
                myWalkerBehavior.walkSpeed = myWalkerBehavior.walkSpeed * 0.8f;
                // Size randomizing is switched off before the walker's Start is invoked again
                // after a zero delay, with the new stats and scale already set.
                myWalkerBehavior.randomizeSize = false;
                transform.localScale = new Vector3(maxSize, maxSize, 1);
                myWalkerBehavior.Invoke("Start", 0);
                // Records the final scale on the damage controller.
                myDamageController.mySize = transform.localScale;

            }
            // Type 2 makes the enemy fast and small. Health is doubled, stall time halved and
            // speed doubled, and scale is 0.4 of maxSize.
            if (bossType == 2)
            {
                namePrefab.SetActive(true);
                currentColor = BossColors[1];
                bossTitle = BossTitles[1]; //this gets the title
                namePrefab.GetComponentInChildren<Text>().text = bossName + " " + bossTitle; //this sets the title and the name
                namePrefab.GetComponentInChildren<Text>().color = currentColor;
                //change the stats
                myDamageController.myColor = currentColor;
                TurnColor();
                myDamageController.health = myDamageController.health * 2;
                myWalkerBehavior.stallTime = myWalkerBehavior.stallTime / 2;
                myWalkerBehavior.walkSpeed = myWalkerBehavior.walkSpeed * 2f;
                myWalkerBehavior.randomizeSize = false;
                transform.localScale = new Vector3(maxSize * 0.4f, maxSize * 0.4f, 1);
                myWalkerBehavior.Invoke("Start", 0);
                myDamageController.mySize = transform.localScale;
            }
            // Type 3 triples health and doubles damage, with no speed change, at 0.8 of maxSize.
            if (bossType == 3)
            {
                namePrefab.SetActive(true);
                currentColor = BossColors[2];
                bossTitle = BossTitles[2]; //this gets the title
                namePrefab.GetComponentInChildren<Text>().text = bossName + " " + bossTitle; //this sets the title and the name
                namePrefab.GetComponentInChildren<Text>().color = currentColor;
                //change the stats 
                myDamageController.myColor = currentColor;
                TurnColor();
                myDamageController.health = myDamageController.health * 3;
                myAttackBehavior.damage = myAttackBehavior.damage * 2;
                myWalkerBehavior.randomizeSize = false;
                transform.localScale = new Vector3(maxSize*0.8f, maxSize*0.8f, 1);
                myWalkerBehavior.Invoke("Start", 0);
                myDamageController.mySize = transform.localScale;
            }
        }
        else
        {
            Invoke("BossTypeSet", Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Gives every child sprite the boss color, including its alpha.
    /// </summary>
    void TurnColor()
    {
        foreach (SpriteRenderer sprite in mySprite)
        {
            sprite.color = currentColor;
            float alph = currentColor.a;
            Color temp = currentColor;
            temp.a = alph;
            temp.r = currentColor.r;
            temp.g = currentColor.g;
            temp.b = currentColor.b;
            sprite.color = temp;
        }
    }
}
