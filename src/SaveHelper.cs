using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps up to three rotating binary save versions per Steam account and reads back the newest one
/// that loads. Saves rotate files so older copies survive a bad write, and loads fall back to older
/// copies when a newer one cannot be read.
/// </summary>
public static class SaveHelper
{
	/// <summary>
	/// Both load methods take this lock, and the public load calls the private one while holding
	/// it, which works because C# locks are re-entrant on the same thread.
	/// </summary>
	public static object _lock = new object();
	public static bool LoadData(string filename, out object loadedObject, int bakFile = -1)
	{
		loadedObject = null;
		try
		{
			lock(_lock)
			{
				CSteamID steamID = SteamUser.GetSteamID();
				string friendCode = steamID.m_SteamID.ToString(); 
				string saveDir = Application.persistentDataPath + '/' + steamID;

				string filePath = saveDir + '/' + filename;
				
				
				// The folder is created only by SaveData, so a missing folder means nothing was
				// ever saved for this account.
				if(!Directory.Exists(saveDir)){
					//must not have any data for this user yet
					return false;
				}
				
				string bak3File = filePath+".bak3";
				// The bakFile value picks which backup is tried first: 1 or 2 pick that file, and
				// any other value picks the newest, .bak3.
				if(bakFile == 1){
					bak3File = filePath+".bak1";

				}
				else if(bakFile == 2){
					bak3File = filePath+".bak2";
				}
				
				// Info for bak3 file
				if (File.Exists(bak3File))
				{
					// If this read fails, the chain falls back to .bak2 and then .bak1, returning
					// the first one that loads.
					object info = LoadData(bak3File);
					if(info == null){
						Debug.LogError("Found file but failed to load: "+info);
						info = LoadData(filePath+".bak2");
					}
					if(info == null){
						info = LoadData(filePath+".bak1");
					}
					if(info == null){
						Debug.LogError("No .bak files found for: "+filename);
						return false;
					}
					
					loadedObject = info;
					
					return true;
				}
				else if(File.Exists(filePath+".bak2")){
					
					object info = LoadData(filePath+".bak2");
					if(info == null){
						info = LoadData(filePath+".bak1");
					}
					if(info == null){
						return false;
					}

					loadedObject = info;

					return true;
				}
				else if(File.Exists(filePath+".bak1")){
					
					object info = LoadData(filePath+".bak1");
					if(info == null){
						return false;
					}

					loadedObject = info;
					return true;
				}
				else {
					// With no backup present, control falls through to the final return false.
					Debug.LogError("Found no .bak files for: "+filename);
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Error loading file with filename: "+filename+", error: "+e.Message);
			return false; 
		}
		return false;
	}
	
	static object LoadData(string fullFilePath){
		try
		{
			lock(_lock)
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new SaveDataBinder();
				object info;
				// FileMode.Open throws when the file is missing, and the catch turns that into
				// null.
				using (FileStream stream = File.Open(fullFilePath, FileMode.Open))
				{
					info = formatter.Deserialize(stream);
				}
				
				return info;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Error loading file with filename: "+fullFilePath+", error: "+e.Message);
			return null; 
		}
	}
	
	public static bool SaveData(string filename, object objectToSave)
	{
		try
		{	
			CSteamID steamID = SteamUser.GetSteamID();
			string friendCode = steamID.m_SteamID.ToString(); 
			string saveDir = Application.persistentDataPath + '/' + steamID;
			string filePath = saveDir + '/' + filename;
			
			if (!Directory.Exists(saveDir)){
				Directory.CreateDirectory(saveDir);
			}
			string bak3File = filePath+".bak3";
			
			// Rotation example: the first save writes .bak1, the second .bak2, the third .bak3,
			// and from the fourth on .bak1 is dropped, .bak2 becomes .bak1, .bak3 becomes .bak2
			// and .bak3 is rewritten, so three versions remain.
			if(File.Exists(filePath+".bak3")){
				
				bak3File = filePath+".bak3";
				
				File.Delete(filePath+".bak1");
				
				// If .bak2 is missing here, Move throws and the save returns false without
				// writing.
				File.Move(filePath+".bak2", filePath+".bak1");
				File.Move(filePath+".bak3", filePath+".bak2");
			}
			else if(File.Exists(filePath+".bak2")){
				bak3File = filePath+".bak3";
			}
			else if(File.Exists(filePath+".bak1")){
				bak3File = filePath+".bak2";
			}
			else{
				bak3File = filePath+".bak1";

			}

			BinaryFormatter formatter = new BinaryFormatter();
			using(FileStream stream = File.Create(bak3File)){
				Debug.Log("Saving to: "+bak3File);
				formatter.Serialize(stream, objectToSave);
			}
			return true;
		}
		catch(System.Exception e)
		{
			Debug.LogError("Error saving file with filename: "+filename+", error: "+e.Message);
			return false; 
		}
	}

	// Lets a save file hold only what the game saves (its own types, plain values and their lists and tables), so a replaced file can build no other type.
	public sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Dictionary`2 is serialized with its comparer, so GenericEqualityComparer`1 must also
		/// resolve for a dictionary to load.
		/// </summary>
		static readonly string[] allowedGenericNames = { "List`1", "Dictionary`2", "KeyValuePair`2", "GenericEqualityComparer`1" };

		public override System.Type BindToType(string assemblyName, string typeName)
		{
			// Passing false makes GetType return null for an unknown type instead of throwing.
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
			if(type == null || !IsAllowed(type)){
				throw new SerializationException("Unexpected type in save data: " + typeName);
			}
			return type;
		}

		static bool IsAllowed(System.Type type)
		{
			// Checks run recursively. For example, List<int[]> passes because int is primitive,
			// while a list of FileInfo fails because FileInfo is outside the game assembly.
			if(type.IsArray){
				return IsAllowed(type.GetElementType());
			}
			if(type.IsGenericType){
				System.Type definition = type.GetGenericTypeDefinition();
				if(definition.Namespace != "System.Collections.Generic" || System.Array.IndexOf(allowedGenericNames, definition.Name) < 0){
					return false;
				}
				foreach(System.Type argument in type.GetGenericArguments()){
					if(!IsAllowed(argument)){
						return false;
					}
				}
				return true;
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object) || type.Assembly == typeof(SaveHelper).Assembly;
		}
	}
}
