/*
 * Renders one row of the player list: name with a host tag, position, points, level, a rank icon
 * chosen from Elo, team colour, a mute icon, and animated ready, upgrading and building badges.
 * Property setters update their text or animation at once. Update polls the network about once per
 * second through PlayerID and, every frame, handles the Elo hover tooltip and the row's pop-in
 * scale.
 */
using UnityEngine;
using TMPro;

public class GUIPlayerlistElement : MonoBehaviour
{
	[Header("References")]
	[SerializeField] private TextMeshPro textMeshPlayername;
    [SerializeField] private TextMeshPro textMeshPosition;
    [SerializeField] private TextMeshPro textMeshPoints;
	[SerializeField] private ElvizoAnim readyAnim;
	[SerializeField] private Transform readyButtonVisible;
	[SerializeField] private Transform readyButtonInvisible;
    [SerializeField] private TextMeshPro textMeshLevel;
    [SerializeField] private MeshRenderer[] toColorMeshes;
    [SerializeField] private Transform eloParent;
    [SerializeField] private GameObject eloPointsGameobject;
    [SerializeField] private TextMeshPro textMeshEloPoints;
    [SerializeField] private ElvizoMenuPanel panelEloHover;
    [SerializeField] private Transform childScaleTransform;
    [SerializeField] private AnimationCurve scaleUpAnimation;
	[SerializeField] private float scaleUpTime = 2f;
    [SerializeField] private ElvizoAnim textUpgrading;
    [SerializeField] private ElvizoAnim textBuilding;
	[SerializeField] private GameObject mutedGameobject;

    private float checkCounter = 0f;
	private Material normalMaterial;
    private Network network;
	/// <summary>
	/// When set, the next ready-to-unready change plays no sound. It is latched once the game runs
	/// while this player is ready, and that change clears it.
	/// </summary>
	private bool ignoreGoUnready;
    private bool wasMouseOverElo = false;
    private GameObject instElo;
    private string playername = "";
	/// <summary>
	/// Pop-in progress from 0 to 1. It starts at 0, so each new row grows in after Awake collapses
	/// it.
	/// </summary>
	private float scaleUpS;

    void Awake ()
    {
		// Z stays at 1, so only width and height start collapsed.
		childScaleTransform.localScale = new Vector3(0f, 0f, 1f);
    }

    void Start ()
	{
        eloPointsGameobject.SetActive(false);
        network = FindObjectOfType<Network>();
        // The first mesh's material is kept as the non-team colour for single-team servers. An
        // empty array leaves it null.
        if (toColorMeshes.Length > 0)
			normalMaterial = toColorMeshes[0].sharedMaterial;
        readyAnim.transform.localPosition = readyButtonInvisible.localPosition;
        readyAnim.LocalPosition = readyButtonInvisible.localPosition;
        
        Position = 0;

        textUpgrading.transform.localPosition = readyButtonInvisible.localPosition;
        textBuilding.transform.localPosition = readyButtonInvisible.localPosition;
        textUpgrading.LocalPosition = readyButtonInvisible.localPosition;
        textBuilding.LocalPosition = readyButtonInvisible.localPosition;

		mutedGameobject.SetActive(false);
    }

