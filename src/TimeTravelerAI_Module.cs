/*
 * Runs a networked time-traveler visitor. The server walks it through a fixed chain of timed
 * states: greet, pick an event, announce it, carry it out, say goodbye, then destroy the object.
 * Meanwhile every peer scales the traveler in and, after the exit RPC, out. TimeSpiralBehavior
 * fades a child portal sprite up to full size and back down, and RpcGrowTimeSpiral restarts that
 * cycle for the departure. ChooseEvent fills the shared spawnObjs list and chatMessage, which
 * eventStart later spawns and replaces. Because every speaking state reads the one chatMessage
 * field, the order of states decides which text is shown.
 */
#pragma warning disable 1591
#pragma warning disable 108

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public partial class TimeSpiralBehavior : MonoBehaviour
{
    SpriteRenderer spr;
    Color origColor;
    /// <summary>
    /// grow and shrink are public so RpcGrowTimeSpiral can restart the cycle; when both are set,
    /// Update runs only Grow.
    /// </summary>
    public bool grow, shrink;
    
    public float growSpeed = 5;
    Vector3 fullScale;
    
    /// <summary>
    /// Caches the sprite's scale and color as the targets, then starts from zero scale and zero
    /// alpha with grow set, so the spiral opens over its first frames.
    /// </summary>
    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
        origColor = spr.color;
        fullScale = transform.localScale;
        transform.localScale = new Vector3(0,0,0);
        
        grow = true;
        spr.color = new Color(origColor.r, origColor.g, origColor.b, 0);
    }
    
    void Update()
    {
        if (grow)
        {
            Grow();
        }
        else if (shrink)
        {
            Shrink();
        }
    }
    
    void Grow()
    {
        // Lerp only approaches its target, so growing ends at 93% of full width; e.g. fullScale.x
        // 2 switches to shrinking once x reaches 1.86. With growSpeed 5 and a 0.02 s frame, scale
        // closes half the gap per frame (t = 0.5) while color closes a tenth (t = 0.1), so alpha
        // lags well behind size at these values.
        if (transform.localScale.x < fullScale.x * 0.93f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, fullScale, Time.deltaTime * growSpeed * 5);
            spr.color = Color.Lerp(spr.color, origColor, Time.deltaTime * growSpeed);
        }
        else
        {
            grow = false;
            shrink = true;
        }
    }
    
    /// <summary>
    /// Eases scale toward zero and alpha toward 0 at growSpeed, a step five times smaller than Grow
    /// uses for scale.
    /// </summary>
    void Shrink()
    {
        if (transform.localScale.x > transform.localScale.x / 93f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * growSpeed);
            spr.color = Color.Lerp(spr.color, new Color(origColor.r, origColor.g, origColor.b, 0), Time.deltaTime * growSpeed);
        }
        else
        {
            shrink = false;
        }
    }
}

public class TimeTravelerAI_Module : NPC_Module
{
    /// <summary>
    /// Random pools for each line; a pool must hold at least one entry when its branch runs, since
    /// Random.Range(0, Length) with ints excludes Length and gives index 0 for an empty array.
    /// </summary>
    public string[] entryMessages,
                    teleportOutMessages,
                    secretMessages,
                    introducePlayerMessages,
                    introduceBotMessages;

    /// <summary>
    /// Built and started only on the server in Start, and advanced only there in Update, so clients
    /// never run the state chain.
    /// </summary>
    FSM fsm = new FSM(null);
    
    /// <summary>
    /// Shared between states: each state either speaks it or overwrites it for the next speaking
    /// state.
    /// </summary>
    string chatMessage = string.Empty;
    
    /// <summary>
    /// completedTask and timer form the per-state countdown: each state's entry action sets
    /// completedTask false and timer to a duration, and runTimer is the only code that sets
    /// completedTask true, which fires that state's single transition.
    /// </summary>
    bool completedTask;
    float timer;
    
    int numTimesToSpawn = 1;
    
    bool choseEvent, canChangeWaterType;
    public float maxXOffset = 2, maxYOffset = 1;
    public float scaleSpeed = 5;

    /// <summary>
    /// forceGood skips the random roll and picks a helpful event; introducingPlayer or
    /// introducingBot replace the event with an introduction line, and introducingBot also spawns
    /// botCrate.
    /// </summary>
    public bool forceGood, introducingPlayer, introducingBot;
    public GameObject[] goodSpawns, badSpawns;
    public GameObject botCrate;
    /// <summary>
    /// Prefabs queued by ChooseEvent and its helpers; a repeated entry spawns one more copy in
    /// eventStart.
    /// </summary>
    List<GameObject> spawnObjs;
    /// <summary>
    /// scalingIn stays true until RpcGrowTimeSpiral, after which Update shrinks the traveler toward
    /// zero.
    /// </summary>
    bool changeWaterType, scalingIn = true;
    
