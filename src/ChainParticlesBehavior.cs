/*
 * Two seconds after Start, fades all child sprites together and then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainParticlesBehavior : MonoBehaviour
{
    private SpriteRenderer[] childRenderers;

    void Start()
    {
        childRenderers = this.GetComponentsInChildren<SpriteRenderer>();
        Invoke("StartFadeOut", 2);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void StartFadeOut()
    {
        StartCoroutine("FadeParticles");
    }

    IEnumerator FadeParticles()
    {
        while (childRenderers[0].color.a > .01f)
        {
            Color currentColor = childRenderers[0].color;
            // Alpha moves 5% toward zero each frame, so from 1 it takes about 90 frames (0.95^90 ≈
            // 0.0099) to pass the 0.01 cutoff.
            currentColor.a = Mathf.Lerp(currentColor.a, 0, .05f);
            foreach(SpriteRenderer childRenderer in childRenderers)
            {
                // Every renderer gets the first renderer's whole color, RGB included.
                childRenderer.color = currentColor;
            }
            yield return null;
        }
        Destroy(gameObject);
    }
}
