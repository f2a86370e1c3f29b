using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Channel 3 here must stay equal to the value GetNetworkChannel returns. Changes are sent at most
/// every 0.1 seconds.
/// </summary>
[NetworkSettings(channel = 3, sendInterval = 0.1f)]
public class GameSessionOptions : NetworkBehaviour
{
    /// <summary>
    /// The hook runs when a new value arrives by delta update. It mirrors the value into
    /// customGameStatic so other code can read it without a reference to this object.
    /// </summary>
    [SyncVar(hook = "SetCustomGame")]
    public bool customGame = false;

    /// <summary>
    /// Static mirror of customGame. OnDestroy and ClearAllStatics reset it to false.
    /// </summary>
    public static bool customGameStatic = false;

    public static bool awakenedModeStatic = false;


    //Fuel gauge
    [SyncVar]public float fuelConsumptionModifier = 1f;


    //Max possible torpedoes per sub
    [SyncVar]public int startingTorpedoes = 50;
   

    //Submarine health
    [SyncVar]public int startingSubHealth = 50;


    //Max health per player
    [SyncVar]public int startingPlayerHealth = 10;

    //Dynamite/Nuke
    [SyncVar]
    public bool safeDynamite = false;

    [SyncVar]
    public bool startWithBackpack = false;

    /// <summary>
    /// The hook keeps awakenedModeStatic equal to this field on every peer that receives a delta.
    /// </summary>
    [SyncVar(hook = "SetAwakenedModeStatic")]
    public bool awakenedMode = false;

    private bool isServerOriginal;



    //Whether new players can join an ongoing game.
    [SyncVar(hook = "SetAllowMidgameJoining")]
    public bool allowMidGameJoining = true;

    /// <summary>
    /// Static mirror of allowMidGameJoining. Its reset value, true, matches the field's
    /// initializer.
    /// </summary>
    public static bool staticAllowMidgameJoining = true;

    [SyncVar(hook = "SetPlayersReplaceBots")]
    public bool playersReplaceBots = true;
    public static bool staticPlayersReplaceBots = true;





    void Start()
    {
        isServerOriginal = isServer;

        //Do all the important options-linking things that need to happen right
        //  away. This linking will survive across scenes because this is a
        //  DontDestroyOnLoad object.
        GameControllerBehavior.gameSessionOptions = this;
        DontDestroyOnLoad(gameObject);

        // This subscribes to a static event, so it must be paired with the unsubscribe in
        // OnDestroy. Otherwise the event would keep calling ResetAllStatics on a destroyed
        // instance.
        NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
    }

    void OnDestroy()
    {
        //reset the custom game static and unlink the options
        customGameStatic = false;
        // This unlinks the options so later code does not reach this destroyed instance.
        GameControllerBehavior.gameSessionOptions = null;

        NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
    }


    void ResetAllStatics()
    {
        ClearAllStatics();
    }

    /// <summary>
    /// Restores every static mirror to the same default as its field initializer: two false, two
    /// true.
    /// </summary>
    public static void ClearAllStatics()
    {
        customGameStatic = false;
        awakenedModeStatic = false;

        staticAllowMidgameJoining = true;
        staticPlayersReplaceBots = true;
    }


    //This is called on every client after NetworkServer.Spawn occurs.
    public override void OnStartClient()
    {
        // The initial-state path in OnDeserialize assigns fields directly and runs no hooks. The
        // statics are therefore first set here, from the values just received.
        base.OnStartClient();

        //Set "local" (basically static) versions of all these syncvars...

        SetPlayersReplaceBots(playersReplaceBots);
        SetAllowMidgameJoining(allowMidGameJoining);

        //Custom game settings
        SetCustomGame(customGame);
        SetAwakenedModeStatic(awakenedMode);
    }


