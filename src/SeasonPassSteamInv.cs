/*
 * Tracks whether the Steam inventory holds item k_seasonPass and mirrors that into
 * Inventory.HasSeasonPass. Update polls SteamInventory.GetAllItems about once a second. The ready
 * callback hands the result to readAllItemsAndConsume, which sets the pass, shows a success
 * message and consumes the item when this poll newly unlocks it. PromptBuySeasonPass opens a Steam
 * purchase; closing the overlay starts a 12-second wait that ends in "Purchase aborted" unless a
 * poll finds the item first. Every outcome closes the loading panel through the same two-step
 * delayed Invoke chain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using System.Text;
using UnityEngine.UIElements;

public class SeasonPassSteamInv : MonoBehaviour
{
    /// <summary>
    /// Item definition searched for in every inventory poll and requested by PromptBuySeasonPass.
    /// </summary>
    public static readonly SteamItemDef_t k_seasonPass = (SteamItemDef_t)500;

    [SerializeField]
    [Header("References")]
    private ElvizoAnim animLoadingPanel;
    [SerializeField]
    private ElvizoAnim textResult;
    [SerializeField]
    private LoadingAnimation loadingAnimation;

    /// <summary>
    /// Handle of the inventory result currently held. It is replaced by each request and callback
    /// and released through destroyInvResult.
    /// </summary>
    private SteamInventoryResult_t m_SteamInventoryResult;
    protected Callback<SteamInventoryResultReady_t> m_SteamInventoryResultReady;
    protected Callback<SteamInventoryFullUpdate_t> m_SteamInventoryFullUpdate;
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    protected Callback<SteamInventoryStartPurchaseResult_t> m_SteamInventoryStartPurchaseResult;
    SteamItemDetails_t[] m_SteamItemDetails;
    private List<ulong> consumedItemIDs = new List<ulong>();

    /// <summary>
    /// Set by PromptBuySeasonPass, so that only an overlay closing after a purchase prompt starts
    /// the wait timer.
    /// </summary>
    private bool purchaseInProgress = false;

    /// <summary>
    /// Untranslated loading message. delayedDisableLoadingPanel reuses it to reset the text for the
    /// next opening.
    /// </summary>
    private string textLoading = "Waiting for purchase, please wait... (This may take a couple of seconds)";

    /// <summary>
    /// Seconds left before a purchase is treated as aborted; zero or less means no wait is running.
    /// </summary>
    private float waitForPurchaseResult = 0f;

    /// <summary>
    /// Shared by both polling states: while idle it counts toward the next request, and while
    /// isWorking it counts time since the request.
    /// </summary>
    private float checkInventoryCounter = 0f;
    /// <summary>
    /// True while a GetAllItems request is outstanding. It is cleared by readAllItemsAndConsume, or
    /// by Update after 6 s without an answer.
    /// </summary>
    private bool isWorking = false;
    /// <summary>
    /// Lets only the first successful ready callback after a request be read. It is reset only when
    /// Update sends a new request.
    /// </summary>
    private bool checkedResult = false;

    private void OnEnable()
    {
        // Sets both the TextMeshPro text and the ElvizoAnim Text, so the panel shows the message
        // at once.
        textResult.GetComponent<TMPro.TextMeshPro>().text = GenLanguage.Translate(textLoading);
        textResult.Text = GenLanguage.Translate(textLoading);
        // A Y scale of zero on both the transform and the animation target keeps the panel
        // collapsed without playing a close animation.
        animLoadingPanel.transform.localScale = new Vector3(1, 0f, 1);
        animLoadingPanel.Scale = new Vector3(1, 0f, 1);
        animLoadingPanel.gameObject.SetActive(false);
        //Callbacks
        m_SteamInventoryResultReady = Callback<SteamInventoryResultReady_t>.Create(OnSteamInventoryResultReady);
        m_SteamInventoryFullUpdate = Callback<SteamInventoryFullUpdate_t>.Create(OnSteamInventoryFullUpdate);
        m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnSteamOverlayActivated);
        m_SteamInventoryStartPurchaseResult = Callback<SteamInventoryStartPurchaseResult_t>.Create(OnSteamInventoryStartPurchaseResult);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // When idle for 1 s, the previous result is released and a new full inventory request is
        // sent.
        if (!isWorking)
        {
            checkInventoryCounter += Time.deltaTime;
            if (checkInventoryCounter >= 1.0f)
            {
                isWorking = true;
                checkedResult = false;
                destroyInvResult();
                SteamInventory.GetAllItems(out m_SteamInventoryResult);
                // The counter restarts at the request, and readAllItemsAndConsume clears isWorking
                // without resetting it. So if the answer comes 0.4 s after the request, the next
                // request follows 0.6 s later.
                checkInventoryCounter = 0f;
            }
        } else
        {
            // At 6 s without an answer the request is given up. The counter is not reset there, so
            // the next idle frame sends a new request at once.
            checkInventoryCounter += Time.deltaTime;
            if (checkInventoryCounter >= 6.0f)
            {
                isWorking = false;
            }
        }


        // Countdown started when the overlay closes after a purchase prompt. A poll that finds the
        // item sets it to zero first, so the abort message appears only when nothing was found in
        // time.
        if (waitForPurchaseResult > 0f)
        {
            waitForPurchaseResult -= Time.deltaTime;
            if (waitForPurchaseResult <= 0f)
            {
                loadingAnimation.IsLoading = false;
                textResult.Text = GenLanguage.Translate("Purchase aborted");
                Invoke("delayedScaleDownLoadingPanel", 2f);
            }
        }
    }

    private void OnSteamInventoryStartPurchaseResult(SteamInventoryStartPurchaseResult_t param)
    {
        EResult retVal = param.m_result;
    }

    void OnSteamInventoryFullUpdate(SteamInventoryFullUpdate_t pCallback)
    {
        // Only stores the handle; items are read solely in the ready callback below.
        m_SteamInventoryResult = pCallback.m_handle;
    }

    void OnSteamInventoryResultReady(SteamInventoryResultReady_t pCallback)
    {
        // The handle is kept even for failed or already-read results, so the next destroyInvResult
        // releases it.
        m_SteamInventoryResult = pCallback.m_handle;
        if (pCallback.m_result == EResult.k_EResultOK && !checkedResult)
        {
            checkedResult = true;
            readAllItemsAndConsume();
        }
    }

    /// <summary>
    /// Uses Steam's two-call pattern: the first call with a null array returns the item count, and
    /// the second fills an array of that size.
    /// </summary>
    void readAllItemsAndConsume()
    {
        bool seasonPassFound = false;
        int consumeIndex = -1;
        uint size = 0;

        if (SteamInventory.GetResultItems(m_SteamInventoryResult, null, ref size) && size > 0)
        {
            m_SteamItemDetails = new SteamItemDetails_t[size];

            SteamInventory.GetResultItems(m_SteamInventoryResult, m_SteamItemDetails, ref size);

            StringBuilder s = new StringBuilder();
            for (int i = 0; i < size; i++)
            {
                s.AppendFormat("{0} - {1} - {2} - {3} - {4}\n", i, m_SteamItemDetails[i].m_itemId, (int)m_SteamItemDetails[i].m_iDefinition, m_SteamItemDetails[i].m_unQuantity, m_SteamItemDetails[i].m_unFlags);
                // If several stacks match, consumeIndex ends on the last one.
                if ((int)m_SteamItemDetails[i].m_iDefinition == (int)k_seasonPass)
                {
                    consumeIndex = i;
                    seasonPassFound = true;
                }
            }
        }

        bool ownedButJustPurchased = false;
        // Runs on any poll that finds the item: the pending purchase timeout is cleared and the
        // success message and panel close are scheduled, even when the pass was already held.
        if (seasonPassFound)
        {
            if (!Inventory.HasSeasonPass)
            {
                Debug.Log("Season pass activated");
                Inventory.HasSeasonPass = true;
                // Marks that this poll changed HasSeasonPass from false to true; only then is the
                // item consumed.
                ownedButJustPurchased = true;
                SeasonPassPanel sep = FindObjectOfType<SeasonPassPanel>();
                if (sep != null)
                {
                    sep.RefreshAnimations(0.1f);
                }
            }

            waitForPurchaseResult = 0f;
            loadingAnimation.IsLoading = false;
            textResult.Text = GenLanguage.Translate("Sucess! Cube Pass was activated");
            Invoke("delayedScaleDownLoadingPanel", 2f);
        }


        //consume
        if (m_SteamItemDetails != null && ownedButJustPurchased)
        {
            // Consumes one unit of the matching stack. ConsumeItem writes a new result handle into
            // m_SteamInventoryResult through its out parameter.
            for (int i = 0; i < size; i++) //loop through all items
            {
                if (i == consumeIndex)
                {
                    SteamInventory.ConsumeItem(out m_SteamInventoryResult, m_SteamItemDetails[i].m_itemId, 1);
                    break;
                }
            }
        }

        destroyInvResult();

        //desc: ConsumeItem returns the new Result, not garanted till SteamInventoryFullUpdate is called after it, you will have to wait till that happens to update or destroy, or wait a few frames and hope the inventory result has been updated, IIRC it should only take 2-3 frames after calling consume item to refresh everything by itself.

        isWorking = false;
    }

    public void ActivateNewSeasonIfPossible()
    {
    }

    /// <summary>
    /// Opens the loading panel and grants the pass after 3 s without any Steam request. It then
    /// reuses the same success and closing steps as a found item.
    /// </summary>
    public void ButtonGetCubePassForFreeClick()
    {
        loadingAnimation.IsLoading = true;
        animLoadingPanel.gameObject.SetActive(true);
        animLoadingPanel.Scale = new Vector3(1f, 1f, 1f);
        Invoke("delayedReceiveCubePassForFree", 3f);
    }

    void delayedReceiveCubePassForFree()
    {
        Debug.Log("Season pass activated");
        Inventory.HasSeasonPass = true;
        SeasonPassPanel sep = FindObjectOfType<SeasonPassPanel>();
        if (sep != null)
        {
            sep.RefreshAnimations(0.1f);
        }

        loadingAnimation.IsLoading = false;
        textResult.Text = GenLanguage.Translate("Sucess! Cube Pass was activated");

        Invoke("delayedScaleDownLoadingPanel", 2f);
    }

    /// <summary>
    /// Resets the handle to Invalid after destroying it, so a handle is released once and not
    /// passed to DestroyResult again.
    /// </summary>
    private void destroyInvResult()
    {
        if (m_SteamInventoryResult != SteamInventoryResult_t.Invalid)
        {
            SteamInventory.DestroyResult(m_SteamInventoryResult);
            m_SteamInventoryResult = SteamInventoryResult_t.Invalid;
        }
    }

    /// <summary>
    /// Collapses the panel, then after 0.31 s deactivates it and restores the loading text.
    /// </summary>
    private void delayedScaleDownLoadingPanel()
    {
        animLoadingPanel.Scale = new Vector3(1, 0f, 1);
        Invoke("delayedDisableLoadingPanel", 0.31f);
    }

    private void delayedDisableLoadingPanel()
    {
        textResult.Text = GenLanguage.Translate(textLoading);
        animLoadingPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// m_bActive is zero when the overlay closes. If a purchase was prompted, that moment starts a
    /// 12 s wait for the item to appear in a poll.
    /// </summary>
    private void OnSteamOverlayActivated(GameOverlayActivated_t param)
    {
        if (param.m_bActive == 0 && purchaseInProgress)
        {
            purchaseInProgress = false;
            waitForPurchaseResult = 12f;
        }
    }

    /// <summary>
    /// Shows the loading panel and asks Steam to start buying one k_seasonPass. The outcome is
    /// learned only through inventory polling and the overlay callback.
    /// </summary>
    public void PromptBuySeasonPass()
    {
        purchaseInProgress = true;
        loadingAnimation.IsLoading = true;

        animLoadingPanel.gameObject.SetActive(true);
        animLoadingPanel.Scale = new Vector3(1f, 1f, 1f);

        SteamItemDef_t[] arrayItemDefs = null;
        arrayItemDefs = new SteamItemDef_t[1] { k_seasonPass };
        SteamInventory.StartPurchase(arrayItemDefs, null, (uint)arrayItemDefs.Length);
    }
}
