/*
 * Builds the ranked end-of-game list inside a scroll view from an already sorted ID array. With at
 * most one team the IDs are player IDs and rows show player names; otherwise the IDs index the
 * team name and material lists. In both modes a row's points are the summed lengths of oldPoints
 * and newPoints of the PlayerPoints entry whose playerID matches. Each row is handed to the scroll
 * view in rank order.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GameEndPlayerlist : MonoBehaviour
{
    #region Inspector Variables

    [Header("Prefabs")]
    [SerializeField] private GameObject prefabPlayerlistElement;

    [Space]
    [Header("References")]
    [SerializeField] private ElvizoMenuScrollview scrollView;

    #endregion

    #region Member Variables

    private PointsScreenManager pointsScreenManager;
    private Network network;

    #endregion

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetSortedPlayerlist(byte[] sortedPlayerIDs)
    {
        // Both references are looked up on every call, so they are set even if this runs before
        // Start.
        network = FindObjectOfType<Network>();
        pointsScreenManager = FindObjectOfType<PointsScreenManager>();

        if (ServerInfo.AmountOfTeams <= 1)
        {
            for (int i = 0; i < sortedPlayerIDs.Length; i++)
            {
                PlayerInfo info = network.GetPlayer(sortedPlayerIDs[i]);
                if (info != null)
                {
                    GameObject go = Instantiate(prefabPlayerlistElement, scrollView.transform);
                    GameEndListPlayerElement listelem = go.GetComponent<GameEndListPlayerElement>();
                    listelem.Playername = info.playername;
                    // The rank comes from the array index, so a player skipped because GetPlayer
                    // returned null leaves a gap, e.g. ranks 1 and 3.
                    listelem.PositionInGoal = i + 1;

                    for (int k = 0; k < pointsScreenManager.PlayerPoints.Length; k++)
                    {
                        if (pointsScreenManager.PlayerPoints[k].playerID == info.id)
                        {
                            // Example: 4 old and 2 new entries show "6"; with no matching entry
                            // the row keeps the prefab's points text.
                            listelem.Points = (pointsScreenManager.PlayerPoints[k].oldPoints.Length + pointsScreenManager.PlayerPoints[k].newPoints.Length).ToString();
                            break;
                        }
                    }

                    scrollView.AddElement(go.transform);
                }
            }
        }
        else
        {
            for (int i = 0; i < sortedPlayerIDs.Length; i++)
            {
                GameObject go = Instantiate(prefabPlayerlistElement, scrollView.transform);
                GameEndListPlayerElement listelem = go.GetComponent<GameEndListPlayerElement>();
                listelem.Playername = TeamColors.Inst.teamNames[sortedPlayerIDs[i]];
                listelem.PositionInGoal = i + 1;
                // In team mode the ID is used directly as an index into teamNames and
                // teamMaterials, and it is also matched against the PlayerPoints playerID.
                listelem.SetTeamMaterial(TeamColors.Inst.teamMaterials[sortedPlayerIDs[i]]);

                for (int k = 0; k < pointsScreenManager.PlayerPoints.Length; k++)
                {
                    if (pointsScreenManager.PlayerPoints[k].playerID == sortedPlayerIDs[i])
                    {
                        listelem.Points = (pointsScreenManager.PlayerPoints[k].oldPoints.Length + pointsScreenManager.PlayerPoints[k].newPoints.Length).ToString();
                        break;
                    }
                }

                scrollView.AddElement(go.transform);
            }
        }
    }
}
