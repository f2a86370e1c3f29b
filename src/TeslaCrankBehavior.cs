/*
 * A hold-to-charge weapon. A ready Action starts the Charge coroutine, which raises currentCharge
 * by one each interval up to maxCharge while charging is true. ItemUpdate shows the level every
 * frame through the power cell sprite and the lights. ActionUp stops charging, kicks the arm back
 * in proportion to the charge, spawns a pulse carrying that charge and resets it to zero. For the
 * local player, both press and release are also sent as network commands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeslaCrankBehavior : WeaponParent
{
    [Header("Rig these up")]
    public Transform weaponEnd;
    public Animator myAnimator;
    public SpriteRenderer powerCellRenderer;
    public Sprite sprite0;
    public Sprite sprite1;
    public Sprite sprite2;
    public Sprite sprite3;
    public AudioSource chargeUpSound;
    public AudioSource crankingSound;
    public GameObject light1;
    public GameObject light2;
    public GameObject light3;
    public GameObject lightningParticlesPowerCell;
    public GameObject pulsePrefab;

    [Header("Watch for debugging")]
    public int currentCharge = 0;
    public bool charging = false;

    [Header("Adjustable Settings")]
    public float timeBetweenChargeIncease = 3.3f;
    public int damagePerCharge = 10;
    public int maxCharge = 3;

    [Range(-360f, 360f)]
    public float kickBackAmount = 30f; // in Unity's rotation value, straight down is 90f

    private Coroutine chargeRoutine;

    //From BasicWeaponBehavior
    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.aim;
    }

    protected override HashSet<string> SetInteractableObjects()
    {
        return new HashSet<string> { "InteriorEnemy", "InteractableWall", "InteractableGround" };
    }
    public override void Unequip()
    {
        base.Unequip();
        // Clears any stored charge, so the next equip starts empty, and halts the cranking
        // animation.
        currentCharge = 0;
        crankingSound.Stop();
        myAnimator.speed = 0;
    }
    public override void Action()
    {
        if (shootReady == true)
        {
            ResetShoot();
            charging = true;
            // Stops any earlier Charge routine, so only one coroutine ever raises the charge.
            if (chargeRoutine != null)
            {
                StopCoroutine(chargeRoutine);
                chargeRoutine = null;
            }
            if (isMyPlayer)
            {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdActionTeslaCrank(NetworkManagerBehavior.myLocalPlayer);
            }
            // forced the start of the chargeRoutine to begin 
            chargeRoutine = StartCoroutine(Charge());
            myAnimator.speed = 1f;
        }
    }

    protected override void ItemUpdate()
    {
        base.ItemUpdate();
        // Charges above 3 fall to the default case and show the same full display as 3.
        switch (currentCharge)
        {
            case 0:
                powerCellRenderer.sprite = sprite0;
                light1.SetActive(false);
                light2.SetActive(false);
                light3.SetActive(false);
                lightningParticlesPowerCell.SetActive(false);
                break;
            case 1:
                powerCellRenderer.sprite = sprite1;
                light1.SetActive(true);
                light2.SetActive(false);
                light3.SetActive(false);
                lightningParticlesPowerCell.SetActive(true);
                break;
            case 2:
                powerCellRenderer.sprite = sprite2;
                light1.SetActive(true);
                light2.SetActive(true);
                light3.SetActive(false);
                lightningParticlesPowerCell.SetActive(true);
                break;
            case 3:
                powerCellRenderer.sprite = sprite3;
                light1.SetActive(true);
                light2.SetActive(true);
                light3.SetActive(true);
                lightningParticlesPowerCell.SetActive(true);
                break;
            default:
                powerCellRenderer.sprite = sprite3;
                light1.SetActive(true);
                light2.SetActive(true);
                light3.SetActive(true);
                lightningParticlesPowerCell.SetActive(true);
                break;
        }
    }

    private void ArmKickBack()
    {
        // kick the arm back
        Vector3 originalRot = arm.transform.localRotation.eulerAngles;
        // With kickBackAmount 30 and charge 2, the arm's z rotation grows by 60 degrees; at charge
        // 0 it does not move.
        Vector3 newRot = new Vector3(originalRot.x, originalRot.y, originalRot.z + (kickBackAmount * currentCharge));
        arm.transform.localEulerAngles = newRot;
    }

    public override void ActionUp()
    {
        if (isMyPlayer)
        {
            NetworkManagerBehavior.myPlayerNetworking.CallCmdActionUpTeslaCrank(NetworkManagerBehavior.myLocalPlayer);
        }
        // Runs before the charge is reset below, so the kick matches the charge being released.
        ArmKickBack();
        if (chargeRoutine != null)
        {
            StopCoroutine(chargeRoutine);
            chargeRoutine = null;
        }
        charging = false;
        // Releasing with no charge spawns no pulse.
        if (currentCharge > 0)
        {
            GameObject chargedPulse = Instantiate(pulsePrefab, weaponEnd.position, Quaternion.identity);
            TeslaCrankPulseBehavior crankPulseBehavior = chargedPulse.GetComponent<TeslaCrankPulseBehavior>();
            // The pulse reads chargeAmount in its Start, which runs after this assignment, so its
            // size, pitch and damage follow this value.
            crankPulseBehavior.chargeAmount = currentCharge;
            crankPulseBehavior.isMyPlayer = isMyPlayer;
            currentCharge = 0;
        }
        crankingSound.Stop();
        myAnimator.speed = 0;
    }

    private IEnumerator Charge()
    {
        crankingSound.Play();
        while (charging)
        {
            // The first increment comes only after a full wait, so a press shorter than
            // timeBetweenChargeIncease yields no charge.
            yield return new WaitForSeconds(timeBetweenChargeIncease);
            // Once at maxCharge, the loop keeps waiting without adding charge or playing the sound
            // until release clears charging.
            if (currentCharge < maxCharge)
            {
                currentCharge += 1;
                chargeUpSound.Play();
            }
        }
    }
}
