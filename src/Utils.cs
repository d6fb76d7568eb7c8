using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared helpers: seeded values that every client derives alike, layers, the lobby code
/// bytes of the matchmaking packets and highlight sorting.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Divides the build time left that BuildTimeLeft shows; 1 means the server's seconds are shown
    /// as they are.
    /// </summary>
    public static float TimeCorrectionFactor = 1f;

    /// <summary>
    /// The build's version, the same as ServerProgram's serverVersion; ServerVersionHash is made
    /// from it.
    /// </summary>
    private const string buildVersion = "0.001";

    /// <summary>
    /// Bytes ServerVersionHash returns: 24, as the matchmaking packets lay out (steam id 8 + 24 = 32).
    /// </summary>
    private const int versionHashLength = 24;

    /// <summary>
    /// Bytes a lobby code takes in the matchmaking packets (lobby_info reads it at 7, users follow
    /// at 15).
    /// </summary>
    private const int lobbyCodeLength = 8;

    /// <summary>
    /// Characters a lobby code can hold; others are left out. Each takes one base-65 digit (0 ends
    /// the code), so the 10 characters of the input field fit in a ulong.
    /// </summary>
    private const string lobbyCodeAlphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz-_";

    /// <summary>
    /// A deterministic integer hash of seed: the same seed gives the same value on every client
    /// and run. The result may be negative.
    /// </summary>
    public static int GetRand(int seed)
    {
        unchecked
        {
            // The offset keeps seed 0 from hashing to 0.
            uint x = (uint)seed + 0x9e3779b9u;
            x ^= x >> 16;
            x *= 0x7feb352du;
            x ^= x >> 15;
            x *= 0x846ca68bu;
            x ^= x >> 16;
            return (int)x;
        }
    }

    /// <summary>
    /// GetRand(seed) brought into 0 to mod - 1, e.g. mod 360 gives an angle in whole degrees.
    /// </summary>
    public static int GetRandPositiveMod(int seed, int mod)
    {
        int value = GetRand(seed) % mod;
        if (value < 0)
        {
            value += mod;
        }
        return value;
    }

    /// <summary>
    /// Sets the layer of obj and of everything below it.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (obj == null)
        {
            return;
        }

        obj.layer = newLayer;

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            SetLayerRecursively(obj.transform.GetChild(i).gameObject, newLayer);
        }
    }

    /// <summary>
    /// The positive world axis closest to v, ignoring sign: (0.2, -0.9, 0.1) gives (0, 1, 0). On a
    /// tie x wins over y, y over z.
    /// </summary>
    public static Vector3 CardinalAxisAbs(Vector3 v)
    {
        float x = Mathf.Abs(v.x);
        float y = Mathf.Abs(v.y);
        float z = Mathf.Abs(v.z);

        if (x >= y && x >= z)
        {
            return new Vector3(1f, 0f, 0f);
        }
        if (y >= z)
        {
            return new Vector3(0f, 1f, 0f);
        }
        return new Vector3(0f, 0f, 1f);
    }

    /// <summary>
    /// The 8 bytes of a lobby code in the matchmaking packets: a little-endian ulong holding one
    /// base-65 digit per character, first character lowest. Characters outside the alphabet are
    /// left out, and only the first 10 that fit are kept. An empty code gives 8 zero bytes.
    /// </summary>
    public static byte[] LobbyCodeBytes(string code)
    {
        ulong value = 0;
        ulong digitWeight = 1;
        int kept = 0;

        if (code != null)
        {
            for (int i = 0; i < code.Length && kept < 10; i++)
            {
                int index = lobbyCodeAlphabet.IndexOf(code[i]);
                if (index >= 0)
                {
                    value += (ulong)(index + 1) * digitWeight;
                    digitWeight *= (ulong)(lobbyCodeAlphabet.Length + 1);
                    kept++;
                }
            }
        }

        byte[] bytes = BitConverter.GetBytes(value);
        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(bytes);
        }
        return bytes;
    }

    /// <summary>
    /// Reads the lobby code that LobbyCodeBytes wrote at data[offset..offset + 7].
    /// </summary>
    public static string LobbyCodeString(byte[] data, int offset)
    {
        byte[] bytes = new byte[lobbyCodeLength];
        Array.Copy(data, offset, bytes, 0, lobbyCodeLength);
        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(bytes);
        }
        ulong value = BitConverter.ToUInt64(bytes, 0);

        StringBuilder code = new StringBuilder();
        ulong digitBase = (ulong)(lobbyCodeAlphabet.Length + 1);
        while (value > 0)
        {
            int digit = (int)(value % digitBase);
            value /= digitBase;
            if (digit == 0)
            {
                break;
            }
            code.Append(lobbyCodeAlphabet[digit - 1]);
        }
        return code.ToString();
    }

    /// <summary>
    /// 24 bytes identifying the build to the matchmaking server: the first 24 bytes of the SHA-256
    /// of the version text (UTF-8). Builds of the same version give the same bytes.
    /// </summary>
    public static byte[] ServerVersionHash()
    {
        byte[] hash;
        using (SHA256 sha = SHA256.Create())
        {
            hash = sha.ComputeHash(Encoding.UTF8.GetBytes(buildVersion));
        }
        byte[] result = new byte[versionHashLength];
        Array.Copy(hash, result, versionHashLength);
        return result;
    }

    /// <summary>
    /// Sorts both lists together by interest, highest first; equal interests keep their order. The
    /// lists must have the same length; new lists are returned.
    /// </summary>
    public static (List<float>, List<HighlightInstance>) SortHighlightsByInterest(List<float> interest, List<HighlightInstance> highlightInstances)
    {
        List<int> order = new List<int>();
        for (int i = 0; i < interest.Count; i++)
        {
            order.Add(i);
        }
        // Insertion sort keeps equal interests in their order (List.Sort is not stable).
        for (int i = 1; i < order.Count; i++)
        {
            int current = order[i];
            int j = i - 1;
            while (j >= 0 && interest[order[j]] < interest[current])
            {
                order[j + 1] = order[j];
                j--;
            }
            order[j + 1] = current;
        }

        List<float> sortedInterest = new List<float>();
        List<HighlightInstance> sortedInstances = new List<HighlightInstance>();
        for (int i = 0; i < order.Count; i++)
        {
            sortedInterest.Add(interest[order[i]]);
            sortedInstances.Add(highlightInstances[order[i]]);
        }
        return (sortedInterest, sortedInstances);
    }

    /// <summary>
    /// True when both arrays hold the same bytes the same number of times, in any order.
    /// </summary>
    public static bool ArrayEqualDisregardOrder(byte[] a, byte[] b)
    {
        if (a.Length != b.Length)
        {
            return false;
        }

        int[] counts = new int[256];
        for (int i = 0; i < a.Length; i++)
        {
            counts[a[i]]++;
            counts[b[i]]--;
        }
        for (int i = 0; i < counts.Length; i++)
        {
            if (counts[i] != 0)
            {
                return false;
            }
        }
        return true;
    }
}
