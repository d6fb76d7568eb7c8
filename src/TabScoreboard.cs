/*
 * Shows a scoreboard while the splitscreen player's scoreboard input is held. Update compares that
 * input with the current state and switches only when it changes. Showing builds one row per
 * player from the player list and fills in the round text; hiding destroys the rows, so each
 * showing takes a fresh snapshot. The spectate element is hidden while the board is up.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TabScoreboard : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabPlayerElement;
    [Header("References")]
    [SerializeField] private GameObject topBorderObjects;
    [SerializeField] private GUIPlayerlist guiPlayerlist;
    [SerializeField] private ElvizoAnim animSpectate;
    [SerializeField] private Transform instParent;
    [SerializeField] private Transform firstPos;
    [SerializeField] private TextMeshProUGUI textCurRound;
    [SerializeField] private GameObject[] topRoundVisObjs;
    [Header("Settings")]
    [SerializeField] private float ySpacing = 32;

    private bool isVisible = false;

    public int SplitscreenPlayerIndex { get; set; }
    
    private Network network;
    private List<GameObject> instPlayerElements = new List<GameObject>();
    private ElvizoInputManager inputManager;
    
    
    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        inputManager = FindObjectOfType<ElvizoInputManager>();
        // Starts hidden, which also makes the spectate element visible.
        makeInvisible();
    }

    // Update is called once per frame
    void Update()
    {
        // SplitscreenPlayerIndex must be a valid index into PlayerInputs for this lookup to
        // succeed.
        if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetScoreboard() != isVisible)
        {
            isVisible = !isVisible;
            if (isVisible)
            {
                makeVisible();
            }
            else
            {
                makeInvisible();
            }
        }
    }

    private void makeInvisible()
    {
        animSpectate.Visible = true;
        topBorderObjects.SetActive(false);
        for (int i = 0; i < instPlayerElements.Count; i++)
        {
            Destroy(instPlayerElements[i]);
        }
        instPlayerElements.Clear();
        instPlayerElements = new List<GameObject>();

        for (int i = 0; i < topRoundVisObjs.Length; i++)
        {
            topRoundVisObjs[i].SetActive(false);
        }
    }

    private void makeVisible()
    {
        // The spectate element is hidden through ElvizoAnim, so any animation attached to it
        // handles the change.
        animSpectate.Visible = false;
        topBorderObjects.SetActive(true);
        PlayerInfo[] players = network.Players;
        for (int i = 0; i < players.Length; i++)
        {
            GUIPlayerlistElement playerListElement = guiPlayerlist.GetPlayerlistElement(players[i].id);
            // Players with no player list entry get no row.
            if(playerListElement != null)
            {
                GameObject inst = Instantiate(prefabPlayerElement, instParent);
                // Rows are placed by rank: Position 3 with ySpacing 32 sits 64 units below
                // firstPos.
                inst.transform.localPosition = firstPos.localPosition + new Vector3(0, -ySpacing * (playerListElement.Position-1));
                inst.GetComponent<TabScoreboardPlayer>().Playername = players[i].playername;
                inst.GetComponent<TabScoreboardPlayer>().Points = playerListElement.Points;
                inst.GetComponent<TabScoreboardPlayer>().Position = playerListElement.Position;
                instPlayerElements.Add(inst);
            }
        }

        for (int i = 0; i < topRoundVisObjs.Length; i++)
        {
            topRoundVisObjs[i].SetActive(true);
        }

        // The translated word has its spaces stripped, and the current round is capped at the
        // total, so round 6 of 5 shows as 5/5.
        textCurRound.text = GenLanguage.Translate("Round ").Replace(" ", "") + ": " +
                            Mathf.Min(ServerInfo.CurrentRound, ServerInfo.AmountRounds) + "/" + ServerInfo.AmountRounds;
    }
}
