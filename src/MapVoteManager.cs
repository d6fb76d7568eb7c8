using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Verwaltet die UI einer Map Vote Instanz
/// </summary>
public class MapVoteManager : MonoBehaviour {
    [SerializeField]
    [Header("References")]
    private ElvizoAnim animPanel;
    [SerializeField]
    private Transform posVisible, posInvisible;
    [SerializeField]
    private TextMeshPro textTimeLeft;
    [SerializeField]
    private SpriteRenderer[] mapPreviewSprites;
    [SerializeField]
    private GameObject[] selfVotedMapBorders;
    [SerializeField]
    private GameObject[] mapWonVoteBorders;
    [SerializeField]
    private TextMeshPro[] votesCounts, mapNames;

    // Verweise
    private Network network;
    private MapsManager mapsManager;
    
    /// <summary>
    /// Zeitlicher Countdown zum Schätzen
    /// </summary>
    private float timeLeftFloat, timeLeftFloatOld;
    /// <summary>
    /// Speichert die Anzahl Votes pro Map zur Anzeige 
    /// </summary>
    private List<int> mapVotes = new List<int>();
    /// <summary>
    /// Speicher ab, welchen Kartenvorschlag der Client selbst gewählt hat (für visuelle Anzeige)
    /// </summary>
    private int selfVoteIndex = -1;
    /// <summary>
    /// Timer, damit Vote Indeces nicht zu oft versendet werden
    /// </summary>
    private float sendCounter = 0f;

    /// <summary>
    /// Lets several local splitscreen players vote separately through the same network.
    /// </summary>
    public byte SplitscreenPlayerID { get; set; }

    // Use this for initialization
    void Start()
    {
        // Instance holen
        this.network = FindObjectOfType<Network>();

        // MapVoteManager's ins Netzwerk registrieren
        this.network.MapVoteManager.Add(this);

        // Network_GameStateChange abonnieren
        network.GameStateChange += Network_GameStateChange;

        // Instance holen
        mapsManager = FindObjectOfType<MapsManager>();

        // Kartenvoteanzeigeposition setzen
        animPanel.transform.position = posInvisible.position; // Initial position (Andernfalls sieht man in der ersten Runde 3D-Objekt aus einem falschen Blickwinkel)
        // The anim's target is reset too, otherwise the panel would slide back to its old target.
        animPanel.Position = posInvisible.position; // Sappanim zurücksetzen

        // Alle Kartenkandidatenrahmen einmal deaktivieren
        foreach (var go in selfVotedMapBorders)
            go.SetActive(false);

        // Alle siegreichen Kartenkandidatenrahmen einmal deaktivieren
        foreach (var go in mapWonVoteBorders)
            go.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
    {
        // The own vote is sent again every 0.25 s for the whole vote phase, not only when it
        // changes.
        if (network.State == GameState.MAP_VOTE)
        {
            sendCounter += Time.deltaTime;
            if (sendCounter >= 0.25f)
            {
                sendCounter = 0f;
                network.SendOwnMapVote(selfVoteIndex, SplitscreenPlayerID);
            }
            
            // The vote time has run out. The finish sound plays only on the first frame after the
            // time passes zero, because timeLeftFloatOld still holds the last value at or above
            // zero.
            if(timeLeftFloat < 0f)
            {
				if (timeLeftFloatOld >= 0f)
					AudioManager.Play("Map_Vote_Finished");

				timeLeftFloatOld = timeLeftFloat;

                // Bestimmen, welche Map auf den meisten Votes kommt 
                int maxVotedMapIndex = 0;
                // Because of >=, a tie goes to the later map. For example, votes [2,2,0] pick
                // index 1. If all counts are zero, the last map wins.
                int maxVotesCount = 0;
                for(int i = 0; i < mapVotes.Count; i++)
                {
                    if(mapVotes[i] >= maxVotesCount)
                    {
                        maxVotesCount = mapVotes[i];
                        maxVotedMapIndex = i;
                    }
                }

                // Anzeige der siegreichen Abstimmungskarte
                for (int i = 0; i < mapWonVoteBorders.Length; i++)
                    mapWonVoteBorders[i].SetActive(maxVotedMapIndex == i);

                // Selbst ausgewählten Kartenkandidatenrahmen deaktivieren
                for (int i = 0; i < selfVotedMapBorders.Length; i++)
                    selfVotedMapBorders[i].SetActive(false);
            }
        }
	}

    /// <summary>
    /// Wird ausgelöst, wenn der Spielstatus geändert wird
    /// </summary>
    /// <param name="newState">Neuer Status</param>
    /// <param name="oldState">Alter Status</param>
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if(newState == GameState.MAP_VOTE)
        {
            // Resets the local estimate so an old negative value does not trigger the finish
            // display at once.
            timeLeftFloat = 10f;
            timeLeftFloatOld = 10f;
            selfVoteIndex = -1;
			
            animPanel.Position = posVisible.position;

            
            // Vote Counts löschen
            for (int i = 0; i < votesCounts.Length; i++)
            {
                votesCounts[i].text = "";
            }

            // Alle Map-Kandidaten-Rahmen löschen
            foreach (var go in selfVotedMapBorders)
                go.SetActive(false);

            // Alle Map-Gewinner-Rahmen löschen
            foreach (var go in mapWonVoteBorders)
                go.SetActive(false);

            AudioManager.Play("Map_Vote_Start");
        }
        else
        {
            timeLeftFloat = 10f;
            selfVoteIndex = -1;

            animPanel.Position = posInvisible.position;

            // Alle Map-Kandidaten-Rahmen löschen
            foreach (var go in selfVotedMapBorders)
                go.SetActive(false);

            // Alle Map-Gewinner-Rahmen löschen
            foreach (var go in mapWonVoteBorders)
                go.SetActive(false);
        }
    }

