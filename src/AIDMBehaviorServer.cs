/*
 * Replicates the eight synced fields of the director from server to clients. Each Network-prefixed
 * property writes its field through SetSyncVar with its own bit, 1 through 128, so the change is
 * flagged for the next update. OnSerialize then writes either every field for an initial state or
 * the dirty mask followed by only the flagged fields, and OnDeserialize reads them back in the
 * same order, so the two methods and the bit assignments must stay in step.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
 
public partial class AIDMBehavior : NetworkBehaviour
{
    private void UNetVersion()
    {
    }
 
    /// <summary>
    /// The setter stores the value through SetSyncVar and flags bit 1; the following properties use
    /// 2, 4, 8, 16, 32, 64 and 128 in declaration order. Server code assigns synced fields through
    /// these properties so the change is sent.
    /// </summary>
    public int NetworkwaterType1
    {
        get
        {
            return this.waterType1;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.waterType1, 1u);
        }
    }
 
    public int NetworkwaterType2
    {
        get
        {
            return this.waterType2;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.waterType2, 2u);
        }
    }
 
    public int NetworkwaterType3
    {
        get
        {
            return this.waterType3;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.waterType3, 4u);
        }
    }
 
    public int NetworkwaterType4
    {
        get
        {
            return this.waterType4;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.waterType4, 8u);
        }
    }
 
    public int NetworkwaterType5
    {
        get
        {
            return this.waterType5;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.waterType5, 16u);
        }
    }
 
    public int NetworkcurrentWaterType
    {
        get
        {
            return this.currentWaterType;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.currentWaterType, 32u);
        }
    }
 
    public int NetworknumTimesWaterLayerIncreased
    {
        get
        {
            return this.numTimesWaterLayerIncreased;
        }
        [param: In]
        set
        {
            base.SetSyncVar<int>(value, ref this.numTimesWaterLayerIncreased, 64u);
        }
    }
 
    public bool NetworkloopedGame
    {
        get
        {
            return this.loopedGame;
        }
        [param: In]
        set
        {
            base.SetSyncVar<bool>(value, ref this.loopedGame, 128u);
        }
    }
 
    /// <summary>
    /// With forceAll, every field goes out in a fixed order and true is returned; the reader's
    /// initial-state branch depends on that order.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            // Integers are cast to uint and packed; OnDeserialize casts them back to int.
            writer.WritePackedUInt32((uint)this.waterType1);
            writer.WritePackedUInt32((uint)this.waterType2);
            writer.WritePackedUInt32((uint)this.waterType3);
            writer.WritePackedUInt32((uint)this.waterType4);
            writer.WritePackedUInt32((uint)this.waterType5);
            writer.WritePackedUInt32((uint)this.currentWaterType);
            writer.WritePackedUInt32((uint)this.numTimesWaterLayerIncreased);
            writer.Write(this.loopedGame);
            return true;
        }
        // Otherwise the dirty mask is written once, just before the first changed field, followed
        // by each flagged field in bit order; flag records whether the mask has been written.
        bool flag = false;
        if ((this.syncVarDirtyBits & 1u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.waterType1);
        }
        if ((this.syncVarDirtyBits & 2u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.waterType2);
        }
        if ((this.syncVarDirtyBits & 4u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.waterType3);
        }
        if ((this.syncVarDirtyBits & 8u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.waterType4);
        }
        if ((this.syncVarDirtyBits & 16u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.waterType5);
        }
        if ((this.syncVarDirtyBits & 32u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.currentWaterType);
        }
        if ((this.syncVarDirtyBits & 64u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.numTimesWaterLayerIncreased);
        }
        if ((this.syncVarDirtyBits & 128u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(this.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(this.loopedGame);
        }
        // With nothing dirty the mask is still written, so the reader always finds one, and false
        // reports that no field changed.
        if (!flag)
        {
            writer.WritePackedUInt32(this.syncVarDirtyBits);
        }
        return flag;
    }
 
    /// <summary>
    /// Reads what OnSerialize wrote: the full set in the same order for the initial state,
    /// otherwise the mask and then each flagged field in bit order. Fields are assigned directly,
    /// so the receiving side sets no dirty bits.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.waterType1 = (int)reader.ReadPackedUInt32();
            this.waterType2 = (int)reader.ReadPackedUInt32();
            this.waterType3 = (int)reader.ReadPackedUInt32();
            this.waterType4 = (int)reader.ReadPackedUInt32();
            this.waterType5 = (int)reader.ReadPackedUInt32();
            this.currentWaterType = (int)reader.ReadPackedUInt32();
            this.numTimesWaterLayerIncreased = (int)reader.ReadPackedUInt32();
            this.loopedGame = reader.ReadBoolean();
            return;
        }
        // Example: a mask of 96 (32 + 64) reads currentWaterType and then
        // numTimesWaterLayerIncreased.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            this.waterType1 = (int)reader.ReadPackedUInt32();
        }
        if ((num & 2) != 0)
        {
            this.waterType2 = (int)reader.ReadPackedUInt32();
        }
        if ((num & 4) != 0)
        {
            this.waterType3 = (int)reader.ReadPackedUInt32();
        }
        if ((num & 8) != 0)
        {
            this.waterType4 = (int)reader.ReadPackedUInt32();
        }
        if ((num & 16) != 0)
        {
            this.waterType5 = (int)reader.ReadPackedUInt32();
        }
        if ((num & 32) != 0)
        {
            this.currentWaterType = (int)reader.ReadPackedUInt32();
        }
        if ((num & 64) != 0)
        {
            this.numTimesWaterLayerIncreased = (int)reader.ReadPackedUInt32();
        }
        if ((num & 128) != 0)
        {
            this.loopedGame = reader.ReadBoolean();
        }
    }
}
