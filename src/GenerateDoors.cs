using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public partial class GenerateDoors : MonoBehaviour {

    public GameObject doorPrefab;
    public Vector3 doorOnePos;
    public Vector3 doorTwoPos;
    public Vector3 doorThreePos;
    public Vector3 doorFourPos;
    public Vector3 doorFivePos;
    GameObject doorOne;
    GameObject doorTwo;
    GameObject doorThree;
    GameObject doorFour;
    GameObject doorFive;


    // Use this for initialization
    void Start () {
        // Started by string name, so renaming CheckForServer breaks this only at runtime.
        StartCoroutine("CheckForServer");

    }

    System.Collections.IEnumerator CheckForServer()
    {
        // We can't create the doors until we know we're the server, so wait
        // until the local player networking exists and is the server.
        while (NetworkManagerBehavior.myPlayerNetworking == null || !NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            // Polls once per frame. On a client isServer never becomes true, so the loop never
            // exits and the doors are created only on the server.
            yield return null;
        }
        CreateDoors();
    }
    void CreateDoors()
    {

        // We need to insantiate all of the doors.
        doorOne = Instantiate(doorPrefab, transform.position,Quaternion.identity);
        // Each door is parented first and then given its local position, so the door positions are
        // relative to this object, not to world space.
        doorOne.transform.parent = transform;
        doorOne.transform.localPosition = doorOnePos;
        
        doorTwo = Instantiate(doorPrefab, transform.position, Quaternion.identity);
        doorTwo.transform.parent = transform;
        doorTwo.transform.localPosition = doorTwoPos;

        doorThree = Instantiate(doorPrefab, transform.position, Quaternion.identity);
        doorThree.transform.parent = transform;
        doorThree.transform.localPosition = doorThreePos;

        doorFour = Instantiate(doorPrefab, transform.position, Quaternion.identity);
        doorFour.transform.parent = transform;
        doorFour.transform.localPosition = doorFourPos;

        doorFive = Instantiate(doorPrefab, transform.position, Quaternion.identity);
        doorFive.transform.parent = transform;
        doorFive.transform.localPosition = doorFivePos;
        
        // We also have to Spawn them on the server, for that is how Network Manager works
        NetworkServer.Spawn(doorOne);
        NetworkServer.Spawn(doorTwo);
        NetworkServer.Spawn(doorThree);
        NetworkServer.Spawn(doorFour);
        NetworkServer.Spawn(doorFive);



    }

}
