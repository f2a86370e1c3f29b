/*
 * A serializable record of a relic's type, name and description, which the relic editor writes to
 * and reads from binary save files.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RelicData
{
    public string relicName = string.Empty;
    public string relicDescription = string.Empty;
    public RelicsController.RELIC_TYPE relicType;

    public RelicData(RelicsController.RELIC_TYPE relicType, string relicName, string relicDescription)
    {
        this.relicType = relicType;
        this.relicName = relicName;
        this.relicDescription = relicDescription;
    }
}
