/*
 * Animates a smashed crate: child pieces fly outward, and after three seconds all pieces fade
 * together, then the object is removed. Networked copies are destroyed through a server command,
 * others locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CrateSmashedBehavior : MonoBehaviour
{
    Rigidbody2D[] childRBs;
    SpriteRenderer[] childSprites;

    // Use this for initialization
    void Start()
    {
        childRBs = GetComponentsInChildren<Rigidbody2D>();
        childSprites = GetComponentsInChildren<SpriteRenderer>();

        foreach(Rigidbody2D childRB in childRBs)
        {
            // Velocity is twice the piece's local offset, so a piece at (0.5, -0.25) moves at (1,
            // -0.5), away from the crate's centre.
            Vector2 dirToLocalPos3D = (Vector2)childRB.gameObject.transform.localPosition;
            dirToLocalPos3D *= 2;
            childRB.velocity = dirToLocalPos3D;
        }

        Invoke("StartFade", 3f);
    }

    IEnumerator FadeCrateParticles()
    {
        // The first sprite's alpha drives the fade for every piece; each frame closes 2.5% of the
        // gap to zero, so from 1 it falls below 0.01 after about 182 frames.
        while (childSprites[0].color.a > 0.01f)
        {
            Color tempCol = childSprites[0].color;
            tempCol.a = Mathf.Lerp(tempCol.a, 0f, 0.025f);
            foreach (SpriteRenderer sRend in childSprites)
            {
                sRend.color = tempCol;
            }
            yield return null;
        }
        
        DestroySelf();
    }

    void StartFade()
    {
        StartCoroutine("FadeCrateParticles");
    }

    void DestroySelf()
    {
        NetworkIdentity tempNID = GetComponent<NetworkIdentity>();
        if (tempNID != null)
        {
            // Only the server instance requests network destruction; a client's networked copy
            // does nothing here.
            if (tempNID.isServer)
            {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(this.gameObject);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
