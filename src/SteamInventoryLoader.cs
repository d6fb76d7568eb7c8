/*
 * Buys lootbox items through the Steam Inventory API and turns them into Inventory.Lootboxes.
 * While idle, Update polls once a second by releasing the old result handle and requesting all
 * items. The result-ready callback reads the items once per poll, credits new lootbox instances,
 * consumes them, releases the handle and clears isWorking. A purchase opens a loading panel. When
 * the Steam overlay closes after a purchase, a 12 s countdown starts. A credited lootbox stops it
 * with a success message, and expiry shows "Purchase aborted". The panel closes through two
 * chained Invoke calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using System;
using System.Text;
using TMPro;

public class SteamInventoryLoader : MonoBehaviour
{
    /// <summary>
    /// Steam item definition IDs. Each lootbox definition is credited 1, 5 or 30 boxes in
    /// readAllItemsAndConsume.
    /// </summary>
    public readonly static SteamItemDef_t k_Lootboxes_1 = (SteamItemDef_t)200;
    public readonly static SteamItemDef_t k_Lootboxes_5 = (SteamItemDef_t)300;
    public readonly static SteamItemDef_t k_Lootboxes_30 = (SteamItemDef_t)400;
    public readonly static SteamItemDef_t k_SeasonPass = (SteamItemDef_t)500;

    [SerializeField] private MainMenuLootboxes mainMenuLootboxes;

    [SerializeField] private ElvizoAnim animLoadingPanel;
    [SerializeField] private ElvizoAnim textResult;
    [SerializeField] private LoadingAnimation loadingAnimation;
    public TextMeshProUGUI textMesh;
    private string textLoading = "Waiting for purchase, please wait...\n(This may take a couple of seconds)";

    protected Callback<SteamInventoryResultReady_t> m_SteamInventoryResultReady;
    protected Callback<SteamInventoryFullUpdate_t> m_SteamInventoryFullUpdate;
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    protected Callback<SteamInventoryStartPurchaseResult_t> m_SteamInventoryStartPurchaseResult;

    private SteamInventoryResult_t m_SteamInventoryResult;
    private SteamItemDetails_t[] m_SteamItemDetails;
    private SteamItemDef_t[] m_SteamItemDef;

    private void OnEnable()
    {
        textResult.GetComponent<TextMeshPro>().text = textLoading;
        textResult.Text = textLoading;

        m_SteamInventoryResultReady = Callback<SteamInventoryResultReady_t>.Create(OnSteamInventoryResultReady);
        m_SteamInventoryFullUpdate = Callback<SteamInventoryFullUpdate_t>.Create(OnSteamInventoryFullUpdate);
        m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnSteamOverlayActivated);
        m_SteamInventoryStartPurchaseResult = Callback<SteamInventoryStartPurchaseResult_t>.Create(OnSteamInventoryStartPurchaseResult);

        if(FileManager.GetValue("Test") != null)
        {
            bool test = (float)FileManager.GetValue("Test") >= 0.1f;
        }

        // The panel starts collapsed on Y and inactive. Its activeSelf flag is what the purchase
        // methods check to block a second purchase.
        animLoadingPanel.transform.localScale = new Vector3(1, 0, 1);
        animLoadingPanel.Scale = new Vector3(1, 0, 1);
        animLoadingPanel.gameObject.SetActive(false);
    }

    private void OnSteamInventoryStartPurchaseResult(SteamInventoryStartPurchaseResult_t param)
    {
    }

    private void OnSteamInventoryFullUpdate(SteamInventoryFullUpdate_t pCallback)
    {
        // Stores the handle so the next destroyInvResult releases it.
        m_SteamInventoryResult = pCallback.m_handle;
    }

    private void OnSteamInventoryResultReady(SteamInventoryResultReady_t pCallback)
    {
        m_SteamInventoryResult = pCallback.m_handle;
        // checkedResult limits crediting to one read per poll and is reset when the next poll
        // starts.
        if (pCallback.m_result == EResult.k_EResultOK && !checkedResult)
        {
            checkedResult = true;
            readAllItemsAndConsume();
        }
    }

    private void delayedScaleDownLoadingPanel()
    {
        animLoadingPanel.Scale = new Vector3(1, 0, 1);
        // Waits 0.31 s after the scale-down starts, then resets the text and disables the panel.
        Invoke("delayedDisableLoadingPanel", 0.31f);
    }
    private void delayedDisableLoadingPanel()
    {
        textResult.Text = textLoading;
        animLoadingPanel.gameObject.SetActive(false);
    }


    /// <summary>
    /// Persists across polls, so an item instance is credited at most once even if it shows up
    /// again before its consume completes.
    /// </summary>
    List<ulong> consumedItemIDs = new List<ulong>();

    private void readAllItemsAndConsume()
    {
        uint pOutItemsArraySize = 0;

        int lootboxes = 0;
        List<int> handledIDs = new List<int>();

        // Two-call pattern: the first call with null returns only the count, and the second fills
        // the sized array.
        if (SteamInventory.GetResultItems(m_SteamInventoryResult, null, ref pOutItemsArraySize) && pOutItemsArraySize > 0)
        {
            m_SteamItemDetails = new SteamItemDetails_t[pOutItemsArraySize];
            SteamInventory.GetResultItems(m_SteamInventoryResult, m_SteamItemDetails, ref pOutItemsArraySize);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pOutItemsArraySize; i++)
            {
                sb.AppendFormat("{0} - {1} - {2} - {3} - {4}\n", i, m_SteamItemDetails[i].m_itemId, m_SteamItemDetails[i].m_iDefinition, m_SteamItemDetails[i].m_unQuantity, m_SteamItemDetails[i].m_unFlags);

                if (!consumedItemIDs.Contains(m_SteamItemDetails[i].m_itemId.m_SteamItemInstanceID))
                {
                    consumedItemIDs.Add(m_SteamItemDetails[i].m_itemId.m_SteamItemInstanceID);

                    // Example: new instances with definitions 300 and 400 give lootboxes = 5 + 30
                    // = 35.
                    if (m_SteamItemDetails[i].m_iDefinition == k_Lootboxes_1)
                    {
                        lootboxes += 1;
                        handledIDs.Add(i);
                    }
                    else if (m_SteamItemDetails[i].m_iDefinition == k_Lootboxes_5)
                    {
                        lootboxes += 5;
                        handledIDs.Add(i);
                    }
                    else if (m_SteamItemDetails[i].m_iDefinition == k_Lootboxes_30)
                    {
                        lootboxes += 30;
                        handledIDs.Add(i);
                    }
                }
            }
        }

        Inventory.Lootboxes += lootboxes;
        if (lootboxes > 0)
        {
            // Any credited lootbox counts as the purchase result and cancels the abort countdown.
            waitForPurchaseResult = 0;
            loadingAnimation.IsLoading = false;
            textResult.Text = "Sucess! " + lootboxes + " Cube Boxes added";
            Invoke("delayedScaleDownLoadingPanel", 2f);
        }

        // Refreshed after every poll, even when nothing was credited.
        mainMenuLootboxes.RefreshLootboxText();

        // consume
        if (m_SteamItemDetails != null)
        {
            for (int i = 0; i < pOutItemsArraySize; i++)
            {
                if (handledIDs.Contains(i))
                {
                    // Consumes one unit of each credited instance and writes a new result handle
                    // into m_SteamInventoryResult.
                    SteamInventory.ConsumeItem(out m_SteamInventoryResult, m_SteamItemDetails[i].m_itemId, 1);
                }
            }
        }

        destroyInvResult();
        isWorking = false;
    }

    private void Start()
    {
        if (SteamManager.Initialized)
        {
            textMesh.text = SteamSelfInfo.SelfName;

            // Starting from Invalid makes the first destroyInvResult do nothing.
            m_SteamInventoryResult = SteamInventoryResult_t.Invalid;
        }
    }

    private float checkInventoryCounter = 0;
    private float workingFor = 0;
    private bool checkedResult = false;


    bool isWorking = false;

    /// <summary>
    /// Polling restarts only after readAllItemsAndConsume clears isWorking. workingFor only counts
    /// time spent waiting.
    /// </summary>
    private void Update()
    {
        if (!isWorking)
        {
            checkInventoryCounter += Time.deltaTime;
            if (checkInventoryCounter >= 1)
            {
                isWorking = true;
                workingFor = 0;

                // Check if inventory is already up
                destroyInvResult();
                ButtonGetAllItemsClick();

                checkInventoryCounter = 0;
                checkedResult = false;
            }
        }
        else
        {
            workingFor += Time.deltaTime;
        }
        // Counts down the window opened when the overlay closed. Reaching zero without a credit
        // reports an aborted purchase.
        if(waitForPurchaseResult > 0)
        {
            waitForPurchaseResult -= Time.deltaTime;
            if(waitForPurchaseResult <= 0)
            {
                loadingAnimation.IsLoading = false;
                textResult.Text = "Purchase aborted";
                Invoke("delayedScaleDownLoadingPanel", 2f);
            }
        }
    }
    private float waitForPurchaseResult = 0;
    private bool purchaseInProgress = false;

    private bool wasOverlayOpen = false;
    private void OnSteamOverlayActivated(GameOverlayActivated_t param)
    {
        // m_bActive of 0 means the overlay closed, which only matters right after a purchase
        // started.
        if (param.m_bActive == 0 && purchaseInProgress)
        {
            purchaseInProgress = false;
            waitForPurchaseResult = 12f;
        }
    }

    public void ButtonConsumeItem()
    {
        FileManager.SetValue("Test", 3f);
    }


    /// <summary>
    /// Reads the current result's items without crediting or consuming them, then releases the
    /// handle.
    /// </summary>
    public void ButtonResult()
    {
        uint pOutItemsArraySize = 0;

        if (SteamInventory.GetResultItems(m_SteamInventoryResult, null, ref pOutItemsArraySize) && pOutItemsArraySize > 0)
        {
            m_SteamItemDetails = new SteamItemDetails_t[pOutItemsArraySize];
            SteamInventory.GetResultItems(m_SteamInventoryResult, m_SteamItemDetails, ref pOutItemsArraySize);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pOutItemsArraySize; i++)
            {
                sb.AppendFormat("{0} - {1} - {2} - {3} - {4}\n", i, m_SteamItemDetails[i].m_itemId, m_SteamItemDetails[i].m_iDefinition, m_SteamItemDetails[i].m_unQuantity, m_SteamItemDetails[i].m_unFlags);
            }
        }

        destroyInvResult();
    }
    public void ButtonGetAllItemsClick()
    {
        // Asynchronous call: the items arrive later in OnSteamInventoryResultReady.
        SteamInventory.GetAllItems(out m_SteamInventoryResult);
    }

    public void ButtonGenerateItemClick()
    {
        SteamItemDef_t[] pArrayItemDefs = { k_Lootboxes_5 };
        SteamInventory.GenerateItems(out m_SteamInventoryResult, pArrayItemDefs, null, (uint)pArrayItemDefs.Length);
    }

    public void ButtonGetItemsAmount()
    {
        // Requests the item instances with IDs 0 and 1.
        SteamItemInstanceID_t[] pArrayItemInstanceIDs = { (SteamItemInstanceID_t)0, (SteamItemInstanceID_t)1 };
        SteamInventory.GetItemsByID(out m_SteamInventoryResult, pArrayItemInstanceIDs, (uint)pArrayItemInstanceIDs.Length);
    }
    public void ButtonMakePurchaseClick(int itemIndex)
    {
        // Ignored while the loading panel is active, so purchases cannot overlap.
        if (!animLoadingPanel.gameObject.activeSelf)
        {
            purchaseInProgress = true;


            loadingAnimation.IsLoading = true;
            animLoadingPanel.gameObject.SetActive(true);
            animLoadingPanel.Scale = new Vector3(1, 1, 1);

            SteamItemDef_t[] pArrayItemDefs = null;
            // Indices 0, 1 and 2 buy the 1, 5 and 30 box definitions. Any other index opens the
            // panel without starting a purchase.
            switch (itemIndex)
            {
                case 0:
                    {
                        pArrayItemDefs = new SteamItemDef_t[]
                        {
                        k_Lootboxes_1
                        };
                        SteamInventory.StartPurchase(pArrayItemDefs, null, (uint)pArrayItemDefs.Length);
                        break;
                    }
                case 1:
                    {
                        pArrayItemDefs = new SteamItemDef_t[]
                        {
                        k_Lootboxes_5
                        };
                        SteamInventory.StartPurchase(pArrayItemDefs, null, (uint)pArrayItemDefs.Length);
                        break;
                    }
                case 2:
                    {
                        pArrayItemDefs = new SteamItemDef_t[]
                        {
                            k_Lootboxes_30
                        };
                        SteamInventory.StartPurchase(pArrayItemDefs, null, (uint)pArrayItemDefs.Length);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Uses the same panel, guard and overlay flow as ButtonMakePurchaseClick.
    /// </summary>
    public void MakePurchaseSeasonPass()
    {
        if (!animLoadingPanel.gameObject.activeSelf)
        {
            purchaseInProgress = true;


            loadingAnimation.IsLoading = true;
            animLoadingPanel.gameObject.SetActive(true);
            animLoadingPanel.Scale = new Vector3(1, 1, 1);

            SteamItemDef_t[] pArrayItemDefs = null;

            pArrayItemDefs = new SteamItemDef_t[]
            {
                        k_Lootboxes_1
            };
            SteamInventory.StartPurchase(pArrayItemDefs, null, (uint)pArrayItemDefs.Length);
        }
    }

    public void ButtonDestroyHandle()
    {
        destroyInvResult();
    }

    public void ButtonItemDefs()
    {
        uint pOutItemsArraySize = 0;
        // The same two-call pattern: first get the count, then fill the array.
        if (SteamInventory.GetItemDefinitionIDs(null, out pOutItemsArraySize))
        {
            m_SteamItemDef = new SteamItemDef_t[pOutItemsArraySize];
            SteamInventory.GetItemDefinitionIDs(m_SteamItemDef, out pOutItemsArraySize);
        }
    }

    private void destroyInvResult()
    {
        // Destroys only a valid handle, then marks it Invalid so repeat calls do nothing.
        if (m_SteamInventoryResult != SteamInventoryResult_t.Invalid)
        {
            SteamInventory.DestroyResult(m_SteamInventoryResult);
            m_SteamInventoryResult = SteamInventoryResult_t.Invalid;
        }
    }
}
