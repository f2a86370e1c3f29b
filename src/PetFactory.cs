/*
 * Holds an inspector list that maps each PetType to its item and prefab, and registers itself as
 * GameControllerBehavior.petFactory when that slot is empty; Update re-registers it whenever the
 * slot is null. GetPetInfo returns the first matching entry, returns null for PetType.None, and
 * returns null with a logged error when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetFactory : MonoBehaviour {

    [System.Serializable]
    public class PetInfo
    {
        public PetType petType;
        public PublicItemVariables.Items petItemEnum;
        public GameObject prefab;
    }

    public List<PetInfo> petList;

    void Start () {
		if (GameControllerBehavior.petFactory == null || GameControllerBehavior.petFactory.gameObject == null)
        {
            GameControllerBehavior.petFactory = this;
        }
    }

    public PetInfo GetPetInfo(PetType type)
    {
        if (type == PetType.None)
        {
            return null;
        }

        foreach(PetInfo info in petList)
        {
            if (info.petType == type)
            {
                return info;
            }
        }

        Debug.LogError("Could not find pet prefab for pet: " + type);
        return null;
    }

    public void Update()
    {
        if (GameControllerBehavior.petFactory == null)
        {
            GameControllerBehavior.petFactory = this;
        }
    }
}