    /// <summary>
    /// This runs as the hook, from OnDeserialize, and from the host path of NetworkcustomGame.
    /// Writing through the property sets the field and marks its dirty bit.
    /// </summary>
    void SetCustomGame(bool newVal)
    {
        NetworkcustomGame = newVal; //must happen on the server to propagate changes
        SetCustomGameStatic(newVal);

        Debug.Log("GameSessionOptions received SetCustomGame syncvar hook with value: "
            + newVal);
    }
    void SetCustomGameStatic(bool newVal)
    {
        customGameStatic = newVal;
    }

    void SetAllowMidgameJoining(bool newVal)
    {
        NetworkallowMidGameJoining = newVal; //must happen on the server to propagate changes
        SetAllowMidgameJoiningStatic(newVal);
    }
    void SetAllowMidgameJoiningStatic(bool newVal)
    {
        staticAllowMidgameJoining = newVal;
    }

    void SetPlayersReplaceBots(bool newVal)
    {
        NetworkplayersReplaceBots = newVal; //must happen on the server to propagate changes
        SetPlayersReplaceBotsStatic(newVal);
    }
    void SetPlayersReplaceBotsStatic(bool newVal)
    {
        staticPlayersReplaceBots = newVal;
    }

    void SetAwakenedModeStatic(bool newVal)
    {
        // Unlike the other hooks, this sets the static directly rather than through a separate
        // helper.
        NetworkawakenedMode = newVal;
        awakenedModeStatic = newVal;
    }



    void UNetVersion()
    {
    }