	void Update ()
	{
		this.checkCounter += Time.deltaTime;
        if(checkCounter >= 1f)
        {
            checkCounter = 0f;
			if (ServerInfo.AmountOfTeams <= 1)
				colorMeshes(normalMaterial);
			else
			{
				byte team = network.GetPlayer(PlayerID).team;
				// The player's team byte indexes the team material array directly.
				colorMeshes(TeamColors.Inst.teamMaterials[team]);
			}
			if(!ignoreGoUnready && network.State == GameState.GAME && isReady)
			{
				ignoreGoUnready = true;
			}

			PlayerInfo pInfo = network.GetPlayer(this.PlayerID);
			if (pInfo != null)
				mutedGameobject.SetActive(pInfo.isMuted);
                
        }

        // The tooltip updates only when the cursor enters or leaves, not every frame.
        if(wasMouseOverElo != panelEloHover.IsCursorOver)
        {
            eloPointsGameobject.SetActive(panelEloHover.IsCursorOver);
            // Integer division shows hundreds: 1234 Elo is displayed as 12.
            textMeshEloPoints.text = (this.EloPoints / 100).ToString();
            wasMouseOverElo = panelEloHover.IsCursorOver;
        }
		if (scaleUpS < 1f)
		{
			// With scaleUpTime 2, progress is 0.5 after 1 s and the curve value at 0.5 sets width
			// and height. Reaching 1 snaps the row to full size.
			scaleUpS += Time.deltaTime / scaleUpTime;
			if(scaleUpS >= 1f)
			{
				childScaleTransform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
            {
                float animResult = scaleUpAnimation.Evaluate(scaleUpS);
                childScaleTransform.localScale = new Vector3(animResult, animResult, 1f);
            }
				
		}
	}

    private void colorMeshes(Material material)
    {
        for (int i = 0; i < toColorMeshes.Length; i++)
            toColorMeshes[i].sharedMaterial = material;
    }

	public bool IsHost
	{
		get { return this.isHost; }
		set { this.isHost = value; refreshPlayerNameText(); }
	}

	public string Playername
	{
		get { return this.playername; }
		set { this.playername = value; refreshPlayerNameText(); }
	}

	private void refreshPlayerNameText()
	{
		textMeshPlayername.text = (this.isHost ? "[H] " : "") + this.playername;
		// Only the name is checked, not the [H] prefix. If the font lacks any of the name's
		// characters, it is swapped for one GenLanguage finds compatible.
		if(!textMeshPlayername.font.HasCharacters(playername))
        {
            textMeshPlayername.font = GenLanguage.GetCompatibleFontAsset(this.playername, textMeshPlayername.font);
			textMeshPlayername.UpdateFontAsset();
        }
	}

	public bool IsReady
	{
		get { return this.isReady; }
		set {
			bool last = this.isReady;
            this.isReady = value;
			if(!last && isReady)
			{
				// The sound index is (PlayerID + day of year) % 8 + 1, giving 1 to 8. Player 5 on
				// day 100 gets 105 % 8 + 1 = 2, so "GoReady2". A player keeps the same voice all
				// day, and setting the same value twice plays nothing.
				int randomValue = unchecked((int)(((long)this.PlayerID + System.DateTime.Now.DayOfYear) % 8));
				randomValue++;
				AudioManager.Play("GoReady" + randomValue.ToString());
			}
			else if(last && !isReady)
			{
				if(!ignoreGoUnready)
				{
					int randomValue = unchecked((int)(((long)this.PlayerID + System.DateTime.Now.DayOfYear) % 8));
					randomValue++;
					AudioManager.Play("GoUnreadyV" + randomValue.ToString());
				}
				ignoreGoUnready = false;
			}
			readyAnim.LocalPosition = isReady ? readyButtonVisible.localPosition : readyButtonInvisible.localPosition;
		}
	}
    
	public bool IsUpgrading
	{
		get { return this.isUpgrading; }
		set { this.isUpgrading = value; this.textUpgrading.LocalPosition = isUpgrading ? readyButtonVisible.localPosition : readyButtonInvisible.localPosition; }
	}

	public bool IsBuilding
	{
		get { return this.isBuilding; }
		set { this.isBuilding = value; this.textBuilding.LocalPosition = isBuilding ? readyButtonVisible.localPosition : readyButtonInvisible.localPosition; }
	}

	public int Position
	{
		get { return this.position; }
		// Start sets 0, which shows blank; any other value such as 3 shows "3.".
		set { this.position = value; if(this.position == 0) textMeshPosition.text = ""; else textMeshPosition.text = this.position.ToString() + "."; }
	}

	public int Points
	{
		get { return this.points; }
		set { this.points = value; textMeshPoints.text = this.points.ToString(); }
	}

    public int EloPoints
    {
        get { return this.eloPoints; }
        set 
        {
            int last = this.eloPoints;
            this.eloPoints = value;
            // The field starts at 0, so assigning 0 first creates no rank icon. Any change
            // replaces the old icon with the prefab for the new rank.
            if(last != eloPoints)
            {
                int rankIndex = Ranks.Inst.GetRank(eloPoints);
                if (instElo != null)
                {
                    Destroy(instElo);
                    instElo = null;
                }
                instElo = Instantiate(Ranks.Inst.ranks[rankIndex].rankIconPrefab, eloParent);
                instElo.transform.localPosition = Vector3.zero;
                instElo.transform.localRotation = Quaternion.identity;
                instElo.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            
        }
    }

    public byte PlayerLevel
    {
        get { return this.playerLevel; }
        set { this.playerLevel = value; textMeshLevel.text = "Lvl. " + playerLevel.ToString(); }
    }

	/// <summary>
	/// Must be set before Update's network lookups, and it also selects the ready sound.
	/// </summary>
	public byte PlayerID
	{
		get;
		set;
	}

    private bool isHost, isReady, isUpgrading, isBuilding;
    private int position, points, eloPoints;
    private byte playerLevel;
}
