/*
 * Makes a pet trail a follow point, moving 1/lerpSpeed of the remaining gap each frame and
 * snapping onto the point when the squared distance exceeds popBackDistance. Setting the follow
 * point teleports the pet there. A pet destroys itself when its point is null, or 0.1 s after
 * Awake when another pet shares its point.
 */
using UnityEngine;

public class PetBehavior : MonoBehaviour {

    [Header("Control Options")]
    public PetType petType;

    /// <summary>
    /// This is the number of names declared in PetType.
    /// </summary>
    public static int petTypeLength
    {
        get { return System.Enum.GetNames(typeof(PetType)).Length; }
    }

    private Transform _playerPetPointToFollow;
    public Transform playerPetPointToFollow
    {
        get
        {
            return _playerPetPointToFollow;
        }
        set
        {
            transform.position = value.position;
            _playerPetPointToFollow = value;
        }
    }

    public float lerpSpeed = 15f;
    public float popBackDistance = 12.25f;

    void Awake()
    {
        Invoke("CheckForOtherPets", 0.1f);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        CancelInvoke();
    }

    // Check for other players set the same players
    // destory this if another is present
    void CheckForOtherPets()
    {
        PetBehavior[] behaviors = FindObjectsOfType<PetBehavior>();

        foreach(PetBehavior pb in behaviors)
        {
            if (pb == this)
            {
                continue;
            }

            if (pb.playerPetPointToFollow == playerPetPointToFollow)
            {
                Destroy(this.gameObject);
            }
        }
    }

    void Update()
    {
        if (playerPetPointToFollow != null)
        {
            Vector3 diff = playerPetPointToFollow.position - transform.position;
            // The step depends on frame rate. For example, a gap of 3 with a lerpSpeed of 15 moves
            // the pet 0.2 this frame.
            transform.position += (diff / lerpSpeed);

            // The comparison is squared, so 12.25 means a distance of 3.5.
            if ((transform.position - playerPetPointToFollow.position).sqrMagnitude > popBackDistance)
            {
                transform.position = playerPetPointToFollow.position;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
