using UnityEngine;

public partial class TwitchBehavior : MonoBehaviour
{
    public float minRotate = 0f;
    public float breakTimeMin = .25f;
    public float breakTimeMax = .7f;
    public float maxRotate = 180f;
    public float rotateThresholdDistance = 8; //within this distance it twitches, more strongly the closer the submarine is
    private GameObject submarine;


    // Use this for initialization
    void Start()
    {
        submarine = GameControllerBehavior.submarine;
        Invoke("Twitch", Random.Range(breakTimeMin, breakTimeMax));
    }

    /// <summary>
    /// Twitch reschedules itself only while the object is active; once it is inactive the chain
    /// stops for good.
    /// </summary>
    void Twitch()
    {
        if (gameObject != null && gameObject.activeSelf)
        {
            float modifiedMinRotate = minRotate;
            float modifiedMaxRotate = maxRotate;
            if (submarine != null)
            {
                float distance = Vector2.Distance(transform.position, submarine.transform.position);

                //if greater than the threshold distance, do not rotate at all, otherwise it will be
                //a percentage rotated based on distance
                if (distance > rotateThresholdDistance)
                {
                    modifiedMinRotate = 0f;
                    modifiedMaxRotate = 0f;
                }
                else
                {
                    //some decimal between 0-1.3 signifying the percentage twitchy at the given distance
                    float distancePercentage = rotateThresholdDistance - distance;
                    distancePercentage /= rotateThresholdDistance;
                    distancePercentage *= 1.3f;

                    modifiedMinRotate *= distancePercentage;
                    modifiedMaxRotate *= distancePercentage;
                }
            }
            else
            {
                // Retries the lookup; this twitch uses the unscaled range.
                submarine = GameControllerBehavior.submarine;
            }

            transform.Rotate(new Vector3(0, 0, Random.Range(modifiedMinRotate, modifiedMaxRotate)));
            Invoke("Twitch", Random.Range(breakTimeMin, breakTimeMax));
        }
    }
}
