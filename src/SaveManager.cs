/*
 * Saves and loads any object as JSON in files under Application.persistentDataPath. On save, the
 * JSON goes through a per-character XOR transform and is wrapped in a small binary frame. Loading
 * undoes both steps in reverse order, and LoadData writes the default value when the file is
 * missing.
 */
using System.IO;
using System.Text;
using UnityEngine;

public static class SaveManager
{
    public static T LoadData<T>(string filename, T defaultValue)
    {
        Debug.Log(Application.persistentDataPath);
        if (!File.Exists(Application.persistentDataPath + '/' + filename))
        {
            // The first load writes the default, so later loads find a file.
            SaveData(filename, defaultValue);
            return defaultValue;
        }

        FileStream file = File.Open(Application.persistentDataPath + '/' + filename, FileMode.Open);
        // Frame, then XOR, then JSON: the reverse of SaveData.
        string dataToDecrypt = ReadStoredString(file);
        string dataToLoad = XOREncryptor.EncryptDecrypt(dataToDecrypt);
        T data = JsonUtility.FromJson<T>(dataToLoad);
        file.Close();

        return data;
    }

    public static bool SaveData<T>(string filename, T data)
    {
        if (File.Exists(Application.persistentDataPath + '/' + filename))
            File.Delete(Application.persistentDataPath + '/' + filename);

        FileStream file = File.Create(Application.persistentDataPath + '/' + filename);
        string dataToEncrypt = JsonUtility.ToJson(data);
        string dataToSave = XOREncryptor.EncryptDecrypt(dataToEncrypt);
        WriteStoredString(file, dataToSave);
        file.Close();

        // No path returns false; failures from the file calls surface as exceptions.
        return true;
    }

    public static bool DeleteData(string filename)
    {
        if (File.Exists(Application.persistentDataPath + '/' + filename))
        {
            File.Delete(Application.persistentDataPath + '/' + filename);
            return true;
        }
        // False when there was no file to delete.
        return false;
    }

    // Reads a single string stored in the binary serialization layout used by save files.
    private static string ReadStoredString(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
        // Skips what WriteStoredString puts before the string: 17 bytes (one byte and four ints),
        // then one byte and one int. The byte written after the string is never read.
        reader.ReadBytes(17);
        reader.ReadByte();
        reader.ReadInt32();
        return reader.ReadString();
    }

    // Writes a single string in the binary serialization layout used by save files.
    private static void WriteStoredString(Stream stream, string value)
    {
        BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
        writer.Write((byte)0);
        writer.Write(1);
        writer.Write(-1);
        writer.Write(1);
        writer.Write(0);
        writer.Write((byte)6);
        writer.Write(1);
        // BinaryWriter.Write(string) adds a 7-bit encoded length prefix, which ReadString uses to
        // know how many bytes to read.
        writer.Write(value);
        writer.Write((byte)11);
        // Pushes the bytes to the file before SaveData closes it.
        writer.Flush();
    }

    private static class XOREncryptor
    {
        /// <summary>
        /// XORs each character with its index, so running it twice restores the input; save and
        /// load share it. Example: 'A' (65) at index 3 becomes 66 ('B'), and 'B' at index 3 turns
        /// back into 'A'.
        /// </summary>
        public static string EncryptDecrypt(string textToEncrypt)
        {
            StringBuilder inputString = new StringBuilder(textToEncrypt);
            StringBuilder outputString = new StringBuilder(textToEncrypt.Length);
            
            for (int i = 0; i < textToEncrypt.Length; i++)
            {
                char ch = inputString[i];
                ch = (char)(ch ^ i);
                outputString.Append(ch);
            }

            return outputString.ToString();
        }
    }
}
