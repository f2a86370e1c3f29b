/*
 * Assigns a team of NPC helpers to tasks by comparing how many NPCs each task needs with how many
 * are already on it. Coroutines poll the scene every 3 to 8 seconds for damage, unoccupied weapons
 * consoles, interior enemies, empty torpedo tubes, power state and injured players. Each frame,
 * Update turns these readings into need values and then pulls NPCs off lower-valued tasks to cover
 * any shortfall. Two dictionaries hold the shared assignment state and must change together:
 * npcsAndTasks maps each NPC to its record, and tasksToNPCs keeps one list per task. NPCs join
 * through AddNPC, report back through SetCompletedTask or SetDied, and ForceTask overrides the
 * normal rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NPC_ControllerBehavior : MonoBehaviour {
    /// <summary>
    /// Priority comes from the numeric values, not the declaration order: a normal request only
    /// takes NPCs from tasks with a smaller value. None (0) is therefore searched first, and Dead
    /// (20) is only reachable by a forced request.
    /// </summary>
    public enum Task {
        ManWeapons = 8, //socially-driven
        Fix = 9, //utilitarian

        HealPlayer = 10,
        RevivePlayer = 11,
        Dead = 20,

        PowerManagement = 7,
        LoadTorps = 5,
        Attack = 6,
        None = 0,
    }

    /// <summary>
    /// Assignment record for one NPC; while forced is true, only another forced request can take
    /// this NPC away.
    /// </summary>
    class NPCWithTask {
        public NPC_Module_AI npcBehav;
        public Task currentTask;
        public bool completedTask;
        public bool forced;

        public NPCWithTask(NPC_Module_AI npcBehav, Task task, bool forced) {
            this.npcBehav = npcBehav;
            this.forced = forced;
            this.currentTask = task;
        }
    }
    [Header("To indicate current needs")]
    public int needRevive;
    public int needFix;
    public int needAttack;
    public int needManWeapons;
    public int needLoadTorps;
    public int needPowerManagement;
    public int needHealOthers;
    [Header("For Debugging")]
    public List<NPC_Module_AI> myNPCs;
    public List<GameObject> interiorEnemies;
    /// <summary>
    /// Every NPC in npcsAndTasks should appear in exactly one tasksToNPCs list, the one keyed by
    /// its currentTask.
    /// </summary>
    private Dictionary<NPC_Module_AI,NPCWithTask> npcsAndTasks;
    private Dictionary<Task, List<NPC_Module_AI>> tasksToNPCs;
    /// <summary>
    /// Tasks sorted by value ascending: None, LoadTorps, Attack, PowerManagement, ManWeapons, Fix,
    /// HealPlayer, RevivePlayer, Dead.
    /// </summary>
    private Task[] orderedTasks;
    private int numBreaksAndDents;
    private TorpedoTubeBehavior[] torpedoes;
    /// <summary>
    /// Extra LoadTorps rounds still owed after a forced LoadTorps; SetCompletedTask counts it down.
    /// </summary>
    private int numTimesNeedLoadTorps;
    private HealthController[] healthControllers;

    /// <summary>
    /// The per-task lists are only added in Awake, so a tasksToNPCs lookup made before Awake throws
    /// KeyNotFoundException.
    /// </summary>
    public NPC_ControllerBehavior() {
        myNPCs = new List<NPC_Module_AI>();
        npcsAndTasks = new Dictionary<NPC_Module_AI, NPCWithTask>();
        tasksToNPCs = new Dictionary<Task, List<NPC_Module_AI>>();
        this.interiorEnemies = new List<GameObject>();
    }

    // Use this for initialization
    void Awake() {
        List<Task> sortedTasks = new List<Task>();
        // One empty list per enum value, so every later tasksToNPCs[task] lookup finds its key.
        foreach (Task t in Enum.GetValues(typeof(Task))) {
            this.tasksToNPCs.Add(t, new List<NPC_Module_AI>());
            sortedTasks.Add(t);
        }

        // Sorting enums compares their underlying integers, which gives the priority order that
        // the searches walk.
        sortedTasks.Sort();
        orderedTasks = sortedTasks.ToArray();

        StartCoroutine(FindBreaksAndDents());
        StartCoroutine(UpdateWeaponsConsoleNeeds());
        StartCoroutine(FindInteriorEnemies());
        StartCoroutine(EvaluateNeedForChangePower());
        StartCoroutine(UpdateTorpsNeeds());
        healthControllers = FindObjectsOfType<HealthController>();
        StartCoroutine(EvaluateNeedForHealingOthers());

    }

    private void OnDestroy() {
        CancelInvoke();
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update() {
        // Needs are refreshed before assignment, so this frame's assignments use this frame's
        // values.
        UpdateNeeds();
        UpdateNPCTasks();
    }

    IEnumerator FindBreaksAndDents() {
        while (true) {
            GameObject[] breaksObjs = GameObject.FindGameObjectsWithTag("Break");
            GameObject[] dentsObjs = GameObject.FindGameObjectsWithTag("Dent");
            // Only the combined count is kept; UpdateNeeds groups it into a severity level.
            numBreaksAndDents = breaksObjs.Length + dentsObjs.Length;
            yield return new WaitForSeconds(5);
        }
    }

    IEnumerator UpdateWeaponsConsoleNeeds() {
        while (true) {
            WeaponsConsoleBehavior[] allWeaponsBehav = FindObjectsOfType<WeaponsConsoleBehavior>();
            int numUnoccupied = 0;
            foreach (WeaponsConsoleBehavior w in allWeaponsBehav) {
                if (!w.occupied) {
                    numUnoccupied++;
                }
            }
            // With three consoles and one of them occupied, two NPCs are wanted for ManWeapons.
            needManWeapons = numUnoccupied;
            yield return new WaitForSeconds(8f);
        }
    }

    IEnumerator FindInteriorEnemies() {
        while (true) {
            // The list is replaced on each pass, so enemies that are destroyed or have moved up to
            // y 70 or higher drop out.
            this.interiorEnemies = new List<GameObject>();
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("InteriorEnemy");
            foreach (GameObject g in enemies) {
                if (g.transform.position.y < 70) //altitude threshold below which we know it's interior
                    this.interiorEnemies.Add(g);
            }
            yield return new WaitForSeconds(6);
        }
    }

    IEnumerator UpdateTorpsNeeds() {
        while (true) {
            // Tubes are cached once found, so the first pass only finds them and needLoadTorps is
            // first set on the next pass, 3 seconds later.
            if (torpedoes == null || torpedoes.Length == 0) {
                torpedoes = FindObjectsOfType<TorpedoTubeBehavior>();
            } else {
                bool toQueue = false;
                foreach (TorpedoTubeBehavior tt in torpedoes) {
                    if (tt.CurrentState == TorpedoTubeBehavior.TorpedoState.Empty) {
                        toQueue = true;
                        break;
                    }
                }
                // One NPC is wanted however many tubes are empty.
                needLoadTorps = toQueue ? 1 : 0;
            }
            yield return new WaitForSeconds(3);
        }
    }

    IEnumerator EvaluateNeedForChangePower() {
        while (true) {
            // Reset on each pass so the need clears once the conditions stop holding.
            this.needPowerManagement = 0;
            if (this.myNPCs.Count > 0) {
                // Only the first NPC's power module is checked, on behalf of the whole team.
                NPC_Module_PowerManagement pm = this.myNPCs[0].GetComponent<NPC_Module_PowerManagement>();
                if (pm != null && pm.grabbedAllReferences && !pm.JobWouldBeDuplicate() && !AIDMBehavior.inCave && pm.powerSwitch.switchState < 0) {
                    this.needPowerManagement = 1;
                }
            }
            yield return new WaitForSeconds(3);
        }
    }

    IEnumerator EvaluateNeedForHealingOthers() {
        while (true) {
            // Searches again while nothing has been found, which covers players who spawn after
            // Awake.
            if (healthControllers == null || healthControllers.Length == 0) {
                healthControllers = FindObjectsOfType<HealthController>();
            }
            this.needHealOthers = 0;
            foreach (HealthController h in healthControllers) {
                // Players at zero health or below are excluded, so only living, injured players
                // raise the need.
                if (h.playerHealth > 0 && h.playerHealth < h.maxHealth) {
                    this.needHealOthers = 1;
                    break;
                }
            }
            yield return new WaitForSeconds(4f);
        }

    }

    void UpdateNeeds() {
        //breaks/dents - NEED FIX
        if (this.numBreaksAndDents == 0) {
            this.needFix = 0;
        } else if (this.numBreaksAndDents < 4) {
            this.needFix = 1;
        } else if (this.numBreaksAndDents < 7) {
            this.needFix = 2;
        } else {
            this.needFix = 3;
        }

        // Interior Enemies - NEED ATTACK
        if (this.interiorEnemies.Count == 0) {
            this.needAttack = 0;
        } else if (this.interiorEnemies.Count < 3) {
            this.needAttack = 1;
        } else if (this.interiorEnemies.Count < 6) {
            this.needAttack = 2;
        } else {
            this.needAttack = 3;
        }

        this.needRevive = 0;
        // Dead Bodies - NEED REVIVE
        bool useSkulls = GameControllerBehavior.gameSessionOptions == null || !GameControllerBehavior.gameSessionOptions.awakenedMode;
        if (NetworkManagerBehavior.numPlayersDead > 0) {
            if (useSkulls) {
                foreach (SkeletonBehavior s in NetworkManagerBehavior.deadBodies) {
                    // Bodies already being revived are skipped; one untended body is enough for a
                    // need of 1.
                    if (s != null && !s.beingRevived) {
                        this.needRevive = 1;
                        break;
                    }
                }
            }
        } else {
            this.needRevive = 0;
        }

    }

    /// <summary>
    /// Each check moves at most one NPC per task per frame, so a larger shortfall closes over
    /// several frames.
    /// </summary>
    void UpdateNPCTasks() {
        if (this.needRevive > this.tasksToNPCs[Task.RevivePlayer].Count) {
            this.FindSomeoneToDoTask(Task.RevivePlayer, false);
        }

        if(this.needFix > this.tasksToNPCs[Task.Fix].Count) {
            this.FindSomeoneToDoTask(Task.Fix, false);
        }

        if (this.needAttack > this.tasksToNPCs[Task.Attack].Count) {
            this.FindSomeoneToDoTask(Task.Attack, false);
        }

        if (this.needManWeapons > this.tasksToNPCs[Task.ManWeapons].Count) {
            this.FindSomeoneToDoTask(Task.ManWeapons, false);
        }

        if (this.needLoadTorps > this.tasksToNPCs[Task.LoadTorps].Count) {
            this.FindSomeoneToDoTask(Task.LoadTorps, false);
        }

        if (this.needPowerManagement > this.tasksToNPCs[Task.PowerManagement].Count) {
            this.FindSomeoneToDoTask(Task.PowerManagement, false);
        }

        if (this.needHealOthers > this.tasksToNPCs[Task.HealPlayer].Count) {
            this.FindSomeoneToDoTask(Task.HealPlayer, false);
        }

        // Runs one Fix request for each idle NPC. The search starts at None, so idle NPCs are
        // offered Fix before NPCs on lower-valued tasks.
        for (int i = 0; i < tasksToNPCs[Task.None].Count; i++) {
            this.FindSomeoneToDoTask(Task.Fix, false);
        }
    }

    //go through other people's queues to find people
    void FindSomeoneToDoTask(Task t, bool forced) {
        // Only the head of each list is examined. If that NPC refuses, the search moves on to the
        // next task and does not try others in the same list. For Attack (6), only the None and
        // LoadTorps lists are searched.
        foreach (Task otherTask in this.orderedTasks) {
            if (otherTask < t || forced) {
                if (this.tasksToNPCs[otherTask].Count > 0) {
                    NPC_Module_AI npc = this.tasksToNPCs[otherTask][0];
                    NPCWithTask goodGuy = this.npcsAndTasks[npc];

                    if (!goodGuy.forced || forced) {
                        if (goodGuy.npcBehav.CanAcceptTask(t)) {
                            // The NPC must be removed before currentTask changes, because the
                            // removal looks up the list by the old task.
                            this.tasksToNPCs[goodGuy.currentTask].Remove(npc);
                            goodGuy.currentTask = t;
                            goodGuy.completedTask = false;

                            this.tasksToNPCs[t].Add(npc);
                            npc.SetTask(t, forced);
                            goodGuy.forced = forced;
                            npc.ResetFSM();
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same search as the general overload, but without the CanAcceptTask check, and it passes the
    /// power command through to the NPC.
    /// </summary>
    void FindSomeoneToDoTask(bool forced, NPC_Module_PowerManagement.PowerCommands command) {
        Task powerTask = Task.PowerManagement;
        foreach (Task otherTask in this.orderedTasks) {
            if (otherTask < Task.PowerManagement || forced) { //go through various tasks in queue

                if (this.tasksToNPCs[otherTask].Count > 0) { //if there's at least one person in the queue
                    NPC_Module_AI npc = this.tasksToNPCs[otherTask][0]; //get that person
                    NPCWithTask goodGuy = this.npcsAndTasks[npc]; //get that person's npcwithtask

                    if (!goodGuy.forced || forced) {
                        this.tasksToNPCs[goodGuy.currentTask].Remove(npc); //remove from this queue
                        goodGuy.currentTask = powerTask; //set to power task
                        goodGuy.completedTask = false;

                        this.tasksToNPCs[powerTask].Add(npc); //add person to correct queue
                        npc.SetTask(powerTask, command, forced);
                        goodGuy.forced = forced;
                        npc.ResetFSM();
                        return;
                    }
                }
            }
        }
    }

    public void ForceTask(Task task) {
        if (task == Task.LoadTorps) {
            // Any NPC that completes LoadTorps is sent back for another round until this counter
            // reaches zero, so at most four repeats.
            this.numTimesNeedLoadTorps = 4;
        }
        this.FindSomeoneToDoTask(task, true);
    }

    public void ForceTask(NPC_Module_PowerManagement.PowerCommands command) {
        this.FindSomeoneToDoTask(true, command);
    }

    public void AddNPC(NPC_Module_AI npc) {
        // Dictionary.Add throws ArgumentException if the same NPC is added twice.
        NPCWithTask npcWithTask = new NPCWithTask(npc, Task.None, false);
        this.npcsAndTasks.Add(npc, npcWithTask);
        this.tasksToNPCs[Task.None].Add(npc);
        this.myNPCs.Add(npc);
    }

    public void RemoveNPC(NPC_Module_AI npc) {
        // The indexer throws KeyNotFoundException for an NPC that was never added.
        NPCWithTask npcWithTask = this.npcsAndTasks[npc];

        this.npcsAndTasks.Remove(npc);
        // Removes the NPC from every task list, so RemoveNPC does not depend on its recorded task.
        foreach (Task t in Enum.GetValues(typeof(Task))) {
            this.tasksToNPCs[t].Remove(npc);
        }
        this.myNPCs.Remove(npc);
    }

    public void SetCompletedTask(NPC_Module_AI npc) {
        NPCWithTask npcWithTask = this.npcsAndTasks[npc];

        // The repeat branch leaves the NPC in the LoadTorps list with its record unchanged.
        if (npcWithTask.currentTask == Task.LoadTorps && this.numTimesNeedLoadTorps > 0) {
            this.numTimesNeedLoadTorps--;
            npc.SetTask(Task.LoadTorps, false); //for another round
        } else {
            npcWithTask.completedTask = true;
            // Removed by the old task before currentTask is reset to None.
            this.tasksToNPCs[this.npcsAndTasks[npc].currentTask].Remove(npc);
            npcWithTask.currentTask = Task.None;
            this.tasksToNPCs[Task.None].Add(npc);
            npc.SetTask(Task.None, false);
            this.npcsAndTasks[npc].forced = false;
        }
    }

    public void SetDied(NPC_Module_AI npc) {
        NPCWithTask npcWithTask = this.npcsAndTasks[npc];
        npcWithTask.completedTask = false;
        this.tasksToNPCs[this.npcsAndTasks[npc].currentTask].Remove(npc);
        // Since Dead has the highest value, only a forced request can give this NPC a new task;
        // its forced flag is left as it was.
        npcWithTask.currentTask = Task.Dead;
        this.tasksToNPCs[Task.Dead].Add(npc);
        npc.SetTask(Task.Dead, false);
    }


    /// <summary>
    /// Only five tasks are handled and the rest are ignored. UpdateNeeds overwrites Fix, Attack and
    /// RevivePlayer on the next frame, and ManWeapons and LoadTorps last only until their
    /// coroutine's next pass.
    /// </summary>
    public void AddNPCTask(Task task, int severity) {
        switch (task) {
            case Task.RevivePlayer:
                this.needRevive = severity;
                break;
            case Task.Fix:
                this.needFix = severity;
                break;
            case Task.Attack:
                this.needAttack = severity;
                break;
            case Task.ManWeapons:
                this.needManWeapons = severity;
                break;
            case Task.LoadTorps:
                this.needLoadTorps = severity;
                break;
        }
    }

}
