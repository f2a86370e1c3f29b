/*
 * Gives a networked NPC a random gender and personality and makes it chat when the submarine takes
 * damage. On the server, OnEnable picks the gender and personality, then SetPersonalityStrings
 * copies the chosen personality's name and message arrays into the chat, health and revival
 * modules. The male flag is synced to clients through the Networkmale setter and
 * OnSerialize/OnDeserialize, and SetGenderSprite swaps the outfit whenever it changes. Start
 * subscribes the crash and dynamite comment handlers on the server, and OnDisable removes them.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NPC_Module_Personality : NPC_Module
{
    [SyncVar(hook = "SetGenderSprite")]
    public bool male = true;

    /// <summary>
    /// One personality's name pools and message pools, filled in from the Inspector. Any array that
    /// gets read must have at least one entry, because an index of 0 is read even when Length is 0.
    /// </summary>
    [System.Serializable]
    public class PersonalityHolder
    {
        public Personality personalityType;
        public string[] maleNames;
        public string[] femaleNames;
        public string[] deadMessages;
        public string[] aboutToDieMessages;
        public string[] crashSubMessages;
        public string[] comingToReviveMessages;
        public string[] playerMadeMistakeMessages;
        public string[] beginFixingMessages;
        public string[] goingToBedMessages;
        public string[] killedInteriorEnemyMessages;
        public string[] startLoadingTorpedoesMessages;
        public string[] changingPowerMessages;
        public string[] bossMessages;
        /// <summary>
        /// Chance from 0 to 1 that a damage event produces a chat line, used by RollOnChatiness.
        /// </summary>
        [Range(0f, 1f)]
        public float chattiness = 0.5f;
    }

    [Header("SET ME UP!")]
    public PersonalityHolder Ruffian;
    public PersonalityHolder Formal;
    public PersonalityHolder Glitched;
    public PersonalityHolder Sassy;
    public PersonalityHolder Coward;
    public PersonalityHolder Military;
    public PersonalityHolder Depressed;
    public PersonalityHolder Hack;
    public PersonalityHolder Salesman;

    [Header("Properties to watch for debugging")]
    public Personality myPersonality;
    /// <summary>
    /// Active message set, chosen by SetPersonalityStrings. It stays null until the server has
    /// picked a personality.
    /// </summary>
    public PersonalityHolder holder;
    public NPC_Skin mySkinModule;

    /// <summary>
    /// Captured once in OnEnable, so Start and OnDisable register and unregister the handlers on
    /// the same condition.
    /// </summary>
    private bool isServerOrig = false;

    public enum Personality
    {
        RUFFIAN,
        FORMAL,
        GLITCHED,
        SASSY,
        COWARD,
        MILITARY,
        DEPRESSED,
        HACK,
        SALESMAN
    }

    private void OnEnable()
    {
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;

        if (isServerOrig)
        {
            // Gives about a 50% chance of female. The gender must be settled before
            // SetPersonalityStrings below, because it picks from the male or female name pool.
            if (Random.Range(0f, 1f) <= 0.5f)
            {
                Networkmale = false;
                SetGenderSprite(male);
            }

            System.Array arr = System.Enum.GetValues(typeof(Personality));

            // The integer overload of Random.Range excludes the maximum, so this gives 0 to 8 for
            // the nine values. The cast below works because the enum members number 0 upward with
            // no gaps.
            int personalityIndex = Random.Range(0, arr.Length);

            myPersonality = (Personality)personalityIndex;

            SetPersonalityStrings(myPersonality);
        }
    }

    private void Start()
    {
        // Start runs after the first OnEnable, so isServerOrig is already set here.
        if (isServerOrig)
        {
            PlayerNetworking.SubmarineDamageCrash += CommentOnCrash;
            PlayerNetworking.SubmarineDamageDynamite += CommentOnMistake;
        }
    }

    private void OnDisable()
    {
        if (isServerOrig)
        {
            PlayerNetworking.SubmarineDamageCrash -= CommentOnCrash;
            PlayerNetworking.SubmarineDamageDynamite -= CommentOnMistake;
        }
    }

    private void Update()
    {

    }

    private void CommentOnCrash()
    {
        bool shouldChat = RollOnChatiness();

        if (shouldChat)
        {
            // With 4 messages, Random.Range(0, 4) returns 0 to 3, which is always a valid index.
            int crashMessageAmt = holder.crashSubMessages.Length;

            int messageIndex = Random.Range(0, crashMessageAmt);

            string crashMsg = holder.crashSubMessages[messageIndex];

            NPC_ModuleController.ChatMessage msg = new NPC_ModuleController.ChatMessage(crashMsg);
            SendData(msg);
        }
    }

    private void CommentOnMistake()
    {
        bool shouldChat = RollOnChatiness();

        if (shouldChat)
        {
            int mistakeCommentIndex = holder.playerMadeMistakeMessages.Length;

            int messageIndex = Random.Range(0, mistakeCommentIndex);

            string crashMsg = holder.playerMadeMistakeMessages[messageIndex];

            NPC_ModuleController.ChatMessage msg = new NPC_ModuleController.ChatMessage(crashMsg);
            SendData(msg);
        }
    }

    /// <summary>
    /// The float overload includes both ends. A chattiness of 1 always chats, 0.5 chats about half
    /// the time, and 0 chats only when the roll is exactly 0.
    /// </summary>
    public bool RollOnChatiness()
    {
        float rand = Random.Range(0f, 1f);

        if (rand <= holder.chattiness)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs as the SyncVar hook and on deserialized updates. It stores the value, then maps a male
    /// outfit to its female counterpart. When male is true, or the outfit has no mapping, the
    /// current outfit is reapplied unchanged.
    /// </summary>
    private void SetGenderSprite(bool gender)
    {
        Networkmale = gender;

        var currentOutfit = mySkinModule.NPCOutfitName;
        NPC_Skin.OutfitName newSkinName = currentOutfit;

        if (!male)
        {
            switch (currentOutfit)
            {
                case NPC_Skin.OutfitName.FemaleTranslator:
                    break;
                case NPC_Skin.OutfitName.MaleMedic:
                    newSkinName = NPC_Skin.OutfitName.FemaleMedic;
                    break;
                case NPC_Skin.OutfitName.MalePhonograph:
                    newSkinName = NPC_Skin.OutfitName.FemalePhonograph;
                    break;
                case NPC_Skin.OutfitName.MaleRough:
                    newSkinName = NPC_Skin.OutfitName.FemaleRough;
                    break;
                case NPC_Skin.OutfitName.MaleStandard:
                    newSkinName = NPC_Skin.OutfitName.FemaleStandard;
                    break;
                case NPC_Skin.OutfitName.MaleTranslator:
                    newSkinName = NPC_Skin.OutfitName.FemaleTranslator;
                    break;
                default:
                    break;
            }
        }
        mySkinModule.SetSkinTo(newSkinName, true);
    }

    private void SetPersonalityStrings(Personality newPersonality)
    {
        myPersonality = newPersonality;
        // A value outside the enum falls back to Formal in GetHolderFromEnum.
        holder = GetHolderFromEnum(myPersonality);

        int nameCount = 0;
        string name = "";

        if (male)
        {
            nameCount = holder.maleNames.Length;

            int index = Random.Range(0, nameCount);
            name = holder.maleNames[index];
        }
        else
        {
            nameCount = holder.femaleNames.Length;

            int index = Random.Range(0, nameCount);
            name = holder.femaleNames[index];
        }

        // Each receiving module is optional and is skipped when it is absent from this GameObject.
        NPC_Module_Chat chat = GetComponent<NPC_Module_Chat>();
        if (chat != null)
        {
            chat.Networknpc_name = name;
        }

        NPC_Module_Health health = GetComponent<NPC_Module_Health>();
        if (health != null)
        {
            health.botNearDeadMessages = holder.aboutToDieMessages;
            health.botDeadMessages = holder.deadMessages;
        }

        NPC_Module_Revival revival = GetComponent<NPC_Module_Revival>();
        if (revival != null)
        {
            revival.botReviveMessages = holder.comingToReviveMessages;
        }
    }

    private PersonalityHolder GetHolderFromEnum(Personality persona)
    {
        PersonalityHolder holder = null;

        switch (persona)
        {
            case Personality.RUFFIAN:
                holder = Ruffian;
                break;
            case Personality.FORMAL:
                holder = Formal;
                break;
            case Personality.GLITCHED:
                holder = Glitched;
                break;
            case Personality.SASSY:
                holder = Sassy;
                break;
            case Personality.COWARD:
                holder = Coward;
                break;
            case Personality.MILITARY:
                holder = Military;
                break;
            case Personality.DEPRESSED:
                holder = Depressed;
                break;
            case Personality.HACK:
                holder = Hack;
                break;
            case Personality.SALESMAN:
                holder = Salesman;
                break;
            default:
                holder = Formal;
                break;
        }
        return holder;
    }

    void UNetVersion()
    {

    }

    /// <summary>
    /// Property through which male must be written so the change is marked dirty and sent to
    /// clients.
    /// </summary>
    public bool Networkmale
    {
        get
        {
            return male;
        }
        [param: System.Runtime.InteropServices.In]
        set
        {
            // On a host, the hook runs locally here. The guard stops recursion, since
            // SetGenderSprite itself writes Networkmale.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                SetGenderSprite(value);
                syncVarHookGuard = false;
            }
            // Dirty bit 1 is male's slot, and OnSerialize and OnDeserialize test the same bit.
            SetSyncVar(value, ref male, 1U);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool flag = base.OnSerialize(writer, forceAll);
        // For a full snapshot, the value is written without a dirty mask, which matches the
        // initialState branch of OnDeserialize.
        if (forceAll)
        {
            writer.Write(male);
            return true;
        }
        bool flag2 = false;
        if ((syncVarDirtyBits & 1U) != 0U)
        {
            if (!flag2)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag2 = true;
            }
            writer.Write(male);
        }
        // A zero mask is still written when nothing changed, so the reader always finds a mask to
        // consume.
        if (!flag2)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag2 || flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
        // The initial state is assigned directly without the hook, so the outfit is not swapped
        // here.
        if (initialState)
        {
            male = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            // Goes through the hook, so a gender change from the server also updates the outfit on
            // this client.
            SetGenderSprite(reader.ReadBoolean());
        }
    }
}
