/*
 * Creates a Steam Workshop item for this app and then uploads content and metadata to it. Init
 * must run first, because it creates the CallResult objects that CreateItem and UpdateItem
 * register with. CreateItem is asynchronous: the new item id is stored only when
 * OnCreateItemResult runs. UpdateItem uses that id to start an update, fills in fixed title,
 * description, tags and visibility, points content and preview at files under the persistent data
 * folder, and submits the update.
 */
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    public class WorkshopCreateItem
    {
        private UGCQueryHandle_t m_UGCQueryHandle;
        private PublishedFileId_t m_PublishedFileId;
        private UGCUpdateHandle_t m_UGCUpdateHandle;

        private CallResult<CreateItemResult_t> OnCreateItemResultCallResult;

        /// <summary>
        /// Without this call both CallResult fields are still null, and CreateItem or UpdateItem
        /// would throw when they call Set on them.
        /// </summary>
        public void Init()
        {
            OnCreateItemResultCallResult = CallResult<CreateItemResult_t>.Create(OnCreateItemResult);

            OnSubmitItemUpdateResultCallResult = CallResult<SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdateResult);
        }

        public void CreateItem()
        {
            // Returns right away; the new item's id comes later through OnCreateItemResult.
            SteamAPICall_t hSteamAPICall = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeFirst);
            OnCreateItemResultCallResult.Set(hSteamAPICall);
        }

        public PublishedFileId_t GetPublishedFileId()
        {
            return m_PublishedFileId;
        }

        public void OnCreateItemResult(CreateItemResult_t pCallback, bool bIOFailure)
        {
            // The id is stored whatever m_eResult and bIOFailure say, and it is only logged for
            // inspection.
            m_PublishedFileId = pCallback.m_nPublishedFileId;
            Debug.Log("[" + CreateItemResult_t.k_iCallback + " - CreateItemResult_t] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
        }

        public void UpdateItem()
        {

            // An id of 0 means no create result has arrived yet, and then the fixed id written
            // here is updated instead.
            if (m_PublishedFileId.m_PublishedFileId == 0)
                m_PublishedFileId = (PublishedFileId_t)551132093ul;

            // All of the Set calls below apply to this update handle and take effect only when
            // SubmitItemUpdate is called with it.
            m_UGCUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), m_PublishedFileId);

            SteamUGC.SetItemTitle(m_UGCUpdateHandle, "This is a Test");
            SteamUGC.SetItemDescription(m_UGCUpdateHandle, "This is the test description.");
            SteamUGC.SetItemUpdateLanguage(m_UGCUpdateHandle, "english");
            SteamUGC.SetItemMetadata(m_UGCUpdateHandle, "This is the test metadata.");
            SteamUGC.SetItemVisibility(m_UGCUpdateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
            SteamUGC.SetItemTags(m_UGCUpdateHandle, new string[] { "Tag One", "Tag Two", "Test Tags", "Sorry" });
            // Content is the "level" folder under persistentDataPath/workshop/<id>, with
            // preview.jpg beside it; the id prints as its number, so these paths change with the
            // item.
            SteamUGC.SetItemContent(m_UGCUpdateHandle, Application.persistentDataPath + "/workshop/" + m_PublishedFileId + "/level");
            SteamUGC.SetItemPreview(m_UGCUpdateHandle, Application.persistentDataPath + "/workshop/" + m_PublishedFileId + "/preview.jpg");
            Debug.Log("path1=" + Application.persistentDataPath + "/workshop/" + m_PublishedFileId + "/level");
            Debug.Log("path2=" + Application.persistentDataPath + "/workshop/" + m_PublishedFileId + "/preview.jpg");

            // The upload outcome is only logged, in OnSubmitItemUpdateResult.
            SteamAPICall_t hSteamAPICall = SteamUGC.SubmitItemUpdate(m_UGCUpdateHandle, "Test Changenote");
            OnSubmitItemUpdateResultCallResult.Set(hSteamAPICall);

        }

        private CallResult<SubmitItemUpdateResult_t> OnSubmitItemUpdateResultCallResult;

        void OnSubmitItemUpdateResult(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
        {
            Debug.Log("[" + SubmitItemUpdateResult_t.k_iCallback + " - SubmitItemUpdateResult_t] - " + pCallback.m_eResult + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
        }
    }
}
