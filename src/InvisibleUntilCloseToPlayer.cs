/*
 * Keeps all child sprites invisible until the local player comes close, then fades them toward
 * their original alpha. It fades them back out when the player leaves. Original colors are
 * captured once in Start, and each frame eases every renderer's alpha toward either that value or
 * zero.
 */
using UnityEngine;

public partial class InvisibleUntilCloseToPlayer : MonoBehaviour {

    SpriteRenderer[] allRenderers;
    /// <summary>
    /// Parallel to allRenderers by index. It holds each sprite's original alpha as the fade-in
    /// target.
    /// </summary>
    Color[] allSpriteColors;
    public float fadeSpeed = 2f;
    public float distForFadeIn = 10f;
    GameObject myPlayer;

	// Use this for initialization
	void Start () {
        allRenderers = GetComponentsInChildren<SpriteRenderer>();
        allSpriteColors = new Color[allRenderers.Length];

        if (allSpriteColors.Length > 0)
        {
            for (int i = 0; i < allRenderers.Length; i++)
            {
                allSpriteColors[i] = allRenderers[i].color;

                Color tempColor = allRenderers[i].color;
                // Sprites start fully transparent.
                tempColor.a = 0f;
                allRenderers[i].color = tempColor;
            }
        }
        else {
            Debug.LogError("Couldn't make a Color array for all sprite renders in InvisibelUntilCloseToPlayer.cs");
        }

        // The local player may not exist yet, so Update keeps retrying the lookup and skips the
        // frame while it is null.
        myPlayer = NetworkManagerBehavior.myLocalPlayer;
    }
	
    // Update is called once per frame
    void Update() {
        if (myPlayer == null) {
            myPlayer = NetworkManagerBehavior.myLocalPlayer;
            if (myPlayer == null) return;
        }

        // Compares squared distance with distForFadeIn. With the default 10, fading in starts
        // within about 3.16 units.
        if ((transform.position - myPlayer.transform.position).sqrMagnitude < distForFadeIn) {
            FadeIn();
        }
        else {
            FadeOut();
        }
    }

    void FadeOut() {
        if (allSpriteColors.Length > 0 && allRenderers.Length > 0) {
            for (int i = 0; i < allRenderers.Length; i++) {
                Color tempColor = allRenderers[i].color;
                // Lerp moves a fraction of the remaining gap each frame. For example, with
                // fadeSpeed 2 at 60 fps it moves about 3%, so alpha approaches its target
                // gradually instead of reaching it exactly.
                tempColor.a = Mathf.Lerp(tempColor.a, 0f, Time.deltaTime * fadeSpeed);

                allRenderers[i].color = tempColor;
            }
        }
    }

    void FadeIn() {
        if (allSpriteColors.Length > 0 && allRenderers.Length > 0) {
            for (int i = 0; i < allRenderers.Length; i++) {
                Color tempColor = allRenderers[i].color;
                tempColor.a = Mathf.Lerp(tempColor.a, allSpriteColors[i].a, Time.deltaTime * fadeSpeed);

                allRenderers[i].color = tempColor;
            }
        }
    }
}
