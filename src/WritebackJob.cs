/*
 * A background save task. ThreadFunction encrypts the text snapshot taken by FileManager.WriteFile
 * and writes it to the local data file and to the second copy, while holding FileManager.fileLock.
 */
using UnityEngine;
using System.IO;

public class WritebackJob : ThreadedJob
{
    public string plainContent = "";
    public string mygamesFile = "";

    protected override void ThreadFunction() {
        try {
            lock (FileManager.fileLock) {
                // Encrypt runs once per file, so the two copies get different salts and IVs but
                // decrypt to the same text. Any failure is only logged.
                File.WriteAllText(FileManager.filePath, StringCipher.Encrypt(plainContent, FileManager.pp0 + StringCipher.pp1));
                File.WriteAllText(mygamesFile, StringCipher.Encrypt(plainContent, FileManager.pp0 + StringCipher.pp1));
            }
            Debug.Log("Saved file");
        }
        catch {
            Debug.LogError("Failed to writeback file");
        }
    }
}
