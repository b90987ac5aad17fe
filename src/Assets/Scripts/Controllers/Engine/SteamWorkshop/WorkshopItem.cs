/*
 * Represents one Steam Workshop item: its id, preview URL, install folder, a simplified state and
 * whether the current user owns it. Building one registers Steam callbacks and call results that
 * only log what they receive. SetCurrentState turns Steam's install flags plus a check for a
 * "level" file in the install folder into NeedDownload, Downloaded or Error, and it subscribes or
 * unsubscribes the item as part of that.
 */
using System.IO;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine.SteamWorkshop
{
    public class WorkshopItem
    {
        /// <summary>
        /// Values start at 1, so a field that was never set (0) matches none of them.
        /// </summary>
        public enum WorkshopItemStateE
        {
            Undefined = 1,
            NeedDownload = 2,
            Downloaded = 3,
            Error = 4,
        };

        /// <summary>
        /// Kept in fields so that the registrations stay referenced as long as the item does; the
        /// handlers log every event of their type without checking the item id.
        /// </summary>
        private Callback<DownloadItemResult_t> m_DownloadItemResult;
        private Callback<ItemInstalled_t> m_ItemInstalled;

        private CallResult<RemoteStorageSubscribePublishedFileResult_t> OnRemoteStorageSubscribePublishedFileResultCallResult;
        private CallResult<RemoteStorageUnsubscribePublishedFileResult_t> OnRemoteStorageUnsubscribePublishedFileResultCallResult;

        public PublishedFileId_t publishedFileId;
        public string itemPath = string.Empty;
        public string itemPrewiewPath = string.Empty;
        public WorkshopItemStateE currentState;
        public bool canEdit;

        /// <summary>
        /// Only the id and preview path are set here; itemPath, currentState and canEdit keep their
        /// defaults until SetCurrentState and CheckCanEdit are called.
        /// </summary>
        public WorkshopItem(PublishedFileId_t publishedFileId, string itemPrewiewPath)
        {
            this.publishedFileId = publishedFileId;
            this.itemPrewiewPath = itemPrewiewPath;

            m_DownloadItemResult = Callback<DownloadItemResult_t>.Create(OnDownloadItemResult);
            m_ItemInstalled = Callback<ItemInstalled_t>.Create(OnItemInstalled);

            OnRemoteStorageSubscribePublishedFileResultCallResult = CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create(OnRemoteStorageSubscribePublishedFileResult);
            OnRemoteStorageUnsubscribePublishedFileResultCallResult = CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create(OnRemoteStorageUnsubscribePublishedFileResult);
        }

        public void SetCurrentState(EItemState state, string path)
        {
            // When path is null, the earlier itemPath (initially empty) is kept and used for the
            // file check below.
            if (path!=null)
                itemPath = path;
            // An installed item is treated as broken when its folder has no "level" file directly
            // inside it.
            bool failed = !File.Exists(Path.Combine(itemPath, "level"));

            // Every call asks Steam to subscribe to the item, then the state starts at
            // NeedDownload and stays there unless the installed flag is set.
            currentState = WorkshopItemStateE.NeedDownload;
            SubscribeItem();
            if (((state & EItemState.k_EItemStateInstalled) == EItemState.k_EItemStateInstalled) && !failed)
                currentState = WorkshopItemStateE.Downloaded;
            // Installed but missing the "level" file: the state becomes Error and the subscription
            // requested above is dropped again.
            if ((((state & EItemState.k_EItemStateInstalled) == EItemState.k_EItemStateInstalled)) && failed)
            {
                currentState = WorkshopItemStateE.Error;
                UnsubscribeItem();
            }
            Debug.Log("["+ publishedFileId +"] state="+ state +" curstate="+currentState);
        }

        public void CheckCanEdit(ulong owner)
        {
            // Only ever sets canEdit to true; if the owner differs, the earlier value is left as
            // it was.
            if (SteamUser.GetSteamID() == (CSteamID)owner)
                canEdit = true;
        }

        public void SubscribeItem()
        {
            Debug.Log("SubscribeItem");
            SteamAPICall_t hSteamAPICall = SteamUGC.SubscribeItem(publishedFileId);
            OnRemoteStorageSubscribePublishedFileResultCallResult.Set(hSteamAPICall);
        }

        public void UnsubscribeItem()
        {
            SteamAPICall_t hSteamAPICall = SteamUGC.UnsubscribeItem(publishedFileId);
            OnRemoteStorageUnsubscribePublishedFileResultCallResult.Set(hSteamAPICall);
        }

        private void OnRemoteStorageSubscribePublishedFileResult(RemoteStorageSubscribePublishedFileResult_t pCallback, bool bIOFailure)
        {
            Debug.Log("OnRemoteStorageSubscribePublishedFileResult [" + RemoteStorageSubscribePublishedFileResult_t.k_iCallback + " - RemoteStorageSubscribePublishedFileResult] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId);
        }

        private void OnRemoteStorageUnsubscribePublishedFileResult(RemoteStorageUnsubscribePublishedFileResult_t pCallback, bool bIOFailure)
        {
            Debug.Log("[OnRemoteStorageUnsubscribePublishedFileResult" + RemoteStorageUnsubscribePublishedFileResult_t.k_iCallback + " - RemoteStorageUnsubscribePublishedFileResult] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId);
        }

        private void OnDownloadItemResult(DownloadItemResult_t pCallback)
        {
            Debug.Log("OnDownloadItemResult [" + DownloadItemResult_t.k_iCallback + " - DownloadItemResult_t] - " + pCallback.m_unAppID + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_eResult);

        }

        private void OnItemInstalled(ItemInstalled_t pCallback)
        {
            Debug.Log("OnItemInstalled [" + ItemInstalled_t.k_iCallback + " - ItemInstalled_t] - " + pCallback.m_unAppID + " -- " + pCallback.m_nPublishedFileId);
        }
    }
}
