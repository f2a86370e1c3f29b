/*
 * Keeps per-player match statistics and pushes all six to the server whenever any one of them
 * changes. Each property setter stores its value and calls SendUpdates. SendUpdates sends the full
 * set through the PlayerNetworking command only on the local player's instance, and logs a warning
 * if Awake found no networking component. Static helpers let other code change stats by
 * GameObject, looking up the component once and caching it in a dictionary shared by all
 * instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStats : MonoBehaviour
{
    #region PlayerStatKeeping
    string _name;
    int _deaths;
    float _damage;
    float _healing;
    int _revivals;
    int _torpedoes;

    /// <summary>
    /// Found in Awake; SendUpdates depends on it.
    /// </summary>
    PlayerNetworking networking;

    #region Setters
    /// <summary>
    /// Every setter sends all stats, so ++ or += on a property reads the getter, then the setter
    /// sends once.
    /// </summary>
    public string player_name
    {
        set
        {
            _name = value;
            SendUpdates();
        }

        get
        {
            return _name;
        }
    }

    public int revivals
    {
        set
        {
            _revivals = value;
            SendUpdates();
        }

        get
        {
            return _revivals;
        }
    }

    public int deaths
    {
        set
        {
            _deaths = value;
            SendUpdates();
        }

        get
        {
            return _deaths;
        }
    }

    public float damage
    {
        set
        {
            _damage = value;
            SendUpdates();
        }

        get
        {
            return _damage;
        }
    }

    public float healing
    {
        set
        {
            _healing = value;
            SendUpdates();
        }

        get
        {
            return _healing;
        }
    }

    public int torpedoes
    {
        get
        {
            return _torpedoes;
        }

        set
        {
            _torpedoes = value;
            SendUpdates();
        }

    }

    #endregion

    public void Awake()
    {
        networking = GetComponent<PlayerNetworking>();

    }

    void SendUpdates()
    {
        if (networking != null)
        {
            // On non-local instances a set changes only the local copy.
            if (networking.isLocalPlayer)
            {
                networking.CmdSyncStats(player_name, deaths, damage, healing, revivals, torpedoes);
            }
        }
        else
        {
            Debug.LogWarning("Trying to send updates about stats when the networking component is null");
        }
    }
    #endregion

    #region Static functions
    /// <summary>
    /// Static, so it is shared by all instances; nothing in this class removes entries.
    /// </summary>
    static Dictionary<GameObject, PlayerStats> playerStatsCache = new Dictionary<GameObject, PlayerStats>();

    public static void SetName(GameObject obj, string name)
    {
        PlayerStats stats = GetPlayerStats(obj);
        stats.player_name = name;
    }

    public static void IncrementDeaths(GameObject obj)
    {
        PlayerStats stats = GetPlayerStats(obj);
        stats.deaths++;
    }

    public static void IncreaseDamage(GameObject obj, float damage)
    {
        PlayerStats stats = GetPlayerStats(obj);
        stats.damage += damage;

        // Damage dealt while the player has a jetpack and is jumping also counts toward the
        // jetpack achievement; obj must have a MoveCharacter component here.
        MoveCharacter movei = obj.GetComponent<MoveCharacter>();
        if (movei.hasJetpack && movei.jumping)
        {
            GameControllerBehavior.achievementManager.IncrementJetpackDamage(damage);
        }

    }

    public static void IncrementRevivals(GameObject obj)
    {
        PlayerStats stats = GetPlayerStats(obj);
        stats.revivals++;
    }

    public static void IncreaseHealing(GameObject obj, float health)
    {
        PlayerStats stats = GetPlayerStats(obj);
        stats.healing += health;
    }

    public static void IncrementTorpedoes(GameObject obj)
    {
        PlayerStats stats = GetPlayerStats(obj);
        stats.torpedoes++;
    }

    static PlayerStats GetPlayerStats(GameObject obj)
    {
        // The first lookup for an object stores whatever GetComponent returns, and later calls
        // reuse that entry.
        if (playerStatsCache.ContainsKey(obj))
        {
            return playerStatsCache[obj];
        }
        else
        {
            playerStatsCache.Add(obj, obj.GetComponent<PlayerStats>());
            return playerStatsCache[obj];
        }
    }

    #endregion
}
