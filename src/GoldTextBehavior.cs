using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


/// <summary>
/// Shows the gold count and counts the displayed value (prevGoldAmount) up toward
/// GoldControllerBehavior.gold, sliding a panel in while it changes.
/// </summary>
public class GoldTextBehavior : MonoBehaviour {

    private Animator goldPanelAnimator;

    private Text myText;
    private Text myValueText;

    private int myValueNumber;

    [Header("Control Options")]
    public float panelDisplayXOffset = 10f;
    public float interpConstant = 11f;
    /// <summary>
    /// Set to false while in the civ state, which holds the panel out. It is set back to true once
    /// that state ends.
    /// </summary>
    private bool resetAfterCiv = true;


    private int increment_val = 1;
    private const int min_increment = 1; //Min increment for gold
    private const int threshold = 2;
    private int prevGoldAmount;

    public int goldAmount
    {
        get { return GoldControllerBehavior.gold; }
    }

    [Header("Debug Options")]
    public bool display;


    //Position of the gold panel.
    public Vector3 pos
    {
        get
        {
            return goldPanelAnimator.gameObject.transform.position;
        }
        set
        {
            //Set new position
            goldPanelAnimator.gameObject.transform.position = value;
        }
    }


    // Use this for initialization
	void Start () {
        goldPanelAnimator = transform.GetComponentInParent<Animator>();
        myText = transform.GetComponent<Text>();
        // Requires an object named "NewValueText" with a Text component in the scene. Otherwise
        // GetComponent is called on null.
        myValueText = GameObject.Find("NewValueText").GetComponent<Text>();
        myValueText.enabled = false;
        // Starting equal to the real amount keeps the panel hidden on the first frame.
        prevGoldAmount = goldAmount;


    }

    void Update()
    {

        myText.text = goldAmount.ToString();

        // The sign comes from comparing the displayed amount with the real amount, so it vanishes
        // once they meet.
        string appendSign = goldAmount > prevGoldAmount ? "+ " : goldAmount < prevGoldAmount ? "- " : string.Empty;
        myValueText.text = appendSign + myValueNumber.ToString();
        



        // If the amount of gold we have changed, or we are in the civ state
        if (prevGoldAmount != goldAmount || AIDMBehavior.inCiv)
        {
            if (display == false)
            {
                if (AIDMBehavior.inCiv)
                {
                    resetAfterCiv = false;
                }
                goldPanelAnimator.SetBool("PanelIn", true);
                Invoke("Increase", 0.5f);
                // The display flag ensures Increase is scheduled only once each time the panel
                // comes in.
                display = true;
                
            }

        }
        // Otherwise keep the panel away
        else
        {
            if (display == true)
            {
                display = false;
                // The panel leaves 2 seconds after the amounts match.
                Invoke("PanelAway", 2f);
            }

        }

        // If the panel is out but we are out of the civ state, put the panel away
        if (display == true && resetAfterCiv == false && AIDMBehavior.inCiv == false)
        {
            resetAfterCiv = true;
            display = false;
            Invoke("PanelAway", 2f);
        }

        

	}

    void Increase()
    {
        // Increase the previous gold value until we're up to the display amount
        if (prevGoldAmount < (goldAmount + increment_val) && prevGoldAmount != goldAmount)
        {
            prevGoldAmount += increment_val;

            // Slow the increment down as we get close to the target amount
            if (Mathf.Abs(goldAmount - prevGoldAmount) < threshold)
            {
                // Truncation lowers the step by at least one each call until it reaches
                // min_increment. For example, 5 / 1.005 = 4.975 truncates to 4.
                increment_val = (int)Mathf.Max(min_increment, increment_val / 1.005f);
            }
           
            // This reschedules itself every 0.09 seconds until the displayed amount catches up.
            Invoke("Increase", 0.09f);
        }
        else
        {
            // Snaps the displayed amount to the real one and clears the pending "+ n" text.
            prevGoldAmount = goldAmount; //reset just to be safe
            myValueText.enabled = false;
            myValueNumber = 0;
        }
        
    }
    void InvokeIncrease()
    {
        Increase();
    }



    void ApplyValue(int value)
    {
        myValueText.enabled = true;

        // We want greater value gold coins to create a faster increment. This is to ensure they grow
        // quickly but also remain convinient to look at.
        increment_val = (int) Mathf.Max(min_increment, (value / 150f));

        // This accumulates, so several pickups before the count catches up show as one summed
        // value.
        myValueNumber += value;
        
    }
    void PanelAway()
    {
        goldPanelAnimator.SetBool("PanelIn", false);
    }
}
