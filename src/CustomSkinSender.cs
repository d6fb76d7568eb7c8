/*
 * Streams one local custom skin to the network, one packet per Tick call, reading a PNG and its
 * .meta text once in the constructor. The first Tick sends a header packet carrying the meta
 * string. Each later Tick sends the next slice of PNG bytes. After the last slice, bytesIndex
 * returns to -1, so the following Tick starts the whole cycle again with the meta packet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CustomSkinSender
{
    /// <summary>
    /// Largest number of PNG bytes placed in one chunk packet.
    /// </summary>
    private const int bytesPerPackage = 800;

    private byte[] pngBytes;
    private string metaString = "";
    /// <summary>
    /// A value of -1 means the next Tick sends the meta packet. Any other value is the PNG offset
    /// that the next chunk starts at.
    /// </summary>
    private int bytesIndex = -1;
    private int skinIndex;
    private Network network;

    public CustomSkinSender(Network network, int skinIndex)
    {
        this.network = network;

        this.skinIndex = skinIndex;

        // Maps the skin index to a file number, e.g. skinIndex -1 gives customSkin0.png and -3
        // gives customSkin2.png.
        int skinIndexFile = -1 - skinIndex;
        bytesIndex = -1;

        if (File.Exists("./data/customSkin" + skinIndexFile.ToString() + ".png"))
        {
            pngBytes = File.ReadAllBytes("./data/customSkin" + skinIndexFile.ToString() + ".png");
            metaString = File.ReadAllText("./data/customSkin" + skinIndexFile.ToString() + ".meta");
        }
        else
        {
            Debug.LogError("Custom skin file not found");
            // With an empty array, the chunk branch sends a packet with no data, and because 800
            // >= 0 the cursor goes straight back to -1.
            pngBytes = new byte[0];
        }
    }

    public void Tick()
    {
        if (bytesIndex == -1)
        {
            List<byte> bytes = new List<byte>();

            // Both packet kinds share one layout: a zero byte, a kind byte (30 here, 29 for
            // chunks), the sender id, then the payload.
            bytes.Add(0x00);
            bytes.Add(30);

            bytes.Add(Network.OwnID);

            byte[] metaStringBytes = Encoding.UTF8.GetBytes(metaString);
            // The meta length is written as a 4-byte int before the UTF-8 bytes, so a receiver
            // knows where the string ends.
            bytes.AddRange(BitConverter.GetBytes(metaStringBytes.Length));
            bytes.AddRange(metaStringBytes);

            bytesIndex = 0;
            network.SendCustomSkinBytes(bytes.ToArray());
        }
        else
        {
            List<byte> bytes = new List<byte>();

            bytes.Add(0x00);
            bytes.Add(29);

            bytes.Add(Network.OwnID);

            // Every chunk repeats the total PNG length and its own start offset, so each packet
            // says where its bytes belong.
            bytes.AddRange(BitConverter.GetBytes(pngBytes.Length));

            bytes.AddRange(BitConverter.GetBytes(bytesIndex));

            // The last slice is cut short at the array end, e.g. a 2000-byte PNG goes out as
            // 0..799, 800..1599 and 1600..1999.
            for (int i = bytesIndex; i < Mathf.Min(pngBytes.Length, bytesIndex + bytesPerPackage); i++)
            {
                bytes.Add(pngBytes[i]);
            }

            bytesIndex += bytesPerPackage;

            // For the 2000-byte example the cursor reaches 2400 here, which is past the end, so it
            // resets to -1.
            if (bytesIndex >= pngBytes.Length)
            {
                bytesIndex = -1;
            }

            network.SendCustomSkinBytes(bytes.ToArray());
        }
    }
}
