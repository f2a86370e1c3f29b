using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Resets localScale to its Start value every frame; scaling through a parent still applies, since
/// only localScale is checked.
/// </summary>
public class PlayerNameBehavior : MonoBehaviour
{
    //Scale of name tag, to check against if scale changed, to revert back to normal
    Vector3 myScale;
    // Start is called before the first frame update
    void Start()
    {
        //Sets initlal localScael to get base one every start
        myScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        //Check if localscale is different, if so change to orginal
        if(transform.localScale!=myScale)
            transform.localScale = myScale;
    }
}
