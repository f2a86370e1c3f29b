/*
 * Shows a rank icon and a roman-numeral subrank that fade in while the pointer hovers over them
 * and fade out otherwise. A coroutine waits until the local player exists. If this display belongs
 * to that player, it shows the locally stored rank and subscribes to game start, loadout start and
 * midgame-join events. Each of those events sends the rank to the server through the local
 * player's networking component. OnDisable removes the subscriptions only when they were made.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class PlayerRankDisplayBehavior : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    public Text myText;
    private int myRank;
    public Image myImage;
    public GameObject playerOwner;
    /// <summary>
    /// True only after WaitForMyLocalPlayer subscribed to events, which OnDisable uses to decide
    /// whether to unsubscribe.
    /// </summary>
    private bool isMyPlayer = false;
    private int mySubRank = 1;
    private bool pointerOverMe = false;
    public float fadeInSpeed = 1;
    void Start()
    {
        StartCoroutine(WaitForMyLocalPlayer());
    }

    void OnDisable()
    {
        if (isMyPlayer)
        {
            PlayerNetworking.PlayerJoinedMidgame -= UpdateIncomingPlayerOnMyRank;
            NetworkManagerBehavior.OnStartGame -= SendMyRank;
            NetworkManagerBehavior.OnStartLoadout -= SendMyRank;
        }
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        this.pointerOverMe = true;
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        this.pointerOverMe = false;
    }

    void Update()
    {
        float targetAlpha = 1;
        if (!pointerOverMe)
        {
            targetAlpha = 0;
        }

        Color imageColor = myImage.color;
        Color textColor = myText.color;

        // Each frame alpha covers the fraction deltaTime × fadeInSpeed of the remaining gap, so it
        // approaches 0 or 1 gradually rather than reaching it at a fixed time.
        imageColor.a = Mathf.Lerp(imageColor.a, targetAlpha, Time.deltaTime * fadeInSpeed);
        textColor.a = Mathf.Lerp(textColor.a, targetAlpha, Time.deltaTime * fadeInSpeed);

        myImage.color = imageColor;
        myText.color = textColor;
    }

    IEnumerator WaitForMyLocalPlayer()
    {
        // Polled once per frame until the local player is known.
        while (NetworkManagerBehavior.myLocalPlayer == null)
        {
            yield return null;
        }

        // Other players' displays get no rank from this coroutine.
        if (playerOwner != null && playerOwner == NetworkManagerBehavior.myLocalPlayer)
        {
            myRank = GlobalStats.originalRank.rank;
            mySubRank = GlobalStats.originalRank.subrank;

            SetRankDisplay(myRank, mySubRank);
            PlayerNetworking.PlayerJoinedMidgame += UpdateIncomingPlayerOnMyRank;
            NetworkManagerBehavior.OnStartGame += SendMyRank;
            NetworkManagerBehavior.OnStartLoadout += SendMyRank;
            isMyPlayer = true;
        }
    }

    void UpdateIncomingPlayerOnMyRank(GameObject midgameJoiningPlayer)
    {
        // The joining player isn't used; the rank is simply sent again.
        SendMyRank();
    }

    public void SendMyRank()
    {
        Debug.Log("Sending rank");
        // Without networking the send is skipped and only the log lines appear.
        if (NetworkManagerBehavior.myPlayerNetworking != null)
        {
            NetworkManagerBehavior.myPlayerNetworking.CmdSendMyRank(myRank, mySubRank);
        }

        Debug.Log("Finished sending rank");
    }

    public void SetRankDisplay(int newRank, int newSubRank)
    {
        SetImage(newRank);
        myText.text = GetSubRankNumeral(newSubRank);
    }

    void SetImage(int newRank)
    {
        Sprite newSprite = RankHelper.singleton.GetRank(newRank).rankImage;
        // A null sprite leaves the previous image in place.
        if (newSprite != null)
        {
            myImage.sprite = newSprite;
        }
    }

    string GetSubRankNumeral(int subRank)
    {
        // Subranks 1 to 5 map to I–V; any other value, including 0, shows I.
        switch (subRank)
        {
            case 1:
                return "I";
            case 2:
                return "II";
            case 3:
                return "III";
            case 4:
                return "IV";
            case 5:
                return "V";
            default:
                return "I";
        }
    }
}
