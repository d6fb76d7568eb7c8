/*
 * Loads a Steam Workshop map. If the item is installed, its cm.crm file is parsed into CustomMap.
 * Otherwise one download is requested, and Update calls DownloadMap again every ten seconds until
 * the install check succeeds.
 */
using Steamworks;
using UnityEngine;

public class WorkshopMap : MonoBehaviour
{

  private float checkForDownload = 0f;
  private ulong workshopItemID;

  // Update is called once per frame
  void Update()
  {
      // The countdown runs only while a download is pending; a successful install check stops the
      // retries.
      if (IsDownloading && checkForDownload > 0)
      {
          checkForDownload -= Time.deltaTime;
          if (checkForDownload <= 0)
          {
              DownloadMap(workshopItemID);
          }
      }
  }

  public bool IsDownloading
  {
    get; protected set;
  }

  public void DownloadMap(ulong workshopItemID)
  {
    this.workshopItemID = workshopItemID;
    ulong sizeOnDisk;
    string folder;
    uint timestamp;
    // The 1000000 argument is the maximum folder string length passed to Steamworks.
    bool isInstalled = SteamUGC.GetItemInstallInfo(new PublishedFileId_t(workshopItemID), out sizeOnDisk, out folder, 1000000, out timestamp);
    if (isInstalled)
    {
      Debug.Log("Installed: " + folder);
      CustomMap = CustomMapParser.Parse(folder+"\\cm.crm");
      IsDownloading = false;
      return;
    }
    else
    {
      Debug.Log("Waiting...");
      // The download is requested only once; later calls only check the install state again.
      if (!IsDownloading)
      {
        Debug.Log("Starting download");
        bool r = SteamUGC.DownloadItem(new PublishedFileId_t(workshopItemID), true);
        Debug.Log("Res: "+r);
        IsDownloading = true;
      }
    }
    checkForDownload = 10f;
  }

  public CustomMap CustomMap
  {
    get; protected set;
  }
}