    /// <summary>
    /// Every peer starts at zero scale so ScaleIn can grow it. Only the server picks text and runs
    /// the FSM, and if the game is already over it removes the networked object instead.
    /// </summary>
    void Start()
    {
        transform.localScale = Vector3.zero;
        spawnObjs = new List<GameObject>();
        if (isServer)
        {
            if (!NetworkManagerBehavior.gameOverFired)
            {
                if (!introducingPlayer && !introducingBot)
                {
                    int entryMessageIndex = Random.Range(0, entryMessages.Length);
                    chatMessage = entryMessages[entryMessageIndex];
                }
                else
                {
                    chatMessage = "Ahoy!";
                }
                SetupFSM();
                fsm.StartFSM();
            }
            else
            {
                NetworkServer.Destroy(gameObject);
            }
        }
    }
    
    /// <summary>
    /// Durations are 3 s greeting, 0.2 s choosing, 3 s announcing, 0.2 s event and 4 s farewell, so
    /// the exit state destroys the object after about 10.4 s of countdown. The exit state gets no
    /// runTimer and no transition.
    /// </summary>
    void SetupFSM()
    {
        FSM.State initialChatState = new FSM.State("Initial chat state", delegate
        {
            Chat(3, chatMessage);
        }, runTimer, -1, null);
        
        FSM.State chooseEventState = new FSM.State("Choose event state", delegate
        {
            ChooseEvent(0.2f);
        }, runTimer, -1, null);
        
        FSM.State tellSpawnState = new FSM.State("Tell spawn state", delegate
        {
            Chat(3, chatMessage);
        }, runTimer, -1, null);
        
        FSM.State eventState = new FSM.State("Event state", delegate
        {
            eventStart(0.2f);
        }, runTimer, -1, null);
        
        // Speaks the teleport-out line eventStart picked and tells clients to reopen the spiral
        // and shrink the traveler.
        FSM.State tellExitState = new FSM.State("Tell exit state", delegate
        {
            Chat(4, chatMessage);
            RpcGrowTimeSpiral();
        }, runTimer, -1, null);
        
        FSM.State exitState = new FSM.State("Exit state", delegate
        {
            DestroyTimeTraveler();
        }, null, -1, null);
        
        // Each transition tests the shared completedTask flag, so the next state's entry action
        // must reset it, or that state would pass on at its first check.
        initialChatState.AddTransition(delegate { return completedTask == true; }, chooseEventState, null);
        chooseEventState.AddTransition(delegate { return completedTask == true; }, tellSpawnState, null);
        tellSpawnState.AddTransition(delegate { return completedTask == true; }, eventState, null);
        eventState.AddTransition(delegate { return completedTask == true; }, tellExitState, null);
        tellExitState.AddTransition(delegate { return completedTask == true; }, exitState, null);

        fsm.SetStartState(initialChatState);
    }
    
    /// <summary>
    /// Entry action for speaking states: restarts the countdown and sends message through SendData
    /// unless it is null or empty; an empty message still waits the full time in silence.
    /// </summary>
    void Chat(float time, string message)
    {
        completedTask = false;
        timer = time;
        
        if (!string.IsNullOrEmpty(message))
        {
            SendData(new NPC_ModuleController.ChatMessage(message));
        }
    }
    
