/*
 * Each frame, turns the submarine's light power level from SubStats (0 to 3) into a target alpha
 * and scale for this light sprite. It applies a random flicker to the scale and eases both values
 * toward their targets. Level 0 switches the submarine sprite to the unlit version and level 1 to
 * the lit one. The light-on sound plays once each time the level goes from 0 to 1.
 */
using UnityEngine;

public partial class SubmarineLightBehavior : MonoBehaviour
{
    [Header("Power mutlipliers are scale factors for the sub light")]
	[Range(0.1f, 5.0f)]public float power1Multiplier, power2Multiplier, power3Multiplier;
	[Range(0.0f, 1.0f)]public float power1Alpha, power2Alpha, power3Alpha;
	[Range(0.5f, 1.0f)]public float flickerMinMultiplier;
	[Range(1.0f, 2.0f)]public float flickerMaxMultiplier;
	/// <summary>
	/// This is the share of the remaining gap closed each frame, so the speed depends on frame
	/// rate. With 0.1, alpha moves from 0 toward 0.8 and reaches 0.08 after one frame.
	/// </summary>
	[Range(0.015f, 0.5f)]public float lerpSpeed;
	SpriteRenderer myRenderer;
	SubStats subStats;
	Vector3 originalScale;

    public Sprite subUnlitSprite;//new sprites for main sub rig for flickering lights
    public Sprite subLitSprite;
    [SerializeField] private SpriteRenderer submarineSpriteRenderer;//might need to find this reference
    AudioSource lightsOnSound;
    bool lightsOnSoundPlayed;

    public bool submarineSpriteChanger;//turn this off for subs that dont have or use the spriteRenderers set up

	void Start()
	{
		myRenderer = GetComponent<SpriteRenderer>();
		// Captured once, so every power level scales from the starting size rather than
		// compounding.
		originalScale = transform.localScale;

        // Retries every 0.2 s until GameControllerBehavior has its SubStats.
        FindSubStats();

        lightsOnSound = GetComponent<AudioSource>();//hope there's only one of these on the sublight prefab
	}

	void Update()
	{
        // The submarine may spawn after this light, so the renderer is looked up each frame until
        // it is found.
        if (submarineSpriteChanger && submarineSpriteRenderer == null && GameControllerBehavior.submarine != null)
        {
            FindSubmarineRenderer();
        }

		// These defaults keep the current alpha and scale for any level outside 0 to 3. Level 0
		// only changes alpha, so its scale target stays the current scale and only the flicker
		// applies to it.
		float newAlpha = myRenderer.color.a;
		Vector3 newScale = transform.localScale;
        if (subStats != null)
        {
            if (!submarineSpriteChanger || submarineSpriteRenderer != null)//if it's null, it may just be too early to find it, so don't do anything yet until it's found
            {
                switch (subStats.subLightsPower)
                {
                    case 0:
                        newAlpha = 0.0f;
                        // Resetting at level 0 is the only thing that re-arms the sound, so going
                        // between 2 and 1 does not replay it.
                        lightsOnSoundPlayed = false;
                        if (submarineSpriteChanger && submarineSpriteRenderer.sprite != subUnlitSprite)
                        {
                            submarineSpriteRenderer.sprite = subUnlitSprite;
                        }
                        break;
                    case 1:
                        newAlpha = power1Alpha;
                        newScale = originalScale * power1Multiplier;

                        //use newer multiplier if resource stat is upgraded
                        if (GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.lightUpgrade)
                        {
                            // The upgrade doubles alpha and raises scale by a quarter. For
                            // example, power1Alpha 0.4 becomes 0.8, and power1Multiplier 2 becomes
                            // 2.5.
                            newAlpha *= 2.0f;
                            newScale = originalScale * (power1Multiplier * 1.25f);
                        }

                        if (!lightsOnSoundPlayed && lightsOnSound != null)
                        {
                            lightsOnSound.Play();
                            lightsOnSoundPlayed = true;
                        }
                        if (submarineSpriteChanger && submarineSpriteRenderer.sprite != subLitSprite)
                        {
                            submarineSpriteRenderer.sprite = subLitSprite;
                        }
                        break;
                    case 2:
                        newAlpha = power2Alpha;
                        newScale = originalScale * power2Multiplier;
                        break;
                    case 3:
                        newAlpha = power3Alpha;
                        newScale = originalScale * power3Multiplier;
                        break;
                }

                // A new random factor is drawn every frame. With min 0.8 and max 1.2, the target
                // scale swings between 80% and 120%, and the lerp smooths this into a flicker.
                float randomMultiplier = Random.Range(flickerMinMultiplier, flickerMaxMultiplier);
                newScale *= randomMultiplier;

                transform.localScale = Vector3.Lerp(transform.localScale, newScale, lerpSpeed);
                Color newColor = myRenderer.color;
                newColor.a = Mathf.Lerp(myRenderer.color.a, newAlpha, lerpSpeed);
                myRenderer.color = newColor;
            }
        }
	}

	void FindSubStats()
	{
		subStats = GameControllerBehavior.subStats;
		if (subStats == null)
		{
			Invoke("FindSubStats", 0.2f);
		}
	}

    void FindSubmarineRenderer()
    {
        if (GameControllerBehavior.submarine != null && GameControllerBehavior.submarine.GetComponent<SpriteRenderer>() != null)
        {
            submarineSpriteRenderer = GameControllerBehavior.submarine.GetComponent<SpriteRenderer>();
        }
    }
}
