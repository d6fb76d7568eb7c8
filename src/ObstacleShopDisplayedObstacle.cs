/*
 * Drives the detail panel of the obstacle shop: it lays out a tree of hexagon buttons for one root
 * obstacle and its evolution rods, previews the chosen obstacle as a 3D model, and handles
 * hovering, selecting and buying. ShowRootObstacle does not build the tree at once. It moves the
 * current buttons out and queues them, and once destroyHexasIn runs out, Update destroys them and
 * calls showObstacleDelayed to build the new tree. Each button calls back into HoverEnter,
 * HoverExit and ShowObstaclePreview, and a purchase runs through ButtonBuyClick and then
 * BuyObstacle or BuyNoClicked. Money is the EP balance that Inventory keeps per root obstacle, and
 * FileManager stores the chosen evolution for each root.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopDisplayedObstacle : MonoBehaviour, ICommandListener
{
    [Header("Settings")]
    [SerializeField] private float               hexaButtonsSpacing  = 0.2f;
    /// <summary>
    /// Used both as the move time of the hexa parent's mover and as the delay before old buttons
    /// are destroyed and the new tree is built, so both take the same number of seconds.
    /// </summary>
    [SerializeField] private float               animMoveSpeed       = 0.2f;
    /// <summary>
    /// Uniform base scale of preview models, multiplied by the obstacle's previewScale; with 3 and
    /// a previewScale of 0.5, the model gets a local scale of 1.5 on each axis.
    /// </summary>
    [SerializeField] private float               baseObstacleScaleFactor = 3f;
    [Space][Header("Prefabs")]
    [SerializeField] private GameObject          prefabHexaButton;
    [SerializeField] private GameObject          textNotEnoughMoney;
    [Space][Header("References")]
    [SerializeField] private Transform           hexaParent;
    [SerializeField] private Transform           posVisible;
    [SerializeField] private Transform           posInvisible;
    [SerializeField] private Transform           obstaclePreviewParent;
    [SerializeField] private GameObject          obstacleLocked;
    [SerializeField] private ElvizoAnim            buyButtonAnim;
    [SerializeField] private Transform           buyButtonPosVisible;
    [SerializeField] private Transform           buyButtonPosInvisible;
    [SerializeField] private ObstacleShopBuySure buyAreYouSure;
    [SerializeField] private Transform           notEnoughMoneyTextPos;
    [SerializeField] private TextMeshPro         textMeshCurrentMoney;
    [SerializeField] private TextMeshPro         textMeshMoneyCost;
    [SerializeField] private ElvizoMenuPanel       cursorOverObstaclePanel;
    [SerializeField] private Transform           obstaclePreviewTransformSmall;
    [SerializeField] private Transform           obstaclePreviewTransformZoomed;
    [SerializeField] private TextMeshPro         textMeshSelectedObsNameObscredits;
    [Space]
    [SerializeField] private TextMeshPro         textMeshObstacleName;
    [SerializeField] private TextMeshPro         textMeshObstacleIngameCost;
    [SerializeField] private TextMeshPro         textMeshEvolvableDescription;

    /// <summary>
    /// Buttons of the tree currently shown: the root first, then each rod's obstacles in order.
    /// Selecting, buying and refreshing search this list by obstacle ID.
    /// </summary>
    private List<GameObject> instHexaButtons  = new List<GameObject>();
    /// <summary>
    /// Buttons of a replaced tree, waiting for destroyHexasIn to run out.
    /// </summary>
    private List<GameObject> toDestroyHexas   = new List<GameObject>();

    /// <summary>
    /// Root obstacle whose tree is shown; null between destroyCurrentObstacle and
    /// showObstacleDelayed.
    /// </summary>
    private EvolvableObstacle currentObstacle;

    /// <summary>
    /// Obstacle ID in the preview, either the root or one of its evolutions; -1 until the first
    /// preview.
    /// </summary>
    private int currentDisplayedEvolvObstacle = -1;

    private GameObject previewingObstacle;

    /// <summary>
    /// Temporary model for the hovered button; it is destroyed on hover exit, on a new hover and on
    /// selection.
    /// </summary>
    private GameObject hoverObstacle;

    private ObstacleShopHexaButton hoverButton;

    private ElvizoAnim               midPosAnim;

    /// <summary>
    /// Seconds left before the queued buttons are destroyed and the delayed tree is built; 0 or
    /// less means nothing is pending.
    /// </summary>
    private float                  destroyHexasIn;

    /// <summary>
    /// Root requested by ShowRootObstacle. It is still read after currentObstacle is built from it,
    /// for the description text and for the key of the saved selection.
    /// </summary>
    private EvolvableObstacle      delayedDisplayedObstacle;

    void Start()
    {
        textMeshEvolvableDescription.text = "";
        // Grants ownership of every obstacle flagged isUnlockedFromBeginning, so the starting set
        // is owned even in a fresh inventory; obstacles already owned are skipped.
        for (int oIndex = 0; oIndex < ObstacleCategories.Inst.categories.Length; oIndex++)
        {
            for (int o = 0; o < ObstacleCategories.Inst.categories[oIndex].obstacles.Length; o++)
            {
                if (ObstacleCategories.Inst.categories[oIndex].obstacles[o].isUnlockedFromBeginning)
                {
                    if (!Inventory.OwnsObstacle(ObstacleCategories.Inst.categories[oIndex].obstacles[o].basicObstacle))
                    {
                        Inventory.SetOwnObstacle(ObstacleCategories.Inst.categories[oIndex].obstacles[o].basicObstacle);
                    }
                }
            }
        }
        // Puts the hexa parent and the buy button at their hidden points by setting both the
        // transform and the anim position, so nothing shows until a root is chosen.
        midPosAnim = hexaParent.GetComponent<ElvizoAnim>();
        midPosAnim.GetComponent<ElvizoAnimMover>().MoveTime = animMoveSpeed;
        hexaParent.transform.position = posInvisible.position;
        midPosAnim.Position = posInvisible.position;

        obstacleLocked.SetActive(false);
        buyButtonAnim.transform.position = buyButtonPosInvisible.position;
        buyButtonAnim.Position = buyButtonPosInvisible.position;
        textMeshMoneyCost.text = "";
        refreshMoneyText();

        ElvizoConsole.RegisterCommand(this, "cheat", "");
    }

    void Update()
    {
        // Counts down the pending swap; when it reaches zero, the old buttons are destroyed and
        // the queued root is built in the same frame.
        if (destroyHexasIn > 0)
        {
            destroyHexasIn -= Time.deltaTime;
            if (destroyHexasIn <= 0)
            {
                destroyHexasInstantly();
                showObstacleDelayed();
            }
        }
        // Eases the preview toward the zoomed or the small transform; a factor of deltaTime * 10
        // covers about a sixth of the remaining gap per frame at 60 frames per second.
        if (isCursorOverObstacle())
        {
            obstaclePreviewParent.position   = Vector3.Lerp(obstaclePreviewParent.position, obstaclePreviewTransformZoomed.position, Time.deltaTime * 10f);
            obstaclePreviewParent.localScale = Vector3.Lerp(obstaclePreviewParent.localScale, obstaclePreviewTransformZoomed.localScale, Time.deltaTime * 10f);
        }
        else
        {
            obstaclePreviewParent.position   = Vector3.Lerp(obstaclePreviewParent.position, obstaclePreviewTransformSmall.position, Time.deltaTime * 10f);
            obstaclePreviewParent.localScale = Vector3.Lerp(obstaclePreviewParent.localScale, obstaclePreviewTransformSmall.localScale, Time.deltaTime * 10f);
        }
    }

    public void HoverEnter(ObstacleShopHexaButton button)
    {
        // Ignores repeated enters on the same button, and ignores the selected button, whose model
        // is already in the preview.
        if (hoverButton == button || button.IsSelected) return;
        hoverButton = button;

        // Only one hover model exists at a time.
        if (hoverObstacle != null)
        {
            Destroy(hoverObstacle);
        }

        ObstacleContainer obs         = ObstaclesContainer.Inst.GetObstacleByID(button.ObstacleID);
        // The scale below uses the previewScale of the obstacle currently in the preview, not that
        // of the hovered one.
        ObstacleContainer currentObs  = ObstaclesContainer.Inst.GetObstacleByID(currentDisplayedEvolvObstacle);

        hoverObstacle                                = Instantiate(obs.prefab, obstaclePreviewParent);
        hoverObstacle.transform.localPosition        = Vector3.zero;
        hoverObstacle.transform.localRotation        = Quaternion.identity;
        hoverObstacle.transform.localScale           = (new Vector3(baseObstacleScaleFactor, baseObstacleScaleFactor, baseObstacleScaleFactor)) * currentObs.previewScale;
        Utils.SetLayerRecursively(hoverObstacle, LayerMask.NameToLayer("ElvizoMenuUI"));
        hoverObstacle.GetComponent<Obstacle>().ShopHoverMode = true;
    }

    public void HoverExit(ObstacleShopHexaButton button)
    {
        // An exit from a button other than the tracked one is ignored, so a late exit from an
        // earlier button does not remove the current hover model.
        if (button == hoverButton)
        {
            if (hoverObstacle != null)
            {
                Destroy(hoverObstacle);
            }
            hoverButton = null;
        }
    }

    /// <summary>
    /// Finishes a pending swap at once: destroys every queued button, empties the queue, snaps the
    /// hexa parent to its hidden point and clears the countdown.
    /// </summary>
    private void destroyHexasInstantly()
    {
        for (int i = 0; i < toDestroyHexas.Count; i++)
        {
            Destroy(toDestroyHexas[i]);
        }
        toDestroyHexas = new List<GameObject>();
        hexaParent.transform.position = posInvisible.position;
        midPosAnim.Position = posInvisible.position;
        destroyHexasIn = 0f;
    }

    /// <summary>
    /// Shows the EP balance of the current root, or nothing when no root is set.
    /// </summary>
    private void refreshMoneyText()
    {
        if (currentObstacle != null)
        {
            textMeshCurrentMoney.text = Inventory.GetObstacleEP(currentObstacle.basicObstacle) + "";
        }
        else
        {
            textMeshCurrentMoney.text = "";
        }
    }

    /// <summary>
    /// Only queues the switch: the old tree is moved out and scheduled for destruction, and Update
    /// calls showObstacleDelayed animMoveSpeed seconds later to build the new one.
    /// </summary>
    public void ShowRootObstacle(EvolvableObstacle evolvableObstacle)
    {
        destroyCurrentObstacle();
        delayedDisplayedObstacle = evolvableObstacle;
    }

    private void showObstacleDelayed()
    {
        // Builds the root button at the centre and one button per rod obstacle, then restores the
        // saved selection, moves the tree in and refreshes the balance.
        currentObstacle = delayedDisplayedObstacle;
        textMeshObstacleName.text = GenLanguage.Translate(currentObstacle.obstacleName);
        textMeshSelectedObsNameObscredits.text = GenLanguage.Translate(currentObstacle.obstacleName) + " " + GenLanguage.Translate("coins");
        // A fresh list; the previous buttons are now held by toDestroyHexas.
        instHexaButtons = new List<GameObject>();
        GameObject hexaForRoot = Instantiate(prefabHexaButton, hexaParent);
        hexaForRoot.transform.localPosition = Vector3.zero;
        hexaForRoot.transform.localRotation = Quaternion.identity;
        hexaForRoot.GetComponent<ObstacleShopHexaButton>().ObstacleID = currentObstacle.basicObstacle;
        hexaForRoot.GetComponent<ObstacleShopHexaButton>().IsOwned = Inventory.OwnsObstacle(currentObstacle.basicObstacle);
        hexaForRoot.GetComponent<ObstacleShopHexaButton>().ObstacleShopDisplayedObstacle = this;
        instHexaButtons.Add(hexaForRoot);
        for (int r = 0; r < currentObstacle.evolutionRods.Length; r++)
        {
            // Rods fan out in 60 degree steps around the root. With spacing 0.2, obstacle o = 2 of
            // rod 1 sits 0.6 units from the root at 60 degrees.
            float angle = r * 60;
            int obstacleCount = currentObstacle.evolutionRods[r].obstacles.Length;
            int[] obstacles = currentObstacle.evolutionRods[r].obstacles;
            for (int o = 0; o < obstacleCount; o++)
            {
                GameObject obstacleHexa = Instantiate(prefabHexaButton, hexaParent);
                obstacleHexa.transform.localPosition = Quaternion.Euler(0f, 0f, angle) * new Vector3(hexaButtonsSpacing + (o * hexaButtonsSpacing), 0f, 0f);
                obstacleHexa.transform.localRotation = Quaternion.identity;
                obstacleHexa.GetComponent<ObstacleShopHexaButton>().ObstacleID = obstacles[o];
                obstacleHexa.GetComponent<ObstacleShopHexaButton>().IsOwned = Inventory.OwnsObstacle(obstacles[o]);
                obstacleHexa.GetComponent<ObstacleShopHexaButton>().ObstacleShopDisplayedObstacle = this;

                // A button is marked affordable when the root's EP covers its cost and its
                // predecessor is owned: the root for a rod's first obstacle, otherwise the
                // previous rod entry. An owned button keeps its owned material either way.
                if (Inventory.GetObstacleEP(currentObstacle.basicObstacle) >= ObstaclesContainer.Inst.GetObstacleByID(obstacles[o]).moneyCost)
                {
                    if ((o >= 1 && Inventory.OwnsObstacle(obstacles[o - 1])) || (o == 0 && Inventory.OwnsObstacle(currentObstacle.basicObstacle)))
                    {
                        obstacleHexa.GetComponent<ObstacleShopHexaButton>().IsAffordable = true;
                    }
                }

                instHexaButtons.Add(obstacleHexa);
            }
        }
        // Restores the evolution last saved for this root, falling back to the root ID when
        // nothing is saved.
        int obstacleIndex = (int) (FileManager.GetValue("evolvable-selected-" + delayedDisplayedObstacle.basicObstacle.ToString()) != null 
                                   ? FileManager.GetValue("evolvable-selected-" + delayedDisplayedObstacle.basicObstacle.ToString()) 
                                   : delayedDisplayedObstacle.basicObstacle);
        
        ShowObstaclePreview(obstacleIndex);

        // Setting the anim target to the visible point moves the new tree in.
        midPosAnim.Position = posVisible.position;

        refreshMoneyText();
    }

    private bool isCursorOverObstacle()
    {
        return cursorOverObstaclePanel.IsCursorOver;
    }

    private void destroyCurrentObstacle()
    {
        // A swap still pending is finished first, so its buttons are destroyed before the current
        // ones are queued.
        if (destroyHexasIn > 0f)
        {
            destroyHexasInstantly();
        }

        // Restarts the countdown and moves the tree out; currentObstacle stays null until the
        // delayed build.
        destroyHexasIn = animMoveSpeed;
        midPosAnim.Position = posInvisible.position;
        toDestroyHexas.AddRange(instHexaButtons);
        currentObstacle = null;
    }

    /// <summary>
    /// Selects an obstacle of the current tree: updates the texts, saves the choice when the
    /// obstacle is owned, toggles the lock and the buy button, swaps the preview model and the
    /// selection marks, and drops any hover model. It reads currentObstacle, which
    /// showObstacleDelayed sets before calling it.
    /// </summary>
    public void ShowObstaclePreview(int obstacleID)
    {
        currentDisplayedEvolvObstacle = obstacleID;
        textMeshObstacleIngameCost.text = GenLanguage.Translate("Ingame cost: ")
                                        + ObstaclesContainer.Inst.GetObstacleByID(currentDisplayedEvolvObstacle).creditsCost
                                        + "\n\n"
                                        + GenLanguage.Translate(delayedDisplayedObstacle.obstacleDescription);

        if (previewingObstacle != null)
        {
            Destroy(previewingObstacle);
        }

        // An unowned root has its EP balance set to 0, so it holds no EP while it is locked.
        if (!Inventory.OwnsObstacle(currentObstacle.basicObstacle))
        {
            Inventory.SetObstacleEP(currentObstacle.basicObstacle, 0);
        }

        // Only an owned obstacle is saved as the root's selection; an unowned one shows the lock
        // and the buy button instead.
        if (Inventory.OwnsObstacle(obstacleID))
        {
            ElvizoConsole.Write("Selected obstacle for base " + delayedDisplayedObstacle.basicObstacle.ToString() + ": " + obstacleID.ToString());
            FileManager.SetValue("evolvable-selected-" + delayedDisplayedObstacle.basicObstacle.ToString(), obstacleID);
            obstacleLocked.SetActive(false);
            buyButtonAnim.Position = buyButtonPosInvisible.position;
            textMeshMoneyCost.text = "";
        }
        else
        {
            obstacleLocked.SetActive(true);
            buyButtonAnim.Position = buyButtonPosVisible.position;
            int moneyCost = ObstaclesContainer.Inst.GetObstacleByID(currentDisplayedEvolvObstacle).moneyCost;
            // The cost line stays empty when the root itself is previewed.
            if (currentObstacle.basicObstacle != currentDisplayedEvolvObstacle) textMeshMoneyCost.text = GenLanguage.Translate("Cost: ") + moneyCost;
            else                                                                textMeshMoneyCost.text = "";
        }

        textMeshEvolvableDescription.text = GenLanguage.Translate(ObstaclesContainer.Inst.GetObstacleByID(currentDisplayedEvolvObstacle).overrideDescription);

        ObstacleContainer obs = ObstaclesContainer.Inst.GetObstacleByID(obstacleID);

        previewingObstacle                                = Instantiate(obs.prefab, obstaclePreviewParent);
        previewingObstacle.transform.localPosition        = Vector3.zero;
        previewingObstacle.transform.localRotation        = Quaternion.identity;
        previewingObstacle.transform.localScale           = (new Vector3(baseObstacleScaleFactor, baseObstacleScaleFactor, baseObstacleScaleFactor)) * obs.previewScale;
        Utils.SetLayerRecursively(previewingObstacle, LayerMask.NameToLayer("ElvizoMenuUI"));

        // Each button whose ID matches is marked selected, and every other button is cleared.
        for (int i = 0; i < instHexaButtons.Count; i++)
        {
            instHexaButtons[i].GetComponent<ObstacleShopHexaButton>().IsSelected = instHexaButtons[i].GetComponent<ObstacleShopHexaButton>().ObstacleID == obstacleID;
        }

        // Clears the hover state, so the next hover, even over the same button, creates a fresh
        // model.
        if (hoverObstacle != null)
        {
            Destroy(hoverObstacle);
        }
        hoverObstacle = null;
        hoverButton = null;
    }

    /// <summary>
    /// Decides what a click on the buy button does for the previewed obstacle: nothing if it is
    /// owned; a confirmation dialog if it is eligible and the root's EP covers its cost; otherwise
    /// a short notification.
    /// </summary>
    public void ButtonBuyClick()
    {
        if (!Inventory.OwnsObstacle(currentDisplayedEvolvObstacle))
        {
            // Eligible means the root itself, or a rod obstacle whose predecessor is owned. In a
            // rod [12, 13], for example, 13 is eligible only once 12 is owned.
            bool shouldCheckEconomy = false;
            if (currentDisplayedEvolvObstacle == currentObstacle.basicObstacle)
            {
                shouldCheckEconomy = true;
            }
            for (int rIndex = 0; rIndex < currentObstacle.evolutionRods.Length; rIndex++)
            {
                for (int o = 0; o < currentObstacle.evolutionRods[rIndex].obstacles.Length; o++)
                {
                    if (currentObstacle.evolutionRods[rIndex].obstacles[o] == currentDisplayedEvolvObstacle)
                    {
                        if (o == 0)
                        {
                            if (Inventory.OwnsObstacle(currentObstacle.basicObstacle))
                            {
                                shouldCheckEconomy = true;
                            }
                        }
                        else
                        {
                            if (Inventory.OwnsObstacle(currentObstacle.evolutionRods[rIndex].obstacles[o - 1]))
                            {
                                shouldCheckEconomy = true;
                            }
                        }
                    }
                }
            }

            if (shouldCheckEconomy)
            {
                if (Inventory.GetObstacleEP(currentObstacle.basicObstacle) >= ObstaclesContainer.Inst.GetObstacleByID(currentDisplayedEvolvObstacle).moneyCost)
                {
                    buyAreYouSure.ShowAreYouSure(currentDisplayedEvolvObstacle);
                    // Hides the buy button while the dialog is open; BuyNoClicked shows it again.
                    buyButtonAnim.Position = buyButtonPosInvisible.position;
                }
                else
                {
                    GameObject notificationText                               = Instantiate(textNotEnoughMoney, notEnoughMoneyTextPos);
                    notificationText.transform.localPosition                  = Vector3.zero;
                    notificationText.transform.localRotation                  = Quaternion.identity;
                    // For the root, a level-up hint replaces the notification prefab's own text.
                    // ShowObstaclePreview zeroes the EP of an unowned root, so a root with a cost
                    // above 0 ends up here.
                    if (currentDisplayedEvolvObstacle == currentObstacle.basicObstacle)
                    {
                        notificationText.GetComponentInChildren<ObstacleShopTextNotEnoughMoney>().SetText(GenLanguage.Translate("This obstacle might be unlocked when you level up"));
                    }
                }
            }
            else
            {
                GameObject notificationText                                   = Instantiate(textNotEnoughMoney, notEnoughMoneyTextPos);
                notificationText.transform.localPosition                      = Vector3.zero;
                notificationText.transform.localRotation                      = Quaternion.identity;
                notificationText.GetComponentInChildren<ObstacleShopTextNotEnoughMoney>().SetText(GenLanguage.Translate("You have to buy the previous obstacle first"));
            }

        }
    }

    /// <summary>
    /// Brings back the buy button that ButtonBuyClick hid, when the purchase is declined.
    /// </summary>
    public void BuyNoClicked()
    {
        buyButtonAnim.Position = buyButtonPosVisible.position;
    }

    /// <summary>
    /// Performs a purchase paid from the root's EP balance: subtracts the cost, records ownership,
    /// updates that button's material and every affordability mark, hides the lock and saves the
    /// obstacle as the root's selection. Nothing changes when the balance is below the cost of the
    /// previewed obstacle.
    /// </summary>
    public void BuyObstacle(int obstacleID)
    {
        int obstacleMoneyCost = ObstaclesContainer.Inst.GetObstacleByID(obstacleID).moneyCost;
        int currentMoney = Inventory.GetObstacleEP(currentObstacle.basicObstacle);

        if (currentMoney >= ObstaclesContainer.Inst.GetObstacleByID(currentDisplayedEvolvObstacle).moneyCost)
        {
            // With 50 EP and a cost of 30, the root's balance becomes 20.
            Inventory.SetObstacleEP(currentObstacle.basicObstacle, currentMoney - obstacleMoneyCost);
            Inventory.SetOwnObstacle(obstacleID);

            for (int i = 0; i < instHexaButtons.Count; i++)
            {
                if (instHexaButtons[i].GetComponent<ObstacleShopHexaButton>().ObstacleID == obstacleID)
                {
                    instHexaButtons[i].GetComponent<ObstacleShopHexaButton>().IsOwned = true;
                    // Stops at the first button with a matching ID.
                    break;
                }
            }

            refreshAffordableColors();

            obstacleLocked.SetActive(false);
            refreshMoneyText();
            FileManager.SetValue("evolvable-selected-" + delayedDisplayedObstacle.basicObstacle.ToString(), obstacleID);
        }
    }

    /// <summary>
    /// Linear search over the shown buttons; returns the first one with the given ID, or null when
    /// none matches.
    /// </summary>
    private ObstacleShopHexaButton getHexaByID(int evolvableID)
    {
        for (int i = 0; i < instHexaButtons.Count; i++)
        {
            if (instHexaButtons[i].GetComponent<ObstacleShopHexaButton>().ObstacleID == evolvableID)
            {
                return instHexaButtons[i].GetComponent<ObstacleShopHexaButton>();
            }
        }
        return null;
    }

    /// <summary>
    /// Recomputes affordability for every rod button with the same rule as showObstacleDelayed.
    /// Buttons that fail are set back to false, so a purchase that lowers the balance also clears
    /// marks that no longer hold. The root button is left as it is.
    /// </summary>
    private void refreshAffordableColors()
    {
        for (int r = 0; r < currentObstacle.evolutionRods.Length; r++)
        {
            int obstacleCount = currentObstacle.evolutionRods[r].obstacles.Length;
            int[] obstacles = currentObstacle.evolutionRods[r].obstacles;
            for (int o = 0; o < obstacleCount; o++)
            {
                ObstacleShopHexaButton currentHexa = getHexaByID(obstacles[o]);
                if (Inventory.GetObstacleEP(currentObstacle.basicObstacle) >= ObstaclesContainer.Inst.GetObstacleByID(obstacles[o]).moneyCost)
                {
                    if ((o >= 1 && Inventory.OwnsObstacle(obstacles[o - 1])) || (o == 0 && Inventory.OwnsObstacle(currentObstacle.basicObstacle)))
                    {
                        currentHexa.IsAffordable = true;
                        continue;
                    }
                }
                currentHexa.IsAffordable = false;
            }
        }
    }

    public void CommandExecute(string command, string[] args)
    {
    }
}
