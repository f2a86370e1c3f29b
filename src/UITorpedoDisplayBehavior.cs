/*
 * Drives the legacy cannon HUD: three torpedo tube icons and a bullet icon, shown only while the
 * local player is using the cannon. Each frame, Update rereads the tube behaviours when the cannon
 * reference changes and toggles the icon objects. While that player is in control, UpdateImages
 * picks sprites from each tube's state and from the console's ammo type and power. Unless the
 * legacy UI option is on, the object disables itself at start.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class UITorpedoDisplayBehavior : MonoBehaviour
{
    public TorpedoTubeBehavior torp1Behavior;
    public TorpedoTubeBehavior torp2Behavior;
    public TorpedoTubeBehavior torp3Behavior;

    public Image torp1Image;
    public Image torp2Image;
    public Image torp3Image;

    public Image bulletsImage;

    public GameObject torp1;
    public GameObject torp2;
    public GameObject torp3;
    public GameObject bullet;

    public Sprite locked; //red/green torpedo sprite
    public Sprite unloaded; //yellow torpedo sprite
    public Sprite loaded; //green torpedo sprite
    public Sprite bulletsLocked; //red/green bullet image
    public Sprite bulletsUnlocked; //red/green bullet image

    /// <summary>
    /// Cached cannon component, compared each frame against GameControllerBehavior.cannon to decide
    /// whether to reread the tube references.
    /// </summary>
    private CannonBehaviour myCannon;

    // Start is called before the first frame update
    void Start()
    {
        // With legacy UI off the object deactivates itself, so Update never runs.
        if (!OptionsData.enableLegacyUI)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameControllerBehavior.cannon != null && GameControllerBehavior.cannon != myCannon)
        {
            myCannon = GameControllerBehavior.cannon.GetComponent<CannonBehaviour>();

            // If the cannon has no torpedo controller, the tube fields keep their earlier values.
            if (myCannon != null && myCannon.torpedoController != null)
            {
                torp1Behavior = myCannon.torpedoController.TBehav1;
                torp2Behavior = myCannon.torpedoController.TBehav2;
                torp3Behavior = myCannon.torpedoController.TBehav3;
            }
        }

        // Only the player using the cannon sees the icons; for everyone else they are hidden every
        // frame.
        if (myCannon != null && myCannon.GetPlayerUsing() == NetworkManagerBehavior.myLocalPlayer)
        {
            //controlling
            torp1.SetActive(true);
            torp2.SetActive(true);
            torp3.SetActive(true);
            bullet.SetActive(true);
            UpdateImages();
        }
        else
        {
            //not controlling
            torp1.SetActive(false);
            torp2.SetActive(false);
            torp3.SetActive(false);
            bullet.SetActive(false);
        }
    }

    void UpdateImages()
    {
        // All three torpedo images must be assigned; otherwise nothing is updated, the bullet icon
        // included, and a warning is logged each frame.
        if (torp1Image != null && torp2Image != null && torp3Image != null)
        {
            UpdateSingleImage_Torpedo(torp1Image, torp1Behavior);
            UpdateSingleImage_Torpedo(torp2Image, torp2Behavior);
            UpdateSingleImage_Torpedo(torp3Image, torp3Behavior);

            UpdateBulletImage();
        }
        else
        {
            Debug.LogWarning("Warning: the torpedo tube UI does not have references to the torpedoes");
        }
    }

    void UpdateBulletImage()
    {
        if (myCannon != null)
        {
            // The bullet icon shows only for bullet ammo with no ammo change under way: unlocked
            // while the power console has any power, locked at zero.
            if (myCannon.myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.BULLET && !myCannon.myConsole.changingAmmo)
            {
                bulletsImage.enabled = true;

                if (myCannon.powerConsole.powerAmount > 0)
                {
                    bulletsImage.sprite = bulletsUnlocked;
                }
                else
                {
                    bulletsImage.sprite = bulletsLocked;
                }
            }
            else
            {
                bulletsImage.sprite = bulletsLocked;
                bulletsImage.enabled = false;
            }
        }
    }

    void UpdateSingleImage_Torpedo (Image image, TorpedoTubeBehavior behavior)
    {
        // A missing tube leaves its image untouched; myCannon is non-null here because
        // UpdateImages only runs while the local player uses it.
        if (behavior != null)
        {
            //torpedo image doesnt show when ammo type is bullet, too
            if (myCannon.myConsole.changingAmmo || myCannon.myConsole.currentAmmoType == WeaponsConsoleBehavior.AmmoType.BULLET)
            {
                image.enabled = false;
            }
            else
            {
                image.enabled = true;
                // canLoad shows the locked sprite, canFire the unloaded one and loaded the loaded
                // one; any other state keeps the last sprite.
                switch (behavior.state)
                {
                    case TorpedoTubeBehavior.State.canLoad:
                        image.sprite = locked;
                        break;
                    case TorpedoTubeBehavior.State.canFire:
                        image.sprite = unloaded;
                        break;
                    case TorpedoTubeBehavior.State.loaded:
                        image.sprite = loaded;
                        break;
                }
            }
        }
    }
}
