using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class MainMenuLootapparat : MonoBehaviour, ICommandListener
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabBallSkin;
    [SerializeField] private GameObject prefabBallHorn;
    [SerializeField] private GameObject prefabUnlockAnim;
    [SerializeField] private GameObject prefabBallExplodeAnim;

    [Space] [Header("References")] 
    [SerializeField] private TextMeshPro textMeshLootboxesAmount;
    [SerializeField] private MeshRenderer meshRendererIndicatorLight;
    [SerializeField] private Material indicatorMaterialRed;
    [SerializeField] private Material indicatorMaterialGreen;
    [SerializeField] private Transform turningHandle;
    [SerializeField] private AnimationCurve turningHandleScaleAnim;
    [SerializeField] private ElvizoMenuButton buttonHandle;
    [SerializeField] private AnimationCurve handleTurnaroundAnimCurve;
    [SerializeField] private Transform ballSpawn;
    [SerializeField] private MainMenuSkinList skinList;
    [SerializeField] private MainMenuHornList hornList;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private ElvizoMenuPanel clickMenuPanel;

    [SerializeField] private Transform posFront;
    [SerializeField] private Transform posBack;

    [SerializeField] private ElvizoAnim buttonBackAnim;
    [SerializeField] private Transform posBackButtonVisible;
    [SerializeField] private Transform posBackButtonInvisible;

    [SerializeField] private MeshRenderer[] hoverMeshes;
    [SerializeField] private ElvizoAnim animUnlockedEverything;
    [SerializeField] private Transform unlockedEverythingRotInvis;
    [SerializeField] private Transform unlockedEverythingRotVis;

    [Space] [Header("Settings")] [SerializeField]
    private float waitForBallRollDown = 10;
    [SerializeField] private float turningHandleScaleAnimTime = 1;
    [SerializeField] private float handleTurnaroundTime = 1;
    
    private List<DroppedItem> itemsToDrop = new List<DroppedItem>();

    private Material[] hoverMeshesMaterials;
    private Material[] hoverMeshesMaterialsHovered;
    private bool wasCursorOver = false;

    private LootApparatOpenState state = LootApparatOpenState.IDLE;
    private float handleScaleS = 0;
    private float handleTurnS = 0;
    private float waitForUnlockAnim = 0;
    private int overrideSubtractionalLootboxes = 0;
    private ElvizoAnim selfAnim;
    private GameObject droppedBall;
    private bool wasSkinDropped;
    private float waitForBall;
    
    private DroppedItem droppedItem;
    private SeasonPassDropElement dropElement;
    // Start is called before the first frame update
    void Start()
    {
        animUnlockedEverything.transform.localRotation = unlockedEverythingRotInvis.localRotation;
        animUnlockedEverything.LocalRotation = unlockedEverythingRotInvis.localRotation.eulerAngles;

        hoverMeshesMaterials = new Material[this.hoverMeshes.Length];
        hoverMeshesMaterialsHovered = new Material[this.hoverMeshes.Length];
        for (int i = 0; i < this.hoverMeshes.Length; i++)
        {
            hoverMeshesMaterials[i] = this.hoverMeshes[i].sharedMaterial;
            hoverMeshesMaterialsHovered[i] = new Material(this.hoverMeshes[i].sharedMaterial);
            hoverMeshesMaterialsHovered[i].color *= 0.5f;
        }

        selfAnim = GetComponent<ElvizoAnim>();
        buttonBackAnim.LocalPosition = posBackButtonInvisible.localPosition;

        buttonHandle.IsDisabled = true;
        meshRendererIndicatorLight.sharedMaterial = indicatorMaterialRed;
        refreshLootboxAmountText();
        for (int i = 0; i < Skins.Inst.skins.Length; i++)
        {
            if (!Inventory.OwnsSkin(i) && !Skins.Inst.skins[i].exclusiveSeasonPass)
            {
                itemsToDrop.Add(new DroppedItem(i, -1));
            }
        }

        for (int i = 0; i < Horns.Inst.horns.Length; i++)
        {
            if (!Inventory.OwnsHorn(i) && !Horns.Inst.horns[i].exclusiveSeasonPass && !Horns.Inst.horns[i].copyrightDeactivated)
            {
                itemsToDrop.Add(new DroppedItem(-1, i));
            }
        }
        
        animUnlockedEverything.LocalRotation = itemsToDrop.Count > 0 ? unlockedEverythingRotInvis.localRotation.eulerAngles : unlockedEverythingRotVis.localRotation.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        if (state == LootApparatOpenState.CASTED)
        {
            handleScaleS += Time.deltaTime / turningHandleScaleAnimTime;
            if (handleScaleS >= 1) handleScaleS -= 1;
            turningHandle.localScale = new Vector3(1, 1, 1) * turningHandleScaleAnim.Evaluate(handleScaleS);
        }
        else if (handleScaleS > 0)
        {
            handleScaleS += Time.deltaTime / turningHandleScaleAnimTime;
            if (handleScaleS >= 1) handleScaleS = 0;
            turningHandle.localScale = new Vector3(1, 1, 1) * turningHandleScaleAnim.Evaluate(handleScaleS);
        }

        if (state == LootApparatOpenState.HANDLE_TURNING)
        {
            handleTurnS += Time.deltaTime / handleTurnaroundTime;
            handleTurnS = Mathf.Clamp(handleTurnS, 0, 1);
            turningHandle.localRotation = Quaternion.Euler(0, 0, handleTurnaroundAnimCurve.Evaluate(handleTurnS));
            if (handleTurnS >= 1)
            {
                turningHandle.localRotation = Quaternion.Euler(0, 0, 0);
                state = LootApparatOpenState.BALL_FALLING;
                dropBall();
            }
        }

        if (state == LootApparatOpenState.BALL_FALLING && waitForBall > 0)
        {
            waitForBall -= Time.deltaTime;
            if (waitForBall <= 0)
            {
                waitForBall = 0;
                Debug.Log("Ball roll timeout");
                BallIsAtBottom();
            }
        }

        if (state == LootApparatOpenState.SHOW_ITEM && waitForUnlockAnim > 0)
        {
            waitForUnlockAnim -= Time.deltaTime;
            if (waitForUnlockAnim <= 0)
            {
                waitForUnlockAnim = 0;
                showUnlockAnim();
            }
        }

        if (clickMenuPanel.IsCursorOver != wasCursorOver)
        {
            wasCursorOver = clickMenuPanel.IsCursorOver;
            for (int i = 0; i < hoverMeshes.Length; i++)
            {
                hoverMeshes[i].sharedMaterial = clickMenuPanel.IsCursorOver
                    ? hoverMeshesMaterialsHovered[i]
                    : hoverMeshesMaterials[i];
            }
        }
    }

    private void dropBall()
    {
        DroppedItem item = generateDrop();
        droppedItem = item;
        if (item.skinID == -1 && item.hornID == -1)
        {
            AudioManager.Play("Cubomat_AllUnlocked");

            overrideSubtractionalLootboxes = 0;
            refreshLootboxAmountText();
            state = LootApparatOpenState.IDLE;
            return;
        }
        Inventory.Lootboxes--;
        
        overrideSubtractionalLootboxes = 0;
        refreshLootboxAmountText();

        AudioManager.Play("Cubomat_RollDown");
        if (item.skinID != -1)
        {
            wasSkinDropped = true;
            Inventory.SetSkinOwned(item.skinID);
            droppedBall = Instantiate(prefabBallSkin);
            droppedBall.transform.position = ballSpawn.position;
            droppedBall.GetComponent<LootapparatBallSkin>().SkinID = item.skinID;
            skinList.RefreshPanel(item.skinID);
        }
        else if (item.hornID != -1)
        {
            wasSkinDropped = false;
            Inventory.SetHornOwned(item.hornID);
            droppedBall = Instantiate(prefabBallHorn);
            droppedBall.transform.position = ballSpawn.position;
            droppedBall.GetComponent<LootapparatBallHorn>().HornID = item.hornID;
            hornList.RefreshPanel();
        }
        waitForBall = waitForBallRollDown;
    }

    private void showUnlockAnim()
    {
        var anim = Instantiate(prefabUnlockAnim);
        anim.GetComponent<SeasonPassUnlockAnim>().Camera = this.mainCamera;
        anim.GetComponent<SeasonPassUnlockAnim>().SeasonPassDropElement.Add(dropElement);
        state = LootApparatOpenState.IDLE;
    }

    private void refreshLootboxAmountText()
    {
        textMeshLootboxesAmount.text = (Inventory.Lootboxes - overrideSubtractionalLootboxes).ToString();
    }

    public void RefreshLootboxAmount()
    {
        refreshLootboxAmountText();
    }

    public void BallIsAtBottom()
    {
        waitForBall = 0;
        state = LootApparatOpenState.SHOW_ITEM;
        waitForUnlockAnim = 0.5f;
        dropElement = new SeasonPassDropElement();
        if (droppedItem.skinID != -1)
        {
            dropElement.elementType = SeasonPassElementType.SKIN;
            dropElement.id = droppedItem.skinID;
        }
        else
        {
            dropElement.elementType = SeasonPassElementType.HORN;
            dropElement.id = droppedItem.hornID;
        }
        dropElement.amount = 0;

        Invoke("destroyBallDelayed", 0.4f);
        AudioManager.Stop("Cubomat_RollDown", 0.3f);
    }

    private void destroyBallDelayed()
    {
        AudioManager.Play("LootBoxPlop");
        var ballExplode = Instantiate(prefabBallExplodeAnim);
        ballExplode.transform.position = droppedBall.transform.position;
        Destroy(droppedBall);
        
        Destroy(ballExplode, 5);
    }

    public void ButtonHandleClick()
    {
        if (state == LootApparatOpenState.CASTED)
        {
            buttonHandle.IsDisabled = true;
            handleTurnS = 0;
            state = LootApparatOpenState.HANDLE_TURNING;
            meshRendererIndicatorLight.sharedMaterial = indicatorMaterialRed;
            AudioManager.Play("Cubomat_Twist");
        }
    }

    public void ButtonNumberClick()
    {
        if (Inventory.Lootboxes > 0 && state == LootApparatOpenState.IDLE)
        {
            state = LootApparatOpenState.CASTED;
            overrideSubtractionalLootboxes = 1;
            refreshLootboxAmountText();
            buttonHandle.IsDisabled = false;
            meshRendererIndicatorLight.sharedMaterial = indicatorMaterialGreen;
        }
    }

    private DroppedItem generateDrop()
    {
        if (itemsToDrop.Count == 0)
        {
            return new DroppedItem(-1, -1);
        }
        int index = UnityEngine.Random.Range(0, itemsToDrop.Count);
        DroppedItem returnItem = itemsToDrop[index];
        itemsToDrop.RemoveAt(index);
        animUnlockedEverything.LocalRotation = itemsToDrop.Count > 0 ? unlockedEverythingRotInvis.localRotation.eulerAngles : unlockedEverythingRotVis.localRotation.eulerAngles;
        return returnItem;
    }

    public void ZoomIn(bool zoomIn)
    {
        selfAnim.Position = zoomIn ? posBack.position : posFront.position;
        if (!zoomIn)
        {
            overrideSubtractionalLootboxes = 0;
            refreshLootboxAmountText();
        }
        buttonBackAnim.LocalPosition = zoomIn ? posBackButtonVisible.localPosition : posBackButtonInvisible.localPosition;
    }

    public void CommandExecute(string command, string[] args)
    {
    }
}
#if UNITY_EDITOR
[CustomEditor(typeof(MainMenuLootapparat))]
public class MainMenuLootapparatEditor : Editor
{
    public override void OnInspectorGUI()
    {
        DrawDefaultInspector();

        if (!EditorApplication.isPlaying)
        {
            MainMenuLootapparat myScript = (MainMenuLootapparat)target;
            if (GUILayout.Button("Reset Lootbox amount"))
            {
                Inventory.InitializeFile();
                myScript.RefreshLootboxAmount();
            }
        }
    }
}
#endif
