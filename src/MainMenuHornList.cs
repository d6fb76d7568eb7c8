/*
 * Builds the main menu's scroll list of horn or emote rows, one tab at a time. TabClicked sets the
 * current type and row count, then initializeScrollView destroys the old rows and instantiates one
 * row prefab per item, filling in its id, sound or emote, ownership and saved selection. Each row
 * reports its checkbox back to CheckboxChanged, which writes the checked state to FileManager
 * under a key for that item. The RefreshPanel overloads re-read ownership from Inventory after
 * items are gained, without rebuilding the rows.
 */
using TMPro;
using UnityEngine;

public class MainMenuHornList : MonoBehaviour
{
    [Header("Prefabs")] 
    [SerializeField] private GameObject prefabHornUIElement;

    [Space][Header("References")] 
    [SerializeField] private ElvizoMenuScrollview scrollView;

    [SerializeField] private Transform previewPlayer;
    
    /// <summary>
    /// Set by TabClicked. Every other method branches on it, so rows built for one type are read as
    /// that type until the next rebuild.
    /// </summary>
    private HornShopType curType;

    /// <summary>
    /// Row count for the current tab: the active horn count for horns, or the full emote array
    /// length for emotes.
    /// </summary>
    private int elementsAmount;
    
    // Start is called before the first frame update
    void Start()
    {
        // Builds the list once at start by opening the tab with index 0.
        TabClicked(0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Rebuilds every row from scratch. Callers must set curType and elementsAmount first, as
    /// TabClicked does.
    /// </summary>
    void initializeScrollView()
    {
        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            // The old row objects are destroyed before ClearElements drops the references to them.
            Destroy(scrollView.Elements[i].gameObject);
        }
        scrollView.ClearElements();

        // Horn ids skip deactivated horns, so hornID can run ahead of the row index i.
        int hornID = 0;
        // Example: with horn ids 0 to 3, id 1 deactivated and three rows, the rows get ids 0, 2
        // and 3.
        for (int i = 0; i < elementsAmount; i++)
        {
            var ball = Instantiate(prefabHornUIElement, scrollView.transform);
            // Stays false unless a saved selection is found, so a new row starts unchecked.
            bool alreadyHaveACheckedHorn = false;
            switch (curType)
            {
                case HornShopType.HORN:
                    while (hornID < Horns.Inst.horns.Length && Horns.Inst.horns[hornID].copyrightDeactivated) hornID++;
                    
                    // The selection is read with the id after deactivated horns are skipped.
                    alreadyHaveACheckedHorn = (bool) FileManager.GetValue("selected-horn-" + hornID, false);
                    
                    ball.GetComponent<MainMenuHornUIElement>().HornID = hornID;
                    ball.GetComponent<MainMenuHornUIElement>().HornSound = Horns.Inst.horns[hornID];
                    ball.GetComponent<MainMenuHornUIElement>().IsOwned = Inventory.OwnsHorn(hornID);
                    break;
                case HornShopType.EMOTE:
                    // Emotes have no skip step, so the row index is the emote id in the key, in
                    // the ownership check and in the emotes array.
                    alreadyHaveACheckedHorn = (bool) FileManager.GetValue("selected-emote-" + i, false);
                    ball.GetComponent<MainMenuHornUIElement>().IsOwned = Inventory.OwnsEmote(i);
                    ball.GetComponent<MainMenuHornUIElement>().EmotePrefab = EmotesContainer.Inst.emotes[i];
                    break;
            }
            
            // This back reference lets the row report checkbox changes to CheckboxChanged.
            ball.GetComponent<MainMenuHornUIElement>().MainMenuHornList = this;
            // A horn row is checked only when its horn is not deactivated. An emote row is checked
            // from the saved value alone.
            if (alreadyHaveACheckedHorn && (curType == HornShopType.EMOTE || !Horns.Inst.horns[hornID].copyrightDeactivated))
            {
                ball.GetComponent<MainMenuHornUIElement>().CheckBox.IsChecked = true;
            }
            
            scrollView.AddElement(ball.transform);
            // Steps past the id just used, so the next row starts its search at the following
            // horn.
            hornID++;
        }
    }

    /// <summary>
    /// Finds the row that owns the checkbox and stores its checked state, keyed by the row's HornID
    /// for horns or by the row index for emotes. The saved states of other rows are left unchanged.
    /// </summary>
    public void CheckboxChanged(ElvizoMenuCheckbox checkBox)
    {
        int index = 0;
        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            if (scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().CheckBox == checkBox)
            {
                switch (curType)
                {
                    case HornShopType.HORN:
                        index = scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().HornID;
                        break;
                    case HornShopType.EMOTE:
                        index = i;
                        break;
                }
            }
        }
        switch (curType)
        {
            case HornShopType.HORN:
                FileManager.SetValue("selected-horn-" + index, checkBox.IsChecked);
                // Runs on every horn checkbox change, whether checked or unchecked.
                SteamAchievementHandler.DropAchievement("Horn_equip");
                break;
            case HornShopType.EMOTE:
                FileManager.SetValue("selected-emote-" + index, checkBox.IsChecked);
                break;
        }
    }
    
    /// <summary>
    /// Re-reads ownership for every row, horns by their stored HornID and emotes by row index.
    /// </summary>
    public void RefreshPanel()
    {
        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            switch (curType)
            {
                case HornShopType.HORN:
                    scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().IsOwned = Inventory.OwnsHorn(scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().HornID);
                    break;
                case HornShopType.EMOTE:
                    scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().IsOwned = Inventory.OwnsEmote(i);
                    break;
            }
        }
    }

    public Transform PlayerPreview => previewPlayer;

    /// <summary>
    /// Compares the horn id of each row for horns, or the row index for emotes, with the id.
    /// </summary>
    public void RefreshPanel(int specificHornID)
    {
        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            int rowID = curType == HornShopType.HORN ? scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().HornID : i;
            if (rowID == specificHornID)
            {
                switch (curType)
                {
                    case HornShopType.HORN:
                        scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().IsOwned = Inventory.OwnsHorn(rowID);
                        break;
                    case HornShopType.EMOTE:
                        scrollView.Elements[i].GetComponent<MainMenuHornUIElement>().IsOwned = Inventory.OwnsEmote(i);
                        break;
                }

                // Stops at the first match, since ids are unique within one tab.
                break;
            }
        }
    }
    
    public void TabClicked(int index)
    {
        // The tab index is cast straight to the enum, so the tab order must match the HornShopType
        // values.
        curType = (HornShopType) index;
        switch (curType)
        {
            case HornShopType.HORN:
                elementsAmount = Horns.Inst.activeHornsAmount;
                break;
            case HornShopType.EMOTE:
                elementsAmount = EmotesContainer.Inst.emotes.Length;
                break;
        }
        initializeScrollView();
        // Scrolls back to the first row after each rebuild.
        scrollView.ScrollToIndex(0);
    }
}
