/*
 * Holds the data the highlight heuristics read and produce. HighlightTrackedRound stores, per
 * round, parallel lists of timestamps and per-player position rows. HighlightInstance describes
 * one clip (round, start, length, players, type, playback speeds) and packs it into a byte array
 * and back.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighlightInstance {
    public int round;
    public float time;
    public float length;
    public byte[] players;
    public byte type;
    public HighlightPlaybackSpeed playbackSpeed = new HighlightPlaybackSpeed();

    /// <summary>
    /// Layout: round int at 0, time at 4, length at 8, played duration at 12, speed-table size at
    /// 16, speed table from 20, then one byte per player, and the type as the last byte.
    /// BitConverter uses the machine's byte order.
    /// </summary>
    public byte[] Serialize() {
        List<byte> result = new List<byte>();
        result.AddRange(System.BitConverter.GetBytes(round));
        result.AddRange(System.BitConverter.GetBytes(time));
        result.AddRange(System.BitConverter.GetBytes(length));
        // Duration of the clip once speed changes are applied, e.g. 30 for a 60-second clip at
        // speed 2.
        result.AddRange(System.BitConverter.GetBytes(playbackSpeed.TotalPlaybackTime(time, time + length)));
        byte[] playbackSpeedBytes = playbackSpeed.Serialize();
        result.AddRange(System.BitConverter.GetBytes(playbackSpeedBytes.Length));
        result.AddRange(playbackSpeedBytes);
        result.AddRange(players);
        result.Add(type);
        return result.ToArray();
    }

    public void Deserialize(byte[] bytes) {
        // 21 bytes is the fixed 20-byte header plus the trailing type byte.
        if (bytes == null || bytes.Length < 21) {
            throw new System.ArgumentException("Highlight instance data is too short", nameof(bytes));
        }
        round = System.BitConverter.ToInt32(bytes, 0);
        time = System.BitConverter.ToSingle(bytes, 4);
        length = System.BitConverter.ToSingle(bytes, 8);
        int playbackSpeedSize = 0;
        int playbackSpeedBytesAmount = System.BitConverter.ToInt32(bytes, 16);
        // Rejects a speed-table size that would run past the bytes left after the header and the
        // type.
        if (playbackSpeedBytesAmount < 0 || playbackSpeedBytesAmount > bytes.Length - 21) {
            throw new System.ArgumentException("Highlight playback speed length is out of range", nameof(bytes));
        }
        // The played-duration float at 12 is skipped, not read. The 8 covers it and the size
        // field, so players begin at 20 + size.
        playbackSpeedSize = 8 + playbackSpeedBytesAmount;
        byte[] playbackSpeedBytes = new byte[playbackSpeedBytesAmount];
        for (int i = 0; i < playbackSpeedBytesAmount; i++) {
            playbackSpeedBytes[i] = bytes[i + 20];
        }
        playbackSpeed = HighlightPlaybackSpeed.Deserialize(playbackSpeedBytes);
        // The player count isn't stored; it is whatever lies between the speed table and the last
        // byte. Example: a 2-entry speed table (20 bytes) and one player give 42 bytes, and 42 -
        // (12 + 28 + 1) = 1 player.
        players = new byte[bytes.Length - (12 + playbackSpeedSize + 1)];
        for (int i = 0; i < players.Length; i++) {
            players[i] = bytes[i + 12 + playbackSpeedSize];
        }
        type = bytes[playbackSpeedSize + 12 + players.Length];
    }
}

public class HighlightTrackedRound {
    private int round;
    private List<float> timeStamps = new List<float>();
    private List<float[]> playersRelativePositions = new List<float[]>();

    public HighlightTrackedRound(int round) {
        this.round = round;
    }

    public int Round {
        get {
            return round;
        }
    }

    /// <summary>
    /// Copies the row so later writes to the caller's array don't change what was recorded; the
    /// timestamp and the row share one index.
    /// </summary>
    public void RecordData(float timestamp, float[] playersRelPos) {
        timeStamps.Add(timestamp);
        float[] newRelPos = new float[playersRelPos.Length];
        for (int i = 0; i < newRelPos.Length; i++) {
            newRelPos[i] = playersRelPos[i];
        }
        playersRelativePositions.Add(newRelPos);
    }

    /// <summary>
    /// Live list, not a copy; entry j matches PlayerPos[j].
    /// </summary>
    public List<float> TimeStamps {
        get {
            return timeStamps;
        }
    }

    public List<float[]> PlayerPos {
        get {
            return playersRelativePositions;
        }
    }
}