    //Network property variables mark the matching dirty bit so that the
    //  change is serialized to the clients. Each one uses its own bit.
    public bool NetworkcustomGame
    {
        get { return customGame; }
        [param: In]
        set
        {
            bool param = value;

            // Bit 0 (1u << 0). Each property's bit must match the bit tested for the same field in
            // OnSerialize and OnDeserialize.
            uint dirtyBit = 1; //target bit
            ref bool curSyncVar = ref customGame;

            //If a server and in host mode, then this client will trigger to new value
            //  even though the clientAuthority bool is not true.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                // SetCustomGame calls back into this setter. The guard makes the nested call skip
                // this block, so the recursion stops after one level.
                syncVarHookGuard = true;
                SetCustomGame(value);
                syncVarHookGuard = false;
            }
            SetSyncVar(param, ref curSyncVar, dirtyBit);
        }
    }

    public float NetworkfuelConsumptionModifier
    {
        get { return fuelConsumptionModifier; }
        [param: In]
        set
        {
            // No hook exists for this field, so the setter only stores the value and marks bit 1.
            SetSyncVar(value, ref fuelConsumptionModifier, 1u << 1); //target bit
        }
    }
    public int NetworkstartingTorpedoes
    {
        get { return startingTorpedoes; }
        [param: In]
        set
        {
            SetSyncVar(value, ref startingTorpedoes, 1u << 2); //target bit
        }
    }
    public int NetworkstartingSubHealth
    {
        get { return startingSubHealth; }
        [param: In]
        set
        {
            SetSyncVar(value, ref startingSubHealth, 1u << 3); //target bit
        }
    }
    public int NetworkstartingPlayerHealth
    {
        get { return startingPlayerHealth; }
        [param: In]
        set
        {
            SetSyncVar(value, ref startingPlayerHealth, 1u << 4); //target bit
        }
    }
    public bool NetworksafeDynamite
    {
        get { return safeDynamite; }
        [param: In]
        set
        {
            SetSyncVar(value, ref safeDynamite, 1u << 5); //target bit
        }
    }
    public bool NetworkstartWithBackpack
    {
        get { return startWithBackpack; }
        [param: In]
        set
        {
            SetSyncVar(value, ref startWithBackpack, 1u << 6); //target bit
        }
    }
    public bool NetworkawakenedMode
    {
        get { return awakenedMode; }
        [param: In]
        set
        {
            bool param = value;

            // Bit 7. The recursion through SetAwakenedModeStatic is bounded by the same guard as
            // NetworkcustomGame.
            uint dirtyBit = 1u << 7; //target bit
            ref bool curSyncVar = ref awakenedMode;

            //If a server and in host mode, then this client will trigger to new value
            //  even though the clientAuthority bool is not true.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                SetAwakenedModeStatic(value);
                syncVarHookGuard = false;
            }
            SetSyncVar(param, ref curSyncVar, dirtyBit);
        }
    }

    public bool NetworkallowMidGameJoining
    {
        get { return allowMidGameJoining; }
        [param: In]
        set
        {
            bool param = value;

            uint dirtyBit = 1u << 8; //target bit
            ref bool curSyncVar = ref allowMidGameJoining;

            //If a server and in host mode, then this client will trigger to new value
            //  even though the clientAuthority bool is not true.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                SetAllowMidgameJoining(value);
                syncVarHookGuard = false;
            }
            SetSyncVar(param, ref curSyncVar, dirtyBit);
        }
    }
    public bool NetworkplayersReplaceBots
    {
        get { return playersReplaceBots; }
        [param: In]
        set
        {
            bool param = value;

            uint dirtyBit = 1u << 9; //target bit
            ref bool curSyncVar = ref playersReplaceBots;

            //If a server and in host mode, then this client will trigger to new value
            //  even though the clientAuthority bool is not true.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                SetPlayersReplaceBots(value);
                syncVarHookGuard = false;
            }
            SetSyncVar(param, ref curSyncVar, dirtyBit);
        }
    }


    /// <summary>
    /// Must equal the channel in the NetworkSettings attribute on this class.
    /// </summary>
    public override int GetNetworkChannel()
    {
        return 3;
    }



    ////// NETWORK SyncVar SERIALIZATION

    // Each syncvar has an associated dirty bit that follows the pattern 2^n
    // so we can check which variables are being changed in the current
    // set of serialized data. This also means that we can never send more than
    // 32 syncvars per derived network object type.
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // A full send writes every field in a fixed order with no bitfield. The initialState
        // branch of OnDeserialize must read the same fields in the same order.
        if (forceAll)
        {
            //write ALL my SyncVars
            writer.Write(customGame);
            writer.Write(fuelConsumptionModifier);
            // An int is sent as a packed uint. A negative count becomes a large uint, which takes
            // the longest packed form, and the (int) cast on read restores it.
            writer.WritePackedUInt32((uint)startingTorpedoes);
            writer.WritePackedUInt32((uint)startingSubHealth);
            writer.WritePackedUInt32((uint)startingPlayerHealth);
            writer.Write(safeDynamite);
            writer.Write(startWithBackpack);
            writer.Write(awakenedMode);
            writer.Write(allowMidGameJoining);
            writer.Write(playersReplaceBots);
            // A full send always reports that data was written.
            return true;
        }


        /////// DIRTY BIT STATE INFORMATION
        //syncVarDirtyBits is a parent class property that lets
        //  you check for which syncvars are being updated/need
        //  updating.

        bool writingData = false;

        //This bitfield is stored/sent across the network to let clients tell which
        //  syncvars the server is updating. This is sent BEFORE the actual data
        //  associated with each syncvar so the client knows how to deserialize it.
        uint dirtyBits = syncVarDirtyBits;

        // Shift binds tighter than &, so this tests bit 0 alone. If startingTorpedoes and
        // safeDynamite both changed, the bits are 4 + 32 = 36, and only those two blocks write.
        if ((dirtyBits & 1u << 0) != 0)   //And this with desired syncvar
        {
            // The bitfield is written once, ahead of the first value. The reader reads it first to
            // know which values follow.
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(customGame);
        }
        if ((dirtyBits & 1u << 1) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(fuelConsumptionModifier);
        }
        if ((dirtyBits & 1u << 2) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.WritePackedUInt32((uint)startingTorpedoes);
        }
        if ((dirtyBits & 1u << 3) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.WritePackedUInt32((uint)startingSubHealth);
        }
        if ((dirtyBits & 1u << 4) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.WritePackedUInt32((uint)startingPlayerHealth);
        }
        if ((dirtyBits & 1u << 5) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(safeDynamite);
        }
        if ((dirtyBits & 1u << 6) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(startWithBackpack);
        }
        if ((dirtyBits & 1u << 7) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(awakenedMode);
        }
        if ((dirtyBits & 1u << 8) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(allowMidGameJoining);
        }
        if ((dirtyBits & 1u << 9) != 0)   //And this with desired syncvar
        {
            if (!writingData)
            {
                //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
                //  WILL BE EXPECTED INCORRECTLY AND WILL INTERPRET DATA INCORRECTLY
                //BEWARE, THIS VALUE MUST ALWAYS BE EQUAL TO THE SYNCVARDIRTYBITS VALUE
                writer.WritePackedUInt32(syncVarDirtyBits);
                writingData = true;
            }

            //write data
            writer.Write(playersReplaceBots);
        }


        //If nothing was written, still write the (empty) dirty bitfield.
        if (!writingData)
        {
            // With no field changed, a bitfield with none of bits 0 to 9 set is still written.
            // This lets OnDeserialize always read it first.
            writer.WritePackedUInt32(syncVarDirtyBits);
        }

        // False tells the caller that no field value was written.
        return writingData;
    }


    //Network deserialization has two phases:
    // 1. dirty bitfield
    // 2. variable chunks - uses dirty field to determine if chunk belongs here
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // Fields are assigned directly here with no hooks, so the static mirrors are left for
        // OnStartClient to set.
        if (initialState)
        {
            //read ALL my SyncVars
            customGame = reader.ReadBoolean();
            fuelConsumptionModifier = reader.ReadSingle();
            startingTorpedoes = (int)reader.ReadPackedUInt32();
            startingSubHealth = (int)reader.ReadPackedUInt32();
            startingPlayerHealth = (int)reader.ReadPackedUInt32();
            safeDynamite = reader.ReadBoolean();
            startWithBackpack = reader.ReadBoolean();
            awakenedMode = reader.ReadBoolean();
            allowMidGameJoining = reader.ReadBoolean();
            playersReplaceBots = reader.ReadBoolean();
            return;
        }

        //VERY IMPT: ALWAYS MUST BE THE VERY FIRST CALL OF THIS FUNCTION OR SERIALIZATIONS
        //  WILL BE EXPECTED INCORRECTLY AND BE INTERPRETED INCORRECTLY
        int dirtyBits = (int)reader.ReadPackedUInt32();

        // Values are read in ascending bit order, the same order OnSerialize writes them. A block
        // that is skipped or reordered would misread every value after it.
        if ((dirtyBits & 1 << 0) != 0)
        {
            //read data
            SetCustomGame(reader.ReadBoolean());
        }
        if ((dirtyBits & 1 << 1) != 0)
        {
            //read data
            fuelConsumptionModifier = reader.ReadSingle();
        }
        if ((dirtyBits & 1 << 2) != 0)
        {
            //read data
            startingTorpedoes = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 1 << 3) != 0)
        {
            //read data
            startingSubHealth = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 1 << 4) != 0)
        {
            //read data
            startingPlayerHealth = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 1 << 5) != 0)
        {
            //read data
            safeDynamite = reader.ReadBoolean();
        }
        if ((dirtyBits & 1 << 6) != 0)
        {
            //read data
            startWithBackpack = reader.ReadBoolean();
        }
        if ((dirtyBits & 1 << 7) != 0)
        {
            //read data
            SetAwakenedModeStatic(reader.ReadBoolean());
        }
        if ((dirtyBits & 1 << 8) != 0)
        {
            //read data
            SetAllowMidgameJoining(reader.ReadBoolean());
        }
        if ((dirtyBits & 1 << 9) != 0)
        {
            //read data
            SetPlayersReplaceBots(reader.ReadBoolean());
        }
    }
}
