/*
 * Holds unlocked, purchased and seen flags and an optional lookup name for each member of the
 * Items enum, in a static table that LoadItemData fills from disk. Loading tries the SaveHelper
 * format, then a BinaryFormatter list file, then a file with three fields per item, and after
 * either fallback it asks SaveItemData to rewrite the first format. It then rebuilds a
 * name-to-record map for the string checks and forces a fixed set of starter items on. Saves write
 * the table as a list in enum order, so member order is part of the saved data. LoadItemData must
 * run before CheckUnlocked or CheckPurchased.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// Every member is static, so item state is shared by the whole process rather than held per
/// component instance. The static field initializers run in the order they are written, before any
/// static method body uses them, which builds ItemVariables and itemsToName ahead of the first
/// load.
/// </summary>
public class PublicItemVariables : MonoBehaviour {

	/// <summary>
	/// Members take implicit values 0, 1, 2 and so on, in the order written. The save and load
	/// loops cast each integer from 0 up to the member count back to Items, and loading reads the
	/// saved list by that same position, so the order of this list is part of the save format and
	/// new members belong at the end. Names that differ only in case or spelling, such as ponytail
	/// and ponyTail or teslagun and teslaGun, are separate members with separate records.
	/// </summary>
	public enum Items { 
		wrench, medkit, teslagun, flintlock, piratesword, battery,rivetgun, chemistrykit, 
		trident, weddingring, clock, rumbottle, waterfilter, whip, lasso, dynamite, cameraVar,
		metalDetector, translationbook, razorblade, shieldgenerator, phonograph, portholegun, 
		pipeWrench, revolver, butcherKnife, clownAttire, stripedSuitBlue, skin1, bump, pout,
		gentleman, brush, ponytail, headDress, tosser, bowlerBrown, fancy, cowboy, barnacle,
		bowlerWhite, bangPart, sheriff, giger, gelled, clown1,goody, curlyLong, aurelian, pirate,
		atlantean, turban, rose, barbershop, german, fez, chinese, clown2, bob, bonnet, lincoln,
		scientist, italian, ponyTail, noFaceHair, mutton, rich, twisted, coonSkin, palaceGuard,
		irish, goatee, bun, topHat, curly, straw, egyptian, point, vest, noHat, noHair, tiny,
		jester, scraggy, judge, naked, french, odobenian, ringMaster, poor, villain, tiki, warped, 
		stovePipe, combed, chef, sailor, sherlock, scrunch, safari, bobby, bushy, angler, wide,
		longVar, skin2, baseball, duopusHatSpecial, duopusHat, safariSuit, baseballSuit,
		boxerSuit, cowboySuit, mountainManSuit, pirateSuit, poorSuit, tutu, bobbySuit, germanSoldierSuit,
		nativeAmericanSuit, chineseSuit, redCoat, ringLeaderSuit, plaidJacket, skin2_2, skin2_3, 
		skin_4, bangPart2, bangPart3, bangPart4, bob2, bob3, bob4, bun2, bun3, bun4, combed2, combed3,
		combed4, curly2, curly3, curly4, curlyLong2, curlyLong4, gelled2,gelled3,gelled4,gentleman2,
		gentleman3, gentleman4, goody2, goody3, goody4, judge2, judge3, judge4, ponytail2, ponytail4,
		rich2, rich3, rich4, rose2, rose3, rose4, tosser2, tosser3, tosser4, curlyLong3, ponytail3, roseWeapon, 
		goatLordHat, valentineHat, romeoHat, julietHat, blobfishHat, rivetGun, tragedyMask, comedyMask, 
		chefHat, decapodMask, gasMask, knightHelmet, monocle, navalCaptainHat, prisonCap, russianHat, 
		sunHat, sunHatGlasses, tikiMask, prisonSuit, chefSuit, decapodDisguiseSuit, grassSkirt, navalUniformSuit,
		dogeHat, waterPump, voodooHat, pigeonMask, rainHat, spinCap, rainCoat, pigeonSuit, chickMask, duckMask,
		lambMask, rabbitMask, seventiesHeadband, poisonApple, boglinHat, lordMinionHat, muyskermHat, septicEyeHat, 
		markiplierMustache, eldritchStaff, monkeyWrench, syringe, teslaGun, aztecEagleHat, aztecJaguarHat,
		aztecTurquoiseMask, aztecSunCrown, bessieMask, farmHat, farmerSuit, espadon, appleMask, cornMask,
		pumpkinMask, squashMask, horsemanAttire, piefaceMask, nutCrackerMask1, nutCrackerMask2, nutCrackerMask3,
		nutCrackerMask4, sugarPlumHat, sugarPlumHair, sugarPlumAttire, SharkCatHat, lonelyAstronaut, easterBunny, easterPig,
		ninjaAttire, ninjaMask, afro1, afro2, afro3, afro4, purpleDress, copperHat, copperJacket, firstMateHat, firstMateSuit,
		skinFreckles, kiltCostume, kiltReal, scottishHat, pickAxe, prospectorSuit, prospectorHat, belleHat, belleAttire, aztecSnake, aztecAcolyte, greenDress, redDress,
		pliers, poubelle, eggplantHead, onionHead, scarecrowHead, plagueDocHat, plagueDocSuit, trashHat,
		trashSuit,TeslaCrank, WeddingRing, weddingSuit, weddingDress, santaHat, mistletoe, peppermintHat, trashPot,
		igpHat,icyHat, cultSuit, cultHat, dorianSuit, monsterHead, ghostHead, antlersHat, madSkin, cultMask2, birdPet1,
		eyeCatPet, bassetSlugPet, eggEyesPet, fungusPet, globulePet1, globulePet2, limeParrotPet, maggotHamsterPet,
		peanutDogPet, sharkPet, spilobitePet, squidCatPet, teethBonePet, vineEyePet, goatPet, goldfishPet, robertPet,
		crabPet, powerSword, frobbitPet, skinSlime, slimePet, atomRay, atompunkArmor, atompunkHelmet, skinSnow, snowPet
	}

	/// <summary>
	/// Built by InitializeNameMapping at the end of LoadItemData and null before that, so the name
	/// checks throw if they run first. Its values are the same ItemVariable objects held in
	/// ItemVariables, so later in-place setter calls show through it, but a record that a later
	/// load replaces is not seen here until the map is rebuilt.
	/// </summary>
	private static Dictionary<string, ItemVariable> namesToVariables;

	/// <summary>
	/// In-memory record for one item. The three flags are ints used as booleans, and the setters in
	/// this class only ever write 0 or 1 into them.
	/// </summary>
	public class ItemVariable
	{
		/// <summary>
		/// 0 means locked. GetUnlocked treats any non-zero value as true, while CheckUnlocked and
		/// GetDataFromItem test for exactly 1, so only the values 0 and 1 keep every reader in
		/// agreement.
		/// </summary>
		public int unlocked;
		public int purchased;
		public int seen;
		/// <summary>
		/// Key used by CheckUnlocked and CheckPurchased through namesToVariables; an empty string
		/// marks an item with no name, and such items are left out of that map.
		/// </summary>
		public string name;
		/// <summary>
		/// The enum member this record belongs to. AddToDictionary keys the record by this field,
		/// not by the loop position it was loaded at.
		/// </summary>
		public Items item;

		/// <summary>
		/// Parameter order is unlocked, purchased, seen, which differs from ItemSaveDS (unlocked,
		/// seen, purchased) and SetDataVariables (unlock, seen, purchased); GetItem_Load passes the
		/// fields across by name to keep them straight.
		/// </summary>
		public ItemVariable(int unlocked, int purchased, int seen, Items item, string name)
		{
			this.unlocked = unlocked;
			this.purchased = purchased;
			this.seen = seen;
			this.item = item;
			this.name = name;
		}

		/// <summary>
		/// Sets only the unlocked flag; purchased and seen start at 0 and the name is empty.
		/// </summary>
		public ItemVariable(int unlocked, Items item): this(unlocked, 0, 0, item, string.Empty) {}

		/// <summary>
		/// All-zero record with no name; GetItemVariables uses it to seed every member.
		/// </summary>
		public ItemVariable(Items item): this(0, 0, 0, item, string.Empty) {}
	}

	/// <summary>
	/// Master table from item to record. It holds one default record per member as soon as the
	/// class initializes, so the indexer lookups in the getters and setters find a key for any
	/// defined member even before a load runs. Loads then replace or update these records.
	/// </summary>
	private static Dictionary<Items, ItemVariable> ItemVariables = GetItemVariables();
	/// <summary>
	/// Same path that LoadItemData_V1 and DeleteItemData build inline.
	/// </summary>
	private static string saveLocation = Application.persistentDataPath + "/playeritems.dat";
	/// <summary>
	/// Target of SaveItemData_V2 and source of LoadItemData_V2. It is a different file from the one
	/// above, so both can exist side by side.
	/// </summary>
	private static string saveLocation_v2 = Application.persistentDataPath + "/playeritems_v2.dat";

	/// <summary>
	/// Removes only the playeritems.dat file directly under the persistent data path. The
	/// playeritems_v2.dat file and the in-memory table are not touched, so the flags currently
	/// loaded are still what the next save writes.
	/// </summary>
	public static void DeleteItemData()
	{
		if (File.Exists(Application.persistentDataPath + "/playeritems.dat")) {
			File.Delete (Application.persistentDataPath + "/playeritems.dat");
		}
	}

	/// <summary>
	/// Reads the in-memory flag only, with no disk access. Every defined member is seeded at
	/// startup, so the lookup fails only for an integer cast to Items that is not a defined member.
	/// </summary>
	public static bool GetUnlocked(Items item)
	{
		// Logs each time the translation book is queried; the result is not affected.
		if(item == Items.translationbook)
		{
			Debug.Log ("Got translation book");
		}
		// Any non-zero value counts as unlocked here, unlike the test for exactly 1 in
		// CheckUnlocked.
		return ItemVariables [item].unlocked != 0;
	}

	/// <summary>
	/// Same non-zero test as GetUnlocked, applied to the seen flag.
	/// </summary>
	public static bool GetSeen(Items item)
	{
		return ItemVariables[item].seen != 0;
	}

	/// <summary>
	/// Same non-zero test on the purchased flag. SetImmediateItems marks the starter items
	/// purchased after every load, so they read true here whatever the save held.
	/// </summary>
	public static bool GetPurchased(Items item)
	{
		return ItemVariables[item].purchased != 0;
	}

	/// <summary>
	/// Stores 1 for true and 0 for false, but only outside a custom game.
	/// </summary>
	public static void SetUnlocked(Items item, bool val)
    {
		// In a custom game the call is dropped without a message, so unlock state cannot change
		// for that session. SetImmediateItems goes through this method as well, so its unlocks are
		// skipped there too while its seen and purchased writes still apply.
		if (!GameSessionOptions.customGameStatic)
        {
			ItemVariables [item].unlocked = val ? 1 : 0;
		}
    }

	/// <summary>
	/// No custom-game check here, unlike SetUnlocked; seen changes apply in every mode.
	/// </summary>
	public static void SetSeen(Items item, bool val)
	{
		ItemVariables [item].seen = val ? 1 : 0;
	}

	/// <summary>
	/// Also without the custom-game check, and nothing here requires the item to be unlocked first.
	/// </summary>
	public static void SetPurchased(Items item, bool val)
	{
		ItemVariables[item].purchased = val ? 1 : 0;
	}

	/// <summary>
	/// Seeds the master table with a zeroed, nameless record for each enum member. No two members
	/// share a value, so Enum.GetValues yields each key once and Add never meets a duplicate.
	/// </summary>
	private static Dictionary<Items, ItemVariable> GetItemVariables()
	{
		Dictionary<Items, ItemVariable> ret = new Dictionary<Items, ItemVariable>();
		foreach (Items i in Enum.GetValues(typeof(Items))) {
			ret.Add (i, new ItemVariable(i));
		}
		return ret;
	}

	/// <summary>
	/// Copies one item's flags out through ref parameters in the order unlock, seen, purchased. It
	/// indexes ItemVariables directly, so the item must be present in the table.
	/// </summary>
	private static void SetDataVariables(ref int unlock, ref int seen, ref int purchased, Items item)
	{
		ItemVariable i = ItemVariables [item];
		unlock = i.unlocked;
		seen = i.seen;
		purchased = i.purchased;
	}

	/// <summary>
	/// Saves all the item data
	/// </summary>
	public static bool SaveItemData(bool showSave)
	{
		// Both skip branches return true, so a caller cannot tell a skipped save from a written
		// one by the result. The cheat or custom-game test runs first, so in that case neither the
		// notification nor the write happens.
		if(CheatCheckerBehavior.cheatedOrCustomGame)
		{
			Debug.LogWarning("Not saving item data because cheating or custom game was detected");
			return true;
		}

		// Writing while the application is quitting is refused; LoadItemData has a matching guard
		// for reading.
		if (GlobalStats.applicationIsQuitting)
        {
			Debug.LogError("Not saving item data because application is quitting");
			return true;
        }

		// The notification is cosmetic. Both objects are looked up by name on every call and the
		// triggers fire only when both are found, so a scene without them still goes on to save.
		if (showSave) {
			GameObject saveNotification = GameObject.Find ("SaveNotification");
			GameObject notification = GameObject.Find ("ItemUnlockText");
			if (saveNotification != null && notification != null) {
				Animator anim = saveNotification.GetComponent<Animator> ();
				Animator itemAnim = notification.GetComponent<Animator> ();
				anim.SetTrigger ("Enable");
				itemAnim.SetTrigger ("Enable");
			}
		}
		// The write itself always goes through the V3 path; SaveItemData_V2 is not reached from
		// here.
		return SaveItemData_V3();
	}

	/// <summary>
	/// Writes one ItemSaveDS per enum member, in enum order, into a PlayerItemData_v2 and hands it
	/// to SaveHelper under the name playeritems.dat. The result is whatever SaveHelper.SaveData
	/// returns, and any exception is logged and reported as false. This method has no cheat,
	/// custom-game or quitting check of its own; those live in SaveItemData.
	/// </summary>
	public static bool SaveItemData_V3()
	{
		try
		{
			// Raised for the length of the save and cleared in the finally block, so it drops back
			// to false even when building the list or SaveData throws, and also after the return
			// value is produced.
			GlobalStats.saving = true;
			PlayerItemData_v2 playerData = new PlayerItemData_v2();
			// Walks integers from 0 to the member count minus one and casts each to Items, so
			// position k of the list always holds the member whose value is k. LoadItemData_V3
			// relies on that position when reading back.
			for (int i = 0; i < Enum.GetNames(typeof(Items)).Length; i++)
			{
				// GetDataFromItem turns the stored ints into bools for ItemSaveDS, whose
				// constructor turns them back into 0 or 1.
				playerData.dataList.Add(GetDataFromItem((Items)i));
			}
			// The same list type is read back by LoadItemData_V3 through SaveHelper.LoadData under
			// this file name.
			return SaveHelper.SaveData("playeritems.dat", playerData);
		}
		catch (Exception e)
		{
			// Failure is logged and not rethrown; a save never alters the in-memory table, so the
			// loaded state is unchanged.
			Debug.Log("Could not save item data (V3). Exception: " + e.ToString());
			return false;
		}
		finally
		{
			GlobalStats.saving = false;
		}
	}

	/// <summary>
	/// Serializes the same PlayerItemData_v2 list with BinaryFormatter straight to saveLocation_v2,
	/// replacing that file. Like the V3 method it raises GlobalStats.saving for its duration and
	/// turns any exception into a false result. The file it writes is the one LoadItemData_V2 reads
	/// as the second choice.
	/// </summary>
	public static bool SaveItemData_V2()
	{
		try
		{
			GlobalStats.saving = true;
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file;

			PlayerItemData_v2 dc = new PlayerItemData_v2();
			// Same enum-order walk as SaveItemData_V3, so both files hold lists with the same
			// layout.
			for (int i = 0; i < Enum.GetNames(typeof(Items)).Length; i++)
			{
				dc.dataList.Add(GetDataFromItem((Items)i));
			}
			// File.Create truncates an existing file, and the using block closes the stream even
			// when Serialize throws, before the catch logs it.
			using (file = File.Create(saveLocation_v2))
			{
				Debug.Log("Saving item data to: " + saveLocation_v2);
				// BinaryFormatter writes the type and field names of PlayerItemData_v2 and
				// ItemSaveDS into the stream along with the values, which is why both carry the
				// Serializable attribute.
				bf.Serialize(file, dc);
			}
			return true;
		}
		catch (Exception e)
		{
			Debug.Log("Could not save item data (V2). Exception: " + e.ToString());
			return false;
		}
		finally
		{
			GlobalStats.saving = false;
		}
	}

	/// <summary>
	/// Shared container for the V2 and V3 saves: a flat list of per-item entries in enum order. The
	/// list starts empty, so a freshly constructed instance carries no items at all.
	/// </summary>
	[Serializable]
	public class PlayerItemData_v2
	{
		public List<ItemSaveDS> dataList = new List<ItemSaveDS>();
	}

	/// <summary>
	/// One saved item. The flags are stored as ints, type records which member the entry belongs
	/// to, and name carries the lookup key, which is empty for items without a name and may be
	/// filled in by GetItem_Load from itemsToName.
	/// </summary>
	[Serializable]
	public class ItemSaveDS
	{
		public int unlocked;
		public int seen;
		public int purchased;
		public Items type;
		public string name;

		/// <summary>
		/// Takes bools in the order unlocked, seen, purchased and stores each as 1 or 0, so every
		/// entry built through this constructor has flags of exactly 0 or 1.
		/// </summary>
		public ItemSaveDS(bool unlocked, bool seen, bool purchased, Items type, string name)
		{
			this.unlocked = unlocked ? 1: 0;
			this.seen = seen ? 1 : 0;
			this.purchased = purchased ? 1: 0;
			this.type = type;
			this.name = name;
		}
	}

	/// <summary>
	/// Writes all three flags and the name onto the existing record in place rather than replacing
	/// the object. Only LoadItemData_V1 calls it, passing the name explicitly for named items;
	/// calls without a name set it to an empty string, which keeps that item out of
	/// namesToVariables.
	/// </summary>
	private static void SetItemLocally(Items type, int unlock, int purchased, int seen, string name = "")
	{
		// Every defined member is seeded at startup, so this guard only fires for an integer value
		// outside the enum, and the call then changes nothing.
		if (!ItemVariables.ContainsKey(type))
		{
			Debug.LogWarning("ERROR: Trying to set item type, but it's not in ItemVariables list!, name is: " + type);
			return;
		}
		// Parameter order here is unlock, purchased, seen, matching ItemVariable's constructor
		// rather than ItemSaveDS.
		ItemVariables[type].unlocked = unlock;
		ItemVariables[type].purchased = purchased;
		ItemVariables[type].seen = seen;
		// Overwrites any existing name, including with an empty string when no name was passed.
		ItemVariables[type].name = name;
	}

	/// <summary>
	/// Builds the save entry for one item from its current record.
	/// </summary>
	private static ItemSaveDS GetDataFromItem(Items item)
	{
		ItemVariable i;
		if (ItemVariables.ContainsKey(item))
		{
			i = ItemVariables[item];
		}
		else
		{
			// A missing record yields an all-false, nameless entry rather than an exception, so
			// the list stays one entry per member.
			return new ItemSaveDS(false, false, false, item, string.Empty);
		}
		// Only a stored 1 becomes true; a record holding any other non-zero value would be written
		// as false.
		return new ItemSaveDS(i.unlocked == 1, i.seen == 1, i.purchased == 1, item, i.name);
	}

	/// <summary>
	/// Loads the item data
	/// </summary>
	public static void LoadItemData()
	{
		// Tries the three formats in turn: V3 through SaveHelper, then the playeritems_v2.dat
		// BinaryFormatter file, then the per-field file. After any fallback SaveItemData(false)
		// runs, so a successful save leaves the data in the V3 format and the next start takes the
		// first branch. On the last branch that save runs twice, once inside the inner block and
		// once after it.
		if (!GlobalStats.applicationIsQuitting)
        {
			if (!LoadItemData_V3())
			{
				if (!LoadItemData_V2())
				{
					Debug.Log("Failed to load V2 item data");
					// LoadItemData_V1 returns nothing and catches its own errors, so this branch
					// goes on to save whether or not the per-field file existed or read cleanly.
					LoadItemData_V1();
					SaveItemData(false);
				}
				// Reached after either fallback; when the V2 file loaded, this is the only save.
				SaveItemData(false);
			}
			else
			{
				// Reached when LoadItemData_V3 returned true; no rewrite is needed in that case.
				Debug.Log("Loaded V2 item data successfully");
			}
		}
		else
        {
			Debug.LogError("Not loading item data because the application is quitting");
        }
		// Runs even when loading was skipped because the application is quitting. It must come
		// after the load, since loads replace the record objects in ItemVariables and the map has
		// to point at the new ones; it is rebuilt from scratch on every call.
		namesToVariables = InitializeNameMapping();
		// Runs after every load, so the starter items end up seen, unlocked and purchased in
		// memory whatever the file said. These changes are not saved here and reach disk only with
		// the next save.
		SetImmediateItems();
	}

	/// <summary>
	/// Reads the current format through SaveHelper.LoadData and applies it member by member. It
	/// returns false when SaveHelper reports nothing to load or when anything throws, which is the
	/// caller's cue to fall back to the next format.
	/// </summary>
	public static bool LoadItemData_V3()
	{
		//  Allow nothing else to call into the save stats
		try
		{
			GlobalStats.loading = true;
			// The boolean result from LoadData chooses between applying the data and the false
			// return below; the loaded object comes out untyped.
			if (SaveHelper.LoadData("playeritems.dat", out object obj, -1))
			{
				PlayerItemData_v2 data = new PlayerItemData_v2
				{
				};
				// A stored object of any other type throws InvalidCastException here, which the
				// catch turns into false so the caller falls back.
				data = (PlayerItemData_v2)obj;
				// Loops over the current enum members, not over the saved list: a shorter list is
				// padded with all-false entries by GetItem_Load, and saved entries past the member
				// count are ignored.
				for (int i = 0; i < Enum.GetNames(typeof(Items)).Length; i++)
				{
					// Each entry is written into ItemVariables as soon as it is read, so an
					// exception partway through leaves earlier items already replaced while this
					// method still returns false and the caller moves on to another format.
					AddToDictionary(GetItem_Load(data.dataList, (Items)i, i));
				}
				// Reported only after every member position has been applied.
				return true;
			}
			// Reached when SaveHelper found nothing to load; no records were changed.
			return false;
		}
		catch (Exception e)
		{

			Debug.LogWarning("WARNING: Could not load item data. Exception: " + e.ToString());
			return false;
		}
		finally
		{
			// loading is cleared on every exit, including the early false and the catch.
			GlobalStats.loading = false;
		}
	}

	/// <summary>
	/// Second choice: deserializes playeritems_v2.dat with BinaryFormatter and applies it the same
	/// way LoadItemData_V3 does. It returns false if the file is absent or anything throws,
	/// including a partial apply like the one in the V3 loader.
	/// </summary>
	public static bool LoadItemData_V2()
	{
		//  Allow nothing else to call into the save stats
		try
		{
			GlobalStats.loading = true;
			PlayerItemData_v2 data = new PlayerItemData_v2();
			if (File.Exists(saveLocation_v2))
			{
				BinaryFormatter bf = new BinaryFormatter();
				// Type resolution during deserialization goes through SaveHelper.SaveDataBinder.
				bf.Binder = new SaveHelper.SaveDataBinder();
				FileStream file;
				// The using block closes the file before the catch runs if Deserialize or the
				// apply loop throws.
				using (file = File.Open(saveLocation_v2, FileMode.Open))
				{
					data = (PlayerItemData_v2) bf.Deserialize(file);
					// Same position-based walk as the V3 loader, applied while the file is still
					// open.
					for (int i = 0; i < Enum.GetNames(typeof(Items)).Length; i++)
					{
						AddToDictionary(GetItem_Load(data.dataList, (Items)i, i));
					}
				}
				// Reported only after every member position has been applied.
				return true;
			}
			return false;
		}
		catch (Exception e)
		{

			Debug.LogWarning("WARNING: Could not load item data. Exception: " + e.ToString());
			return false;
		}
		finally
		{
			GlobalStats.loading = false;
		}
	}

	/// <summary>
	/// Fallback names for saved entries whose name is empty, read by GetItem_Load. It is declared
	/// after ItemVariables, but static initializers all run before any static method uses them, so
	/// it is ready by the first load.
	/// </summary>
	private static Dictionary<Items, string> itemsToName = MapItemsToName();

	/// <summary>
	/// Only members listed here get a name filled in; members mapped to string.Empty and members
	/// absent from this map both stay nameless and so never enter namesToVariables. The strings are
	/// the exact keys CheckUnlocked and CheckPurchased compare against, case included, so they must
	/// match what callers pass.
	/// </summary>
	private static Dictionary<Items, string> MapItemsToName()
	{
		// A repeated key in this initializer would throw during type initialization, and repeated
		// non-empty values would make InitializeNameMapping throw, since it adds each name as a
		// dictionary key.
		Dictionary<Items, string> mapper = new Dictionary<Items, string>
		{
			//  Pets
			{Items.snowPet, string.Empty},

			//  Armor
			{Items.skinSnow, "SkinSnow" },
			{Items.atompunkHelmet, "AtompunkHelmet"},
			{Items.atompunkArmor, "AtompunkArmor"},
			{Items.atomRay, string.Empty},

			{Items.slimePet, string.Empty },
			{Items.skinSlime, "SkinSlime"},
			{Items.frobbitPet, string.Empty},
			{Items.powerSword, string.Empty},
			{Items.crabPet, string.Empty },
			{Items.robertPet, string.Empty },
			{Items.goldfishPet, string.Empty },
			{Items.goatPet, string.Empty },
			{Items.vineEyePet, string.Empty },
			{Items.teethBonePet, string.Empty },
			{Items.squidCatPet, string.Empty },
			{Items.spilobitePet, string.Empty },
			{Items.sharkPet, string.Empty },
			{Items.peanutDogPet, string.Empty },
			{Items.maggotHamsterPet, string.Empty },
			{Items.limeParrotPet, string.Empty },
			{Items.globulePet2, string.Empty },
			{Items.globulePet1, string.Empty },
			{Items.fungusPet, string.Empty },
			{Items.eggEyesPet, string.Empty },
			{Items.bassetSlugPet, string.Empty },
			{Items.eyeCatPet, string.Empty },
			{Items.birdPet1, string.Empty },
			{Items.cultMask2, "AcolyteMask" },
			{Items.madSkin, "MadSkin" },
			{Items.antlersHat, "Antlers" },
			{Items.ghostHead, "HorsemanGhostHead" },
			{Items.monsterHead, "HorsemanMonsterHead" },
			{Items.dorianSuit, "Dorian" },
			{Items.cultHat, "CultistMask" },
			{Items.cultSuit, "CultAttire" },
			{Items.icyHat, "IcyCaress" },
			{Items.igpHat, "IGP" },
			{Items.trashPot, string.Empty },
			{Items.peppermintHat, "PeppermintBowler" },
			{Items.mistletoe, "Mistletoe" },
			{Items.santaHat, "Santa" },
			{Items.weddingDress, "WeddingDress" },
			{Items.weddingSuit, "WeddingSuit" },
			{Items.WeddingRing, string.Empty },
			{Items.TeslaCrank, string.Empty },
			{Items.trashSuit, "TrashSuit" },
			{Items.trashHat, "TrashHat" },
			{Items.plagueDocSuit, "PlagueDoctorSuit" },
			{Items.plagueDocHat, "PlagueDoctor" },
			{Items.scarecrowHead, "HorsemanScarecrowHead" },
			{Items.onionHead, "HorsemanOnionHead" },
			{Items.eggplantHead, "HorsemanEggplantHead" },
			{Items.poubelle, string.Empty },
			{Items.pliers, string.Empty },
			{Items.redDress, "RedDress" },
			{Items.greenDress, "GreenDress" },
			{Items.aztecAcolyte, "AztecAcolyte" },
			{Items.aztecSnake, "AztecSnakeWarriorHeaddress" },
			{Items.belleAttire, "BelleDress" },
			{Items.belleHat, "BelleHat" },
			{Items.prospectorHat, "ProspectorHat" },
			{Items.prospectorSuit, "ProspectorSuit" },
			{Items.pickAxe, string.Empty },
			{Items.scottishHat, "ScottishHat" },
			{Items.kiltReal, "Kilt" },
			{Items.kiltCostume, string.Empty },
			{Items.skinFreckles, "SkinFreckles" },
			{Items.firstMateSuit, "FirstMate" },
			{Items.firstMateHat, "FirstMateHat" },
			{Items.copperJacket, "CopperJacket" },
			{Items.copperHat, "CopperHat" },
			{Items.purpleDress, "PurpleDress" },
			{Items.afro4, "Afro4" },
			{Items.afro3, "Afro3" },
			{Items.afro2, "Afro2" },
			{Items.afro1, "Afro" },
			{Items.ninjaMask, "NinjaMask" },
			{Items.ninjaAttire, "NinjaSuit" },
			{Items.easterPig, "EasterPig" },
			{Items.easterBunny, "EasterBunny" },
			{Items.lonelyAstronaut, "LonelyAstronaut" },
			{Items.SharkCatHat, "SharkCat" },
			{Items.sugarPlumAttire, "FairySuit"},
			{Items.sugarPlumHair, "Fairy" },
			{Items.sugarPlumHat, "FairyTiara" },
			{Items.nutCrackerMask4, "NutcrackerMask4" },
			{Items.nutCrackerMask3, "NutcrackerMask3" },
			{Items.nutCrackerMask2, "NutcrackerMask2" },
			{Items.nutCrackerMask1, "NutcrackerMask" },
			{Items.piefaceMask, "Pieface" },
			{Items.horsemanAttire, "HorsemanSuit" },
			{Items.squashMask, "HorsemanSquashHead" },
			{Items.pumpkinMask, "HorsemanPumpkinHead" },
			{Items.cornMask, "HorsemanCornHead" },
			{Items.appleMask, "HorsemanAppleHead" },
			{Items.espadon, string.Empty},
			{Items.farmerSuit, "Farmer" },
			{Items.farmHat, "FarmHat" },
			{Items.bessieMask, "BessieMask" },
			{Items.aztecSunCrown, "AztecSunCrown" },
			{Items.aztecTurquoiseMask, "AztecTurqoiseMask" },
			{Items.aztecJaguarHat, "AztecJaguarWarriorHeaddress" },
			{Items.aztecEagleHat, "AztecEagleWarriorHeaddress" },
			{Items.syringe, string.Empty },
			{Items.monkeyWrench, string.Empty },
			{Items.dynamite, string.Empty },
			{Items.eldritchStaff, string.Empty },
			{Items.markiplierMustache, "Markiplier" },
			{Items.septicEyeHat, "SepticEye" },
			{Items.muyskermHat, "Muyskerm" },
			{Items.lordMinionHat, "LordMinion" },
			{Items.boglinHat, "BoglinBoy" },
			{Items.poisonApple, "PoisonApple" },
			{Items.seventiesHeadband, "70sHeadband" },
			{Items.rabbitMask, "EasterRabbit" },
			{Items.lambMask, "EasterLamb" },
			{Items.duckMask, "EasterDuck" },
			{Items.chickMask, "EasterChick" },
			{Items.pigeonSuit, "PigeonSuit" },
			{Items.rainCoat, "RainCoat" },
			{Items.spinCap, "SpinCap" },
			{Items.rainHat, "RainHat" },
			{Items.pigeonMask, "PigeonMask" },
			{Items.voodooHat, "VoodooTop" },
			{Items.waterPump, string.Empty },
			{Items.dogeHat, "Doge" },
			{Items.navalUniformSuit, "NavalUniform" },
			{Items.grassSkirt, "GrassSkirt" },
			{Items.decapodDisguiseSuit, "DecapodDisguise" },
			{Items.chefSuit, "ChefSuit" },
			{Items.prisonSuit, "PrisonSuit" },
			{Items.tragedyMask, "TragedyMask" },
			{Items.tikiMask, "TikiMask" },
			{Items.sunHatGlasses, "SunHatGlasses" },
			{Items.sunHat, "SunHat" },
			{Items.russianHat, "RussianHat" },
			{Items.prisonCap, "PrisonCap" },
			{Items.navalCaptainHat, "NavalCaptain" },
			{Items.monocle, "Monocle" },
			{Items.knightHelmet, "KnightHelmet" },
			{Items.gasMask, "GasMask" },
			{Items.decapodMask, "Decapod" },
			{Items.chefHat, "ChefHat" },
			{Items.comedyMask, "ComedyMask" },
			{Items.rivetGun, string.Empty },
			{Items.blobfishHat, "BlobfishSpecial" },
			{Items.julietHat, "Juliet" },
			{Items.romeoHat, "Romeo" },
			{Items.valentineHat, "Valentine" },
			{Items.goatLordHat, "GoatLord" },
			{Items.roseWeapon, string.Empty },
			{Items.ponytail3, "Ponytail3" },
			{Items.curlyLong3, "CurlyLong3" },
			{Items.tosser4, "Tosser4" },
			{Items.tosser3, "Tosser3" },
			{Items.tosser2, "Tosser2" },
			{Items.rose4, "Rose4" },
			{Items.rose3, "Rose3" },
			{Items.rose2, "Rose2" },
			{Items.rich4, "Rich4" },
			{Items.rich3, "Rich3" },
			{Items.rich2, "Rich2" },
			{Items.ponytail4, "Ponytail4" },
			{Items.ponytail2, "Ponytail2" },
			{Items.judge4, "Judge4" },
			{Items.judge3, "Judge3" },
			{Items.judge2, "Judge2" },
			{Items.goody4, "Goody4" },
			{Items.goody3, "Goody3" },
			{Items.goody2, "Goody2" },
			{Items.gentleman4, "Gentleman4" },
			{Items.gentleman3, "Gentleman3" },
			{Items.gentleman2, "Gentleman2" },
			{Items.gelled4, "Gelled4" },
			{Items.gelled3, "Gelled3" },
			{Items.gelled2, "Gelled2" },
			{Items.curlyLong4, "CurlyLong4" },
			{Items.curlyLong2, "CurlyLong2" },
			{Items.curly4, "Curly4" },
			{Items.curly3, "Curly3" },
			{Items.curly2, "Curly2" },
			{Items.combed4, "Combed4" },
			{Items.combed3, "Combed3" },
			{Items.combed2, "Combed2" },
			{Items.bun4, "Bun4" },
			{Items.bun3, "Bun3" },
			{Items.bun2, "Bun2" },
			{Items.bob4, "Bob4" },
			{Items.bob3, "Bob3" },
			{Items.bob2, "Bob2" },
			{Items.bangPart4, "BangPart4" },
			{Items.bangPart3, "BangPart3" },
			{Items.bangPart2, "BangPart2" },
			{Items.skin_4, "Skin2-4" },
			{Items.skin2_3, "Skin2-3" },
			{Items.skin2_2, "Skin2-2" },
			{Items.plaidJacket, "PlaidJacket" },
			{Items.ringLeaderSuit, "RingLeaderSuit" },
			{Items.redCoat, "RedCoat" },
			{Items.chineseSuit, "ChineseSuit" },
			{Items.nativeAmericanSuit, "NativeAmerican" },
			{Items.germanSoldierSuit, "GermanSoldier" },
			{Items.bobbySuit, "BobbySuit" },
			{Items.tutu, "Tutu" },
			{Items.poorSuit, "PoorSuit" },
			{Items.pirateSuit, "PirateSuit" },
			{Items.mountainManSuit, "MountainManSuit" },
			{Items.cowboySuit, "CowboySuit" },
			{Items.boxerSuit, "Boxer" },
			{Items.baseballSuit, "BaseballSuit" },
			{Items.safariSuit, "SafariSuit" },
			{Items.duopusHat, "DuopusSpecial" },
			{Items.duopusHatSpecial, "DuopusHatSpecial" },
			{Items.clownAttire, "Clown" },
			{Items.stripedSuitBlue, "StripedSuitBlue" },
			{Items.skin1, "Skin1" },
			{Items.bump, "Bump" },
			{Items.pout, "Pout" },
			{Items.gentleman, "Gentleman" },
			{Items.brush, "Brush" },
			{Items.ponytail, "Ponytail" },
			{Items.headDress, "HeadDress" },
			{Items.tosser, "Tosser" },
			{Items.bowlerBrown, "BowlerBrown" },
			{Items.fancy, "Fancy" },
			{Items.cowboy, "Cowboy" },
			{Items.barnacle, "Barnacle" },
			{Items.bowlerWhite, "BowlerWhite" },
			{Items.bangPart, "BangPart" },
			{Items.sheriff, "Sheriff" },
			{Items.giger, "Giger" },
			{Items.gelled, "Gelled" },
			{Items.clown1, "Clown1" },
			{Items.goody, "Goody" },
			{Items.curlyLong, "CurlyLong" },
			{Items.aurelian, "Aurelia" },
			{Items.pirate, "Pirate" },
			{Items.atlantean, "Atlantean" },
			{Items.turban, "Turban" },
			{Items.rose, "Rose" },
			{Items.barbershop, "Barbershop" },
			{Items.german, "German" },
			{Items.fez, "Fez" },
			{Items.chinese, "Chinese" },
			{Items.clown2, "Clown2" },
			{Items.bob, "Bob" },
			{Items.bonnet, "Bonnet" },
			{Items.lincoln, "Lincoln" },
			{Items.scientist, "Scientist" },
			{Items.italian, "Italian" },
			{Items.noFaceHair, "NoFaceHair" },
			{Items.mutton, "Mutton" },
			{Items.rich, "Rich" },
			{Items.twisted, "Twisted" },
			{Items.coonSkin, "CoonSkin" },
			{Items.palaceGuard, "PalaceGuard" },
			{Items.irish, "Irish" },
			{Items.goatee, "Goatee" },
			{Items.bun, "Bun" },
			{Items.topHat, "TopHat" },
			{Items.curly, "Curly" },
			{Items.straw, "Straw" },
			{Items.egyptian, "Egyptian" },
			{Items.point, "Point" },
			{Items.vest, "Vest" },
			{Items.noHat, "NoHat" },
			{Items.noHair, "NoHair" },
			{Items.tiny, "Tiny" },
			{Items.jester, "Jester" },
			{Items.scraggy, "Scraggy" },
			{Items.judge, "Judge" },
			{Items.naked, "Naked" },
			{Items.french, "French" },
			{Items.odobenian, "Odobenian" },
			{Items.ringMaster, "RingMaster" },
			{Items.poor, "Poor" },
			{Items.villain, "Villain" },
			{Items.warped, "Warped" },
			{Items.tiki, "Tiki" },
			{Items.stovePipe, "StovePipe" },
			{Items.combed, "Combed" },
			{Items.chef, "Chef" },
			{Items.sailor, "Sailor" },
			{Items.sherlock, "Sherlock" },
			{Items.scrunch, "Scrunch" },
			{Items.safari, "Safari" },
			{Items.bobby, "Bobby" },
			{Items.bushy, "Bushy" },
			{Items.angler, "Angler" },
			{Items.wide, "Wide" },
			{Items.longVar, "Long" },
			{Items.skin2, "Skin2" },
			{Items.baseball, "Baseball" }
		};
		return mapper;
	}


	/// <summary>
	/// Load the save values in the Application.persistentDataPath + "/playeritems.dat"
	/// </summary>
	public static void LoadItemData_V1()
	{
		//  Allow nothing else to call into the save stats
		try
		{
			GlobalStats.loading = true;
			// data starts as a freshly constructed PlayerItemData; when the file is missing, that
			// default object is applied below exactly as a loaded one would be.
			PlayerItemData data = new PlayerItemData();
			// Reads the format that keeps three separate fields per item in one object.
			if (File.Exists(Application.persistentDataPath + "/playeritems.dat")) {
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveHelper.SaveDataBinder();
				FileStream file = File.Open (Application.persistentDataPath + "/playeritems.dat", FileMode.Open);
				// The cast throws if the file holds another type; the catch then logs and none of
				// the items below are applied.
				data = (PlayerItemData)bf.Deserialize (file);
				file.Close ();
			} else { 
				// A missing file is not treated as an error: execution continues and applies the
				// default data object.
				Debug.Log ("Item Data file does not exist.");

			}


				//  COmpanion items
				SetItemLocally(Items.snowPet, data.snowPetUnlock, data.snowPetPurchased, data.snowPetSeen);

				//  Atompunk
				SetItemLocally(Items.skinSnow, data.skinSnowUnlock, data.skinSnowPurchased, data.skinSnowSeen, "SkinSnow");
				// Each call copies one item's three fields from the data object and, for named
				// items, supplies the same name itemsToName would give, since this format has no
				// name field of its own.
				SetItemLocally(Items.atompunkHelmet, data.atompunkHelmetUnlock, data.atompunkHelmetPurchased, data.atompunkHelmetSeen, "AtompunkHelmet");
				SetItemLocally(Items.atompunkArmor, data.atompunkArmorUnlock, data.atompunkArmorPurchased, data.atompunkArmorSeen, "AtompunkArmor");
				// Items without a name argument get an empty name and stay out of
				// namesToVariables, matching their string.Empty entries in itemsToName.
				SetItemLocally(Items.atomRay, data.atomRayUnlock, data.atomRayPurchased, data.atomRaySeen);

				//  Beachcomber
				SetItemLocally(Items.slimePet, data.slimePetUnlock, data.slimePetPurchased, data.slimePetSeen);
				SetItemLocally(Items.skinSlime, data.skinSlimeUnlock, data.skinSlimePurchased, data.skinSlimeSeen, "SkinSlime");

				//  Birthday
				SetItemLocally(Items.frobbitPet, data.frobbitPetUnlock, data.frobbitPetPurchased, data.frobbitPetSeen);
				SetItemLocally(Items.powerSword, data.powerSwordUnlock, data.powerSwordPurchased, data.powerSwordSeen);

				//  Costume Cavern
				SetItemLocally(Items.crabPet, data.crabPetUnlock, data.crabPetPurchased, data.crabPetSeen);
				SetItemLocally(Items.robertPet, data.robertPetUnlock, data.robertPetPurchased, data.robertPetSeen);
				SetItemLocally(Items.goldfishPet, data.goldfishPetUnlock, data.goldfishPetPurchased, data.goldfishPetSeen);
				SetItemLocally(Items.goatPet, data.goatPetUnlock, data.goatPetPurchased, data.goatPetSeen);
				SetItemLocally(Items.vineEyePet, data.vineEyePetUnlock, data.vineEyePetPurchased, data.vineEyePetSeen);
				SetItemLocally(Items.teethBonePet, data.teethBonePetUnlock, data.teethBonePetPurchased, data.teethBonePetSeen);
				SetItemLocally(Items.squidCatPet, data.squidCatPetUnlock, data.squidCatPetPurchased, data.squidCatPetSeen);
				SetItemLocally(Items.spilobitePet, data.spilobitePetUnlock, data.spilobitePetPurchased, data.spilobitePetSeen);
				SetItemLocally(Items.sharkPet, data.sharkPetUnlock, data.sharkPetPurchased, data.sharkPetSeen);
				SetItemLocally(Items.peanutDogPet, data.peanutDogPetUnlock, data.peanutDogPetPurchased, data.peanutDogPetSeen);
				SetItemLocally(Items.maggotHamsterPet, data.maggotHamsterPetUnlock, data.maggotHamsterPetPurchased, data.maggotHamsterPetSeen);
				SetItemLocally(Items.limeParrotPet, data.limeParrotPetUnlock, data.limeParrotPetPurchased, data.limeParrotPetSeen);
				SetItemLocally(Items.globulePet2, data.globulePet2Unlock, data.globulePet2Purchased, data.globulePet2Seen);
				SetItemLocally(Items.globulePet1, data.globulePet1Unlock, data.globulePet1Purchased, data.globulePet1Seen);
				SetItemLocally(Items.fungusPet, data.fungusPetUnlock, data.fungusPetPurchased, data.fungusPetSeen);
				SetItemLocally(Items.eggEyesPet, data.eggEyesPetUnlock, data.eggEyesPetPurchased, data.eggEyesPetSeen);
				SetItemLocally(Items.bassetSlugPet, data.bassetSlugPetUnlock, data.bassetSlugPetPurchased, data.bassetSlugPetSeen);
				SetItemLocally(Items.eyeCatPet, data.eyeCatPetUnlock, data.eyeCatPetPurchased, data.eyeCatPetSeen);
				SetItemLocally(Items.birdPet1, data.birdPet1Unlock, data.birdPet1Purchased, data.birdPet1Seen);
				// The name strings here are typed by hand and have to equal the itemsToName
				// values, or the same item would get different lookup keys depending on which
				// format it was loaded from.
				SetItemLocally(Items.cultMask2, data.cultMask2Unlock, data.cultMask2Purchased, data.cultMask2Seen, "AcolyteMask");
				SetItemLocally(Items.madSkin, data.madSkinUnlock, data.madSkinPurchased, data.madSkinSeen, "MadSkin");
				SetItemLocally(Items.antlersHat, data.antlersHatUnlock, data.antlersHatPurchased, data.antlersHatSeen, "Antlers");
				SetItemLocally(Items.ghostHead, data.ghostHeadUnlock, data.ghostHeadPurchased, data.ghostHeadSeen, "HorsemanGhostHead");
				SetItemLocally(Items.monsterHead, data.monsterHeadUnlock, data.monsterHeadPurchased, data.monsterHeadSeen, "HorsemanMonsterHead");
				SetItemLocally(Items.dorianSuit, data.dorianSuitUnlock, data.dorianSuitPurchased, data.dorianSuitSeen, "Dorian");
				SetItemLocally(Items.cultHat, data.cultHatUnlock, data.cultHatPurchased, data.cultHatSeen, "CultistMask");
				SetItemLocally(Items.cultSuit, data.cultSuitUnlock, data.cultSuitPurchased, data.cultSuitSeen, "CultAttire");

				//  Frostbite
				SetItemLocally(Items.icyHat, data.icyHatUnlock, data.icyHatPurchased, data.icyHatSeen, "IcyCaress");
				SetItemLocally(Items.igpHat, data.igpHatUnlock, data.igpHatPurchased, data.igpHatSeen, "IGP");
				SetItemLocally(Items.trashPot, data.trashPotUnlock, data.trashPotPurchased, data.trashPotSeen);
				SetItemLocally(Items.peppermintHat, data.peppermintHatUnlock, data.peppermintHatPurchased, data.peppermintHatSeen, "PeppermintBowler");
				SetItemLocally(Items.mistletoe, data.mistletoeUnlock, data.mistletoePurchased, data.mistletoeSeen, "Mistletoe");
				SetItemLocally(Items.santaHat, data.santaHatUnlock, data.santaHatPurchased, data.santaHatSeen, "Santa");
				SetItemLocally(Items.weddingDress, data.weddingDressUnlock, data.weddingDressPurchased, data.weddingDressSeen, "WeddingDress");
				SetItemLocally(Items.weddingSuit, data.weddingSuitUnlock, data.weddingSuitPurchased, data.weddingSuitSeen, "WeddingSuit");
				SetItemLocally(Items.WeddingRing, data.WeddingRingUnlock, data.WeddingRingPurchased, data.WeddingRingSeen);
				SetItemLocally(Items.TeslaCrank, data.TeslaCrankUnlock, data.TeslaCrankPurchased, data.TeslaCrankSeen);
				SetItemLocally(Items.trashSuit, data.trashSuitUnlock, data.trashSuitPurchased, data.trashSuitSeen, "TrashSuit");
				SetItemLocally(Items.trashHat, data.trashHatUnlock, data.trashHatPurchased, data.trashHatSeen, "TrashHat");
				SetItemLocally(Items.plagueDocSuit, data.plagueDocSuitUnlock, data.plagueDocSuitPurchased, data.plagueDocSuitSeen, "PlagueDoctorSuit");
				SetItemLocally(Items.plagueDocHat, data.plagueDocHatUnlock, data.plagueDocHatPurchased, data.plagueDocHatSeen, "PlagueDoctor");

				//  Horseman
				SetItemLocally(Items.scarecrowHead, data.scarecrowHeadUnlock, data.scarecrowHeadPurchased, data.scarecrowHeadSeen, "HorsemanScarecrowHead");
				SetItemLocally(Items.onionHead, data.onionHeadUnlock, data.onionHeadPurchased, data.onionHeadSeen, "HorsemanOnionHead");
				SetItemLocally(Items.eggplantHead, data.eggplantHeadUnlock, data.eggplantHeadPurchased, data.eggplantHeadSeen, "HorsemanEggplantHead");

				//  Grey's Hideout
				SetItemLocally(Items.poubelle, data.poubelleUnlock, data.poubellePurchased, data.poubelleSeen);

				// Hazard Room
				SetItemLocally(Items.pliers, data.pliersUnlock, data.pliersPurchased, data.pliersSeen);

				// Midas Mansion
				SetItemLocally(Items.redDress, data.redDressUnlock, data.redDressPurchased, data.redDressSeen, "RedDress");
				SetItemLocally(Items.greenDress, data.greenDressUnlock, data.greenDressPurchased, data.greenDressSeen, "GreenDress");

				// Aztec Temple
				SetItemLocally(Items.aztecAcolyte, data.aztecAcolyteUnlock, data.aztecAcolytePurchased, data.aztecAcolyteSeen, "AztecAcolyte");
				SetItemLocally(Items.aztecSnake, data.aztecSnakeUnlock, data.aztecSnakePurchased, data.aztecSnakeSeen, "AztecSnakeWarriorHeaddress");

				// Wild West
				SetItemLocally(Items.belleAttire, data.belleAttireUnlock, data.belleAttirePurchased, data.belleAttireSeen, "BelleDress");
				SetItemLocally(Items.belleHat, data.belleHatUnlock, data.belleHatPurchased, data.belleHatSeen, "BelleHat");
				SetItemLocally(Items.prospectorHat, data.prospectorHatUnlock, data.prospectorHatPurchased, data.prospectorHatSeen, "ProspectorHat");
				SetItemLocally(Items.prospectorSuit, data.prospectorSuitUnlock, data.prospectorSuitPurchased, data.prospectorSuitSeen, "ProspectorSuit");
				SetItemLocally(Items.pickAxe, data.pickAxeUnlock, data.pickAxePurchased, data.pickAxeSeen);

				// Gub Gub's Finest
				SetItemLocally(Items.scottishHat, data.scottishHatUnlock, data.scottishHatPurchased, data.scottishHatSeen, "ScottishHat");
				SetItemLocally(Items.kiltReal, data.kiltRealUnlock, data.kiltRealPurchased, data.kiltRealSeen, "Kilt");
				SetItemLocally(Items.kiltCostume, data.kiltCostumeUnlock, data.kiltCostumePurchased, data.kiltCostumeSeen);
				SetItemLocally(Items.skinFreckles, data.skinFrecklesUnlock, data.skinFrecklesPurchased, data.skinFrecklesSeen, "SkinFreckles");

				// Bilge Billeds
				SetItemLocally(Items.firstMateSuit, data.firstMateSuitUnlock, data.firstMateSuitPurchased, data.firstMateSuitSeen, "FirstMate");
				SetItemLocally(Items.firstMateHat, data.firstMateHatUnlock, data.firstMateHatPurchased, data.firstMateHatSeen, "FirstMateHat");
				SetItemLocally(Items.copperJacket, data.copperJacketUnlock, data.copperJacketPurchased, data.copperJacketSeen, "CopperJacket");
				SetItemLocally(Items.copperHat, data.copperHatUnlock, data.copperHatPurchased, data.copperHatSeen, "CopperHat");
				SetItemLocally(Items.purpleDress, data.purpleDressUnlock, data.purpleDressPurchased, data.purpleDressSeen, "PurpleDress");
				SetItemLocally(Items.afro4, data.afro4Unlock, data.afro4Purchased, data.afro4Seen, "Afro4");
				SetItemLocally(Items.afro3, data.afro3Unlock, data.afro3Purchased, data.afro3Seen, "Afro3");
				SetItemLocally(Items.afro2, data.afro2Unlock, data.afro2Purchased, data.afro2Seen, "Afro2");
				SetItemLocally(Items.afro1, data.afro1Unlock, data.afro1Purchased, data.afro1Seen, "Afro");

				// Sunken Passage
				SetItemLocally(Items.ninjaMask, data.ninjaMaskUnlock, data.ninjaMaskPurchased, data.ninjaMaskSeen, "NinjaMask");
				SetItemLocally(Items.ninjaAttire, data.ninjaAttireUnlock, data.ninjaAttirePurchased, data.ninjaAttireSeen, "NinjaSuit");

				// Easter
				SetItemLocally(Items.easterPig, data.easterPigUnlock, data.easterPigPurchased, data.easterPigSeen, "EasterPig");
				SetItemLocally(Items.easterBunny, data.easterBunnyUnlock, data.easterBunnyPurchased, data.easterBunnySeen, "EasterBunny");

				//  Lonely Astronaut
				SetItemLocally(Items.lonelyAstronaut, data.lonelyAstronautUnlock, data.lonelyAstronautPurchased, data.lonelyAstronautSeen, "LonelyAstronaut");

				//  Goro's Striped Jumpsuit
				SetItemLocally(Items.SharkCatHat, data.SharkCatHatUnlock, data.SharkCatHatPurchased, data.SharkCatHatSeen, "SharkCat");

				//  Winter Wonderland
				SetItemLocally(Items.sugarPlumAttire, data.sugarPlumAttireUnlock, data.sugarPlumAttirePurchased, data.sugarPlumAttireSeen, "FairySuit");
				SetItemLocally(Items.sugarPlumHair, data.sugarPlumHairUnlock, data.sugarPlumHairPurchased, data.sugarPlumHairSeen, "Fairy");
				SetItemLocally(Items.sugarPlumHat, data.sugarPlumHatUnlock, data.sugarPlumHatPurchased, data.sugarPlumHatSeen, "FairyTiara");
				SetItemLocally(Items.nutCrackerMask4, data.nutCrackerMask4Unlock, data.nutCrackerMask4Purchased, data.nutCrackerMask4Seen, "NutcrackerMask4");
				SetItemLocally(Items.nutCrackerMask3, data.nutCrackerMask3Unlock, data.nutCrackerMask3Purchased, data.nutCrackerMask3Seen, "NutcrackerMask3");
				SetItemLocally(Items.nutCrackerMask2, data.nutCrackerMask2Unlock, data.nutCrackerMask2Purchased, data.nutCrackerMask2Seen, "NutcrackerMask2");
				SetItemLocally(Items.nutCrackerMask1, data.nutCrackerMask1Unlock, data.nutCrackerMask1Purchased, data.nutCrackerMask1Seen, "NutcrackerMask");

				//  Haunted Holler
				SetItemLocally(Items.piefaceMask, data.piefaceMaskUnlock, data.piefaceMaskPurchased, data.piefaceMaskSeen, "Pieface");
				SetItemLocally(Items.horsemanAttire, data.horsemanAttireUnlock, data.horsemanAttirePurchased, data.horsemanAttireSeen, "HorsemanSuit");
				SetItemLocally(Items.squashMask, data.squashMaskUnlock, data.squashMaskPurchased, data.squashMaskSeen, "HorsemanSquashHead");
				SetItemLocally(Items.pumpkinMask, data.pumpkinMaskUnlock, data.pumpkinMaskPurchased, data.pumpkinMaskSeen, "HorsemanPumpkinHead");
				SetItemLocally(Items.cornMask, data.cornMaskUnlock, data.cornMaskPurchased, data.cornMaskSeen, "HorsemanCornHead");
				SetItemLocally(Items.appleMask, data.appleMaskUnlock, data.appleMaskPurchased, data.appleMaskSeen, "HorsemanAppleHead");
				SetItemLocally(Items.espadon, data.espadonUnlock, data.espadonPurchased, data.espadonSeen);

				//  Bessie's Pasture
				SetItemLocally(Items.farmerSuit, data.farmerSuitUnlock, data.farmerSuitPurchased, data.farmerSuitSeen, "Farmer");
				SetItemLocally(Items.farmHat, data.farmHatUnlock, data.farmHatPurchased, data.farmHatSeen, "FarmHat");
				SetItemLocally(Items.bessieMask, data.bessieMaskUnlock, data.bessieMaskPurchased, data.bessieMaskSeen, "BessieMask");

				//  Aztec Challenge
				SetItemLocally(Items.aztecSunCrown, data.aztecSunCrownUnlock, data.aztecSunCrownPurchased, data.aztecSunCrownSeen, "AztecSunCrown");
				SetItemLocally(Items.aztecTurquoiseMask, data.aztecTurquoiseMaskUnlock, data.aztecTurquoiseMaskPurchased, data.aztecTurquoiseMaskSeen, "AztecTurqoiseMask");
				SetItemLocally(Items.aztecJaguarHat, data.aztecJaguarHatUnlock, data.aztecJaguarHatPurchased, data.aztecJaguarHatSeen, "AztecJaguarWarriorHeaddress");
				SetItemLocally(Items.aztecEagleHat, data.aztecEagleHatUnlock, data.aztecEagleHatPurchased, data.aztecEagleHatSeen, "AztecEagleWarriorHeaddress");

				//  Story Mode
				SetItemLocally(Items.syringe, data.syringeUnlock, data.syringePurchased, data.syringeSeen);
				SetItemLocally(Items.monkeyWrench, data.monkeyWrenchUnlock, data.monkeyWrenchPurchased, data.monkeyWrenchSeen);
				// dynamite is applied here and again in the weapons group from the same fields, so
				// both calls write identical values.
				SetItemLocally(Items.dynamite, data.dynamiteUnlock, data.dynamitePurchased, data.dynamiteSeen);
				// Fields are paired with members by hand and their spelling does not always follow
				// the member name: eldritchStaf here, camera for cameraVar, long for longVar,
				// aurelia for aurelian. Each line must name the right field.
				SetItemLocally(Items.eldritchStaff, data.eldritchStafUnlock, data.eldritchStafPurchased, data.eldritchStafSeen);
				SetItemLocally(Items.markiplierMustache, data.markiplierMustacheUnlock, data.markiplierMustachePurchased, data.markiplierMustacheSeen, "Markiplier");
				SetItemLocally(Items.septicEyeHat, data.septicEyeHatUnlock, data.septicEyeHatPurchased, data.septicEyeHatSeen, "SepticEye");
				SetItemLocally(Items.muyskermHat, data.muyskermHatUnlock, data.muyskermHatPurchased, data.muyskermHatSeen, "Muyskerm");
				SetItemLocally(Items.lordMinionHat, data.lordMinionHatUnlock, data.lordMinionHatPurchased, data.lordMinionHatSeen, "LordMinion");
				SetItemLocally(Items.boglinHat, data.boglinHatUnlock, data.boglinHatPurchased, data.boglinHatSeen, "BoglinBoy");
				SetItemLocally(Items.poisonApple, data.poisonAppleUnlock, data.poisonApplePurchased, data.poisonAppleSeen, "PoisonApple");
				SetItemLocally(Items.seventiesHeadband, data.seventiesHeadbandUnlock, data.seventiesHeadbandPurchased, data.seventiesHeadbandSeen, "70sHeadband");

				//  Painter's Paradise
				SetItemLocally(Items.rabbitMask, data.rabbitMaskUnlock, data.rabbitMaskPurchased, data.rabbitMaskSeen, "EasterRabbit");
				SetItemLocally(Items.lambMask, data.lambMaskUnlock, data.lambMaskPurchased, data.lambMaskSeen, "EasterLamb");
				SetItemLocally(Items.duckMask, data.duckMaskUnlock, data.duckMaskPurchased, data.duckMaskSeen, "EasterDuck");
				SetItemLocally(Items.chickMask, data.chickMaskUnlock, data.chickMaskPurchased, data.chickMaskSeen, "EasterChick");
				SetItemLocally(Items.pigeonSuit, data.pigeonSuitUnlock, data.pigeonSuitPurchased, data.pigeonSuitSeen, "PigeonSuit");
				SetItemLocally(Items.rainCoat, data.rainCoatUnlock, data.rainCoatPurchased, data.rainCoatSeen, "RainCoat");
				SetItemLocally(Items.spinCap, data.spinCapUnlock, data.spinCapPurchased, data.spinCapSeen, "SpinCap");
				SetItemLocally(Items.rainHat, data.rainHatUnlock, data.rainHatPurchased, data.rainHatSeen, "RainHat");
				SetItemLocally(Items.pigeonMask, data.pigeonMaskUnlock, data.pigeonMaskPurchased, data.pigeonMaskSeen, "PigeonMask");
				SetItemLocally(Items.voodooHat, data.voodooHatUnlock, data.voodooHatPurchased, data.voodooHatSeen, "VoodooTop");

				//  Tyrant,
				SetItemLocally(Items.waterPump, data.waterPumpUnlock, data.waterPumpPurchased, data.waterPumpSeen);

				//  Seaview
				SetItemLocally(Items.dogeHat, data.dogeHatUnlock, data.dogeHatPurchased, data.dogeHatSeen, "Doge");
				SetItemLocally(Items.navalUniformSuit, data.navalUniformSuitUnlock, data.navalUniformSuitPurchased, data.navalUniformSuitSeen, "NavalUniform");
				SetItemLocally(Items.grassSkirt, data.grassSkirtUnlock, data.grassSkirtPurchased, data.grassSkirtSeen, "GrassSkirt");
				SetItemLocally(Items.decapodDisguiseSuit, data.decapodDisguiseSuitUnlock, data.decapodDisguiseSuitPurchased, data.decapodDisguiseSuitSeen, "DecapodDisguise");
				SetItemLocally(Items.chefSuit, data.chefSuitUnlock, data.chefSuitPurchased, data.chefSuitSeen, "ChefSuit");
				SetItemLocally(Items.prisonSuit, data.prisonSuitUnlock, data.prisonSuitPurchased, data.prisonSuitSeen, "PrisonSuit");
				SetItemLocally(Items.tragedyMask, data.tragedyMaskUnlock, data.tragedyMaskPurchased, data.tragedyMaskSeen, "TragedyMask");
				SetItemLocally(Items.tikiMask, data.tikiMaskUnlock, data.tikiMaskPurchased, data.tikiMaskSeen, "TikiMask");
				SetItemLocally(Items.sunHatGlasses, data.sunHatGlassesUnlock, data.sunHatGlassesPurchased, data.sunHatGlassesSeen, "SunHatGlasses");
				SetItemLocally(Items.sunHat, data.sunHatUnlock, data.sunHatPurchased, data.sunHatSeen, "SunHat");
				SetItemLocally(Items.russianHat, data.russianHatUnlock, data.russianHatPurchased, data.russianHatSeen, "RussianHat");
				SetItemLocally(Items.prisonCap, data.prisonCapUnlock, data.prisonCapPurchased, data.prisonCapSeen, "PrisonCap");
				SetItemLocally(Items.navalCaptainHat, data.navalCaptainHatUnlock, data.navalCaptainHatPurchased, data.navalCaptainHatSeen, "NavalCaptain");
				SetItemLocally(Items.monocle, data.monocleUnlock, data.monoclePurchased, data.monocleSeen, "Monocle");
				SetItemLocally(Items.knightHelmet, data.knightHelmetUnlock, data.knightHelmetPurchased, data.knightHelmetSeen, "KnightHelmet");
				SetItemLocally(Items.gasMask, data.gasMaskUnlock, data.gasMaskPurchased, data.gasMaskSeen, "GasMask");
				SetItemLocally(Items.decapodMask, data.decapodMaskUnlock, data.decapodMaskPurchased, data.decapodMaskSeen, "Decapod");
				SetItemLocally(Items.chefHat, data.chefHatUnlock, data.chefHatPurchased, data.chefHatSeen, "ChefHat");
				SetItemLocally(Items.comedyMask, data.comedyMaskUnlock, data.comedyMaskPurchased, data.comedyMaskSeen, "ComedyMask");
				// rivetGun and rivetgun are separate members; this line fills the first from the
				// rivetGun fields, and the weapons group fills the second from the rivetgun
				// fields.
				SetItemLocally(Items.rivetGun, data.rivetGunUnlock, data.rivetGunPurchased, data.rivetGunSeen);

				//  Puzzlerama
				SetItemLocally(Items.blobfishHat, data.blobfishHatUnlock, data.blobfishHatPurchased, data.blobfishHatSeen, "BlobfishSpecial");
				SetItemLocally(Items.julietHat, data.julietHatUnlock, data.julietHatPurchased, data.julietHatSeen, "Juliet");
				SetItemLocally(Items.romeoHat, data.romeoHatUnlock, data.romeoHatPurchased, data.romeoHatSeen, "Romeo");
				SetItemLocally(Items.valentineHat, data.valentineHatUnlock, data.valentineHatPurchased, data.valentineHatSeen, "Valentine");
				SetItemLocally(Items.goatLordHat, data.goatLordHatUnlock, data.goatLordHatPurchased, data.goatLordHatSeen, "GoatLord");
				SetItemLocally(Items.roseWeapon, data.roseWeaponUnlock, data.roseWeaponPurchased, data.roseWeaponSeen);

				// Demo Hair/Skins
				SetItemLocally(Items.ponytail3, data.ponytail3Unlock, data.ponytail3Purchased, data.ponytail3Seen, "Ponytail3");
				SetItemLocally(Items.curlyLong3, data.curlyLong3Unlock, data.curlyLong3Purchased, data.curlyLong3Seen, "CurlyLong3");
				SetItemLocally(Items.tosser4, data.tosser4Unlock, data.tosser4Purchased, data.tosser4Seen, "Tosser4");
				SetItemLocally(Items.tosser3, data.tosser3Unlock, data.tosser3Purchased, data.tosser3Seen, "Tosser3");
				SetItemLocally(Items.tosser2, data.tosser2Unlock, data.tosser2Purchased, data.tosser2Seen, "Tosser2");
				SetItemLocally(Items.rose4, data.rose4Unlock, data.rose4Purchased, data.rose4Seen, "Rose4");
				SetItemLocally(Items.rose3, data.rose3Unlock, data.rose3Purchased, data.rose3Seen, "Rose3");
				SetItemLocally(Items.rose2, data.rose2Unlock, data.rose2Purchased, data.rose2Seen, "Rose2");
				SetItemLocally(Items.rich4, data.rich4Unlock, data.rich4Purchased, data.rich4Seen, "Rich4");
				SetItemLocally(Items.rich3, data.rich3Unlock, data.rich3Purchased, data.rich3Seen, "Rich3");
				SetItemLocally(Items.rich2, data.rich2Unlock, data.rich2Purchased, data.rich2Seen, "Rich2");
				SetItemLocally(Items.ponytail4, data.ponytail4Unlock, data.ponytail4Purchased, data.ponytail4Seen, "Ponytail4");
				SetItemLocally(Items.ponytail2, data.ponytail2Unlock, data.ponytail2Purchased, data.ponytail2Seen, "Ponytail2");
				SetItemLocally(Items.judge4, data.judge4Unlock, data.judge4Purchased, data.judge4Seen, "Judge4");
				SetItemLocally(Items.judge3, data.judge3Unlock, data.judge3Purchased, data.judge3Seen, "Judge3");
				SetItemLocally(Items.judge2, data.judge2Unlock, data.judge2Purchased, data.judge2Seen, "Judge2");
				SetItemLocally(Items.goody4, data.goody4Unlock, data.goody4Purchased, data.goody4Seen, "Goody4");
				SetItemLocally(Items.goody3, data.goody3Unlock, data.goody3Purchased, data.goody3Seen, "Goody3");
				SetItemLocally(Items.goody2, data.goody2Unlock, data.goody2Purchased, data.goody2Seen, "Goody2");
				SetItemLocally(Items.gentleman4, data.gentleman4Unlock, data.gentleman4Purchased, data.gentleman4Seen, "Gentleman4");
				SetItemLocally(Items.gentleman3, data.gentleman3Unlock, data.gentleman3Purchased, data.gentleman3Seen, "Gentleman3");
				SetItemLocally(Items.gentleman2, data.gentleman2Unlock, data.gentleman2Purchased, data.gentleman2Seen, "Gentleman2");
				SetItemLocally(Items.gelled4, data.gelled4Unlock, data.gelled4Purchased, data.gelled4Seen, "Gelled4");
				SetItemLocally(Items.gelled3, data.gelled3Unlock, data.gelled3Purchased, data.gelled3Seen, "Gelled3");
				SetItemLocally(Items.gelled2, data.gelled2Unlock, data.gelled2Purchased, data.gelled2Seen, "Gelled2");
				SetItemLocally(Items.curlyLong4, data.curlyLong4Unlock, data.curlyLong4Purchased, data.curlyLong4Seen, "CurlyLong4");
				SetItemLocally(Items.curlyLong2, data.curlyLong2Unlock, data.curlyLong2Purchased, data.curlyLong2Seen, "CurlyLong2");
				SetItemLocally(Items.curly4, data.curly4Unlock, data.curly4Purchased, data.curly4Seen, "Curly4");
				SetItemLocally(Items.curly3, data.curly3Unlock, data.curly3Purchased, data.curly3Seen, "Curly3");
				SetItemLocally(Items.curly2, data.curly2Unlock, data.curly2Purchased, data.curly2Seen, "Curly2");
				SetItemLocally(Items.combed4, data.combed4Unlock, data.combed4Purchased, data.combed4Seen, "Combed4");
				SetItemLocally(Items.combed3, data.combed3Unlock, data.combed3Purchased, data.combed3Seen, "Combed3");
				SetItemLocally(Items.combed2, data.combed2Unlock, data.combed2Purchased, data.combed2Seen, "Combed2");
				SetItemLocally(Items.bun4, data.bun4Unlock, data.bun4Purchased, data.bun4Seen, "Bun4");
				SetItemLocally(Items.bun3, data.bun3Unlock, data.bun3Purchased, data.bun3Seen, "Bun3");
				SetItemLocally(Items.bun2, data.bun2Unlock, data.bun2Purchased, data.bun2Seen, "Bun2");
				SetItemLocally(Items.bob4, data.bob4Unlock, data.bob4Purchased, data.bob4Seen, "Bob4");
				SetItemLocally(Items.bob3, data.bob3Unlock, data.bob3Purchased, data.bob3Seen, "Bob3");
				SetItemLocally(Items.bob2, data.bob2Unlock, data.bob2Purchased, data.bob2Seen, "Bob2");
				SetItemLocally(Items.bangPart4, data.bangPart4Unlock, data.bangPart4Purchased, data.bangPart4Seen, "BangPart4");
				SetItemLocally(Items.bangPart3, data.bangPart3Unlock, data.bangPart3Purchased, data.bangPart3Seen, "BangPart3");
				SetItemLocally(Items.bangPart2, data.bangPart2Unlock, data.bangPart2Purchased, data.bangPart2Seen, "BangPart2");
				// skin_4 pairs with the name Skin2-4, the same string itemsToName gives it, so
				// this loader and the newer ones produce the same lookup key.
				SetItemLocally(Items.skin_4, data.skin_4Unlock, data.skin_4Purchased, data.skin_4Seen, "Skin2-4");
				SetItemLocally(Items.skin2_3, data.skin2_3Unlock, data.skin2_3Purchased, data.skin2_3Seen, "Skin2-3");
				SetItemLocally(Items.skin2_2, data.skin2_2Unlock, data.skin2_2Purchased, data.skin2_2Seen, "Skin2-2");
				SetItemLocally(Items.plaidJacket, data.plaidJacketUnlock, data.plaidJacketPurchased, data.plaidJacketSeen, "PlaidJacket");
				SetItemLocally(Items.ringLeaderSuit, data.ringLeaderSuitUnlock, data.ringLeaderSuitPurchased, data.ringLeaderSuitSeen, "RingLeaderSuit");
				SetItemLocally(Items.redCoat, data.redCoatUnlock, data.redCoatPurchased, data.redCoatSeen, "RedCoat");
				SetItemLocally(Items.chineseSuit, data.chineseSuitUnlock, data.chineseSuitPurchased, data.chineseSuitSeen, "ChineseSuit");
				SetItemLocally(Items.nativeAmericanSuit, data.nativeAmericanSuitUnlock, data.nativeAmericanSuitPurchased, data.nativeAmericanSuitSeen, "NativeAmerican");
				SetItemLocally(Items.germanSoldierSuit, data.germanSoldierSuitUnlock, data.germanSoldierSuitPurchased, data.germanSoldierSuitSeen, "GermanSoldier");
				SetItemLocally(Items.bobbySuit, data.bobbySuitUnlock, data.bobbySuitPurchased, data.bobbySuitSeen, "BobbySuit");
				SetItemLocally(Items.tutu, data.tutuUnlock, data.tutuPurchased, data.tutuSeen, "Tutu");
				SetItemLocally(Items.poorSuit, data.poorSuitUnlock, data.poorSuitPurchased, data.poorSuitSeen, "PoorSuit");
				SetItemLocally(Items.pirateSuit, data.pirateSuitUnlock, data.pirateSuitPurchased, data.pirateSuitSeen, "PirateSuit");
				SetItemLocally(Items.mountainManSuit, data.mountainManSuitUnlock, data.mountainManSuitPurchased, data.mountainManSuitSeen, "MountainManSuit");
				SetItemLocally(Items.cowboySuit, data.cowboySuitUnlock, data.cowboySuitPurchased, data.cowboySuitSeen, "CowboySuit");
				SetItemLocally(Items.boxerSuit, data.boxerSuitUnlock, data.boxerSuitPurchased, data.boxerSuitSeen, "Boxer");
				SetItemLocally(Items.baseballSuit, data.baseballSuitUnlock, data.baseballSuitPurchased, data.baseballSuitSeen, "BaseballSuit");
				SetItemLocally(Items.safariSuit, data.safariSuitUnlock, data.safariSuitPurchased, data.safariSuitSeen, "SafariSuit");
				// duopusHat takes the name DuopusSpecial and duopusHatSpecial takes
				// DuopusHatSpecial, as in itemsToName; the pairing follows that table, not the
				// member names.
				SetItemLocally(Items.duopusHat, data.duopusHatUnlock, data.duopusHatPurchased, data.duopusHatSeen, "DuopusSpecial");
				SetItemLocally(Items.duopusHatSpecial, data.duopusHatSpecialUnlock, data.duopusHatSpecialPurchased, data.duopusHatSpecialSeen, "DuopusHatSpecial");

				//  Weapons
				SetItemLocally(Items.wrench, data.wrenchUnlock, data.wrenchPurchased, data.wrenchSeen);
				SetItemLocally(Items.medkit, data.medkitUnlock, data.medkitPurchased, data.medkitSeen);
				SetItemLocally(Items.teslagun, data.teslagunUnlock, data.teslagunPurchased, data.teslagunSeen);
				SetItemLocally(Items.flintlock, data.flintlockUnlock, data.flintlockPurchased, data.flintlockSeen);
				SetItemLocally(Items.piratesword, data.pirateswordUnlock, data.pirateswordPurchased, data.pirateswordSeen);
				SetItemLocally(Items.battery, data.batteryUnlock, data.batteryPurchased, data.batterySeen);
				SetItemLocally(Items.rivetgun, data.rivetgunUnlock, data.rivetgunPurchased, data.rivetgunSeen);
				SetItemLocally(Items.chemistrykit, data.chemistrykitUnlock, data.chemistrykitPurchased, data.chemistrykitSeen);
				SetItemLocally(Items.trident, data.tridentUnlock, data.tridentPurchased, data.tridentSeen);
				SetItemLocally(Items.weddingring, data.weddingringUnlock, data.weddingringPurchased, data.weddingringSeen);
				SetItemLocally(Items.clock, data.clockUnlock, data.clockPurchased, data.clockSeen);
				SetItemLocally(Items.rumbottle, data.rumbottleUnlock, data.rumbottlePurchased, data.rumbottleSeen);
				SetItemLocally(Items.waterfilter, data.waterfilterUnlock, data.waterfilterPurchased, data.waterfilterSeen);
				SetItemLocally(Items.whip, data.whipUnlock, data.whipPurchased, data.whipSeen);
				SetItemLocally(Items.lasso, data.lassoUnlock, data.lassoPurchased, data.lassoSeen);
				// Second write of dynamite, from the same fields as the Story Mode group.
				SetItemLocally(Items.dynamite, data.dynamiteUnlock, data.dynamitePurchased, data.dynamiteSeen);
				SetItemLocally(Items.cameraVar, data.cameraUnlock, data.cameraPurchased, data.cameraSeen);
				SetItemLocally(Items.metalDetector, data.metalDetectorUnlock, data.metalDetectorPurchased, data.metalDetectorSeen);
				SetItemLocally(Items.translationbook, data.translationbookUnlock, data.translationbookPurchased, data.translationbookSeen);
				SetItemLocally(Items.razorblade, data.razorbladeUnlock, data.razorbladePurchased, data.razorbladeSeen);
				SetItemLocally(Items.shieldgenerator, data.shieldGeneratorUnlock, data.shieldGeneratorPurchased, data.shieldGeneratorSeen);
				SetItemLocally(Items.phonograph, data.phonographUnlock, data.phonographPurchased, data.phonographSeen);
				SetItemLocally(Items.portholegun, data.portholegunUnlock, data.portholegunPurchased, data.portholegunSeen);
				SetItemLocally(Items.pipeWrench, data.pipeWrenchUnlock, data.pipeWrenchPurchased, data.pipeWrenchSeen);
				SetItemLocally(Items.revolver, data.revolverUnlock, data.revolverPurchased, data.revolverSeen);
				SetItemLocally(Items.butcherKnife, data.butcherKnifeUnlock, data.butcherKnifePurchased, data.butcherKnifeSeen);

				// The cosmetic entries from here down all carry names, so they join
				// namesToVariables once LoadItemData rebuilds it.
				SetItemLocally(Items.clownAttire, data.clownAttireUnlock, data.clownAttirePurchased, data.clownAttireSeen, "Clown");
				SetItemLocally(Items.stripedSuitBlue, data.stripedSuitBlueUnlock, data.stripedSuitBluePurchased, data.stripedSuitBlueSeen, "StripedSuitBlue");
				SetItemLocally(Items.skin1, data.skin1Unlock, data.skin1Purchased, data.skin1Seen, "Skin1");
				SetItemLocally(Items.bump, data.bumpUnlock, data.bumpPurchased, data.bumpSeen, "Bump");
				SetItemLocally(Items.pout, data.poutUnlock, data.poutPurchased, data.poutSeen, "Pout");
				SetItemLocally(Items.gentleman, data.gentlemanUnlock, data.gentlemanPurchased, data.gentlemanSeen, "Gentleman");
				SetItemLocally(Items.brush, data.brushUnlock, data.brushPurchased, data.brushSeen, "Brush");
				// Items.ponytail is filled here from the ponyTail fields and again further down
				// from the ponytail fields; the later call runs last, so its values are the ones
				// kept.
				SetItemLocally(Items.ponytail, data.ponyTailUnlock, data.ponyTailPurchased, data.ponyTailSeen, "Ponytail");
				SetItemLocally(Items.headDress, data.headDressUnlock, data.headDressPurchased, data.headDressSeen, "HeadDress");
				SetItemLocally(Items.tosser, data.tosserUnlock, data.tosserPurchased, data.tosserSeen, "Tosser");
				SetItemLocally(Items.bowlerBrown, data.bowlerBrownUnlock, data.bowlerBrownPurchased, data.bowlerBrownSeen, "BowlerBrown");
				SetItemLocally(Items.fancy, data.fancyUnlock, data.fancyPurchased, data.fancySeen, "Fancy");
				SetItemLocally(Items.cowboy, data.cowboyUnlock, data.cowboyPurchased, data.cowboySeen, "Cowboy");
				SetItemLocally(Items.barnacle, data.barnacleUnlock, data.barnaclePurchased, data.barnacleSeen, "Barnacle");
				SetItemLocally(Items.bowlerWhite, data.bowlerWhiteUnlock, data.bowlerWhitePurchased, data.bowlerWhiteSeen, "BowlerWhite");
				SetItemLocally(Items.bangPart, data.bangPartUnlock, data.bangPartPurchased, data.bangPartSeen, "BangPart");
				SetItemLocally(Items.sheriff, data.sheriffUnlock, data.sheriffPurchased, data.sheriffSeen, "Sheriff");
				SetItemLocally(Items.giger, data.gigerUnlock, data.gigerPurchased, data.gigerSeen, "Giger");
				SetItemLocally(Items.gelled, data.gelledUnlock, data.gelledPurchased, data.gelledSeen, "Gelled");
				SetItemLocally(Items.clown1, data.clown1Unlock, data.clown1Purchased, data.clown1Seen, "Clown1");
				SetItemLocally(Items.goody, data.goodyUnlock, data.goodyPurchased, data.goodySeen, "Goody");
				SetItemLocally(Items.curlyLong, data.curlyLongUnlock, data.curlyLongPurchased, data.curlyLongSeen, "CurlyLong");
				SetItemLocally(Items.aurelian, data.aureliaUnlock, data.aureliaPurchased, data.aureliaSeen, "Aurelia");
				SetItemLocally(Items.pirate, data.pirateUnlock, data.piratePurchased, data.pirateSeen, "Pirate");
				SetItemLocally(Items.atlantean, data.atlanteanUnlock, data.atlanteanPurchased, data.atlanteanSeen, "Atlantean");
				SetItemLocally(Items.turban, data.turbanUnlock, data.turbanPurchased, data.turbanSeen, "Turban");
				SetItemLocally(Items.rose, data.roseUnlock, data.rosePurchased, data.roseSeen, "Rose");
				SetItemLocally(Items.barbershop, data.barbershopUnlock, data.barbershopPurchased, data.barbershopSeen, "Barbershop");
				SetItemLocally(Items.german, data.germanUnlock, data.germanPurchased, data.germanSeen, "German");
				SetItemLocally(Items.fez, data.fezUnlock, data.fezPurchased, data.fezSeen, "Fez");
				SetItemLocally(Items.chinese, data.chineseUnlock, data.chinesePurchased, data.chineseSeen, "Chinese");
				SetItemLocally(Items.clown2, data.clown2Unlock, data.clown2Purchased, data.clown2Seen, "Clown2");
				SetItemLocally(Items.bob, data.bobUnlock, data.bobPurchased, data.bobSeen, "Bob");
				SetItemLocally(Items.bonnet, data.bonnetUnlock, data.bonnetPurchased, data.bonnetSeen, "Bonnet");
				SetItemLocally(Items.lincoln, data.lincolnUnlock, data.lincolnPurchased, data.lincolnSeen, "Lincoln");
				SetItemLocally(Items.scientist, data.scientistUnlock, data.scientistPurchased, data.scientistSeen, "Scientist");
				SetItemLocally(Items.italian, data.italianUnlock, data.italianPurchased, data.italianSeen, "Italian");
				// Overwrites what the earlier ponytail call stored, using the lower-case ponytail
				// fields.
				SetItemLocally(Items.ponytail, data.ponytailUnlock, data.ponytailPurchased, data.ponytailSeen, "Ponytail");
				SetItemLocally(Items.noFaceHair, data.noFaceHairUnlock, data.noFaceHairPurchased, data.noFaceHairSeen, "NoFaceHair");
				SetItemLocally(Items.mutton, data.muttonUnlock, data.muttonPurchased, data.muttonSeen, "Mutton");
				SetItemLocally(Items.rich, data.richUnlock, data.richPurchased, data.richSeen, "Rich");
				// cowboy is written a second time from the same fields as before, so the result
				// does not change.
				SetItemLocally(Items.cowboy, data.cowboyUnlock, data.cowboyPurchased, data.cowboySeen, "Cowboy");
				SetItemLocally(Items.twisted, data.twistedUnlock, data.twistedPurchased, data.twistedSeen, "Twisted");
				SetItemLocally(Items.coonSkin, data.coonSkinUnlock, data.coonSkinPurchased, data.coonSkinSeen, "CoonSkin");
				SetItemLocally(Items.palaceGuard, data.palaceGuardUnlock, data.palaceGuardPurchased, data.palaceGuardSeen, "PalaceGuard");
				SetItemLocally(Items.irish, data.irishUnlock, data.irishPurchased, data.irishSeen, "Irish");
				SetItemLocally(Items.goatee, data.goateeUnlock, data.goateePurchased, data.goateeSeen, "Goatee");
				SetItemLocally(Items.bun, data.bunUnlock, data.bunPurchased, data.bunSeen, "Bun");
				SetItemLocally(Items.topHat, data.topHatUnlock, data.topHatPurchased, data.topHatSeen, "TopHat");
				SetItemLocally(Items.curly, data.curlyUnlock, data.curlyPurchased, data.curlySeen, "Curly");
				SetItemLocally(Items.straw, data.strawUnlock, data.strawPurchased, data.strawSeen, "Straw");
				SetItemLocally(Items.egyptian, data.egyptianUnlock, data.egyptianPurchased, data.egyptianSeen, "Egyptian");
				SetItemLocally(Items.point, data.pointUnlock, data.pointPurchased, data.pointSeen, "Point");
				SetItemLocally(Items.vest, data.vestUnlock, data.vestPurchased, data.vestSeen, "Vest");
				SetItemLocally(Items.noHat, data.noHatUnlock, data.noHatPurchased, data.noHatSeen, "NoHat");
				SetItemLocally(Items.noHair, data.noHairUnlock, data.noHairPurchased, data.noHairSeen, "NoHair");
				SetItemLocally(Items.tiny, data.tinyUnlock, data.tinyPurchased, data.tinySeen, "Tiny");
				SetItemLocally(Items.jester, data.jesterUnlock, data.jesterPurchased, data.jesterSeen, "Jester");
				SetItemLocally(Items.scraggy, data.scraggyUnlock, data.scraggyPurchased, data.scraggySeen, "Scraggy");
				SetItemLocally(Items.judge, data.judgeUnlock, data.judgePurchased, data.judgeSeen, "Judge");
				SetItemLocally(Items.naked, data.nakedUnlock, data.nakedPurchased, data.nakedSeen, "Naked");
				SetItemLocally(Items.french, data.frenchUnlock, data.frenchPurchased, data.frenchSeen, "French");
				SetItemLocally(Items.odobenian, data.odobenianUnlock, data.odobenianPurchased, data.odobenianSeen, "Odobenian");
				SetItemLocally(Items.ringMaster, data.ringMasterUnlock, data.ringMasterPurchased, data.ringMasterSeen, "RingMaster");
				SetItemLocally(Items.poor, data.poorUnlock, data.poorPurchased, data.poorSeen, "Poor");
				SetItemLocally(Items.villain, data.villainUnlock, data.villainPurchased, data.villainSeen, "Villain");
				SetItemLocally(Items.warped, data.warpedUnlock, data.warpedPurchased, data.warpedSeen, "Warped");
				SetItemLocally(Items.tiki, data.tikiUnlock, data.tikiPurchased, data.tikiSeen, "Tiki");
				SetItemLocally(Items.stovePipe, data.stovePipeUnlock, data.stovePipePurchased, data.stovePipeSeen, "StovePipe");
				SetItemLocally(Items.combed, data.combedUnlock, data.combedPurchased, data.combedSeen, "Combed");
				SetItemLocally(Items.chef, data.chefUnlock, data.chefPurchased, data.chefSeen, "Chef");
				SetItemLocally(Items.sailor, data.sailorUnlock, data.sailorPurchased, data.sailorSeen, "Sailor");
				SetItemLocally(Items.sherlock, data.sherlockUnlock, data.sherlockPurchased, data.sherlockSeen, "Sherlock");
				SetItemLocally(Items.scrunch, data.scrunchUnlock, data.scrunchPurchased, data.scrunchSeen, "Scrunch");
				SetItemLocally(Items.safari, data.safariUnlock, data.safariPurchased, data.safariSeen, "Safari");
				SetItemLocally(Items.bobby, data.bobbyUnlock, data.bobbyPurchased, data.bobbySeen, "Bobby");
				SetItemLocally(Items.bushy, data.bushyUnlock, data.bushyPurchased, data.bushySeen, "Bushy");
				SetItemLocally(Items.angler, data.anglerUnlock, data.anglerPurchased, data.anglerSeen, "Angler");
				SetItemLocally(Items.wide, data.wideUnlock, data.widePurchased, data.wideSeen, "Wide");
				SetItemLocally(Items.longVar, data.longUnlock, data.longPurchased, data.longSeen, "Long");
				SetItemLocally(Items.skin2, data.skin2Unlock, data.skin2Purchased, data.skin2Seen, "Skin2");
				SetItemLocally(Items.baseball, data.baseballUnlock, data.baseballPurchased, data.baseballSeen, "Baseball");

				// Logged whenever no exception occurred, including when the file was missing and
				// the default object was applied.
				Debug.Log ("Item Data Load Successful!");
		}
		catch(Exception e)
		{
			// Any exception stops the remaining SetItemLocally calls, so items before the failing
			// call keep the values just set and later items keep whatever they held before.
			Debug.LogWarning ("Item data was NOT saved successfully. Error: " + e.ToString());
		}
		finally
        {
			// Cleared on every exit path, as in the other loaders.
			GlobalStats.loading = false;
		}
	}

	/// <summary>
	/// Stores a record under its own item field, replacing any existing record object for that key.
	/// Because the object is replaced rather than updated, a namesToVariables built before this
	/// call still points at the old object until InitializeNameMapping runs again.
	/// </summary>
	private static void AddToDictionary(ItemVariable i)
	{
		Items type = i.item;
		if (ItemVariables.ContainsKey(type))
		{
			ItemVariables[type] = i;
		}
		else
		{
			ItemVariables.Add(type, i);
		}
	}

	/// <summary>
	/// Turns one saved entry into a fresh ItemVariable. A null list, or a position at or past the
	/// end of the list, produces an all-false, nameless entry of type i. For example, a saved list
	/// of 10 entries read at index 12 yields a default entry for the member whose value is 12,
	/// while index 3 returns whatever was stored in entry 3.
	/// </summary>
	private static ItemVariable GetItem_Load(List<ItemSaveDS> l, Items i, int index)
	{
		ItemSaveDS ds;
		if (l == null || index >= l.Count)
		{
			ds = new ItemSaveDS(false, false, false, i, string.Empty);
		}
		else
		{
			// The entry at this position stands in for member i, but its own type field, not i,
			// becomes the key in AddToDictionary; the two agree as long as the list was written in
			// enum order, as both save methods write it.
			ds = l[index];
		}

		//  Backwards compatability for items without a name
		if (ds.name == string.Empty && itemsToName.ContainsKey(i)){
			// An entry without a name takes the name itemsToName gives the member at this
			// position. Because ds is the object inside the loaded list, the name is written into
			// that list as well.
			ds.name = itemsToName[i];
		}
		// Flags are copied as stored, with no clamping to 0 or 1, and passed in the constructor's
		// order of unlocked, purchased, seen.
		return new ItemVariable(ds.unlocked, ds.purchased, ds.seen, ds.type, ds.name);
	}

	/// <summary>
	/// Starter items that SetImmediateItems marks seen, unlocked and purchased after every load.
	/// Some members appear twice (rich, tosser, combed, bun); the repeat writes the same values, so
	/// it has no further effect. ponyTail and ponytail are both listed, and they are separate
	/// members.
	/// </summary>
	private static List<Items> ImmediatelyAccessibleItems = new List<Items>()
	{
		Items.wrench,
		Items.noFaceHair,
		Items.ponyTail,
		Items.goatee,
		Items.noHat,
		Items.bob,
		Items.gentleman,
		Items.naked,
		Items.mutton,
		Items.skin1,
		Items.skin2,
		Items.pout,
		Items.poor,
		Items.poorSuit,
		Items.wide,
		Items.bump,
		Items.curly,
		Items.curlyLong,
		Items.point,
		Items.tiny,
		Items.longVar,
		Items.brush,
		Items.bushy,
		Items.irish,
		Items.bangPart,
		Items.combed,
		Items.rose,
		Items.tosser,
		Items.rich,
		Items.scraggy,
		Items.judge,
		Items.villain,
		Items.twisted,
		Items.skin_4,
		Items.skin2_2,
		Items.skin2_3,
		Items.noHair,
		Items.bangPart2,
		Items.bangPart3,
		Items.bangPart4,
		Items.bun,
		Items.bun2,
		Items.bun3,
		Items.bun4,
		Items.bob2,
		Items.bob3,
		Items.bob4,
		Items.combed2,
		Items.combed3,
		Items.combed4,
		Items.curly2,
		Items.curly3,
		Items.curly4,
		Items.curlyLong2,
		Items.curlyLong3,
		Items.curlyLong4,
		Items.gelled2,
		Items.gelled3,
		Items.gelled4,
		Items.gentleman2,
		Items.gentleman3,
		Items.gentleman4,
		Items.goody2,
		Items.goody3,
		Items.goody4,
		Items.judge2,
		Items.judge3,
		Items.judge4,
		Items.ponytail2,
		Items.ponytail3,
		Items.ponytail4,
		Items.rich,
		Items.rich2,
		Items.rich3,
		Items.rich4,
		Items.rose2,
		Items.rose3,
		Items.rose4,
		Items.tosser,
		Items.tosser2,
		Items.tosser3,
		Items.tosser4,
		Items.gelled,
		Items.goody,
		Items.combed,
		Items.bun,
		Items.ponytail,
		Items.afro1,
		Items.afro2,
		Items.afro3,
		Items.afro4,
		Items.skinFreckles,
		Items.warped
	};

	/// <summary>
	/// Starter items that are made visible and unlocked but not bought: their purchased flag is
	/// left as the load set it.
	/// </summary>
	private static List<Items> ImmediatelyPurchaseableItems = new List<Items>()
	{
		Items.stripedSuitBlue,
		Items.bowlerBrown,
		Items.espadon
    };

	/// <summary>
	/// Applies the two starter lists through the public setters, so the custom-game rule in
	/// SetUnlocked holds here too. Running it again changes nothing more, since each write sets a
	/// fixed value.
	/// </summary>
	private static void SetImmediateItems()
	{
		foreach (Items i in ImmediatelyAccessibleItems)
		{
			SetSeen(i, true);
			SetUnlocked(i, true);
			SetPurchased(i, true);
		}

		foreach (Items i in ImmediatelyPurchaseableItems)
		{
			SetSeen(i, true);
			SetUnlocked(i, true);
		}
	}

	/// <summary>
	/// Name-based unlock check using the names from itemsToName or from LoadItemData_V1. Only a
	/// stored 1 counts as unlocked. A name that is not in the map returns true after a warning, so
	/// unknown names are treated as available.
	/// </summary>
	public static bool CheckUnlocked(string name)
	{
		// namesToVariables must already have been built by LoadItemData; before that it is null
		// and this lookup throws.
		if (namesToVariables.ContainsKey(name))
		{
			if (namesToVariables[name].unlocked == 1)
			{
				return true;
			}
			return false;
		}
		else
		{
			Debug.LogWarning("Warning: Trying to check if variable (unlocked) " + name + " is unlocked, but the name does not exist in namesToVariables in PublicItemVariables");
			// Unknown names are let through instead of being blocked.
			return true;
		}
	}

	/// <summary>
	/// Same lookup as CheckUnlocked applied to the purchased flag: exactly 1 counts as purchased,
	/// and an unknown name again returns true after a warning.
	/// </summary>
	public static bool CheckPurchased(string name)
	{
		if (namesToVariables.ContainsKey(name))
		{
			if (namesToVariables[name].purchased == 1)
			{
				return true;
			}
			return false;
		}
		else
		{
			Debug.LogWarning("Warning: Trying to check if variable (purchased) " + name + " is unlocked, but the name does not exist in namesToVariables in PublicItemVariables");
			return true;
		}
	}

	/// <summary>
	/// Builds a name index over the current record objects. Only non-empty names are included, and
	/// Dictionary.Add throws ArgumentException if two records share a name, which would escape
	/// LoadItemData, since nothing on that path catches it.
	/// </summary>
	private static Dictionary<string, ItemVariable> InitializeNameMapping()
	{
		Dictionary<string, ItemVariable> d = new Dictionary<string, ItemVariable>();
		foreach (KeyValuePair<Items, ItemVariable> kvp in ItemVariables)
		{
			if (kvp.Value.name != string.Empty)
			{
				// The value is the same object held in ItemVariables, so setter calls made later
				// are visible through name lookups.
				d.Add(kvp.Value.name, kvp.Value);
			}
		}
		return d;
	}
}
