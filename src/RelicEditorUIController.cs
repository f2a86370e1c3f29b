/*
 * Stores relics from the editor. SaveData writes a RelicData to a binary file named after the
 * relic, and when the name is not yet a RELICS enum member it rewrites RelicsController.cs to add
 * it. The source edit reads the file into lines, copies them through UpdateFile, which expands
 * marked template lines with the relic name, and writes them back. LoadData reads a save through a
 * binder that admits only the relic types. Both paths hold SaveHelper._lock and log failures
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEditor;
using UnityEngine;

/// <summary>
/// UI controller for the relic data editor window.
/// Does not require this script to be attached to any object.
/// </summary>
public static class RelicEditorUIController
{
    /// <summary>
    /// A save's path is this folder, then the relic name unchanged, then fileEnd.
    /// </summary>
    static string filePath = Application.streamingAssetsPath + "/Relic_Saves/";
    static string fileEnd = "_RELIC";

    private static string RelicsControllerLocation = Application.dataPath + "/Relics/RelicsController.cs";

    /// <summary>
    /// Where the generated text goes relative to the line after the template: at its end, at its
    /// start, or as a separate line.
    /// </summary>
    enum ADDITION_TYPE
    {
        append,
        prepend,
        new_line,
    }

    #region item automation flags

    /// <summary>
    /// A line holding this flag triggers expansion of the next line. That next line must also hold
    /// the flag, followed by a space, an addition keyword and the template between ### markers.
    /// </summary>
    private const string item_automation_flag = "WRITE_AUTOMATION";
    private const string split_string = " ";
    private const string surrounding_format = "###";
    private const string append = "APPEND";
    private const string prepend = "PREPEND";
    private const string new_line = "NEW_LINE";

    #endregion

    #region format parser

    /// <summary>
    /// Tokens in the template that are replaced by the relic name.
    /// </summary>
    private const string var_name = "var_name";
    private const string item_string = "item_string";

    #endregion

    /// <summary>
    /// Only lets the relic save types through when reading a save file.
    /// </summary>
    private sealed class RelicDataBinder : SerializationBinder
    {
        /// <summary>
        /// The assembly name is ignored. Any type name other than RelicData or RELIC_TYPE throws,
        /// which makes Deserialize fail and LoadData return null.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(RelicData).FullName)
            {
                return typeof(RelicData);
            }
            if (typeName == typeof(RelicsController.RELIC_TYPE).FullName)
            {
                return typeof(RelicsController.RELIC_TYPE);
            }
            throw new SerializationException("Unexpected type in relic data: " + typeName);
        }
    }

    public static void SaveData(RelicsController.RELIC_TYPE relicType, string relicName, string relicDescription)
    {
        Debug.Log("Saving new relic to: " + filePath);
        RelicData data = new RelicData(relicType, relicName, relicDescription);
        FileStream stream;

        BinaryFormatter binaryFormatter = new BinaryFormatter();

        try
        {
            lock (SaveHelper._lock)
            {
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                // File.Create overwrites an existing save that has the same relic name.
                using (stream = File.Create(filePath + relicName + fileEnd))
                {
                    binaryFormatter.Serialize(stream, data);
                    Debug.Log("Save Successful");
                }

                // The source is edited only for names not already in RELICS, so saving the same
                // relic again adds no duplicate entry.
                if (!Enum.IsDefined(typeof(RelicsController.RELICS), relicName))
                {
                    List<string> file = ReadFile(RelicsControllerLocation);
                    List<string> result = UpdateFile(file, relicName, relicName);
                    WriteFile(RelicsControllerLocation, result);
                }
            }
        }
        catch (Exception publicException)
        {
            // Any failure, whether in IO or in the source edit, is logged and swallowed, so
            // callers get no signal.
            Debug.LogWarning("WARNING: Could not save the relic. Error: " + publicException);
        }
    }

    public static RelicData LoadData(string fileName)
    {
        try
        {
            lock (SaveHelper._lock)
            {
                if (File.Exists(filePath + fileName + fileEnd))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Binder = new RelicDataBinder();
                    FileStream stream;
                    using (stream = File.Open(filePath + fileName + fileEnd, FileMode.Open))
                    {
                        RelicData returnData = (RelicData)binaryFormatter.Deserialize(stream);
                        Debug.Log("Loaded relic successfully");

                        return returnData;
                    }
                }
                else
                {
                    // A missing file returns a RelicData of type Abyssal whose name and
                    // description report the missing file, rather than null.
                    RelicData r = new RelicData(RelicsController.RELIC_TYPE.Abyssal, "Not Found...", "Could not find file with name: " + fileName);
                    return r;
                }
            }
        }
        catch (Exception publicException)
        {
            Debug.LogWarning("WARNING: failed to load relic data. Error: " + publicException);
        }

        // Reached only when an exception was caught, such as a corrupt file or a type the binder
        // rejects.
        return null;
    }

    #region file automation things

    /// <summary>
    /// Copies every line. At each flagged line, AddItemInfo adds the generated lines and moves i
    /// past the lines it consumed, so those lines are not copied twice.
    /// </summary>
    private static List<string> UpdateFile(List<string> file, string item_var_name, string item_string_name)
    {
        List<string> return_file = new List<string>();

        string[] file_old = file.ToArray();
        for (int i = 0; i < file_old.Length; i++)
        {
            string line = file_old[i];
            return_file.Add(line);

            if (line.Contains(item_automation_flag))
            {
                AddItemInfo(return_file, item_var_name, item_string_name, file_old, ref i);
            }
        }

        return return_file;
    }
    private static void AddItemInfo(List<string> file, string item_var_name, string item_string_name, string[] file_old, ref int i)
    {
        string current_line = file_old[++i];
        file.Add(file_old[i]);

        string[] split = { split_string };
        int startFlag = current_line.IndexOf(item_automation_flag);
        current_line = current_line.Substring(startFlag);
        // For "// WRITE_AUTOMATION APPEND ###var_name,###", the text from the flag onward splits
        // into WRITE_AUTOMATION, APPEND and ###var_name,###, so items[1] is the keyword.
        string[] items = current_line.Split(split, System.StringSplitOptions.None);

        string modified = FixFormatString(file_old[i]);
        modified = modified.Replace(var_name, item_var_name);
        modified = modified.Replace(item_string, item_string_name);

        switch (GetAdditionType(items[1].Replace("\t", string.Empty)))
        {
            case ADDITION_TYPE.append:
                // Append and prepend also consume the following line, joining the generated text
                // to it.
                file.Add(file_old[++i] + modified);
                break;
            case ADDITION_TYPE.prepend:
                file.Add(modified + file_old[++i]);
                break;
            case ADDITION_TYPE.new_line:
                file.Add(modified);
                break;
        }
    }

    internal static string FixFormatString(string line)
    {
        // Returns the text between the first two ### markers; for example "x ###var_name,###"
        // gives "var_name,".
        int startIndex = line.IndexOf(surrounding_format);
        startIndex += surrounding_format.Length;
        int endIndex = line.IndexOf(surrounding_format, startIndex);

        return line.Substring(startIndex, endIndex - startIndex);
    }

    private static ADDITION_TYPE GetAdditionType(string s)
    {
        // Tabs are removed by the caller, and any unknown keyword falls back to new_line.
        s = s.Replace(" ", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
        if (s.Equals(append))
        {
            return ADDITION_TYPE.append;
        }
        else if (s.Equals(prepend))
        {
            return ADDITION_TYPE.prepend;
        }
        else if (s.Equals(new_line))
        {
            return ADDITION_TYPE.new_line;
        }

        return ADDITION_TYPE.new_line;
    }

    #endregion


    #region file reading/writing

    internal static List<string> ReadFile(string path)
    {
        List<string> lines = new List<string>();
        StreamReader reader;

        try
        {
            reader = new StreamReader(path);
        }
        catch (Exception e)
        {
            // A missing file or folder yields an empty list; any other error is rethrown.
            if (e is FileNotFoundException || e is DirectoryNotFoundException)
                return lines;
            else
                throw e;
        }

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            lines.Add(line);
        }
        reader.Close();

        return lines;
    }
    private static void WriteFile(string path, List<string> lines)
    {
        // Passing false overwrites the file, and each line is written with the platform's line
        // ending.
        StreamWriter writer = new StreamWriter(path, false);

        foreach (string line in lines)
        {
            writer.WriteLine(line);
        }

        writer.Close();
    }
    #endregion

}
