using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractableCaveSubBehavior : MonoBehaviour {
    private SpriteRenderer myRenderer;
    [Tooltip("These correspond to the different types of vessels")]
    public Sprite[] submarineSprites;

    void Start() {
        myRenderer = GetComponent<SpriteRenderer>();

        // selectedVesselIndex must index into submarineSprites, one sprite per vessel type.
        myRenderer.sprite = submarineSprites[LobbyManagerBehavior.selectedVesselIndex];

        //so this sub responds to being set in single player mode too
        GameControllerBehavior.caveSubmarine = this;
        StartCoroutine(EnsureCorrectSprite());
    }

    void OnDestroy() {
        StopAllCoroutines();

        //so this sub responds to being set in single player mode too
        GameControllerBehavior.caveSubmarine = null;
    }

    /// <summary>
    /// Every 3 seconds reapplies the vessel sprite and re-registers as caveSubmarine, so later
    /// changes show; stops once this component is disabled or inactive.
    /// </summary>
    IEnumerator EnsureCorrectSprite() {
        while (this.isActiveAndEnabled) { //while this object is on the interior...
            myRenderer = GetComponent<SpriteRenderer>();
            myRenderer.sprite = submarineSprites[LobbyManagerBehavior.selectedVesselIndex];
            GameControllerBehavior.caveSubmarine = this; //so this sub responds to being set in single player mode too
            yield return new WaitForSeconds(3f);
        }
    }
}
