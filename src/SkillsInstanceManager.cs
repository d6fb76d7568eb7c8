/*
 * Keeps the local Skill objects in line with network messages about which skill each player holds.
 * It registers itself on the Network at start. Pickups, full skill lists and passthrough data then
 * arrive through the public methods, and all of them find skills by player ID alone. Skill ID 255
 * stands for no skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillsInstanceManager : MonoBehaviour
{
    private List<Skill> instSkills = new List<Skill>();
    private Network network;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        network.SkillsInstanceManager = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ReceiveSkillPassthroughData(byte playerID, byte skillID, byte instanceID, byte[] data)
    {
        bool found = false;

        // Only the first skill found for the player receives the data; skillID and instanceID play
        // no part in the match.
        for (int i = 0; i < instSkills.Count; i++)
            if (instSkills[i].PlayerID == playerID)
            {
                found = true;
                instSkills[i].ReceivePassthroughData(data);
                break;
            }

        if (!found)
            Debug.Log("Skill not found to receive passthrough data");
    }

    /// <summary>
    /// Any existing skill of the player is destroyed first, and then a new one is created unless
    /// the ID is 255.
    /// </summary>
    public void ReceiveSkillBoxPickup(byte playerID, byte skillID)
    {
        for (int i = 0; i < instSkills.Count; i++)
            if(instSkills[i].PlayerID == playerID)
            {
                Skill skillToDestroy = instSkills[i];
                removeSkillFromListByPlayerID(instSkills, playerID);

                Destroy(skillToDestroy.gameObject);
                break;
            }

        if (skillID != 255)
            instanciateNewSkill(playerID, skillID);
    }

    public void ReceiveSkillsList(List<byte> playerIDs, List<byte> skills)
    {
        // The copy starts with every local skill, and entries are struck off as the host list
        // claims them; whatever remains afterwards belongs to players missing from that list.
        List<Skill> instSkillsCopy = new List<Skill>();
        instSkillsCopy.AddRange(instSkills);

        #region Mariokart Skill Fix
        // Drops pairs whose skill is 255 from both lists passed in, which changes the caller's
        // lists; the two lists are paired by index and must have the same length.
        for (int i = 0; i < skills.Count; i++)
        {
            if(skills[i] == (byte)255)
            {
                playerIDs.RemoveAt(i);
                skills.RemoveAt(i);

                i--;
            }
        }
        #endregion

        for (int i = 0; i < playerIDs.Count; i++)
        {
            bool instSkillFound = false;
            for (int j = 0; j < instSkills.Count; j++)
            {
                if (instSkills[j].PlayerID == playerIDs[i])
                {
                    removeSkillFromListByPlayerID(instSkillsCopy, playerIDs[i]);
                    instSkillFound = true;

                    // A skill matching the host's is kept as is; a different one is destroyed and
                    // replaced.
                    if (instSkills[j].SkillID == skills[i]) // Checks if the inst skill is the same as what the host has
                        break;


                    Destroy(instSkills[j].gameObject);
                    instSkills.RemoveAt(j);
                    instanciateNewSkill(playerIDs[i], skills[i]);
                    break;
                }
            }

            if (!instSkillFound)
                instanciateNewSkill(playerIDs[i], skills[i]);
        }

        // Example: with local skills for players 1 and 2 and a host list for players 1 and 3,
        // player 1 is kept or replaced, player 3 is created, and player 2 is left in the copy and
        // destroyed here.
        for (int i = 0; i < instSkillsCopy.Count; i++)
        {
            removeSkillFromListByPlayerID(instSkills, instSkillsCopy[i].PlayerID);
            Destroy(instSkillsCopy[i].gameObject);
        }
    }

    private void instanciateNewSkill(byte playerID, byte skillID)
    {
        // IDs past the end of the skills table are logged and ignored.
        if (skillID >= Skills.Inst.skills.Length)
        {
            Debug.Log("Skill ID " + skillID + " does not exist");
            return;
        }

        Skill newSkill = Instantiate(Skills.Inst.skills[skillID].skillPrefab, transform).GetComponent<Skill>();
        newSkill.PlayerID = playerID;
        newSkill.SkillID = skillID;

        // A skill created during the GAME state is activated at once.
        if (network.State == GameState.GAME)
            newSkill.ActivateFromSkillBox();

        instSkills.Add(newSkill);
    }

    /// <summary>
    /// Removes the first skill in the list that has the same player ID
    /// </summary>
    private void removeSkillFromListByPlayerID(List<Skill> skillsList, byte playerID)
    {
        for (int i = 0; i < skillsList.Count; i++)
            if(skillsList[i].PlayerID == playerID)
            {
                skillsList.RemoveAt(i);
                break;
            }    
    }
}
