/*
 * Keeps a process-wide store of named, typed settings and inventory values. The store is loaded
 * once from an encrypted file under ./data and written back through StringCipher. The first
 * GetValue or SetValue runs readFile, which also resolves a second copy (under My Games on
 * Windows, under the persistent data path elsewhere) and adopts that copy when its experience
 * value is higher. SetValue changes only memory. WriteFile hands a snapshot to a WritebackJob,
 * while WriteFileNoThread writes synchronously; both store the save to the two locations. fileLock
 * is held around file access here and in WritebackJob.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using System.IO;

public class FileManager
{
    /// <summary>
    /// Taken by readFile, WriteFileNoThread and WritebackJob around their main file reads and
    /// writes.
    /// </summary>
    public static object fileLock = new object();

    private static bool fileLoaded = false;
    private static List<StoredVal> storedValues = new List<StoredVal>();
    private static bool hasReadFile = false;

    private static string myGamesFilePath = "";

    public const string filePath = "./data/inv.dat";
    public const string filePathPlain = "./data/invplain.dat";
    public const string pp0 = "<PASSPHRASE_PART_0>";
    /// <summary>
    /// Counts WriteFileNoThread calls since the last successful encrypted write.
    /// </summary>
    private static int writeFailCount = 0;

    /// <summary>
    /// Returns defaultValue only when no entry has that name. A stored value is returned boxed in
    /// the type it was parsed as.
    /// </summary>
    public static object GetValue(string valueName, object defaultValue) {
        object obj = GetValue(valueName);
        if (obj == null) {
            return defaultValue;
        }
        return obj;
    }

    public static object GetValue(string valueName) {
        readFile();
        // A linear search in which the first entry with a matching name wins.
        for (int i = 0; i < storedValues.Count; i++) {
            if (storedValues[i].ValueName == valueName) {
                return storedValues[i].Val;
            }
        }
        return null;
    }

    public static void SetValue(string valueName, object val) {
        try {
            // If loading throws, memory starts empty. hasReadFile stays unset, so a later call
            // retries the load and replaces this list.
            readFile();
        }
        catch (Exception) {
            Debug.LogError("Couldn't read file. Is empty now");
            storedValues = new List<StoredVal>();
        }
        bool success = false;
        // Every entry with this name is updated, and each keeps its stored type letter. Serialize
        // casts by that letter, so the new value should be of the same type.
        for (int i = 0; i < storedValues.Count; i++) {
            if (storedValues[i].ValueName == valueName) {
                storedValues[i].Val = val;
                success = true;
            }
        }
        if (!success) {
            StoredVal newVal = null;
            // New entries are built through their text form. For example, ("experience", 1200)
            // becomes "experience_I_1200" and is parsed back by StoredVal. A float is written in
            // the current culture, which StoredVal allows for.
            if (typeof(float) == val.GetType()) {
                newVal = new StoredVal(valueName + "_F_" + Convert.ToString((float)val));
            }
            else if (typeof(bool) == val.GetType()) {
                newVal = new StoredVal(valueName + "_B_" + Convert.ToString((bool)val));
            }
            else if (typeof(int) == val.GetType()) {
                newVal = new StoredVal(valueName + "_I_" + Convert.ToString((int)val));
            }
            else if (typeof(string) == val.GetType()) {
                newVal = new StoredVal(valueName + "_S_" + (string)val);
            }
            storedValues.Add(newVal);
        }
    }

    private static void readFile() {
        if (!hasReadFile) {
            // On Windows the second copy lives at Documents/My Games/CubeRacer2/inv.dat, and its
            // folders are created as needed. Other platforms use persistentDataPath.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
                myGamesFilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/");
                myGamesFilePath += "/My Games/CubeRacer2/inv.dat";
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/") + "/My Games")) {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/") + "/My Games");
                }
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/") + "/My Games/CubeRacer2")) {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/") + "/My Games/CubeRacer2");
                }
            }
            else {
                myGamesFilePath = Application.persistentDataPath + "/inv.dat";
            }

            if (!Directory.Exists("./data")) {
                Directory.CreateDirectory("./data");
            }
            // Without a local file, the second copy is copied in if it exists. Otherwise an
            // encrypted "EMPTY_FILE" is written, which parses as a single entry named
            // FAULTY_VALUE.
            if (!File.Exists(filePath)) {
                if (File.Exists(myGamesFilePath)) {
                    File.WriteAllBytes(filePath, File.ReadAllBytes(myGamesFilePath));
                    Debug.Log("Took MyGames file for catch");
                }
                else {
                    File.WriteAllText(filePath, StringCipher.Encrypt("EMPTY_FILE", pp0 + StringCipher.pp1));
                }
            }
            else {
                try {
                    // A trial decryption only. A file that fails to decode is replaced by an empty
                    // one, and the player is told through a FileWasCorruptedDialog if the scene
                    // has one.
                    StringCipher.Decrypt(File.ReadAllText(filePath), pp0 + StringCipher.pp1);
                } catch (Exception) {
                    Debug.Log("File was corrupted. Resetting inventory");
                    File.WriteAllText(filePath, StringCipher.Encrypt("EMPTY_FILE", pp0 + StringCipher.pp1));

                    FileWasCorruptedDialog dialog = GameObject.FindObjectOfType<FileWasCorruptedDialog>();
                    if (dialog != null) {
                        dialog.ShowDialog();
                    }
                }
            }
            lock (fileLock) {
                storedValues = new List<StoredVal>();
                // The plain text is entries joined by '|'. Pieces of one character or less, such
                // as the empty tail after the last separator, are skipped.
                string[] split = StringCipher.Decrypt(File.ReadAllText(filePath), pp0 + StringCipher.pp1).Split('|');
                for (int i = 0; i < split.Length; i++) {
                    if (split[i].Length > 1) {
                        storedValues.Add(new StoredVal(split[i]));
                    }
                }
            }
            // The experience counter decides which copy is newer. The local value is 0 when the
            // local file has no such entry.
            int experienceFile = 0;
            for (int i = 0; i < storedValues.Count; i++) {
                if (storedValues[i].ValueName == "experience") {
                    experienceFile = (int)storedValues[i].Val;
                    break;
                }
            }


            // -1 means no usable second copy, so any local value of 0 or more keeps the local
            // file.
            int experienceGames = -1;
            string temp = "";
            if (File.Exists(myGamesFilePath)) {
                List<StoredVal> storedValuesGames = new List<StoredVal>();
                lock (fileLock) {
                    try {
                        temp = StringCipher.Decrypt(File.ReadAllText(myGamesFilePath), pp0 + StringCipher.pp1);
                    }
                    catch (Exception) {
                        // If the second copy does not decrypt, the plain-text dump written by
                        // WriteFileNoThread is parsed instead. With neither available, temp stays
                        // empty and nothing is adopted.
                        if (File.Exists(filePathPlain)) {
                            temp = File.ReadAllText(filePathPlain);
                        }
                        else {
                            Debug.LogError("[FileManager]: MyGames file was corrupt, but plain file did not exist either");
                        }
                    }
                    string[] split = temp.Split('|');
                    for (int i = 0; i < split.Length; i++) {
                        if (split[i].Length > 1) {
                            storedValuesGames.Add(new StoredVal(split[i]));
                        }
                    }
                }
                for (int i = 0; i < storedValuesGames.Count; i++) {
                    if (storedValuesGames[i].ValueName == "experience") {
                        experienceGames = (int)storedValuesGames[i].Val;
                        break;
                    }
                }
            }
            // Example: with local experience 500 and 800 in the second copy, the second copy's
            // text is encrypted into the local file and then reloaded into memory.
            if (experienceGames > experienceFile) {
                Debug.Log("Catching inventory with backup");
                // The backup's content, or the plain file's where the backup did not decrypt.
                File.WriteAllText(filePath, StringCipher.Encrypt(temp, pp0 + StringCipher.pp1));
                lock (fileLock) {
                    storedValues = new List<StoredVal>();
                    string[] split = StringCipher.Decrypt(File.ReadAllText(filePath), pp0 + StringCipher.pp1).Split('|');
                    for (int i = 0; i < split.Length; i++) {
                        if (split[i].Length > 1) {
                            storedValues.Add(new StoredVal(split[i]));
                        }
                    }
                }
            }

            // Set only after a full load, so an exception above leaves the load to be retried on
            // the next call.
            hasReadFile = true;
        }
    }

    /// <summary>
    /// The snapshot is serialised here on the caller's thread, so SetValue calls made afterwards
    /// are not part of this save. Encryption and the file writes happen in
    /// WritebackJob.ThreadFunction.
    /// </summary>
    public static void WriteFile() {
        if (!hasReadFile) {
            readFile();
        }
        if (!Directory.Exists("./data")) {
            Directory.CreateDirectory("./data");
        }
        string plainContent = "";
        string[] split = new string[storedValues.Count];
        for (int i = 0; i < storedValues.Count; i++) {
            split[i] = storedValues[i].Serialize();
            // Every entry is followed by '|', the separator that readFile splits on.
            plainContent += split[i] + "|";
        }

        WritebackJob wbJob = new WritebackJob();
        wbJob.plainContent = plainContent;
        wbJob.mygamesFile = myGamesFilePath;
        wbJob.Start();
    }

    public static void WriteFileNoThread() {
        if (!hasReadFile) {
            readFile();
        }
        if (!Directory.Exists("./data")) {
            Directory.CreateDirectory("./data");
        }
        string plainContent = "";
        string[] split = new string[storedValues.Count];
        for (int i = 0; i < storedValues.Count; i++) {
            split[i] = storedValues[i].Serialize();
            plainContent += split[i] + "|";
        }
        // The counter rises before each attempt and resets only on success. So from the tenth
        // consecutive call without a successful write, a plain-text copy is also kept for readFile
        // to fall back on.
        writeFailCount++;
        if (writeFailCount >= 10) {
            try {
                File.WriteAllText(filePathPlain, plainContent);
                Debug.Log("[FileManager] Created plain file");
            }
            catch (Exception) {
                Debug.LogError("[FileManager] Failed creating plain file");
            }
        }

        try {
            lock (fileLock) {
                string enc = StringCipher.Encrypt(plainContent, pp0 + StringCipher.pp1);
                // Decrypting the new ciphertext checks the round trip before anything is written.
                // An exception here skips both writes and keeps the counter.
                StringCipher.Decrypt(enc, pp0 + StringCipher.pp1);
                File.WriteAllText(filePath, enc);
                // Both copies receive the same ciphertext, so readFile's experience comparison
                // finds them equal.
                File.WriteAllText(myGamesFilePath, enc);
                writeFailCount = 0;
                if (File.Exists(filePathPlain)) {
                    File.Delete(filePathPlain);
                    Debug.Log("[FileManager] Deleted plain file");
                }
            }
        } catch {

        }
    }

    /// <summary>
    /// Packs the first 32 bytes of hash into eight big-endian ints and stores them as the Steam
    /// stats file_hash_0 to file_hash_7, then commits them with StoreStats. For example, bytes 01
    /// 02 03 04 give 0x01020304. hash must hold at least 32 bytes.
    /// </summary>
    private static void storeHashInStats(byte[] hash) {
        int[] result = new int[8];
        for(int i = 0; i < 8; i++)
        {
            result[i] = hash[i * 4] << 24 | hash[i * 4 + 1] << 16 | hash[i * 4 + 2] << 8 | hash[i * 4 + 3] << (8 * 0);
            SteamUserStats.SetStat("file_hash_" + i, result[i]);
        }
        SteamUserStats.StoreStats();
    }
}