    /// <summary>
    /// Carries out what ChooseEvent queued. Introductions return early after choosing the teleport
    /// line, so spawnObjs is not spawned for them. Otherwise each queued prefab spawns at a random
    /// offset, e.g. from (10, 4) with offsets 2 and 1 anywhere in x 8..12, y 3..5, at z 0. If
    /// nothing was queued and forceGood is off (the 1% teaser case), a secret line is sent at once.
    /// </summary>
    void eventStart(float time)
    {
        completedTask = false;
        timer = time;
        
        chatMessage = string.Empty;
        if (introducingPlayer || introducingBot)
        {
            int teleportOutMessageIndex = Random.Range(0, teleportOutMessages.Length);
            chatMessage = teleportOutMessages[teleportOutMessageIndex];

            if (introducingBot)
            {
                GameObject botFromCrate = Instantiate(botCrate, transform.position, Quaternion.identity);
                NetworkServer.Spawn(botFromCrate);
            }
            return;
        }
        else if (spawnObjs.Count > 0)
        {
            foreach (GameObject spawnable in spawnObjs)
            {
                Vector3 offsetPos = new Vector3(transform.position.x + Random.Range(-maxXOffset, maxXOffset),
                                                transform.position.y + Random.Range(-maxYOffset, maxYOffset));
                GameObject spawnedObj = Instantiate(spawnable, offsetPos, Quaternion.identity);
                NetworkServer.Spawn(spawnedObj);
            }
        }
        else
        {
            if (!forceGood)
            {
                int secretMessageIndex = Random.Range(0, secretMessages.Length);
                string secretMessage    = secretMessages[secretMessageIndex];

                SendData(new NPC_ModuleController.ChatMessage(secretMessage));
            }
        }
        
        // Chosen after spawning so Tell exit state speaks it; it overwrites the announcement
        // ChooseEvent left in chatMessage.
        int teleportOutMessageIndex2 = Random.Range(0, teleportOutMessages.Length);
        chatMessage = teleportOutMessages[teleportOutMessageIndex2];
    }

    /// <summary>
    /// Returns true only when not in a cave, no CIVILIZATION cave exists in the scene, the exterior
    /// generator is before its last position, and the current water type equals one of AIDM's three
    /// water types; the result is also stored in canChangeWaterType.
    /// </summary>
    bool CheckIfCanChangeWaterLayer()
    {
        canChangeWaterType = false;
        bool noTimeChange = false;
        CaveBehavior[] allCaves = FindObjectsOfType<CaveBehavior>();

        if (allCaves != null && allCaves.Length > 0)
        {
            foreach (CaveBehavior cave in allCaves)
            {
                if (cave.caveType == CaveBehavior.CaveType.CIVILIZATION)
                {
                    noTimeChange = true;
                    break;
                }
            }
        }

        if (!AIDMBehavior.inCave && GameControllerBehavior.exteriorLevelGenerator.arrayPosition < GameControllerBehavior.exteriorLevelGenerator.levelLength - 1 && !noTimeChange)
        {
            if (GameControllerBehavior.AIDM.currentWaterType == GameControllerBehavior.AIDM.waterType1 || GameControllerBehavior.AIDM.currentWaterType == GameControllerBehavior.AIDM.waterType2 || GameControllerBehavior.AIDM.currentWaterType == GameControllerBehavior.AIDM.waterType3)
            {
                canChangeWaterType = true;

                return canChangeWaterType;
            }
        }

        return canChangeWaterType;
    }

