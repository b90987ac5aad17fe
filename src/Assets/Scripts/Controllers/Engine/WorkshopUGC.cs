/*
 * Queries the Steam Workshop for this app's ready-to-use items and builds a WorkshopItem for each
 * result. Load registers the call results and sends the first page of a query ordered by
 * publication date. When Steam reports that the query is done, the handler records the user's
 * subscribed item ids, turns each readable result into a WorkshopItem with its owner check and
 * install state applied, and then releases the query handle. Several handlers only log the data
 * they get from Steam.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Engine.SteamWorkshop;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    public class WorkshopUGC : MonoBehaviour
    {
        private UGCQueryHandle_t m_UGCQueryHandle;

        private CallResult<SteamUGCQueryCompleted_t> OnSteamUGCQueryCompletedCallResult;
        private CallResult<SteamUGCRequestUGCDetailsResult_t> OnSteamUGCRequestUGCDetailsResultCallResult;

        
        /// <summary>
        /// Both lists are created in Load, so they are null until it has run.
        /// </summary>
        private List<WorkshopItem> workshopItems;
        private List<PublishedFileId_t> subscribedItems;

        public void Init()
        {
        }

        public void Load()
        {
            // The call results are created in Load rather than in Init, so Load must be called
            // before any query result can be handled.
            OnSteamUGCQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryCompleted);
            OnSteamUGCRequestUGCDetailsResultCallResult = CallResult<SteamUGCRequestUGCDetailsResult_t>.Create(OnSteamUGCRequestUGCDetailsResult);

            // The final argument asks for page 1 only, so at most one page of results is handled.
            m_UGCQueryHandle = SteamUGC.CreateQueryAllUGCRequest(EUGCQuery.k_EUGCQuery_RankedByPublicationDate, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items_ReadyToUse, AppId_t.Invalid, SteamUtils.GetAppID(), 1);
            SteamAPICall_t mSteamAPICall = SteamUGC.SendQueryUGCRequest(m_UGCQueryHandle);
            OnSteamUGCQueryCompletedCallResult.Set(mSteamAPICall);

            // The lists are assigned after the request is sent but in the same call, before Steam
            // can deliver the completion handler that fills subscribedItems.
            workshopItems = new List<WorkshopItem>();
            subscribedItems = new List<PublishedFileId_t>();
        }

        void OnSteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
        {
            Debug.Log("[" + SteamUGCQueryCompleted_t.k_iCallback + " - SteamUGCQueryCompleted_t] - " + pCallback.m_handle + " -- " + pCallback.m_eResult + " -- " + pCallback.m_unNumResultsReturned + " -- " + pCallback.m_unTotalMatchingResults + " -- " + pCallback.m_bCachedData);

            // Subscriptions are read before the items are built, and the handle is released only
            // after GetWorkshopItems has read every result from it.
            GetSubscribedItems();
            GetWorkshopItems(pCallback);
            SteamUGC.ReleaseQueryUGCRequest(m_UGCQueryHandle);
        }

        void GetWorkshopItems(SteamUGCQueryCompleted_t pCallback)
        {
            uint i;
            // Runs over the results on this page only (m_unNumResultsReturned), not over
            // m_unTotalMatchingResults.
            for (i = 0; i < pCallback.m_unNumResultsReturned; ++i)
            {
                SteamUGCDetails_t pDetails;
                bool isSuccess = SteamUGC.GetQueryUGCResult(m_UGCQueryHandle, i, out pDetails);
                // A result whose details cannot be read is skipped entirely.
                if (!isSuccess)
                    continue;

                string url;
                isSuccess = SteamUGC.GetQueryUGCPreviewURL(m_UGCQueryHandle, i, out url, 1024);

                // Items without a readable preview URL (up to 1024 characters) are also skipped,
                // so every item built here has a preview path.
                if (!isSuccess)
                    continue;
                
                // GetItemState returns raw flag bits; casting them to EItemState lets
                // SetCurrentState test the installed flag with a bitwise AND.
                EItemState itemState = (EItemState)SteamUGC.GetItemState(pDetails.m_nPublishedFileId);


                WorkshopItem workshopItem = new WorkshopItem(pDetails.m_nPublishedFileId, url);
                workshopItem.CheckCanEdit(pDetails.m_ulSteamIDOwner);
                ulong itemSizeOnDisk;
                string itemInstallFolder;
                uint punTimeStamp;
                // The return value is not checked: whatever folder comes back is passed on, and
                // SetCurrentState's "level" file check decides between Downloaded and Error.
                isSuccess = SteamUGC.GetItemInstallInfo(pDetails.m_nPublishedFileId, out itemSizeOnDisk, out itemInstallFolder, 1024, out punTimeStamp);
                workshopItem.SetCurrentState(itemState, itemInstallFolder);
            }
        }

        void GetSubscribedItems()
        {
            subscribedItems.Clear();
            // The array is sized from Steam's current count, and GetSubscribedItems reports how
            // many entries it actually filled.
            PublishedFileId_t[] pvecPublishedFileID = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
            uint cItems = SteamUGC.GetSubscribedItems(pvecPublishedFileID, (uint)pvecPublishedFileID.Length);
            // Bounded by both the reported count and the array length, so a reported count larger
            // than the array cannot read past its end.
            for (uint i = 0; i < cItems && i < pvecPublishedFileID.Length; ++i)
            {
                subscribedItems.Add(pvecPublishedFileID[i]);
            }
        }


        private void OnSteamUGCRequestUGCDetailsResult(SteamUGCRequestUGCDetailsResult_t pCallback, bool bIOFailure)
        {
            Debug.Log("[" + SteamUGCRequestUGCDetailsResult_t.k_iCallback + " - SteamUGCRequestUGCDetailsResult_t] - " + pCallback.m_details + " -- " + pCallback.m_bCachedData);
            Debug.Log(pCallback.m_details.m_nPublishedFileId + " -- " + pCallback.m_details.m_eResult + " -- " + pCallback.m_details.m_eFileType + " -- " + pCallback.m_details.m_nCreatorAppID + " -- " + pCallback.m_details.m_nConsumerAppID + " -- " + pCallback.m_details.m_rgchTitle + " -- " + pCallback.m_details.m_rgchDescription + " -- " + pCallback.m_details.m_ulSteamIDOwner + " -- " + pCallback.m_details.m_rtimeCreated + " -- " + pCallback.m_details.m_rtimeUpdated + " -- " + pCallback.m_details.m_rtimeAddedToUserList + " -- " + pCallback.m_details.m_eVisibility + " -- " + pCallback.m_details.m_bBanned + " -- " + pCallback.m_details.m_bAcceptedForUse + " -- " + pCallback.m_details.m_bTagsTruncated + " -- " + pCallback.m_details.m_rgchTags + " -- " + pCallback.m_details.m_hFile + " -- " + pCallback.m_details.m_hPreviewFile + " -- " + pCallback.m_details.m_pchFileName + " -- " + pCallback.m_details.m_nFileSize + " -- " + pCallback.m_details.m_nPreviewFileSize + " -- " + pCallback.m_details.m_rgchURL + " -- " + pCallback.m_details.m_unVotesUp + " -- " + pCallback.m_details.m_unVotesDown + " -- " + pCallback.m_details.m_flScore + " -- " + pCallback.m_details.m_unNumChildren);
        }

        private void OnDownloadItemResult(DownloadItemResult_t pCallback)
        {
            Debug.Log("OnDownloadItemResult [" + DownloadItemResult_t.k_iCallback + " - DownloadItemResult_t] - " + pCallback.m_unAppID + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_eResult);
            ulong SizeOnDisk;
            string Folder;
            uint punTimeStamp;
            // Reads the install folder and size of the item named in the event and prints them
            // together with whether the call succeeded.
            bool bResult = SteamUGC.GetItemInstallInfo(pCallback.m_nPublishedFileId, out SizeOnDisk, out Folder, 1024, out punTimeStamp);
            print("OnDownloadItemResult GetItemInstallInfo(m_PublishedFileId, out SizeOnDisk, out Folder, 1024, out punTimeStamp) : " + bResult + " -- " + SizeOnDisk +" -- "+ Folder +" -- "+ punTimeStamp);
        }
    }
}
