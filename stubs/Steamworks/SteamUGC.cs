// Stand-in for Steamworks.SteamUGC of the Steam client library's C# binding: the workshop
// (user-made content). Creating and updating an item succeeds through call results with a new
// published id; nothing is uploaded anywhere, and no workshop item is ever installed or downloaded.
namespace Steamworks
{
    public static class SteamUGC
    {
        private static ulong lastPublishedFileId = 0;

        private static ulong lastUpdateHandle = 0;

        /// <summary>
        /// Answers, through a CallResult&lt;CreateItemResult_t&gt;, k_EResultOK and a new id.
        /// </summary>
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            CreateItemResult_t result = new CreateItemResult_t();
            result.m_eResult = EResult.k_EResultOK;
            lock (CallbackDispatcher.Sync)
            {
                lastPublishedFileId++;
                result.m_nPublishedFileId = new PublishedFileId_t(lastPublishedFileId);
            }
            CallResult<CreateItemResult_t>.Post(call, result);
            return call;
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            lock (CallbackDispatcher.Sync)
            {
                lastUpdateHandle++;
                return new UGCUpdateHandle_t(lastUpdateHandle);
            }
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle)
        {
            return true;
        }

        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription)
        {
            return true;
        }

        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder)
        {
            return true;
        }

        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile)
        {
            return true;
        }

        /// <summary>
        /// Answers, through a CallResult&lt;SubmitItemUpdateResult_t&gt;, k_EResultOK.
        /// </summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            SteamAPICall_t call = CallbackDispatcher.NewCall();
            SubmitItemUpdateResult_t result = new SubmitItemUpdateResult_t();
            result.m_eResult = EResult.k_EResultOK;
            CallResult<SubmitItemUpdateResult_t>.Post(call, result);
            return call;
        }

        /// <summary>
        /// No item is installed: always false, with size 0, an empty folder and time 0.
        /// </summary>
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            punSizeOnDisk = 0;
            pchFolder = "";
            punTimeStamp = 0;
            return false;
        }

        /// <summary>
        /// No item can be downloaded: always false.
        /// </summary>
        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
        {
            return false;
        }
    }
}
