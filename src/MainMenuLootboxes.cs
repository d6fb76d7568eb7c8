/*
 * Runs the main-menu lootbox: it shows the box count, highlights the box on hover, zooms the
 * camera in and opens boxes. Start builds a pool of items the player does not own yet. Each
 * opening removes one random entry from that pool, marks it owned and shows it rising from the
 * box. The next click, or zooming out, sends the item flying off. OpenLootboxClick only sets the
 * flags, timers and drop object; Update reads them every frame to move, scale and hide the
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MainMenuLootboxes : MonoBehaviour, ICommandListener
{
	[Header("References")]
	[SerializeField]
	private TextMeshPro textMeshLootboxesTop;

	[SerializeField]
	private TextMeshPro textMeshLootboxesAmount;

	[SerializeField]
	private ElvizoMenuPanel panelClickOpenLootbox;

	[SerializeField]
	private ElvizoMenuPanel panelZoom;

	[SerializeField]
	private MeshRenderer[] toColorMeshes;

	[SerializeField]
	private Material materialHighlighted;

	[SerializeField]
	private GameObject dropObjectSkin;

	[SerializeField]
	private GameObject dropObjectHorn;

	[SerializeField]
	private Transform dropPosDown;

	[SerializeField]
	private Transform dropPosUp;

	[SerializeField]
	private Transform dropPosUpPanel;

	[SerializeField]
	private MenuCameraMovement menuCamMovement;

	[SerializeField]
	private MainMenuSkinList skinList;

	[SerializeField]
	private MainMenuHornList hornList;

	[SerializeField]
	private ParticleSystem openParticles;

	[SerializeField]
	private Transform selfPosFront;

	[SerializeField]
	private Transform selfPosBack;

	[SerializeField]
	private ElvizoAnim animBackButton;

	[SerializeField]
	private Transform backButtonInvisible;

	[SerializeField]
	private Transform backButtonVisible;

	[SerializeField]
	private ElvizoMenuButton buttonSign;

	[Space]
	[Header("Settings")]
	[SerializeField]
	private AnimationCurve animCurveFlyUp;

	[SerializeField]
	private float flyUpTime = 1f;

	[SerializeField]
	private Vector3 skinDropRotationSpeeds = Vector3.zero;

	[SerializeField]
	private Vector3 hornDropRotationSpeeds = Vector3.zero;

	[SerializeField]
	private AnimationCurve animCurveFlyAway;

	[SerializeField]
	private float flyAwayTime = 1f;

	/// <summary>
	/// Pool of items that can still drop. Each entry has exactly one real ID, and the other field
	/// is -1.
	/// </summary>
	private List<DroppedItem> itemsToDrop = new List<DroppedItem>();

	/// <summary>
	/// Material the highlighted meshes return to. It is taken from the first mesh in Start, so
	/// toColorMeshes needs at least one entry.
	/// </summary>
	private Material normalMaterial;

	/// <summary>
	/// Last raw hover state. Update uses it to repaint the meshes only when hovering starts or
	/// stops.
	/// </summary>
	private bool wasCursorOver;

	/// <summary>
	/// Progress of the rise, from 0 to 1. It counts up while isFlyingUp is set and back down
	/// afterwards; reaching 0 hides the drop objects.
	/// </summary>
	private float flyUpS;

	private bool isFlyingUp;

	private bool flyingAway;

	private float flyAwayS;

	/// <summary>
	/// Hat spawned for the current skin drop, or null. It is destroyed before the next drop, when
	/// the fly-away ends, or when flyUpS falls back to 0.
	/// </summary>
	private Transform instHatTrans;

	private ElvizoAnim selfElvizoAnim;

	private bool zoomedIn;

	private void Start()
	{
		selfElvizoAnim = GetComponent<ElvizoAnim>();
		refreshLootboxAmountText();
		openParticles.Stop();
		normalMaterial = toColorMeshes[0].sharedMaterial;
		dropObjectSkin.SetActive(value: false);
		dropObjectHorn.SetActive(value: false);
		dropObjectHorn.transform.position = dropPosDown.position;
		dropObjectSkin.transform.position = dropPosDown.position;
		animBackButton.LocalPosition = backButtonInvisible.localPosition;
		for (int i = 0; i < Skins.Inst.skins.Length; i++)
		{
			if (!Inventory.OwnsSkin(i) && !Skins.Inst.skins[i].exclusiveSeasonPass)
			{
				itemsToDrop.Add(new DroppedItem(i, -1));
			}
		}
		for (int j = 0; j < Horns.Inst.horns.Length; j++)
		{
			if (!Inventory.OwnsHorn(j) && !Horns.Inst.horns[j].exclusiveSeasonPass && !Horns.Inst.horns[j].copyrightDeactivated)
			{
				itemsToDrop.Add(new DroppedItem(-1, j));
			}
		}
	}

	/// <summary>
	/// Works in two phases. A click while zoomed in with boxes left and a non-empty pool opens one
	/// box. A click while a drop is still rising sends it away instead. In any other state the
	/// click does nothing.
	/// </summary>
	public void OpenLootboxClick()
	{
		if (Inventory.Lootboxes > 0 && !isFlyingUp && zoomedIn && itemsToDrop.Count > 0)
		{
			// The box is spent before the drop is drawn; with an empty pool no box is opened.
			Inventory.Lootboxes--;
			refreshLootboxAmountText();
			DroppedItem droppedItem = generateDrop();
			if (droppedItem.skinID != -1)
			{
				Inventory.SetSkinOwned(droppedItem.skinID);
				if (instHatTrans != null)
				{
					UnityEngine.Object.Destroy(instHatTrans.gameObject);
					instHatTrans = null;
				}
				dropObjectSkin.SetActive(value: true);
				dropObjectHorn.SetActive(value: false);
				// The same skin drop object is reused each time; only its material changes to the
				// dropped skin's material.
				dropObjectSkin.GetComponentInChildren<MeshRenderer>().sharedMaterial = Skins.Inst.skins[droppedItem.skinID].skinMaterial;
				if (Skins.Inst.skins[droppedItem.skinID].prefabHat != null)
				{
					// The hat starts at zero scale and is parented to the drop object. Update
					// grows it during the second half of the rise.
					GameObject hat = UnityEngine.Object.Instantiate(Skins.Inst.skins[droppedItem.skinID].prefabHat, dropObjectSkin.transform);
					hat.transform.position = dropObjectSkin.transform.position;
					hat.transform.localScale = Vector3.zero;
					hat.transform.rotation = Quaternion.identity;
					instHatTrans = hat.transform;
				}
				skinList.RefreshPanel(droppedItem.skinID);
			}
			else if (droppedItem.hornID != -1)
			{
				Inventory.SetHornOwned(droppedItem.hornID);
				if (instHatTrans != null)
				{
					UnityEngine.Object.Destroy(instHatTrans.gameObject);
					instHatTrans = null;
				}
				dropObjectSkin.SetActive(value: false);
				dropObjectHorn.SetActive(value: true);
				// The sound ID is 10000 plus the horn index.
				AudioManager.Play(10000 + droppedItem.hornID, looping: false, 1f, 2.8f, is3D: false, Vector3.zero, "HORN_SOUND");
				hornList.RefreshPanel(droppedItem.hornID);
			}
			// Resetting to 0 restarts the rise from dropPosDown, even if an earlier drop was still
			// fading.
			flyUpS = 0f;
			isFlyingUp = true;
		}
		else if (isFlyingUp)
		{
			// Clearing isFlyingUp makes Update count flyUpS back down. The objects are hidden once
			// it reaches 0, while the fly-away moves them toward dropPosUpPanel.
			flyingAway = true;
			flyAwayS = 0f;
			openParticles.Stop();
			isFlyingUp = false;
		}
	}

	private void refreshLootboxAmountText()
	{
		if (Inventory.Lootboxes > 0)
		{
			textMeshLootboxesTop.text = GenLanguage.Translate("CUBEBOXES");
			textMeshLootboxesAmount.text = Inventory.Lootboxes.ToString();
		}
		else
		{
			textMeshLootboxesTop.text = GenLanguage.Translate("Get Cubeboxes");
			textMeshLootboxesAmount.text = "";
		}
	}

	/// <summary>
	/// Same as ZoomIn, but passes 0.5 to the camera move. Both do nothing when no boxes are left,
	/// so the open phase can only be reached with a box in hand.
	/// </summary>
	public void ZoomInFast()
	{
		if (Inventory.Lootboxes > 0)
		{
			zoomedIn = true;
			menuCamMovement.MoveTo(5, 0.5f);
			selfElvizoAnim.Position = selfPosBack.position;
			selfElvizoAnim.Rotation = selfPosBack.rotation.eulerAngles;
			animBackButton.LocalPosition = backButtonVisible.localPosition;
		}
	}

	public void ZoomIn()
	{
		if (Inventory.Lootboxes > 0)
		{
			zoomedIn = true;
			menuCamMovement.MoveTo(5);
			selfElvizoAnim.Position = selfPosBack.position;
			selfElvizoAnim.Rotation = selfPosBack.rotation.eulerAngles;
			animBackButton.LocalPosition = backButtonVisible.localPosition;
		}
	}

	public void ZoomOut()
	{
		// A drop that is still rising is sent away first. OpenLootboxClick takes its second branch
		// here because isFlyingUp is true.
		if (isFlyingUp)
		{
			OpenLootboxClick();
		}
		zoomedIn = false;
		selfElvizoAnim.Position = selfPosFront.position;
		selfElvizoAnim.Rotation = selfPosFront.rotation.eulerAngles;
		animBackButton.LocalPosition = backButtonInvisible.localPosition;
	}

	private void playEffectsDelayed()
	{
		openParticles.Play();
		AudioManager.Play("LootBoxPlop", looping: false, 1f, 0.2f);
	}

	/// <summary>
	/// Picks a uniform random entry and removes it, so later draws this session skip it.
	/// Random.Range's upper bound is exclusive, and callers check that Count is above 0.
	/// </summary>
	private DroppedItem generateDrop()
	{
		int index = UnityEngine.Random.Range(0, itemsToDrop.Count);
		DroppedItem result = itemsToDrop[index];
		itemsToDrop.RemoveAt(index);
		return result;
	}

	/// <summary>
	/// Any command grants one box; the command name and args are not read.
	/// </summary>
	public void CommandExecute(string command, string[] args)
	{
		Inventory.Lootboxes++;
		refreshLootboxAmountText();
	}

	public void RefreshLootboxText()
	{
		refreshLootboxAmountText();
	}

	private void Update()
	{
		// The material is re-checked only when hovering starts or stops. If the box count changes
		// while the cursor stays over the box, the current material stays until the next hover
		// change.
		if ((panelClickOpenLootbox.IsCursorOver || panelZoom.IsCursorOver) != wasCursorOver)
		{
			bool isHighlighted = panelClickOpenLootbox.IsCursorOver || panelZoom.IsCursorOver;
			if (Inventory.Lootboxes == 0 && !isFlyingUp)
			{
				isHighlighted = false;
			}
			for (int i = 0; i < toColorMeshes.Length; i++)
			{
				toColorMeshes[i].sharedMaterial = (isHighlighted ? materialHighlighted : normalMaterial);
			}
			wasCursorOver = panelClickOpenLootbox.IsCursorOver || panelZoom.IsCursorOver;
		}
		if (isFlyingUp)
		{
			// Dividing by flyUpTime gives the rise a length of flyUpTime seconds. With flyUpTime 1
			// at 60 fps, each frame adds about 0.0167.
			flyUpS += Time.deltaTime / flyUpTime;
			flyUpS = Mathf.Clamp(flyUpS, 0f, 1f);
			dropObjectHorn.transform.position = Vector3.Lerp(dropPosDown.position, dropPosUp.position, animCurveFlyUp.Evaluate(flyUpS));
			dropObjectSkin.transform.position = Vector3.Lerp(dropPosDown.position, dropPosUp.position, animCurveFlyUp.Evaluate(flyUpS));
			if (instHatTrans != null)
			{
				// Maps the rise onto the hat's growth so the hat stays at 0 for the first half.
				// For example, flyUpS 0.75 gives 0.75*2-1 = 0.5, so the hat scale is the curve's
				// value at 0.5.
				float hatScale = animCurveFlyUp.Evaluate(Mathf.Clamp(flyUpS * 2f - 1f, 0f, 1f));
				instHatTrans.localScale = new Vector3(hatScale, hatScale, hatScale);
			}
		}
		else
		{
			// When idle, this keeps flyUpS at 0 and the drop objects hidden every frame. After a
			// drop, it hides them about flyUpS × flyUpTime seconds after the rise stops.
			flyUpS -= Time.deltaTime / flyUpTime;
			flyUpS = Mathf.Clamp(flyUpS, 0f, 1f);
			if (flyUpS <= 0f)
			{
				dropObjectSkin.SetActive(value: false);
				dropObjectHorn.SetActive(value: false);
				if (instHatTrans != null)
				{
					UnityEngine.Object.Destroy(instHatTrans.gameObject);
					instHatTrans = null;
				}
			}
		}
		if (flyingAway)
		{
			flyAwayS += Time.deltaTime / flyAwayTime;
			flyAwayS = Mathf.Clamp(flyAwayS, 0f, 1f);
			dropObjectHorn.transform.position = Vector3.Lerp(dropPosUp.position, dropPosUpPanel.position, animCurveFlyAway.Evaluate(flyAwayS));
			dropObjectSkin.transform.position = Vector3.Lerp(dropPosUp.position, dropPosUpPanel.position, animCurveFlyAway.Evaluate(flyAwayS));
			if (flyAwayS >= 1f)
			{
				flyingAway = false;
				// Returns both objects to the bottom point so the next rise starts from the box.
				dropObjectHorn.transform.position = dropPosDown.position;
				dropObjectSkin.transform.position = dropPosDown.position;
				if (instHatTrans != null)
				{
					UnityEngine.Object.Destroy(instHatTrans.gameObject);
					instHatTrans = null;
				}
			}
		}
		// Spinning runs every frame, including while the objects are hidden.
		dropObjectHorn.transform.Rotate(hornDropRotationSpeeds * Time.deltaTime, Space.Self);
		dropObjectSkin.transform.Rotate(skinDropRotationSpeeds * Time.deltaTime, Space.Self);
	}
}
/// <summary>
/// One pool entry: a skin index with hornID -1, or a horn index with skinID -1. OpenLootboxClick
/// checks skinID first.
/// </summary>
public class DroppedItem
{
	public int skinID = -1;

	public int hornID = -1;

	public DroppedItem(int skinID, int hornID)
	{
		this.skinID = skinID;
		this.hornID = hornID;
	}
}
