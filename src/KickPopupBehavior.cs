/*
 * Kick confirmation popup: kicking sends the target a message and forces the disconnect three
 * seconds later, while blocking also adds the player to the local ban list and, with the report
 * toggle on, sends a report built from both players' identification components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class KickPopupBehavior : MonoBehaviour
{
    public Button blockButton;
    public Toggle reportToggle;
    public Dropdown reportReasonDropdown;

    public TabCanvasBehavior tabCanvasBehavior;
    public GameObject player;

    public void Kick()
    {
        tabCanvasBehavior.KickPlayer(player, "Kicked: Host has removed you from the game");
        // Started on the local networking player rather than on this popup, because Close
        // deactivates this object and would stop a coroutine running here.
        NetworkManagerBehavior.myPlayerNetworking.StartCoroutine(ForceKickPlayer());
        Close();
    }

    IEnumerator ForceKickPlayer()
    {
        yield return new WaitForSeconds(3f);
        NetworkManagerBehavior.myPlayerNetworking.KickPlayer(player);
    }
    public void Block()
    {
        BanList.AddToLocalBanList(player);
        if(reportToggle.isOn)
        {
            ReportPlayer();
        }
        Kick();
        Close();
    }

    public class Report
    {
        public string reporterId;
        public string reportedId;
        public string reporterSteamName;
        public string reportedSteamName;
        public string reportReason;
    }

    private void ReportPlayer()
    {
        Report report = new Report();
        PlayerIdentification playerAId = NetworkManagerBehavior.myLocalPlayer.GetComponent<PlayerIdentification>();
        PlayerIdentification playerId = player.GetComponent<PlayerIdentification>();
        report.reporterId = playerAId.playerSteamId;
        report.reportedId = playerId.playerSteamId;
        report.reporterSteamName = playerAId.playerSteamName;
        report.reportedSteamName = playerId.playerSteamName;
        // Sends the visible label of the selected option, not its index.
        report.reportReason = reportReasonDropdown.options[reportReasonDropdown.value].text;
        BanList.SendReportPlayer(report);
    }

    public void ReportClicked()
    {
        // The block button and reason dropdown are only usable while reporting is chosen.
        if (reportToggle.isOn)
        {
            blockButton.interactable = true;
            reportReasonDropdown.interactable = true;
        }
        else
        {
            blockButton.interactable = false;
            reportReasonDropdown.interactable = false;
        }
    }

    public void Close()
    {
        // Resets the controls so the next opening starts with reporting off.
        reportToggle.isOn = false;
        reportReasonDropdown.interactable = false;
        blockButton.interactable = false;
        gameObject.SetActive(false);
    }
}
