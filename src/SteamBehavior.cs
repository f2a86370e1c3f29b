/*
 * Forwards Steam lobby joins to DiscordBehavior.Join. The lobby id comes either from the argument
 * after +connect_lobby on the command line at start, or from a Steam join request while Steam is
 * initialized. In both paths the id string passes through Cryptography.EncryptRijndael before
 * Join.
 */
using System;
using System.IO;
using Elronex.Cryptography;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SteamBehavior : MonoBehaviour
{

    public DiscordBehavior discordBehav;
    private Callback<GameLobbyJoinRequested_t> gameLobbyRequest;

    // Use this for initialization
    void Start()
    {
        if (SteamManager.Initialized)
        {
            // The callback is stored in a field so it stays registered for the object's lifetime.
            gameLobbyRequest = Callback<GameLobbyJoinRequested_t>.Create(GameLobbyJoinRequested);
        }

        string[] args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            string cmd = args[i];
            Debug.Log("Command line argument: " + cmd);
            if (cmd == ("+connect_lobby"))
            {
                discordBehav.Join(Cryptography.EncryptRijndael(args[i + 1]));
                break;
            }
        }
    }

    private void GameLobbyJoinRequested(GameLobbyJoinRequested_t input)
    {
        discordBehav.Join(Cryptography.EncryptRijndael(input.m_steamIDLobby.ToString()));
    }
}
