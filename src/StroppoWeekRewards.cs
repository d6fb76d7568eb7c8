/*
 * Offers a main-menu reward bundle through a button that stays visible until the player owns every
 * skin and horn in stroppoDropElements. Clicking it grants the whole bundle into Inventory and
 * refreshes the skin, horn and lootbox displays. It then hands the granted elements to a
 * SeasonPassUnlockAnim for presentation. A separate button toggles the video's sound.
 */
using UnityEngine;

public class StroppoWeekRewards : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabUnlockAnim;
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private MainMenuSkinList skinList;
    [SerializeField]
    private MainMenuHornList hornList;
    [SerializeField]
    private UnityEngine.Video.VideoPlayer videoPlayer;

    [Space]
    [SerializeField]
    private SeasonPassDropElement[] stroppoDropElements;
    [SerializeField]
    private GameObject stroppoRewardsButton;
    [SerializeField]
    private MainMenuLootapparat mainMenuLootapparat;

    [SerializeField]
    private string titleText = "";

    private bool videoMuted = false;

    // Start is called before the first frame update
    void Start()
    {
        refreshRewardsButtonActiveState();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only SKIN and HORN entries decide ownership and lootbox entries are ignored. A bundle
    /// holding only lootboxes, or none at all, therefore counts as already owned.
    /// </summary>
    private bool ownsAllStroppoRewards() 
    {
        for (int i = 0; i < stroppoDropElements.Length; i++)
        {
            if (stroppoDropElements[i].elementType == SeasonPassElementType.SKIN)
            {
                if (!Inventory.OwnsSkin(stroppoDropElements[i].id))
                    return false;
            }
            else if (stroppoDropElements[i].elementType == SeasonPassElementType.HORN)
            {
                if (!Inventory.OwnsHorn(stroppoDropElements[i].id))
                    return false;
            }
        }

        return true;
    }

    private void refreshRewardsButtonActiveState()
    {
        stroppoRewardsButton.SetActive(!ownsAllStroppoRewards());
    }

    public void ButtonOpenRewardsClick() 
    {
        if (ownsAllStroppoRewards()) 
            return;

        for (int i = 0; i < stroppoDropElements.Length; i++)
        {
            if (stroppoDropElements[i].elementType == SeasonPassElementType.LOOTBOX)
            {
                // Each lootbox entry adds one lootbox, while skins and horns are simple owned
                // flags.
                Inventory.Lootboxes++;         
            }
            else if (stroppoDropElements[i].elementType == SeasonPassElementType.SKIN)
            {
                Inventory.SetSkinOwned(stroppoDropElements[i].id);
            }
            else if (stroppoDropElements[i].elementType == SeasonPassElementType.HORN)
            {
                Inventory.SetHornOwned(stroppoDropElements[i].id);
            }
        }

        skinList.RefreshPanel();
        hornList.RefreshPanel();
        mainMenuLootapparat.RefreshLootboxAmount();

        GameObject anim = null;

        // An animation already in the scene is reused rather than spawning a second one. Its
        // element list is appended to, not replaced.
        if (FindObjectOfType<SeasonPassUnlockAnim>() == null)
        {
            anim = Instantiate(prefabUnlockAnim);
        }
        else
        {
            anim = FindObjectOfType<SeasonPassUnlockAnim>().gameObject;
        }

        // GetComponentInChildren also matches the root object, so it finds the component whether
        // it sits on the root or on a child.
        anim.GetComponentInChildren<SeasonPassUnlockAnim>().TitleText = titleText;
        anim.GetComponentInChildren<SeasonPassUnlockAnim>().Camera = cam;
        for (int i = 0; i < stroppoDropElements.Length; i++)
        {
            anim.GetComponentInChildren<SeasonPassUnlockAnim>().SeasonPassDropElement.Add(stroppoDropElements[i]);
        }
    }

    public void ButtonMuteVideoClick() 
    {
        videoMuted = !videoMuted;
        // Switches audio track 0 between silent and full volume.
        videoPlayer.SetDirectAudioVolume(0, videoMuted ? 0f : 1f);
    }

}
