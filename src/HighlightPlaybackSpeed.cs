/*
 * Describes how fast a clip plays as a list of breakpoints, each giving a time and the speed that
 * holds from then until the next breakpoint. The lists stay sorted by time and start with speed 1
 * from time -1. They are used to find the speed at a moment, to total how long a stretch takes to
 * watch, and to pack the table into bytes and back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HighlightPlaybackSpeed {
    /// <summary>
    /// Parallel to playbackSpeeds: entry i gives the time at which speed i begins.
    /// </summary>
    private List<float> timestamps = new List<float>();
    private List<float> playbackSpeeds = new List<float>();

    public HighlightPlaybackSpeed() {
        timestamps.Add(-1);
        playbackSpeeds.Add(1);
    }

    /// <summary>
    /// Inserts before the first breakpoint with a later time, so order is kept and an equal time
    /// goes after existing ones. Example: on a new instance, AddTimestamp(5, 2) gives [-1:1, 5:2].
    /// </summary>
    public void AddTimestamp(float time, float playbackSpeed) {
        List<float> newTimestamps = new List<float>();
        List<float> newPlaybackSpeeds = new List<float>();

        bool set = false;

        for (int i = 0; i < timestamps.Count; i++) {
            if (timestamps[i] > time && !set) {
                set = true;
                newTimestamps.Add(time);
                newPlaybackSpeeds.Add(playbackSpeed);
            }
            newTimestamps.Add(timestamps[i]);
            newPlaybackSpeeds.Add(playbackSpeeds[i]);
        }

        if (!set) {
            set = true;
            newTimestamps.Add(time);
            newPlaybackSpeeds.Add(playbackSpeed);
        }

        timestamps = newTimestamps;
        playbackSpeeds = newPlaybackSpeeds;
    }

    /// <summary>
    /// Walks the breakpoints after startTime, dividing each stretch by the speed in effect before
    /// that breakpoint, then divides the rest up to endTime by the last speed. Example with [-1:1,
    /// 5:2]: 0 to 65 gives 5/1 + 60/2 = 35, and 5 to 65 gives 60/2 = 30.
    /// </summary>
    public float TotalPlaybackTime(float startTime, float endTime) {
        float curTime = startTime;
        float resultTime = 0;

        for (int i = 0; i < timestamps.Count; i++) {
            if (timestamps[i] > curTime && timestamps[i] <= endTime) {
                // add time
                float diffTime = timestamps[i] - curTime;
                float playbackSpeed = 1;
                // Index 0 has no earlier entry, so a stretch before the first breakpoint counts at
                // speed 1.
                if (i != 0) {
                    playbackSpeed = playbackSpeeds[i - 1];
                }
                resultTime += diffTime / playbackSpeed;
                curTime = timestamps[i];
            } else if (timestamps[i] > curTime && timestamps[i] > endTime) {
                // add time
                float diffTime = endTime - curTime;
                float playbackSpeed = 1;
                if (i != 0) {
                    playbackSpeed = playbackSpeeds[i - 1];
                }
                resultTime += diffTime / playbackSpeed;
                // Setting curTime to endTime makes the remainder below add nothing after this
                // break.
                curTime = endTime;
                break;
            }
        }

        // Adding rest of time
        float restDiffTime = endTime - curTime;
        // There is a remainder only when no breakpoint lies beyond endTime, so the last speed is
        // the one in effect.
        float restPlaybackSpeed = playbackSpeeds[playbackSpeeds.Count-1];
        resultTime += restDiffTime / restPlaybackSpeed;

        return resultTime;
    }

    /// <summary>
    /// Returns the speed of the last breakpoint at or before timeS. With duplicate times the later
    /// entry wins, and a time before every breakpoint gets 1.
    /// </summary>
    public float GetPlaybackSpeed(float timeS) {
        for (int i = 0; i < timestamps.Count; i++) {
            if (timestamps[i] <= timeS) {
                if (i == timestamps.Count - 1 || timestamps[i + 1] > timeS) {
                    return playbackSpeeds[i];
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// Count as an int, then 8 bytes per entry (time, speed), so n entries take 4 + 8n bytes.
    /// </summary>
    public byte[] Serialize() {
        List<byte> serializedData = new List<byte>();
        serializedData.AddRange(BitConverter.GetBytes(timestamps.Count));
        for (int i = 0; i < timestamps.Count; i++) {
            serializedData.AddRange(BitConverter.GetBytes(timestamps[i]));
            serializedData.AddRange(BitConverter.GetBytes(playbackSpeeds[i]));
        }
        return serializedData.ToArray();
    }

    public static HighlightPlaybackSpeed Deserialize(byte[] bytes) {
        HighlightPlaybackSpeed result = new HighlightPlaybackSpeed();

        // The constructor's -1 entry is dropped because Serialize writes every entry, including
        // that one.
        result.timestamps = new List<float>();
        result.playbackSpeeds = new List<float>();

        if (bytes == null || bytes.Length < 4) {
            throw new ArgumentException("Playback speed data is too short", nameof(bytes));
        }

        int instanceAmount = BitConverter.ToInt32(bytes, 0);
        // Caps the count by the bytes present, e.g. 20 bytes allow at most 2 entries.
        if (instanceAmount < 0 || instanceAmount > (bytes.Length - 4) / 8) {
            throw new ArgumentException("Playback speed entry count is out of range", nameof(bytes));
        }
        for (int i = 0; i < instanceAmount; i++) {
            result.timestamps.Add(BitConverter.ToSingle(bytes, 4 + i * 8));
            result.playbackSpeeds.Add(BitConverter.ToSingle(bytes, 4 + i * 8 + 4));
        }

        return result;
    }
}