    /// <summary>
    /// Counts down by frame time; once set, completedTask stays true until the next state's entry
    /// action clears it, even as timer goes negative.
    /// </summary>
    void runTimer()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            completedTask = true;
        }
    }
    
    /// <summary>
    /// Scaling runs on every peer so each sees the pop-in and exit; only the server advances the
    /// FSM, whose chat and spawn calls go out over the network.
    /// </summary>
    void Update()
    {
        if (scalingIn)
        {
            ScaleIn();
        }
        else
        {
            ScaleOut();
        }
        if (isServer)
        {
            fsm.Update();
        }
    }
    
    /// <summary>
    /// Decides the event in three tiers: introductions only choose a line; otherwise a 1% roll or
    /// forceGood picks a special event; otherwise a roll weighted by damage picks a good or bad
    /// spawn. choseEvent must be false on entry for AddGoodSpawn and AddBadSpawn to write their own
    /// line, and it is true on every exit path.
    /// </summary>
    void ChooseEvent(float time)
    {
        completedTask = false;
        timer = time;
        if (introducingPlayer || introducingBot)
        {
            if (introducingPlayer)
            {
                int introduceMessageIndex = Random.Range(0, introducePlayerMessages.Length);
                chatMessage = introducePlayerMessages[introduceMessageIndex];
            }
            else
            {
                int introduceMessageIndex = Random.Range(0, introduceBotMessages.Length);
                chatMessage = introduceBotMessages[introduceMessageIndex];
            }

            choseEvent = true;
        }
        else if (Random.Range(0f, 1f) <= 0.01f || forceGood)
        {
            if (!forceGood)
            {
                chatMessage = "I've something to tell you, adventurers...";
            }
            else
            {
                // forceGood takes the first case that applies: with 3 or more BreakBehavior
                // objects all get health 0; else with 3 or more interior enemies each takes 1000
                // damage; else health prefabs are queued.
                BreakBehavior[] allLeaks = FindObjectsOfType<BreakBehavior>();
                if (allLeaks.Length >= 3)
                {
                    for (int i = 0; i < allLeaks.Length; i++)
                    {
                        allLeaks[i].health = 0;
                    }
                    
                    chatMessage = "My, look at all these leaks! Let me take care of that!";
                }
                else
                {
                    InteriorEnemyDamageController[] allInteriorEnemies = FindObjectsOfType<InteriorEnemyDamageController>();
                    if (allInteriorEnemies.Length >= 3)
                    {
                        for (int i = 0; i < allInteriorEnemies.Length; i++)
                        {
                            allInteriorEnemies[i].ApplyDamage(1000, true, allInteriorEnemies[i].transform.position, gameObject, false);
                        }
                        
                        chatMessage = "These bothersome enemies need never have existed, I say.";
                    }
                    else
                    {
                        // Uses the first prefab whose name contains HEALTH and queues one per
                        // player; with an empty player list the line is still set, and with no
                        // such prefab chatMessage keeps its earlier text.
                        for (int i = 0; i < goodSpawns.Length; i++)
                        {
                            if (goodSpawns[i].name.ToUpper().Contains("HEALTH"))
                            {
                                if (NetworkManagerBehavior.allPlayersInGame.Count > 0)
                                {
                                    for (int j = 0; j < NetworkManagerBehavior.allPlayersInGame.Count; j++)
                                    {
                                        spawnObjs.Add(goodSpawns[i]);
                                    }
                                }
                                
                                chatMessage = "I'm leaving this so you can get your strength up!";
                                
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Sub damage share, e.g. max 100 and health 40 give 60 / 101 ≈ 0.594; the +1 keeps a
            // zero max from dividing by zero.
            float subHealthPercent = Mathf.Clamp01((float)(GameControllerBehavior.subStats.maxSubHealth - GameControllerBehavior.subStats.subHealth) / (float)(GameControllerBehavior.subStats.maxSubHealth + 1));
            float playerHealthPercent = 0;
            
            int totalPlayerHealth = 0;
            // Treats 10 health per player as the maximum, with a floor of 1 so an empty player
            // list still divides by 1; e.g. two players at 6 and 4 give (20 - 10) / 20 = 0.5.
            int maxTotalPlayerHealth = Mathf.Max(10 * NetworkManagerBehavior.allPlayersInGame.Count, 1);
            for (int i = 0; i < NetworkManagerBehavior.allPlayersInGame.Count; i++)
            {
                if (NetworkManagerBehavior.allPlayersInGame[i] != null)
                {
                    PlayerIdentification playerID = NetworkManagerBehavior.allPlayersInGame[i].GetComponent<PlayerIdentification>();
                    
                    if (playerID != null)
                    {
                        totalPlayerHealth += playerID.health;
                    }
                }
            }
            playerHealthPercent = Mathf.Clamp01((float)(maxTotalPlayerHealth - totalPlayerHealth) / (float)(maxTotalPlayerHealth));

            float chaosPercent = Random.Range(0f, 1f);
            
            // Weights 45% sub damage, 45% player damage and 10% chance; with the numbers above and
            // a chaos roll of 0.5: 0.267 + 0.225 + 0.05 = 0.542.
            subHealthPercent *= 0.45f;
            playerHealthPercent *= 0.45f;
            chaosPercent *= 0.10f;
            
            float totalPercent = subHealthPercent + playerHealthPercent + chaosPercent;

            bool hasPhonograph = false;
            for (int i = 0; i < NetworkManagerBehavior.allPlayersInGame.Count; i++)
            {
                if (NetworkManagerBehavior.allPlayersInGame[i] != null)
                {
                    PlayerIdentification playerID = NetworkManagerBehavior.allPlayersInGame[i].GetComponent<PlayerIdentification>();
                    
                    if (playerID != null && (playerID.item1 == ItemType.phonograph || playerID.item2 == ItemType.phonograph))
                    {
                        hasPhonograph = true;
                        break;
                    }
                }
            }
            if (hasPhonograph)
            {
                totalPercent += 0.25f;
            }

            // Totals of 0.5 or more are boosted (0.542 becomes 0.813), and totals of 0.05 or less
            // are squared (0.04 becomes 0.0016). This pushes badly hurt crews toward good spawns
            // and healthy crews toward bad ones. The phonograph bonus is added before these
            // thresholds.
            if (totalPercent >= 0.5f)
            {
                totalPercent *= 1.5f;
            }
            else if (totalPercent <= 0.05f)
            {
                totalPercent *= totalPercent;
            }
            
            totalPercent = Mathf.Clamp01(totalPercent);
            
            // totalPercent is the chance of a good spawn.
            if (Random.Range(0f, 1f) <= totalPercent)
            {
                //Good spawnables chance
                AddGoodSpawn();
            }
            else
            {
                //Bad spawnables chance
                AddBadSpawn();
            }
        }

        //Flag that we chose
        choseEvent = true;
    }

    /// <summary>
    /// Queues one random good prefab. If no line was chosen yet, it matches the upper-cased name
    /// against keywords in order, and the first match decides both the line and any extra copies.
    /// If a line already exists, it only appends a bonus sentence.
    /// </summary>
    void AddGoodSpawn()
    {
        int goodSpawnPrefabsIndex = Random.Range(0, goodSpawns.Length);
        GameObject newGoodSpawn = goodSpawns[goodSpawnPrefabsIndex];
        
        spawnObjs.Add(newGoodSpawn);
        
        string newGoodSpawnName = newGoodSpawn.name.ToUpper();
        
        if (!choseEvent) //We need to also give chat if we didn't add a chat before
        {
            chatMessage = string.Empty;
            choseEvent = true;

            if (newGoodSpawnName.Contains("PHONOGRAPH"))
            {
                chatMessage = "You don't think you'll need this, but you WILL!";
            }
            else if (newGoodSpawnName.Contains("BATTERY"))
            {
                // Second copy, two batteries in all.
                spawnObjs.Add(newGoodSpawn);
                chatMessage = "I'll leave these two batteries with you fine folks!";
            }
            else if (newGoodSpawnName.Contains("GOLD"))
            {
                // Twenty more, 21 gold in all.
                for (int i = 0; i < 20; i++)
                {
                    spawnObjs.Add(newGoodSpawn);
                }

                chatMessage = "Don't ask how I got this! If the feds ask, you never saw me!";
            }
            else if (newGoodSpawnName.Contains("ELDRITCH"))
            {
                chatMessage = "Be VERY careful with this item! It came from... down there!";
            }
            else if (newGoodSpawnName.Contains("UPGRADE") || newGoodSpawnName.Contains("BULLETGREASE"))
            {
                chatMessage = "Your vessel requires an immediate upgrade! Take this!";
            }
            else if (newGoodSpawnName.Contains("HEALTH"))
            {
                // One more per player beyond the first, so the count equals the player count, with
                // a minimum of one.
                if (NetworkManagerBehavior.allPlayersInGame.Count > 1)
                {
                    for (int i = 1; i < NetworkManagerBehavior.allPlayersInGame.Count; i++)
                    {
                        spawnObjs.Add(newGoodSpawn);
                    }
                }
                chatMessage = "I'm leaving this so you can get your strength up!";
            }
            else
            {
                chatMessage = "I bring you good tidings!";
            }
        }
        else//Add on a bonus from the time traveler
        {
            chatMessage += " But I also bring good tidings!";
        }
    }

    /// <summary>
    /// Same pattern as AddGoodSpawn for hostile prefabs. Check order matters because Contains
    /// matches substrings: FLYMAN is tested before FLY, so a FLYMAN name never gets the extra
    /// flies.
    /// </summary>
    void AddBadSpawn()
    {
        int badSpawnPrefabsIndex = Random.Range(0, badSpawns.Length);
        GameObject newBadSpawn = badSpawns[badSpawnPrefabsIndex];
        
        spawnObjs.Add(newBadSpawn);
        
        string newBadSpawnName = newBadSpawn.name.ToUpper();
        
        if (!choseEvent) //We need to also give chat if we didn't add a chat before
        {
            chatMessage = string.Empty;
            choseEvent = true;
            
            if (newBadSpawnName.Contains("BOOGEY"))
            {
                chatMessage = "Get to a bed NOW! HE CAN'T FIND YOU THERE!";
            }
            else if (newBadSpawnName.Contains("FLYMAN"))
            {
                chatMessage = "You look like you could use a fly-man!";
            }
            else if (newBadSpawnName.Contains("INVISIBLE"))
            {
                chatMessage = "I SWEAR something came in through the portal with me...";
            }
            else if (newBadSpawnName.Contains("MANDRILL"))
            {
                chatMessage = "I bring you a friendly-but-not-friendly-at-all jungle creature!";
            }
            else if (newBadSpawnName.Contains("MORLOCK"))
            {
                chatMessage = "I may or may not have brought a horrifying cave beast with me...";
            }
            else if (newBadSpawnName.Contains("CLOWN"))
            {
                chatMessage = "This thing came from the pain dimension, but it said it wanted to stay here!";
            }
            else if (newBadSpawnName.Contains("REPLACEMENTMAN"))
            {
                chatMessage = "I'm going to leave this defective obedience-bot with you! He doesn't listen to me.";
            }
            else if (newBadSpawnName.Contains("BEE"))
            {
                // Five more, six bees in all.
                for (int i = 0; i < 5; i++)
                {
                    spawnObjs.Add(newBadSpawn);
                }
                
                chatMessage = "This situation could be improved with a large influx of BEEEEEEEEEES!";
            }
            else if (newBadSpawnName.Contains("COW"))
            {
                chatMessage = "I must leave Bessie here with you. Our love was not meant to be.";
            }
            else if (newBadSpawnName.Contains("FLY"))
            {
                // Four more, five flies in all.
                for (int i = 0; i < 4; i++)
                {
                    spawnObjs.Add(newBadSpawn);
                }
                chatMessage = "D-HOLY MOTHER OF PEARL THE FLIES FOLLOWED ME HERE!";
            }
            else if (newBadSpawnName.Contains("BEAR"))
            {
                chatMessage = "I can't tame this bear! Hope you have better luck!";
            }
            else if (newBadSpawnName.Contains("HEADHUNTER"))
            {
                chatMessage = "This tiny-headed man asked to be brought here...I think!";
            }
            else if (newBadSpawnName.Contains("LION"))
            {
                chatMessage = "Turns out I can't tame animals so I'm leaving this here!";
            }
            else if (newBadSpawnName.Contains("TIGER"))
            {
                chatMessage = "I heard you were in need of a tiger! Here you are then!";
            }
            else if (newBadSpawnName.Contains("TRASHWORM"))
            {
                chatMessage = "Found this little guy in a cave not far from here. Isn't he cute?";
            }
            else if (newBadSpawnName.Contains("JASPER"))
            {
                chatMessage = "YOU. STAY. Immortal shaking beast! Take care of him?";
            }
            else if (newBadSpawnName.Contains("RAPTOR"))
            {
                chatMessage = "This turkey isn't what I ordered. Take it back to the chef, will ya?";
            }
            else if (newBadSpawnName.Contains("DORIANGRAY"))
            {
                chatMessage = "This handsome fella wanted to meet you! I think.";
            }
            else
            {
                chatMessage = "You look like you can handle this better than I!";
            }
        }
        else
        {
            chatMessage += " I also think something terrible came with me!";
        }
    }

    void DestroyTimeTraveler()
    {
        NetworkServer.Destroy(gameObject);
    }
    
    /// <summary>
    /// Sent by the server from Tell exit state and run on clients: switches the traveler to
    /// ScaleOut and sets the child spiral back to grow with shrink cleared, so it reopens before
    /// closing.
    /// </summary>
    [ClientRpc]
    public void RpcGrowTimeSpiral()
    {
        scalingIn = false;
        TimeSpiralBehavior timeSpiralBehavior = GetComponentInChildren<TimeSpiralBehavior>();

        if (timeSpiralBehavior != null)
        {
            timeSpiralBehavior.shrink = false;
            timeSpiralBehavior.grow = true;
        }
        else
        {
            Debug.LogError("Couldn't find time spiral when running RpcGrowTimeSpiral");
        }
    }
    
    /// <summary>
    /// Eases toward zero each frame without reaching it; the server's exit state destroys the
    /// object about 4 s after this begins.
    /// </summary>
    void ScaleOut()
    {
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * scaleSpeed);
    }

    /// <summary>
    /// The target is re-rolled each frame between 0.95 and 1.05 per axis, so the traveler wobbles
    /// around unit scale instead of settling; with scaleSpeed 5 and a 0.02 s frame it closes 10% of
    /// the gap per frame.
    /// </summary>
    void ScaleIn()
    {
        float randomSizeFactorX = Random.Range(0.95f, 1.05f),
              randomSizeFactorY = Random.Range(0.95f, 1.05f);
        
        transform.localScale = Vector3.Lerp(transform.localScale, 
                                            new Vector3(randomSizeFactorX, randomSizeFactorY, 1), 
                                            Time.deltaTime * scaleSpeed);
    }
}
