/*
 * Keeps two sets of banned player IDs: a local one loaded from and saved to a data file, and a
 * global one downloaded from a report server that also receives player reports as JSON. Start
 * loads the local file first and then starts the global download, which finishes later in a
 * coroutine and replaces the global set. Both sets are static, so every instance and caller shares
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BanList : MonoBehaviour
{
    public static HashSet<string> localBanList = new HashSet<string>();
    public static HashSet<string> globalBanList = new HashSet<string>();

    /// <summary>
    /// The base URL comes from an environment variable with a fallback. TrimEnd strips every
    /// trailing slash before one is appended, so "host/" and "host//" both become "host/".
    /// </summary>
    private static readonly string serverAddress = (System.Environment.GetEnvironmentVariable("REPORT_SERVER_URL") ?? "http://127.0.0.1:3000").TrimEnd('/') + "/";

    void Start()
    {
        GetLocalBanList();
        GetGlobalBanList();
    }

    public void GetGlobalBanList()
    {
        StartCoroutine(_GetGlobalBanList());
    }

    private IEnumerator _GetGlobalBanList()
    {
        UnityWebRequest www = UnityWebRequest.Get(serverAddress + "list");
        yield return www.SendWebRequest();

        if(www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("Error getting global ban list");
        }
        else
        {
            string text = www.downloadHandler.text;
            // The response is read as a flat JSON string array: brackets and quotes are stripped
            // and the rest is split on commas, so ["a","b"] gives {a, b}.
            text = text.Replace("[", string.Empty);
            text = text.Replace("]", string.Empty);
            text = text.Replace("\"", string.Empty);
            string[] array = text.Split(',');
            globalBanList = new HashSet<string>(array);
            // An empty array "[]" leaves an empty string, and Split returns that as one empty
            // entry. Removing it keeps the set empty.
            if (globalBanList.Contains(string.Empty))
            {
                globalBanList.Remove(string.Empty);
            }
        }
    }

    public static void SendReportPlayer(KickPopupBehavior.Report report)
    {
        UnityWebRequest www = new UnityWebRequest(serverAddress + "report", "POST");

        var encoding = new System.Text.UTF8Encoding();

        byte[] bytes = encoding.GetBytes(JsonUtility.ToJson(report));

        www.uploadHandler = new UploadHandlerRaw(bytes);

        www.downloadHandler = new DownloadHandlerBuffer();

        www.SetRequestHeader("Content-Type", "application/json");

        // Send is not yielded on, so the method returns at once and the reply is never read.
        www.Send();
    }

    public static void AddToLocalBanList(GameObject player)
    {
        PlayerIdentification playerIdentification = player.GetComponent<PlayerIdentification>();
        if (playerIdentification != null)
        {
            AddToLocalBanList(playerIdentification.playerSteamId);
        }
    }

    public static void AddToLocalBanList(string id)
    {
        // The HashSet ignores a duplicate ID, but the file is still rewritten on every call.
        localBanList.Add(id);
        SaveLocalBanList();
    }

    public static void SaveLocalBanList()
    {
        try
        {
            BanListData data = new BanListData();
            data.list = new List<string>(localBanList);
            if (SaveHelper.SaveData("banlist.dat", data))
            {
                Debug.Log("Saved ban list");
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("Failed to save ban list");
            Debug.LogError(e.ToString());
        }
    }

    private void GetLocalBanList()
    {
        try
        {
            // If LoadData returns false, localBanList keeps its current contents. A bad cast or
            // any other exception is logged and also leaves the set unchanged.
            if (SaveHelper.LoadData("banlist.dat", out object loadedData, -1))
            {
                BanListData banListData = (BanListData)loadedData;
                if (banListData.list == null)
                {
                    banListData.list = new List<string>();
                }
                localBanList = new HashSet<string>(banListData.list);
                Debug.Log("Loaded local ban list");
            }
        }
        catch(System.Exception e)
        {
            Debug.Log("Failed to load local ban list");
            Debug.LogError(e.ToString());
        }
    }
}

[System.Serializable]
public class BanListData
{
    public List<string> list;
}
