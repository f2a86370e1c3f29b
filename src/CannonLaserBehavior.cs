/*
 * Each frame, the laser light is turned on only when sub stats exist, the laser mod is on, and the
 * cannon's power console has power above zero. The console is fetched lazily from the cannon, and
 * until it is found the light keeps whatever state it had.
 */
using UnityEngine;

public partial class CannonLaserBehavior : MonoBehaviour {
    public CannonBehaviour myCannon;
    WeaponsPowerConsoleBehavior myPowerConsole;
    public GameObject laserLight;

    void LateUpdate(){
        if (GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.laserMod)
        {
            if (myPowerConsole != null)
            {
                if (myPowerConsole.powerAmount > 0)
                {
                    laserLight.SetActive(true);
                }
                else
                {
                    laserLight.SetActive(false);
                }
            }
            else if(myCannon.powerConsole != null)
            {
                myPowerConsole = myCannon.powerConsole;
            }
        }
        else
        {
            laserLight.SetActive(false);
        }
    }
}
