/*
 * Shows one Steam user in the lobby list as a name and avatar. An element whose ID is still zero
 * at Start shows the local player's own name. Assigning a different SteamID fetches that friend's
 * persona name and large avatar. The avatar is turned into a sprite, or replaced by a fallback
 * sprite when no texture comes back. Clicking the element passes its ID to the owning invite
 * panel, which is set after the element is created.
 */
using Steamworks;
using TMPro;
using UnityEngine;

public class LobbyPlayerElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshPro textMeshPlayername;
    [SerializeField] private SpriteRenderer spritePlayerIcon;

    [Space]
    [Header("Settings")]
    [SerializeField] private Sprite noAvatarSprite;

    private CSteamID cSteamID = new CSteamID(0);
    // Start is called before the first frame update
    void Start()
    {
        // Zero is the default ID from the field initializer, so Start leaves the name alone when
        // an ID was assigned before it ran.
        if (cSteamID.m_SteamID == 0) //if own element
        {
            textMeshPlayername.text = SteamSelfInfo.SelfName;
        }    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public CSteamID SteamID 
    { 
        get => cSteamID;
        set
        { 
            // The old and new raw IDs are compared so that repeated assignments of the same friend
            // skip the Steam lookups and sprite creation.
            ulong oldSteamID = 0, newSteamID = 0;
            oldSteamID = cSteamID.m_SteamID;

            cSteamID = value;

            newSteamID = cSteamID.m_SteamID;

            if (oldSteamID != newSteamID)
            {
                textMeshPlayername.text = SteamFriends.GetFriendPersonaName(cSteamID);

                Texture2D avatarTexture = SteamUtilsWrapper.GetSteamImageAsTexture2D(SteamFriends.GetLargeFriendAvatar(cSteamID));

                // The fallback is used when SteamUtilsWrapper returns null for the avatar handle.
                Sprite avatarSprite = noAvatarSprite;

                if(avatarTexture != null)
                {
                    // The rect covers the whole texture and the pivot (0.5, 0.5) centres the
                    // sprite on the renderer.
                    avatarSprite = Sprite.Create(avatarTexture, new Rect(0, 0, avatarTexture.width, avatarTexture.height), new Vector2(0.5f, 0.5f));
                }

                spritePlayerIcon.sprite = avatarSprite;
            }
        } 
    }


    public void ButtonSelfClick()
    {
        // The panel is only set by code that creates the element, so an element placed any other
        // way ignores clicks.
        if(MatchmakingInvitePanel!= null)
        {
            MatchmakingInvitePanel.PlayerInviteClick(SteamID);
        }
    }

    public MatchmakingInvitePanel MatchmakingInvitePanel { get; set; }
}
