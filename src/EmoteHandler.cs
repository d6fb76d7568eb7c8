/*
 * Plays emotes over a player cube, for both the local player and remote players. On each switch to
 * the lobby state it picks one of the emotes flagged as selected in saved settings. The local
 * player's emote button sends that index over the network, and ExecuteEmote spawns the prefab for
 * an index. Update keeps every spawned emote at the player's position, turned toward horizontal
 * motion, and removes it once its duration runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmoteHandler : MonoBehaviour
{
    public int SplitscreenPlayerIndex { get; set; }

    GUIPlayerCubePreviews gUIPlayerCubePreviews;
    ElvizoInputManager inputManager;
    Network network;
    PlayerMovement playerMovement;
    OtherPlayer otherPlayer;

    [SerializeField] float velocityThresh = 1;
    /// <summary>
    /// Cleared in Start when a PlayerMovement is attached. Otherwise the velocity is read from
    /// OtherPlayer.
    /// </summary>
    bool isOtherPlayer = true;
    /// <summary>
    /// instEmotes and instEmoteScripts are parallel lists: entry i of each belongs to the same
    /// spawned emote. They must always be added to and removed from together.
    /// </summary>
    List<int> selectedEmotes = new List<int>();
    List<Transform> instEmotes = new List<Transform>();
    List<Emote> instEmoteScripts = new List<Emote>();
    /// <summary>
    /// The index sent when the emote button is pressed. It stays 0 until the first switch to the
    /// lobby.
    /// </summary>
    int emoteIndex = 0;

    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
        gUIPlayerCubePreviews = FindObjectOfType<GUIPlayerCubePreviews>();
        inputManager = FindObjectOfType<ElvizoInputManager>();
        playerMovement = GetComponent<PlayerMovement>();
        otherPlayer = GetComponent<OtherPlayer>();

        if (GetComponent<PlayerMovement>() != null) {
            isOtherPlayer = false;
        }

        // The saved flags "selected-emote-<i>" mark which emotes the player chose. A missing key
        // counts as not selected.
        for (int i = 0; i < EmotesContainer.Inst.emotes.Length; i++) {
            if ((bool)FileManager.GetValue("selected-emote-" + i, false)) {
                selectedEmotes.Add(i);
            }
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState) {
        if (newState == GameState.LOBBY) {
            if (selectedEmotes.Count > 0) {
                // With int bounds, Random.Range excludes the upper bound, so num is always a valid
                // position in selectedEmotes.
                int num = Random.Range(0, selectedEmotes.Count);
                emoteIndex = selectedEmotes[num];
            }
            else {
                emoteIndex = 0;
            }
        }
    }

    void Update()
    {
        if (!isOtherPlayer) {
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetEmoteButtonDown()) {
                network.SendPlayEmote(playerMovement.SplitscreenID, emoteIndex);
            }
        }
        Vector3 playerVel = Vector3.zero;
        if (isOtherPlayer) {
            playerVel = otherPlayer.Velocity;
        }
        else {
            playerVel = playerMovement.Velocity;
        }
        // After a removal, i is decremented so that the entry shifted into slot i is not skipped.
        for (int i = 0; i < instEmotes.Count; i++) {
            Vector3 horVel = new Vector3(playerVel.x, 0, playerVel.z);
            // Only a horizontal speed of at least velocityThresh turns the emote. Slow or purely
            // vertical movement keeps the last facing.
            if (horVel.magnitude >= velocityThresh) {
                instEmotes[i].LookAt(transform.position + horVel, Vector3.up);
            }
            instEmotes[i].position = transform.position;
            instEmoteScripts[i].duration -= Time.deltaTime;
            if (instEmoteScripts[i].duration <= 0) {
                Destroy(instEmotes[i].gameObject);
                instEmotes.RemoveAt(i);
                instEmoteScripts.RemoveAt(i);
                i--;
            }
        }
    }

    public void ExecuteEmote(int emoteIndex) {
        GameObject instEmote = null;
        // -51 is the value ExecuteHornSkillSelf sends. It selects the horn prefab instead of an
        // entry of emotes.
        if (emoteIndex == -51) {
            instEmote = Instantiate(EmotesContainer.Inst.emoteHornExecute);
        }
        else {
            instEmote = Instantiate(EmotesContainer.Inst.emotes[emoteIndex]);
        }
        // While the lobby preview is visible, the emote and all its children move to the
        // ElvizoMenuUI layer.
        if (network.State == GameState.LOBBY || network.State == GameState.ALL_READY) {
            if (gUIPlayerCubePreviews.IsLobbyVisible) {
                Utils.SetLayerRecursively(instEmote, LayerMask.NameToLayer("ElvizoMenuUI"));
            }
        }
        instEmotes.Add(instEmote.transform);
        // Each emote prefab needs an Emote component, because Update reads its duration through
        // this list.
        instEmoteScripts.Add(instEmote.GetComponent<Emote>());
        if (instEmote.GetComponent<Animator>() != null) {
            instEmote.GetComponent<Animator>().SetBool("New Bool", true);
        }
    }

    public void ExecuteHornSkillSelf() {
        network.SendPlayEmote(playerMovement.SplitscreenID, -51);
    }
}
