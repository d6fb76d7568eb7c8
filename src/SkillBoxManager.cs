/*
 * Owns the skill boxes in the scene and the active ISkillBoxStrategy, which decides where boxes go
 * and which skill a pickup grants. When the strategy raises requestBoxPlacements, a box is spawned
 * at each position that is not already occupied, and each box gets a rising ID. Pickups are sent
 * through Network, and ClearPickedUpBox later removes the box by its ID, with a sound, an event
 * and an animation. All boxes are destroyed on POST_GAME.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillBoxManager : MonoBehaviour
{
    public delegate void PickUpSkillBoxEvent(Vector3 position);
    public event PickUpSkillBoxEvent PickUpSkillBox;

    [SerializeField] private GameObject boxPrefab;

    private Network network;
    private ISkillBoxStrategy strategy;

    private List<SkillBox> activeBoxes = new List<SkillBox>();
    private int maxID;

    private void Awake()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += gameStateChange;
        network.SkillBoxManager = this;
        SetStrategy(new SkillBoxStrategyNormal());
    }

    private void Update()
    {
        strategy.Update();
    }

    private void gameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.POST_GAME)
        {
            foreach (SkillBox box in activeBoxes)
                Destroy(box.gameObject);
            activeBoxes.Clear();
        }
    }

    public void SetStrategy(ISkillBoxStrategy strat)
    {
        // Unsubscribes from the old strategy so that, once replaced, it can no longer spawn boxes.
        if (strategy != null)
            strategy.requestBoxPlacements -= updateBoxPlacements;
        strategy = strat;
        strategy.requestBoxPlacements += updateBoxPlacements;
    }
    public void SwitchStrategyIfDifferent(ISkillBoxStrategy strat)
    {
        // Only the runtime types are compared, so a new instance of the same strategy class is
        // discarded and the current instance keeps its state.
        if (strategy.GetType() != strat.GetType())
        {
            Debug.Log("Switched skill box strategy to: " + strat.GetType());
            SetStrategy(strat);
        }
    }

    public void PickupBox(PlayerMovement pm, SkillBox box, int overrideSkillId)
    {
        byte skillId = strategy.chooseSkill(pm, box);
        if (overrideSkillId != -1)
            skillId = (byte)overrideSkillId;
        network.SendSkillBoxPickup(pm.SplitscreenID, skillId, box.ID);
    }

    public void ClearPickedUpBox(int id)
    {
        int target = activeBoxes.FindIndex(box => box.ID == id);
        // Unknown or already cleared IDs are ignored, so clearing the same box twice does nothing.
        if (target == -1)
            return;

        AudioManager.Play("Skillbox_Collect", false, -1f, 0f, true, activeBoxes[target].transform.position);
        PickUpSkillBox?.Invoke(activeBoxes[target].transform.position);
        activeBoxes[target].DestroyAndPickupAnim();
        activeBoxes.RemoveAt(target);
    }

    private void updateBoxPlacements(List<Vector3> requestedPositions)
    {
        foreach (Vector3 pos in requestedPositions)
            RequestSpawnSkillBox(pos);
    }

    public SkillBox RequestSpawnSkillBox(Vector3 requestedPosition)
    {
        bool duplicate = false;
        foreach (SkillBox box in activeBoxes)
        {
            // A position within 0.01 units of an existing box counts as a duplicate and returns
            // null, so repeated requests for the same spots do not stack boxes.
            if (Vector3.Distance(box.transform.position, requestedPosition) < 0.01f)
            {
                duplicate = true;
                break;
            }
        }
        if (!duplicate)
        {
            SkillBox box = Instantiate(boxPrefab, requestedPosition, Quaternion.identity, transform).GetComponent<SkillBox>();
            box.Setup(maxID++, this);
            activeBoxes.Add(box);
            return box;
        }
        return null;
    }
}
