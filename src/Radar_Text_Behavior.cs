/*
 * Shows a two-line submarine status readout while tactical view is on, and an empty string while
 * it is off. Static TacticalViewBehavior events set the flag. Each Update with the flag set builds
 * the text from fuel, torpedo counts, weapons console power and the engine, light and shield power
 * in GameControllerBehavior.subStats. The scene's tubes, dispensers and consoles are found lazily
 * and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarTextBehavior : MonoBehaviour {

    public Text myText;

    private bool tacticalViewEnabled;

    private TorpedoTubeBehavior[] torpedoTubes;
    private TorpedoDispenserBehavior[] torpedoDispensers;
    private WeaponsPowerConsoleBehavior[] allWeaponsPowerConsoles;

    // Use this for initialization
    void Start () {
        TacticalViewBehavior.OnEnabledTacticalView += TacticalViewEnabled;
        TacticalViewBehavior.OnDisabledTacticalView += TacticalViewDisabled;
    }

    void OnDestroy()
    {
        TacticalViewBehavior.OnEnabledTacticalView -= TacticalViewEnabled;
        TacticalViewBehavior.OnDisabledTacticalView -= TacticalViewDisabled;
        CancelInvoke();
    }

    private void TacticalViewEnabled()
    {
        tacticalViewEnabled = true;
    }

    private void TacticalViewDisabled()
    {
        tacticalViewEnabled = false;
    }

    private void Update()
    {
        if (tacticalViewEnabled)
        {
            //wait until necessary scripts are ready to work with
            if (torpedoTubes != null && torpedoTubes.Length > 0
                && torpedoDispensers != null && torpedoDispensers.Length > 0)
            {
                // The readout waits until both tubes and dispensers have been found.
                float boost = GameControllerBehavior.subStats.boostJuice;
                int numLoadedTorpedoes = CountLoadedTorps();
                // The total is the torpedoes still in dispensers plus those loaded in tubes, so 6
                // in dispensers and 2 loaded shows TORPEDOES: 8 | LOADED: 2.
                int numTorpedoes = CountNumTorpedoes() + numLoadedTorpedoes;

                int weaponsPowerB = 0;
                // On the pass that first finds the consoles, WEAPONS reads 0 for that frame; later
                // frames sum powerAmount over the cached array.
                if (allWeaponsPowerConsoles == null || allWeaponsPowerConsoles.Length <= 0)
                {
                    allWeaponsPowerConsoles = FindObjectsOfType<WeaponsPowerConsoleBehavior>();
                }
                else
                {
                    foreach(WeaponsPowerConsoleBehavior weaponsPowerConsole in allWeaponsPowerConsoles)
                    {
                        weaponsPowerB += weaponsPowerConsole.powerAmount;
                    }
                }

                int enginesPower = GameControllerBehavior.subStats.subEnginePower;
                int lightsPower = GameControllerBehavior.subStats.subLightsPower;
                int shieldPower = GameControllerBehavior.subStats.subShieldsPower;

                myText.text = "FUEL: " + boost + " | TORPEDOES: " + numTorpedoes + " | LOADED: " + numLoadedTorpedoes
                + "\r\nPOWER: " + weaponsPowerB + " WEAPONS | " + enginesPower + " ENGINES | " + lightsPower + " LIGHTS | " + shieldPower + " SHIELDS";
            }
            else
            {
                // This search repeats every frame until both kinds exist; once both arrays are
                // non-empty they are kept and not searched again.
                torpedoTubes = FindObjectsOfType<TorpedoTubeBehavior>();
                torpedoDispensers = FindObjectsOfType<TorpedoDispenserBehavior>();
            }

        }
        else
        {
            // Blanks the display whenever tactical view is off.
            myText.text = string.Empty;
        }

    }

    private int CountNumTorpedoes()
    {
        int count = 0;
        foreach (TorpedoDispenserBehavior dispenser in torpedoDispensers)
        {
            count += dispenser.numTorpedoes;
        }
        return count;
    }
    private int CountLoadedTorps()
    {
        int count = 0;
        foreach (TorpedoTubeBehavior tube in torpedoTubes)
        {
            // Only tubes in the Loaded state count.
            if (tube.CurrentState == TorpedoTubeBehavior.TorpedoState.Loaded)
            {
                count++;
            }
        }
        return count;
    }

}
