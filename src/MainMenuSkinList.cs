/*
 * Builds the main-menu skin grid and drives the character preview beside it. Start creates one row
 * element per elementsPerRow skins. refreshSkinsOrder then gives each row its slice of skin
 * indices, owned skins first, and the saved selection is applied through SkinClicked. SkinClicked
 * rebuilds the preview, stores the choice under "selected-skin" and shows or hides the customize
 * button. Negative indices stand for custom skins, which ButtonCustomizeSkinClick opens in a paint
 * shop. RefreshPanel lets other code redo the ordering and redraw every row after ownership
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

public class MainMenuSkinList : MonoBehaviour
{
    [SerializeField]
    [Header("Settings")]
    private int elementsPerRow = 5;

    [SerializeField]
    [Space]
    [Header("References")]
    private ElvizoMenuScrollview scrollView;
    [SerializeField]
    private MeshRenderer previewPlayerMeshRenderer;
    [SerializeField]
    private ElvizoAnim animButtonCustomizeSkin;
    [SerializeField]
    private Transform customizeSkinButtonPosVisible;
    [SerializeField]
    private Transform customizeSkinButtonPosInisible;
    [SerializeField]
    private Transform paintShopPosition;
    [SerializeField]
    private MeshRenderer previewObstacleColor;

    [SerializeField]
    [Space]
    [Header("Prefabs")]
    private GameObject skinUIElementPrefab;
    [SerializeField]
    private GameObject prefabPaintShop;


    /// <summary>
    /// Preview children spawned by the last SkinClicked. They are kept so the next call can destroy
    /// them before building a new preview.
    /// </summary>
    private GameObject instHat;
    private GameObject instSkinPrefab;

    /// <summary>
    /// Last index passed to SkinClicked, even when that index was not applied. Negative values mark
    /// custom skins and are the only case ButtonCustomizeSkinClick acts on.
    /// </summary>
    private int selectedSkin = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Both the transform and the ElvizoAnim target are set, so the button starts hidden
        // instead of animating in from its scene position.
        animButtonCustomizeSkin.transform.localPosition = customizeSkinButtonPosInisible.localPosition;
        animButtonCustomizeSkin.LocalPosition = customizeSkinButtonPosInisible.localPosition;

        int customSkinAmount = Inventory.CustomSkinsAmount;

        // One row is made per started group of elementsPerRow skins. For example, 12 skins with 5
        // per row gives i = 0, 5 and 10, so three rows and fifteen slots.
        for (int i = 0; i < Skins.Inst.skins.Length; i += elementsPerRow)
        {
            GameObject g = Instantiate(skinUIElementPrefab, scrollView.transform);

            MainMenuSkinUIElement mmSkinUIElem = g.GetComponent<MainMenuSkinUIElement>();
            mmSkinUIElem.ElementsPerRow = elementsPerRow;
            mmSkinUIElem.MainMenuSkinList = this;

            scrollView.AddElement(g.transform);
        }

        // Must run after the rows exist, because the ordering only fills rows already present in
        // scrollView.Elements.
        refreshSkinsOrder();

        // With no saved value, a random index from 0 to 9 is used, since Random.Range with int
        // arguments excludes the upper bound.
        SkinClicked((int)FileManager.GetValue("selected-skin", Random.Range(0, 10)));
        previewObstacleColor.material = new Material(previewObstacleColor.material);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Both previous preview instances are destroyed and the base renderer is re-enabled first, so
    /// a skin without a mesh prefab shows the plain renderer again.
    /// </summary>
    public void SkinClicked(int skinIndex)
    {
        selectedSkin = skinIndex;
        if (instHat != null)
        {
            Destroy(instHat);
        }
        if (instSkinPrefab != null)
        {
            Destroy(instSkinPrefab);
        }
        previewPlayerMeshRenderer.enabled = true;

        // The skin is applied and saved only for an in-range owned index. An unowned or too-large
        // index just clears the preview and leaves the saved choice unchanged.
        if (skinIndex >= 0 && skinIndex < Skins.Inst.skins.Length && Inventory.OwnsSkin(skinIndex))
        {
            animButtonCustomizeSkin.LocalPosition = customizeSkinButtonPosInisible.localPosition;
            previewPlayerMeshRenderer.material = Skins.Inst.skins[skinIndex].skinMaterial;
            previewObstacleColor.material.color = Skins.Inst.skins[skinIndex].skinColor;
            if (Skins.Inst.skins[skinIndex].prefabHat != null)
            {
                instHat = Instantiate(Skins.Inst.skins[skinIndex].prefabHat, previewPlayerMeshRenderer.transform);
                instHat.transform.position = previewPlayerMeshRenderer.transform.position;
                instHat.transform.localScale = new Vector3(1f, 1f, 1f);
                instHat.transform.rotation = Quaternion.identity;
            }
            // A mesh prefab replaces the base model: the renderer is hidden and the prefab is
            // parented to it with an identity local pose.
            if (Skins.Inst.skins[skinIndex].skinMeshPrefab != null)
            {
                previewPlayerMeshRenderer.enabled = false;
                instSkinPrefab = Instantiate(Skins.Inst.skins[skinIndex].skinMeshPrefab, previewPlayerMeshRenderer.transform);
                instSkinPrefab.transform.position = previewPlayerMeshRenderer.transform.position;
                instSkinPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                instSkinPrefab.transform.localRotation = Quaternion.identity;
            }
            FileManager.SetValue("selected-skin", skinIndex);
        } else if (skinIndex < 0)
        {
            // Negative indices map to custom skin slots as -1 - skinIndex, so -1 is slot 0 and -3
            // is slot 2. Only this branch makes the customize button visible.
            animButtonCustomizeSkin.LocalPosition = customizeSkinButtonPosVisible.localPosition;
            previewPlayerMeshRenderer.material = CustomSkins.CustomSkin((-1) - skinIndex);
            FileManager.SetValue("selected-skin", skinIndex);
        }

        // Runs on every call while Steam is initialized, whichever branch above was taken.
        if (SteamManager.Initialized)
        {
            SteamAchievementHandler.DropAchievement("Skin_equip");
        }
    }

    /// <summary>
    /// Re-sorts the rows so newly owned skins move to the front, then refreshes each row element
    /// once more.
    /// </summary>
    public void RefreshPanel()
    {
        refreshSkinsOrder();

        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            scrollView.Elements[i].GetComponent<MainMenuSkinUIElement>().Refresh();
        }
    }

    /// <summary>
    /// Same as RefreshPanel, but passes specificSkinID to each row's Refresh overload.
    /// </summary>
    public void RefreshPanel(int specificSkinID)
    {
        refreshSkinsOrder();

        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            scrollView.Elements[i].GetComponent<MainMenuSkinUIElement>().Refresh(specificSkinID);
        }
    }

    /// <summary>
    /// Owned skins fill slots first, then unowned ones, each group in ascending index order, row by
    /// row. Slots past the last skin get 10000000. Example: 7 skins, 2 rows of 5, owning skins 2
    /// and 5, gives [2,5,0,1,3] and [4,6,10000000,10000000,10000000].
    /// </summary>
    private void refreshSkinsOrder()
    {
        List<int> ownedSkins = new List<int>();
        List<int> notOwnedSkins = new List<int>();

        for (int i = 0; i < Skins.Inst.skins.Length; i++)
        {
            if (Inventory.OwnsSkin(i))
            {
                ownedSkins.Add(i);
            } else
            {
                notOwnedSkins.Add(i);
            }
        }


        List<int[]> displayOrder = new List<int[]>();

        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            displayOrder.Add(new int[elementsPerRow]);
            for (int j = 0; j < elementsPerRow; j++)
            {
                if (ownedSkins.Count > 0)
                {
                    displayOrder[i][j] = ownedSkins[0];
                    ownedSkins.RemoveAt(0);
                } else if (notOwnedSkins.Count > 0)
                {
                    displayOrder[i][j] = notOwnedSkins[0];
                    notOwnedSkins.RemoveAt(0);
                } else
                {
                    displayOrder[i][j] = 10000000;
                }
            }

            scrollView.Elements[i].GetComponent<MainMenuSkinUIElement>().DisplayedSkinIDs = displayOrder[i];
        }

        for (int i = 0; i < scrollView.Elements.Count; i++)
        {
            scrollView.Elements[i].GetComponent<MainMenuSkinUIElement>().Refresh();
        }
    }

    /// <summary>
    /// Acts only while a custom skin is selected. The paint shop learns the slot through the static
    /// PaintShopCanvas.SkinIndex, using the same -1 - index mapping as SkinClicked, and receives
    /// this list so it can call back.
    /// </summary>
    public void ButtonCustomizeSkinClick()
    {
        if (selectedSkin < 0)
        {
            GameObject paintShop = Instantiate(prefabPaintShop);
            paintShop.transform.position = paintShopPosition.position;
            paintShop.transform.rotation = paintShopPosition.rotation;
            PaintShopCanvas.SkinIndex = (-1) - selectedSkin;
            paintShop.GetComponentInChildren<PaintShopCanvas>().MenuSkinList = this;
            FindObjectOfType<MenuCameraMovement>().MoveTo(9);
        }
    }
}
