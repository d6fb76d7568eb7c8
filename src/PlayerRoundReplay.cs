/*
 * Records one player's poses during a round, together with the name, skin, colour and ID the
 * replay needs to draw that player. RecordPose adds one timestamped stamp from whichever source is
 * set, preferring OtherPlayer over PlayerMovement. Stamps are appended in call order, and playback
 * reads them back by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerRoundReplay
{
    //Timestamps and pose-data:
    private List<RecordingData> stamps;

    //Player infos:
    private Material playerSkin;
    private Color trailColor = Color.white;
    private byte playerID;
    private int skinIndex = -1;
    private string playername = "";

    private PlayerMovement playerMovement;
    private OtherPlayer otherPlayer;

    public PlayerRoundReplay(byte playerID, string playerName, Material skinMaterial, Color mainColor, int skinIndex, PlayerMovement playerMovement, OtherPlayer otherPlayer)
    {
        this.playerID = playerID;
        playername = playerName;
        // Keeps its own copy of the skin material, so later changes to the live player's material
        // don't alter the replay.
        playerSkin = new Material(skinMaterial);
        trailColor = mainColor;
        stamps = new List<RecordingData>();
        this.skinIndex = skinIndex;

        this.playerMovement = playerMovement;
        this.otherPlayer = otherPlayer;
    }

    public void RecordPose(float timeStamp)
    {
        // OtherPlayer takes priority. When neither source is set, the call records nothing.
        if (otherPlayer != null)
        {
            AddStamp(otherPlayer, timeStamp);
            return;
        }
        if (playerMovement != null)
        {
            AddStamp(playerMovement, timeStamp);
        }
    }
    public void AddStamp(PlayerMovement playerMovement, float timeStamp)
    {
        RecordingData stamp = new RecordingData(playerMovement, timeStamp);
        stamps.Add(stamp);
    }

    public void AddStamp(OtherPlayer otherPlayer, float timeStamp)
    {
        RecordingData stamp = new RecordingData(otherPlayer, timeStamp);
        stamps.Add(stamp);
    }
    /// <summary>
    /// Returns the live list rather than a copy, so anything a caller changes there changes the
    /// recording.
    /// </summary>
    public List<RecordingData> Stamps
    {
        get { return stamps; }
    }
    public byte PlayerID
    {
        get { return playerID; }
    }
    public int StampsAmount
    {
        get { return stamps.Count; }
    }
    public Material SkinMaterial
    {
        get { return this.playerSkin; }
    }
    public int SkinIndex
    {
        get { return skinIndex; }
    }
    public string PlayerName
    {
        get { return playername; }
    }
    public Color MainColor
    {
        get { return trailColor; }
    }
}
