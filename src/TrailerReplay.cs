/*
 * Records the local player's runs and replays them as ghost players, controlled by inspector
 * toggles. With recording on, entering PRE_GAME starts a capture, and each frame appends a
 * RecordingData snapshot stamped with recordingTime. Leaving GAME stores the capture as a
 * RecordedRun and spawns an OtherPlayer for it. Each frame, ghost i is placed at run i's sample
 * nearest the shared recordingTime. recordedRuns and instOtherPlayers grow and are cleared
 * together, so their indices match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrailerReplay : MonoBehaviour
{
    [Header("Controls")]
    [SerializeField]
    private bool pause = false;
    [SerializeField]
    private float recordingTime = 0f;
    [SerializeField]
    private bool recording = false;
    [SerializeField]
    private bool setPlayernames;
    [SerializeField]
    private string[] playernames;
    [SerializeField]
    private int[] skins;
    [SerializeField]
    private bool clearReplays;
    [SerializeField]
    private int overrideBuildingSkinColorIndex = -1;
    /// <summary>
    /// Copied from the inspector field on every Update, so other code can read it without a
    /// reference to this component.
    /// </summary>
    public static int overrideBuildingSkinColorIndexStatic = -1; 

    [Space]
    [Header("References")]
    [SerializeField]
    private PlayerMovement playerMovement;

    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabOtherPlayer;

    private List<RecordedRun> recordedRuns = new List<RecordedRun>();
    private List<OtherPlayer> instOtherPlayers = new List<OtherPlayer>();

    private Network network;
    private bool isRecording;

    private List<RecordingData> currentRecording = new List<RecordingData>();

    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.PRE_GAME) 
        {
            // The reset happens even when not recording, so existing ghosts replay from the start
            // of each round.
            recordingTime = 0f;
        }

        if (newState == GameState.PRE_GAME && recording) 
        {
            isRecording = true;
            recordingTime = 0f;
            currentRecording = new List<RecordingData>();
        }

        // End recording if a recording is ongoing
        if (oldState == GameState.GAME && newState != GameState.GAME && isRecording) 
        {
            RecordedRun newRecordedRun = new RecordedRun();
            newRecordedRun.recordingDatas = new List<RecordingData>();
            newRecordedRun.recordingDatas.AddRange(currentRecording);
            recordedRuns.Add(newRecordedRun);
            isRecording = false;

            // Spawn other player instance
            Debug.Log("Instantiating other player");
            GameObject go = Instantiate(prefabOtherPlayer);

            PlayerBase newPlayerBase = go.GetComponent<PlayerBase>();
            // IDs start at 1 and count up with the number of ghosts, so the third ghost gets ID 3.
            newPlayerBase.PlayerID = (byte)(instOtherPlayers.Count + 1);
            PlayerInfo newPlayerInfo = new PlayerInfo();
            newPlayerInfo.id = newPlayerBase.PlayerID;
            newPlayerBase.Info = newPlayerInfo;
            newPlayerBase.IsSelfPlayer = false;

            OtherPlayer newOtherPlayer = go.GetComponent<OtherPlayer>();
            newOtherPlayer.ExecuteJumpAnimation();
            newOtherPlayer.PlayerID = (byte)(instOtherPlayers.Count + 1);
            // Names and skins are taken by ghost index when playernames has an entry for it. skins
            // is read at the same index, so it must be at least as long.
            if (instOtherPlayers.Count < playernames.Length) 
            {
                newOtherPlayer.Playername = playernames[instOtherPlayers.Count];
                newPlayerInfo.playername = playernames[instOtherPlayers.Count];
                newPlayerInfo.skin = skins[instOtherPlayers.Count];
                newOtherPlayer.Skin = skins[instOtherPlayers.Count];
            }

            instOtherPlayers.Add(newOtherPlayer);
        }
    }

    void Update()
    {
        overrideBuildingSkinColorIndexStatic = overrideBuildingSkinColorIndex;

        if (clearReplays)
        {
            clearReplays = false;
            for (int i = 0; i < instOtherPlayers.Count; i++)
            {
                Destroy(instOtherPlayers[i].gameObject);
            }

            recordedRuns = new List<RecordedRun>();
            instOtherPlayers = new List<OtherPlayer>();
        }

        // Pausing freezes recordingTime, which holds ghosts on their current sample and stamps any
        // new samples with the same time.
        if (!pause) 
            recordingTime += Time.deltaTime;

        for (int i = 0; i < instOtherPlayers.Count; i++)
        {
            // Beyond a run's last timestamp, the search keeps returning that run's final sample,
            // so the ghost stays there.
            recordedRuns[i].GetDataAt(recordingTime).SetPlayerPos(instOtherPlayers[i]);
        }

        if (isRecording) 
        {
            RecordingData rd = new RecordingData(playerMovement, recordingTime);
            currentRecording.Add(rd);
        }

        if (setPlayernames) 
        {
            setPlayernames = false;
            // Reapplies names and skins on both OtherPlayer and its PlayerBase info, for as many
            // ghosts as have names.
            for (int i = 0; i < Mathf.Min(instOtherPlayers.Count, playernames.Length); i++)
            {
                instOtherPlayers[i].Playername = playernames[i];
                instOtherPlayers[i].Skin = skins[i];
                instOtherPlayers[i].GetComponent<PlayerBase>().Info.playername = playernames[i];
                instOtherPlayers[i].GetComponent<PlayerBase>().Info.skin = skins[i];
            }
        }
    }
}

public class RecordedRun 
{
    public List<RecordingData> recordingDatas = new List<RecordingData>();

    /// <summary>
    /// Finds the sample whose timeStamp is nearest to val. Samples must be in non-decreasing time
    /// order, which holds because they are appended as recordingTime advances.
    /// </summary>
    public RecordingData GetDataAt(float val) 
    {
        return getDataAt(val, 0, recordingDatas.Count);
    }

    /// <summary>
    /// The range [min, max) is halved until at most three candidates remain. Then the closest of
    /// the samples at min, min+1 and min+2 wins, with the earlier one winning ties. For ten samples
    /// at 0.0 to 0.9 and val 0.42, the range goes (0,10), (0,6), (3,6), (4,6), and sample 4 at 0.4
    /// is picked.
    /// </summary>
    private RecordingData getDataAt(float val, int min, int max) 
    {
        // empiric early exit
        if (min + 2 >= max) 
        {
            float diff1 = Mathf.Abs(val - recordingDatas[min].timeStamp);
            // Candidates past the end of the list get float.MaxValue so they never win.
            float diff2 = min + 1 < recordingDatas.Count ? Mathf.Abs(val - recordingDatas[min + 1].timeStamp) : float.MaxValue;
            float diff3 = min + 2 < recordingDatas.Count ? Mathf.Abs(val - recordingDatas[min + 2].timeStamp) : float.MaxValue;
            if (diff1 <= diff2 && diff1 <= diff3)
                return recordingDatas[min];
            if (diff2 <= diff3)
                return recordingDatas[min + 1];
            return recordingDatas[min + 2];
        }

        int middle = (max - min) / 2 + min;
        if (val < recordingDatas[middle].timeStamp)
        {
            // Using middle + 1 keeps the middle sample inside the range, since it may still be the
            // nearest.
            return getDataAt(val, min, middle + 1);
        }

        return getDataAt(val, middle, max);
    }
}

public class RecordingData 
{
    public float timeStamp;
    public Vector3 worldPos;
    public Vector3 velocity;
    public Vector3 angularVelocity;
    public Quaternion rot;

    /// <summary>
    /// Snapshot of the local player; angular velocity comes from its Rigidbody.
    /// </summary>
    public RecordingData(PlayerMovement playerMovement, float recordingTime) 
    {
        timeStamp = recordingTime;
        worldPos = playerMovement.transform.position;
        rot = playerMovement.transform.rotation;
        velocity = playerMovement.Velocity;
        angularVelocity = playerMovement.GetComponent<Rigidbody>().angularVelocity;
    }

    public RecordingData(OtherPlayer otherPlayer, float recordingTime) 
    {
        timeStamp = recordingTime;
        worldPos = otherPlayer.transform.position;
        rot = otherPlayer.transform.rotation;
        velocity = otherPlayer.Velocity;
        angularVelocity = otherPlayer.AngularVelocity;
    }

    public void SetPlayerPos(OtherPlayer otherPlayer) 
    {
        otherPlayer.Position = worldPos;
        // The stored quaternion is converted to Euler angles for OtherPlayer.Rotation.
        otherPlayer.Rotation = rot.eulerAngles;
        otherPlayer.Velocity = velocity;
        otherPlayer.AngularVelocity = angularVelocity;
    }
}
