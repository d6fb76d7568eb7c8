/*
 * Lets the player pick a custom map file (.crm) and publish or update it as a Steam Workshop item.
 * Update polls the path field every 0.25 s; a changed path clears the current map, and
 * refreshMapPath parses the new file. A map already marked as published goes straight to the
 * metadata panel; otherwise SteamUGC.CreateItem runs, and OnItemCreatedMethod stores the returned
 * file ID before showing the panel. UploadToWorkshopClick writes the metadata back into the map
 * file, stages a copy plus an optional preview image on disk and submits the update.
 * OnItemUpdatedMethod then hides the spinner, reports the result and deletes the preview file.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Steamworks;

public class MainMenuWorkshop : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ElvizoAnim animPanel;
    [SerializeField] private Transform posVisible;
    [SerializeField] private Transform posInvisible;
    [SerializeField] private ElvizoMenuInputField inputFieldPath;
    [SerializeField] private ElvizoAnim textError;
    [SerializeField] private ElvizoAnim loadingAnim;
    [SerializeField] private Transform loadingAnimPosVis;
    [SerializeField] private Transform loadingAnimPosInvis;

    [SerializeField] private ElvizoAnim metadataPanel;
    [SerializeField] private Transform metadataPanelPosVis;
    [SerializeField] private Transform metadataPanelPosInvis;
    [SerializeField] private ElvizoMenuInputField inputFieldTitle;
    [SerializeField] private ElvizoMenuInputField inputFieldDescription;
    [SerializeField] private TextMeshPro textUploadButton;
    [SerializeField] private MeshRenderer meshRendererImagePreview;
    [SerializeField] private GameObject buttonImagePreviewText;
    [SerializeField] private ElvizoMenuButton buttonUpload;
    [SerializeField] private ElvizoAnim loadingAnimUploading;
    [SerializeField] private Transform loadingAnimPosVisUploading;
    [SerializeField] private Transform loadingAnimPosInvisUploading;
    [SerializeField] private ElvizoAnim textSuccess;

    /// <summary>
    /// Steam app id of the game.
    /// </summary>
    private const uint STEAM_APP_ID = 0; // placeholder

    /// <summary>
    /// Callback object used when an item is created.
    /// </summary>
    protected CallResult<CreateItemResult_t> OnItemCreated;
    /// <summary>
    /// Callback object used when an item has been submitted and uploaded.
    /// </summary>
    protected CallResult<SubmitItemUpdateResult_t> OnItemUpdated;


    void Start() {
        // Clears both the label and the animation's own Text, so neither shows a stale message.
        textError.GetComponent<TextMeshPro>().text = "";
        textError.Text = "";

        textSuccess.GetComponent<TextMeshPro>().text = "";
        textSuccess.Text = "";

        // The call results are only created when Steam is initialized; otherwise OnItemCreated and
        // OnItemUpdated stay null.
        if (SteamManager.Initialized) {
            OnItemCreated = CallResult<CreateItemResult_t>.Create(OnItemCreatedMethod);
            OnItemUpdated = CallResult<SubmitItemUpdateResult_t>.Create(OnItemUpdatedMethod);
        }

        // Both spinners and the metadata panel start at their hidden local positions.
        loadingAnim.LocalPosition = loadingAnimPosInvis.localPosition;
        loadingAnimUploading.LocalPosition = loadingAnimPosInvisUploading.localPosition;
        metadataPanel.LocalPosition = metadataPanelPosInvis.localPosition;

        // Reset image preview texture to emtpy (because it's shared among the scene)
        meshRendererImagePreview.sharedMaterial = new Material(meshRendererImagePreview.sharedMaterial);
        // The hint text over the preview is shown while no image is set.
        buttonImagePreviewText.SetActive(true);
        meshRendererImagePreview.sharedMaterial.mainTexture = null;

        inputFieldTitle.Text = "";
        inputFieldDescription.Text = "";

        // Upload starts enabled; it is disabled only while a submit is in flight.
        buttonUpload.IsDisabled = false;
    }

    /// <summary>
    /// Last path text seen by Update, used to detect edits.
    /// </summary>
    private string oldInputFieldString = "";
    void Update() {
        // Polling is paused while a Steam call is pending, so the current map isn't swapped out
        // before its callback arrives.
        if (!isUploading && !waitingForSteam) {
            float checkInputInterval = 0.25f;

            // Only update the map path when the user typed text fro a while
            checkTextCounter += Time.deltaTime;
            // At 60 fps the counter passes 0.25 after about 15 frames, so a path being typed is
            // re-parsed at most about four times a second.
            if (checkTextCounter >= checkInputInterval) {
                checkTextCounter = 0;
                if (oldInputFieldString != inputFieldPath.Text) {
                    oldInputFieldString = inputFieldPath.Text;

                    // Hide metadata panel (since the map has been reset or changed)
                    if (curCustomMap != null) {
                        // Dropping the map and hiding the metadata panel means later edits can't
                        // be saved into the previous file.
                        curCustomMap = null;

                        metadataPanel.LocalPosition = metadataPanelPosInvis.localPosition;
                    }

                    refreshMapPath();
                }
            }
        }
    }

    public bool IsPanelVisible { get; protected set; } = false;
    public void ShowPanel() {
        IsPanelVisible = true;

        animPanel.Position = posVisible.position;
    }

    public void HidePanel() {
        IsPanelVisible = false;

        animPanel.Position = posInvisible.position;
    }

    public void ButtonSelectMapFileClick() {
        // Opens a native dialog limited to single .crm files. The chosen path goes into the field
        // and is picked up by the next Update poll.
        string[] files = SFB.StandaloneFileBrowser.OpenFilePanel("Select custom map", "", new SFB.ExtensionFilter[] { new SFB.ExtensionFilter("Custom CR2 map files", "crm") }, false);

        // A cancelled dialog returns no paths and leaves the field unchanged.
        if (files.Length > 0) {
            inputFieldPath.Text = files[0];
        }
    }

    /// <summary>
    /// Map loaded from the path field; null when nothing valid is loaded, or once Update sees the
    /// path change.
    /// </summary>
    private CustomMap curCustomMap;

    private float checkTextCounter = 0;
    public void refreshMapPath() {
        // When called from Update, curCustomMap has already been cleared, so a missing file just
        // leaves no map loaded.
        if (File.Exists(inputFieldPath.Text)) {
            if (!waitingForSteam) {
                CustomMap customMap = CustomMapParser.Parse(inputFieldPath.Text);

                // A null parse result is reported as a faulty file, and curCustomMap stays as it
                // was.
                if (customMap == null) {
                    textError.Text = GenLanguage.Translate("Faulty map file");
                } else {
                    curCustomMap = customMap;
                    textError.Text = GenLanguage.Translate("");

                    if (customMap.IsAlreadyPublished) {
                        ///  Map is already published on workshop:
                        /// - Show map and already filled in textfields

                        showMetadataPanel();
                    } else {
                        // This blocks Update polling and further parsing until OnItemCreatedMethod
                        // runs.
                        waitingForSteam = true;
                        loadingAnim.LocalPosition = loadingAnimPosVis.localPosition;

                        /// Map is NOT already published on workshop:
                        /// - Create new workshop entry first and show textfields (since you can't edit metadata of workshop items that don't exist yet)
                        SteamAPICall_t handle = SteamUGC.CreateItem(new AppId_t(STEAM_APP_ID), Steamworks.EWorkshopFileType.k_EWorkshopFileTypeCommunity);
                        // Binds the pending call to the CallResult created in Start, so
                        // OnItemCreatedMethod receives the CreateItem result.
                        OnItemCreated.Set(handle);
                    }
                }
            }
        } else {
            textError.Text = GenLanguage.Translate("File doesn't exist");
        }
    }

    /// <summary>
    /// True between the CreateItem call and its result.
    /// </summary>
    private bool waitingForSteam = false;
    private void showMetadataPanel() {
        // Fills the panel from curCustomMap, so callers must set curCustomMap first.
        metadataPanel.LocalPosition = metadataPanelPosVis.localPosition;

        // Reset image preview texture to emtpy (because it's shared among the scene)
        buttonImagePreviewText.SetActive(true);
        meshRendererImagePreview.sharedMaterial.mainTexture = null;

        // Load image preview
        if (curCustomMap.ImageFilepath.Length > 0 && File.Exists(curCustomMap.ImageFilepath)) {
            buttonImagePreviewText.SetActive(false);

            var fileData = File.ReadAllBytes(curCustomMap.ImageFilepath);
            // The 2x2 size is only initial; LoadImage resizes the texture to the image's
            // dimensions.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
            meshRendererImagePreview.sharedMaterial.mainTexture = tex;
        }

        inputFieldTitle.Text = curCustomMap.WorkshopTitle;
        inputFieldDescription.Text = curCustomMap.WorkshopDescription;

        // The button label follows whether the map already counts as published.
        textUploadButton.text = curCustomMap.IsAlreadyPublished ? "Update" : "Upload";
    }

    private void OnItemCreatedMethod(CreateItemResult_t param, bool bIOFailure) {
        // The wait flag is cleared first so that Update resumes polling whatever the result.
        waitingForSteam = false;
        loadingAnim.LocalPosition = loadingAnimPosInvis.localPosition;

        // Either outcome is shown in the error label.
        if (param.m_eResult == EResult.k_EResultOK) {
            textError.Text = GenLanguage.Translate("Success");
        } else {
            textError.Text = param.m_eResult.ToString();
        }

        // The returned ID is stored on the map so UploadToWorkshopClick can open an update on this
        // item.
        curCustomMap.PublishFieldID = param.m_nPublishedFileId.m_PublishedFileId;

        showMetadataPanel();
    }

    public void UploadToWorkshopClick() {
        // The edited title and description are saved and the map is marked published before it is
        // written back. Reopening this file later therefore skips CreateItem and goes straight to
        // the metadata panel.
        curCustomMap.WorkshopTitle = inputFieldTitle.Text;
        curCustomMap.WorkshopDescription = inputFieldDescription.Text;
        
        curCustomMap.IsAlreadyPublished = true;

        // Overwrite original .crm file (containing metadata)
        CustomMapParser.WriteToFile(curCustomMap, curCustomMap.Filepath);


        // Upload button
        UGCUpdateHandle_t updateHandle = SteamUGC.StartItemUpdate(new AppId_t(STEAM_APP_ID), new PublishedFileId_t(curCustomMap.PublishFieldID));

        // Title and description are attached to the update handle opened for the stored published
        // file ID.
        SteamUGC.SetItemTitle(updateHandle, curCustomMap.WorkshopTitle);
        SteamUGC.SetItemDescription(updateHandle, curCustomMap.WorkshopDescription);

        // Folder containing upload content
        if (Directory.Exists("./workshop_upload")) {
            Directory.Delete("./workshop_upload", true);
        }
        Directory.CreateDirectory("./workshop_upload");
        CustomMapParser.WriteToFile(curCustomMap, "./workshop_upload/cm.crm");

        // Steam is given an absolute path; the relative path resolves against the process's
        // working directory.
        SteamUGC.SetItemContent(updateHandle, Path.GetFullPath("./workshop_upload"));

        // The preview is whatever texture sits on the shared material, either loaded from the
        // map's image path or picked through ButtonSelectImageClick.
        Texture2D previewTexture = (Texture2D)meshRendererImagePreview.sharedMaterial.mainTexture;
        if (previewTexture != null) {
            // Scaled to 640x360 and written as a PNG that OnItemUpdatedMethod deletes afterwards.
            Texture2D scaledTexture = scaleTexture(previewTexture, 640, 360);
            byte[] bytesImage = scaledTexture.EncodeToPNG();
            File.WriteAllBytes("./workshop_preview.png", bytesImage);

            SteamUGC.SetItemPreview(updateHandle, Path.GetFullPath("./workshop_preview.png"));
        }


        // The spinner shows, isUploading pauses path polling, and the button is disabled so a
        // second submit can't start before the result arrives.
        loadingAnimUploading.LocalPosition = loadingAnimPosVisUploading.localPosition;
        isUploading = true;
        buttonUpload.IsDisabled = true;

        // Submitted with an empty change note; OnItemUpdatedMethod receives the result.
        SteamAPICall_t handleUpload = SteamUGC.SubmitItemUpdate(updateHandle, "");
        OnItemUpdated.Set(handleUpload);
    }

    public void ButtonSelectImageClick() {
        // Same dialog as for maps, but filtered to jpg, jpeg and png.
        string[] files = SFB.StandaloneFileBrowser.OpenFilePanel("Select custom map", "", new SFB.ExtensionFilter[] { new SFB.ExtensionFilter("Image file", "jpg", "jpeg", "png") }, false);

        if (files.Length > 0) {
            var fileData = File.ReadAllBytes(files[0]);
            var tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
            meshRendererImagePreview.sharedMaterial.mainTexture = tex;

            buttonImagePreviewText.SetActive(false);

            // The image path is stored on the map, so it is saved into the .crm on the next upload
            // and reloaded by showMetadataPanel.
            curCustomMap.ImageFilepath = files[0];
        } else {
            // Cancelling the dialog clears the preview, so the next upload sets no preview image.
            buttonImagePreviewText.SetActive(true);
            meshRendererImagePreview.sharedMaterial.mainTexture = null;
        }
    }

    private bool isUploading = false;
    private void OnItemUpdatedMethod(SubmitItemUpdateResult_t param, bool bIOFailure) {
        loadingAnimUploading.LocalPosition = loadingAnimPosInvisUploading.localPosition;

        isUploading = false;
        buttonUpload.IsDisabled = false;

        // The map stays marked published; showMetadataPanel refreshes the fields and switches the
        // button label to Update.
        curCustomMap.IsAlreadyPublished = true;

        showMetadataPanel();

        // The message stays 4 s for success or failure and 10 s for the legal-agreement notice.
        if (param.m_eResult == EResult.k_EResultOK) {
            textSuccess.Text = GenLanguage.Translate("Success");
            Invoke(nameof(delayedResetSuccessText), 4);
        } else if (param.m_bUserNeedsToAcceptWorkshopLegalAgreement) {
            textSuccess.Text = GenLanguage.Translate("Please accept steam workshop legal agreement");
            Invoke(nameof(delayedResetSuccessText), 10);
        } else {
            textSuccess.Text = GenLanguage.Translate("Failed");
            Invoke(nameof(delayedResetSuccessText), 4);
        }
        Debug.Log(param.m_eResult.ToString());
        Debug.Log(param.m_bUserNeedsToAcceptWorkshopLegalAgreement.ToString());

        // The preview PNG is removed once the submission has reported back.
        if (File.Exists("./workshop_preview.png")) {
             File.Delete("./workshop_preview.png");
        }
    }

    private void delayedResetSuccessText() {
        textSuccess.Text = "";
    }

    /// <summary>
    /// Resamples by bilinear sampling at normalized coordinates. For 640x360, pixel index 1285
    /// gives column 1285 % 640 = 5 and row floor(1285 / 640) = 2, sampled at u = 5/640, v = 2/360.
    /// Only mip level 0 is written; Apply then recalculates the other mip levels.
    /// </summary>
    private Texture2D scaleTexture(Texture2D source, int targetWidth, int targetHeight) {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        float incX = (1.0f / targetWidth);
        float incY = (1.0f / targetHeight);
        for (int px = 0; px < rpixels.Length; px++) {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
        }

        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }
}
