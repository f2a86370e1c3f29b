/*
 * A lazily created singleton that survives scene loads and decides whether a Steam ID string is
 * admitted. An ID passes only if it parses as an unsigned 64-bit number, carries the
 * public-universe and individual-account bits, and appears in neither ban list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeldavikSteamManager : MonoBehaviour
{
	private static TeldavikSteamManager instance;

	public static TeldavikSteamManager singleton
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("TeldavikSteamManager").AddComponent<TeldavikSteamManager>();
			}
			return instance;
		}
	}

	public HashSet<string> steamBannedIds
	{
		get
		{
			// Builds a fresh union of both lists on every access, so each steamIdAllowed call
			// copies them.
			HashSet<string> bannedIds = new HashSet<string>(BanList.localBanList);
			bannedIds.UnionWith(BanList.globalBanList);
			return bannedIds;
		}
	}

	void Awake()
	{
		// A second instance destroys its own object and leaves the first one registered.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public bool steamIdAllowed(string steamId)
	{
		ulong id;
		if (!ulong.TryParse(steamId, out id))
		{
			return false;
		}

		// A real Steam user is an individual account (type 1) in the public universe (1)
		bool publicUniverse = (id >> 56) == 1;
		bool individualAccount = ((id >> 52) & 0xF) == 1;
		if (!publicUniverse || !individualAccount)
		{
			return false;
		}

		return !steamBannedIds.Contains(steamId);
	}
}
