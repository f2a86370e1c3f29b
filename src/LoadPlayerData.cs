using UnityEngine;

public class LoadPlayerData : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
      // Awake runs before any Start in the scene, so item data is ready when others read it.
      PublicItemVariables.LoadItemData();
    }

}
