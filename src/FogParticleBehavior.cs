/*
 * Keeps a fog sprite drifting near the submarine. Initialize picks a sprite, a fade speed and a
 * horizontal drift, places the sprite at a random offset from the submarine and fades it in.
 * Update moves it each frame. Once it strays past maxDistFromSub on either axis, Update fades it
 * out and re-initializes it 0.3 s later.
 */
using System;
using System.Collections;
using UnityEngine;
public partial class FogParticleBehavior : MonoBehaviour
{
    private GameObject sub;
    public Vector2 maxDistFromSub;
    [Header("Needs to be Rigged")]
    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    [Header("Control Options")]
    public float minFade;
    public float maxFade;
    private float fade;
    public float maxAlpha = 0.9f;
    public float maxXVelocity = 0.1f;
    private float velocity;

    
    // Use this for initialization
    void Start ()
    {
        sub = GameControllerBehavior.submarine;
        Initialize();
        StartCoroutine(FadeIn());
	}
	
    void OnDestroy()
    {
        // Cancels a pending Initialize, so it cannot run after the object is gone.
        CancelInvoke();
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update () 
    {
        Vector3 dist = transform.position - sub.transform.position;
        if (Mathf.Abs(dist.x) > maxDistFromSub.x || Mathf.Abs(dist.y) > maxDistFromSub.y)
        {
            StartCoroutine(FadeOut());
            Invoke("Initialize", .3f);            
        }
        // velocity is added once per frame, so drift is measured in units per frame.
        transform.position = new Vector3(transform.position.x + velocity, transform.position.y);            
    }

    IEnumerator FadeIn()
    {
        Color srCol = spriteRenderer.color;
        float alpha = 0;        
        spriteRenderer.color = new Color(srCol.r, srCol.g, srCol.b, alpha);
        // Fading in stops near 0.8; with fade 0.01 that takes about 80 frames.
        while(alpha < 0.8f)
        {
            yield return null;            
            alpha += fade;
            spriteRenderer.color = new Color(srCol.r, srCol.g, srCol.b, alpha);
        }
    }

    IEnumerator FadeOut()
    {
        Color srCol = spriteRenderer.color;
        float alpha = 0.9f;
        spriteRenderer.color = new Color(srCol.r, srCol.g, srCol.b, alpha);
        while (alpha > 0)
        {
            yield return null;            
            // Fades out three times faster than fading in: from 0.9 with fade 0.01, it takes about
            // 30 frames.
            alpha -= fade * 3;
            spriteRenderer.color = new Color(srCol.r, srCol.g, srCol.b, alpha);
        }
    }

    private void Initialize()
    {
        int spriteIndex = UnityEngine.Random.Range(0, sprites.Length);
        spriteRenderer.sprite = sprites[spriteIndex];
        fade = UnityEngine.Random.Range(minFade, maxFade);

        Vector3 newPos = new Vector3();
        // Offsets span only ±half the limit, so a new position starts well inside range. For
        // example, (20, 10) gives x within ±10 and y within ±5.
        newPos.x = UnityEngine.Random.Range(-maxDistFromSub.x / 2, maxDistFromSub.x / 2);
        newPos.y = UnityEngine.Random.Range(-maxDistFromSub.y / 2, maxDistFromSub.y / 2);
        transform.position = sub.transform.position + newPos;

        velocity = UnityEngine.Random.Range(-maxXVelocity, maxXVelocity);
        StartCoroutine(FadeIn());
    }
}
