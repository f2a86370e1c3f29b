/*
 * Forwards this object's two animator events to the vent behavior's matching attack start and end
 * handlers.
 */
using UnityEngine;

public class EruptingShellVentAnimatorBehavior : MonoBehaviour
{
    public VolcanicVentBehavior ventBehavior;

    public void AnimatorAttackEvent()
    {
        ventBehavior.AnimatorAttackEvent();
    }

    public void AnimatorEndAttackEvent()
    {
        ventBehavior.AnimatorAttackEndEvent();
    }
}
