/*
 * Swaps this object's sprite between occupiedSprite (TurnRed) and availableSprite (TurnGreen).
 * Console calls these on Engage and Disengage, and spriteRenderer is fetched in Start.
 */
using UnityEngine;

public class ConsoleOccupiedLightBehavior : MonoBehaviour
{
    public Sprite occupiedSprite;
    public Sprite availableSprite;
    public SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
    }

    public void TurnRed()
    {
        spriteRenderer.sprite = occupiedSprite;
    }

    public void TurnGreen()
    {
        spriteRenderer.sprite = availableSprite;
    }

}