    /// <summary>
    /// Only records the choice locally; Update sends it on its next 0.25 s interval.
    /// </summary>
    public void MapPanelClick(int panelIndex)
    {
        AudioManager.Play("Map_Vote_Panel_Click");

        selfVoteIndex = panelIndex;

        for (int i = 0; i < selfVotedMapBorders.Length; i++)
            selfVotedMapBorders[i].SetActive(i == panelIndex);
    }

    /// <summary>
    /// Methode um Kartenindizes auf Abstimmungskarten korrekt anzuzeigen
    /// </summary>
    /// <param name="mapOptions">Map-Options, die erhalten wurden</param>
    public void ReceivedMapOptions(List<int> mapOptions)
    {
        // Only as many options as there are preview slots are shown. The option values are indices
        // into mapsManager.Maps.
        for (int i = 0; i < System.Math.Min(mapOptions.Count, mapPreviewSprites.Length); i++)
        {
            mapPreviewSprites[i].sprite = mapsManager.Maps[mapOptions[i]].MapPreviewSprite;
            if(mapsManager.Maps[mapOptions[i]].MapName.Length > 0)
                mapNames[i].text = mapsManager.Maps[mapOptions[i]].MapName;
            else
                mapNames[i].text = GenLanguage.Translate("I'm nameless");

        }
    }

    /// <summary>
    /// Methode zum Anzeigen der Mapvotes
    /// </summary>
    /// <param name="votes">Liste mit Mapvote pro Eintrag</param>
    public void ReceiveVotes(List<byte> votes)
    {
        // Rebuilt on each message, so only the entries that fit the count labels take part in the
        // winner choice.
        mapVotes = new List<int>();
        for (int i = 0; i < System.Math.Min(votes.Count, votesCounts.Length); i++)
        {
            if (votes[i] > 0)
                votesCounts[i].text = votes[i].ToString() + GenLanguage.Translate(" votes");
            else
                votesCounts[i].text = "";

            mapVotes.Add(votes[i]);
        }
    }

    /// <summary>
    /// Zeigt Kartenabstimmungs-Countdown an
    /// </summary>
    /// <param name="timeLeft">Zeit bis zum Start der nächste Runde</param>
    public void ReceivedTimeLeftToVote (float timeLeft)
    {
        // The time is rounded to the nearest second, so 4.6 shows as 5. The tick sounds only when
        // the whole second drops and is at most 5.
        int oldTime = (int)(this.timeLeftFloat + 0.5f); // Runden
        this.timeLeftFloat = timeLeft;

        int timeLeftInt = (int)(timeLeft + 0.5f); // Runden

        if (timeLeftInt < oldTime && timeLeftInt <= 5)
            AudioManager.Play("Map_Vote_Seconds_Tick");

        if (timeLeftInt < 0)
            timeLeftInt = 0;

        // Vote Platzhalter setzen auf n:nn
        string strSeconds = timeLeftInt < 10 ? "0" : "";
        // A leading zero keeps two digits, so 7 shows as 0:07.
        strSeconds += (timeLeftInt).ToString();
        
        textTimeLeft.text = GenLanguage.Translate("Vote next map 0:") + strSeconds;
    }
}
