/*
 * Spawns and steers a school of fish around the submarine. After a random delay it instantiates
 * the colony, hands each fish the shared list and this controller, and sets one common sprite. New
 * destinations are picked near the submarine and pushed to every fish, and a school that drifts
 * too far above the submarine is moved back below it. The submarine reference is cached by an
 * UpdateDestination call that finds it missing; only later calls move the destination.
 */
using UnityEngine;

public partial class Fish_Controller_Behavior : MonoBehaviour {
    public float x_range = 150;
    public float y_range = 150;

    public int min_fish = 1;
    public int max_fish = 15;

    public float reset_distance = 80;

    public GameObject fish;

    private System.Collections.Generic.List<GameObject> colony;
    private GameObject submarine;

    private int numFish = 1;

    void Start() {
        // Integer Random.Range excludes the maximum, so the defaults give 1 to 14 fish.
        numFish = Random.Range(min_fish, max_fish);
        Invoke("MakeColony", 3 + Random.Range(0f,2f));

        // With no submarine cached yet, this call only fetches it.
        UpdateDestination();
    }

    void Update() {
        if (colony!=null && colony.Count>0 && submarine!=null) {
            float avey = 0.0f;
            foreach (GameObject fishObject in colony) {
                avey += (fishObject.transform.position.y - submarine.transform.position.y);
            }
            avey /= (float)colony.Count;
            // Average height of the fish above the submarine; at reset_distance or more, every
            // fish is moved to reset_distance below it.
            if (avey >= reset_distance) {
                foreach (GameObject fishObject in colony) {
                    fishObject.transform.position = new Vector2(fishObject.transform.position.x, (submarine.transform.position.y - reset_distance));
                }
                UpdateDestination();
            }
        }
    }

    private void MakeColony() {
        colony = new System.Collections.Generic.List<GameObject>();
        for (int i = numFish, j = 0; j < i; j++) {
            float tempX, tempY, tempZ;
            // Integer offsets from -10 to 9 on each axis.
            tempX = transform.position.x + Random.Range(-10, 10);
            tempY = transform.position.y + Random.Range(-10, 10);
            tempZ = transform.position.z + Random.Range(-10, 10);
            Vector3 fishPos = new Vector3(tempX, tempY, tempZ);

            GameObject newFish = Instantiate(fish, fishPos, transform.rotation);
            colony.Add(newFish);
        }

        Vector2 startDestination = new Vector2(transform.position.x , transform.position.y);

        foreach (GameObject fishObject in colony) {
            FishBehavior fish = fishObject.GetComponent<FishBehavior>();
            fish.SetGroup(colony, this);
            fish.SetDestination(startDestination);
        }
        
        UpdateColonySprite();
    }

    public void UpdateColonySprite() {
        
        Sprite sp = null;
        if (colony.Count > 0)
        {
            FishBehavior firstFish = colony[0].GetComponent<FishBehavior>();
            // The first fish's water type decides one sprite for the whole colony; an empty colony
            // leaves the sprite null.
            sp = firstFish.FishSpriteSwitch();
        }

        foreach (GameObject fishObject in colony)
        {
            FishBehavior fish = fishObject.GetComponent<FishBehavior>();
            fish.SetSprite(sp);
        }
    }

    public void UpdateDestination() {
        float dx = Random.Range(-x_range/2, x_range/2);
        float dy = Random.Range(-y_range/2, y_range/2);

        if (submarine != null) {
            // x lies within half of x_range of the submarine, and y is near it but capped at -30.
            // Example: submarine y of -10 and dy of 40 give 30, which is capped to -30.
            Vector2 fishDestination = new Vector2(submarine.transform.position.x + dx, Mathf.Min(-30, submarine.transform.position.y + dy));

            foreach (GameObject fishObject in colony) {
                FishBehavior fish = fishObject.GetComponent<FishBehavior>();
                fish.SetDestination(fishDestination);
            }
        } else {
            submarine = GameControllerBehavior.submarine;
        }

    }
}
