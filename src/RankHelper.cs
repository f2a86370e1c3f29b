/*
 * Keeps one scene-wide RankHelper, set in Start, whose array maps a rank number to a RankStorage
 * sprite and name. GetRank indexes the array directly and throws outside its bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankHelper : MonoBehaviour
{
    public RankStorage[] ranks;
    public static RankHelper singleton = null;

    // Start is called before the first frame update
    void Start()
    {
        if(singleton == null)
        {
            singleton = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public RankStorage GetRank(int rank)
    {
        return ranks[rank];
    }
}

[System.Serializable]
public class RankStorage
{
    public Sprite rankImage;
    public string rankName;
}
