/*
 * Fades every child sprite toward transparency each frame and destroys the object once faded, or
 * at once if it has no sprite.
 */
using UnityEngine;

    public class ExteriorDebrisBehavior : MonoBehaviour
    {
        public float disappearSpeed = 1f;

        void OnDisable()
        {
            StopAllCoroutines();
            CancelInvoke();
        }

        void LateUpdate()
        {
			SpriteRenderer[] spritesToFade = GetComponentsInChildren<SpriteRenderer>();
			if (spritesToFade != null && spritesToFade.Length > 0)
			{
                // Every sprite gets the first sprite's alpha stepped down by disappearSpeed per
                // second, so at 1 a fully opaque sprite drops below 0.01 in about 0.99 seconds.
                Color referenceColor = spritesToFade[0].color;
                float newAlpha = Mathf.MoveTowards(referenceColor.a, 0f, Time.deltaTime * disappearSpeed);
				foreach (SpriteRenderer aRenderer in spritesToFade)
				{
					Color newColor = aRenderer.color;
					newColor.a = newAlpha;
					aRenderer.color = newColor;
				}
				if (newAlpha < 0.01f)
				{
					DestroySelf();
				}
			}
			else
			{
				Destroy(gameObject);
			}
        }

        void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
