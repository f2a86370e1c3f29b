/*
 * Serializable record of a player's chosen appearance, holding an index and a name for each
 * costume part and for gender, plus the player's name and pet.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCostumeData {
    public int attireIndex;
    public int skinIndex;
    public int noseIndex;
    public int mouthIndex;
    public int headIndex;
    public int hairIndex;
    public int facialHairIndex;
    public int hatIndex;
    public int gender;
    public string playerName;
    public string attireName;
    public string skinName;
    public string noseName;
    public string mouthName;
    public string headName;
    public string hairName;
    public string facialHairName;
    public string hatName;
    public string genderName;
    public PetType pet;
}
