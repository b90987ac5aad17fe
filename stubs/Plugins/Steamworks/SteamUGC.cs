// Stand-in for Steamworks.NET's SteamUGC (the Workshop), not the library: a local Workshop kept
// in a folder on this machine, under UnityEngine.Application.persistentDataPath:
//   steam/workshop/<id>/item.json      the item's details (title, description, tags, owner, times ...)
//   steam/workshop/<id>/content/       a copy of the folder given to SetItemContent, made on submit
//   steam/workshop/<id>/preview<.ext>  a copy of the file given to SetItemPreview, made on submit
//   steam/installed/<id>/              the install folder: a copy of content/ while subscribed
// Queries list the items of steam/workshop; subscribing installs (copies) the item at once and
// unsubscribing removes the copy. The work is done when called; the results arrive through the
// CallResult/Callback handlers at the next SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Steamworks
{
    public static class SteamUGC
    {
        private const int ResultsPerPage = 50;

        private class Item
        {
            public ulong Id;
            public ulong Owner;
            public uint CreatorApp;
            public uint ConsumerApp;
            public EWorkshopFileType FileType;
            public string Title = string.Empty;
            public string Description = string.Empty;
            public string Language = string.Empty;
            public string Metadata = string.Empty;
            public ERemoteStoragePublishedFileVisibility Visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
            public List<string> Tags = new List<string>();
            public string Preview = string.Empty;
            public string ChangeNote = string.Empty;
            public uint TimeCreated;
            public uint TimeUpdated;
        }

        private class Update
        {
            public ulong Id;
            public string Title, Description, Language, Metadata, Content, Preview;
            public ERemoteStoragePublishedFileVisibility? Visibility;
            public List<string> Tags;
        }

        private class Query
        {
            public List<SteamUGCDetails_t> Details = new List<SteamUGCDetails_t>();
            public List<string> PreviewUrls = new List<string>();
            public uint Page;
            public bool ReadyToUseOnly;
        }

        private static ulong _nextHandle;
        private static readonly Dictionary<ulong, Update> _updates = new Dictionary<ulong, Update>();
        private static readonly Dictionary<ulong, Query> _queries = new Dictionary<ulong, Query>();

        private static string Root { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "steam"); } }
        private static string ItemFolder(ulong id) { return Path.Combine(Root, "workshop", id.ToString()); }
        private static string ContentFolder(ulong id) { return Path.Combine(ItemFolder(id), "content"); }
        private static string InstallFolder(ulong id) { return Path.Combine(Root, "installed", id.ToString()); }
        private static uint Now() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        private static Item Load(ulong id)
        {
            var file = Path.Combine(ItemFolder(id), "item.json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<Item>(File.ReadAllText(file)) : null;
        }

        private static void Save(Item item)
        {
            Directory.CreateDirectory(ItemFolder(item.Id));
            File.WriteAllText(Path.Combine(ItemFolder(item.Id), "item.json"), JsonConvert.SerializeObject(item, Formatting.Indented));
        }

        private static List<Item> AllItems()
        {
            var dir = Path.Combine(Root, "workshop");
            if (!Directory.Exists(dir)) return new List<Item>();
            var items = new List<Item>();
            foreach (var sub in Directory.GetDirectories(dir))
            {
                ulong id;
                if (!ulong.TryParse(Path.GetFileName(sub), out id)) continue;
                var item = Load(id);
                if (item != null) items.Add(item);
            }
            return items;
        }

        private static void CopyFolder(string from, string to)
        {
            if (Directory.Exists(to)) Directory.Delete(to, true);
            Directory.CreateDirectory(to);
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(to, Path.GetRelativePath(from, file)), true);
        }

        private static long FolderSize(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
        }

        // ---- creating and updating items ----

        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            ulong id = AllItems().Select(i => i.Id).DefaultIfEmpty(1000UL).Max() + 1;
            uint now = Now();
            Save(new Item
            {
                Id = id,
                Owner = SteamUser.GetSteamID().m_SteamID,
                CreatorApp = SteamUtils.GetAppID().m_AppId,
                ConsumerApp = nConsumerAppId.m_AppId,
                FileType = eFileType,
                TimeCreated = now,
                TimeUpdated = now
            });
            return Dispatcher.Post(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(id) });
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            var handle = ++_nextHandle;
            _updates[handle] = new Update { Id = nPublishedFileID.m_PublishedFileId };
            return new UGCUpdateHandle_t(handle);
        }

        private static bool Change(UGCUpdateHandle_t handle, Action<Update> change)
        {
            Update update;
            if (!_updates.TryGetValue(handle.m_UGCUpdateHandle, out update)) return false;
            change(update);
            return true;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return Change(handle, u => u.Title = pchTitle); }
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return Change(handle, u => u.Description = pchDescription); }
        public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage) { return Change(handle, u => u.Language = pchLanguage); }
        public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) { return Change(handle, u => u.Metadata = pchMetaData); }
        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { return Change(handle, u => u.Visibility = eVisibility); }
        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return Change(updateHandle, u => u.Tags = pTags.ToList()); }
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return Change(handle, u => u.Content = pszContentFolder); }
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return Change(handle, u => u.Preview = pszPreviewFile); }

        /// <summary>
        /// Applies the update: k_EResultFileNotFound (and nothing changes) when the item, the
        /// content folder or the preview file does not exist. Installed copies are refreshed.
        /// </summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            Update update;
            if (!_updates.TryGetValue(handle.m_UGCUpdateHandle, out update))
                return Dispatcher.Post(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultInvalidParam });
            _updates.Remove(handle.m_UGCUpdateHandle);
            var item = Load(update.Id);
            if (item == null || (update.Content != null && !Directory.Exists(update.Content))
                || (update.Preview != null && !File.Exists(update.Preview)))
                return Dispatcher.Post(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultFileNotFound });

            if (update.Title != null) item.Title = update.Title;
            if (update.Description != null) item.Description = update.Description;
            if (update.Language != null) item.Language = update.Language;
            if (update.Metadata != null) item.Metadata = update.Metadata;
            if (update.Visibility.HasValue) item.Visibility = update.Visibility.Value;
            if (update.Tags != null) item.Tags = update.Tags;
            if (update.Content != null) CopyFolder(update.Content, ContentFolder(item.Id));
            if (update.Preview != null)
            {
                if (item.Preview.Length > 0) File.Delete(Path.Combine(ItemFolder(item.Id), item.Preview));
                item.Preview = "preview" + Path.GetExtension(update.Preview);
                File.Copy(update.Preview, Path.Combine(ItemFolder(item.Id), item.Preview), true);
            }
            item.ChangeNote = pchChangeNote ?? string.Empty;
            item.TimeUpdated = Now();
            Save(item);
            var call = Dispatcher.Post(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultOK });
            if (Directory.Exists(InstallFolder(item.Id))) Install(item);
            return call;
        }

        // ---- queries ----

        /// <summary>All the local items, newest first; ReadyToUse lists only items with content.</summary>
        public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType,
            AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            var handle = ++_nextHandle;
            _queries[handle] = new Query
            {
                Page = Math.Max(1, unPage),
                ReadyToUseOnly = eMatchingeMatchingUGCTypeFileType == EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items_ReadyToUse
            };
            return new UGCQueryHandle_t(handle);
        }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            Query query;
            if (!_queries.TryGetValue(handle.m_UGCQueryHandle, out query))
                return Dispatcher.Post(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultInvalidParam });
            var matching = AllItems().Where(i => !query.ReadyToUseOnly || Directory.Exists(ContentFolder(i.Id)))
                .OrderByDescending(i => i.Id).ToList();
            query.Details.Clear();
            query.PreviewUrls.Clear();
            foreach (var item in matching.Skip((int)(query.Page - 1) * ResultsPerPage).Take(ResultsPerPage))
            {
                query.Details.Add(Details(item));
                query.PreviewUrls.Add(item.Preview.Length == 0 ? string.Empty
                    : "file://" + Path.Combine(ItemFolder(item.Id), item.Preview));
            }
            return Dispatcher.Post(new SteamUGCQueryCompleted_t
            {
                m_handle = handle,
                m_eResult = EResult.k_EResultOK,
                m_unNumResultsReturned = (uint)query.Details.Count,
                m_unTotalMatchingResults = (uint)matching.Count
            });
        }

        private static SteamUGCDetails_t Details(Item item)
        {
            return new SteamUGCDetails_t
            {
                m_nPublishedFileId = new PublishedFileId_t(item.Id),
                m_eResult = EResult.k_EResultOK,
                m_eFileType = item.FileType,
                m_nCreatorAppID = new AppId_t(item.CreatorApp),
                m_nConsumerAppID = new AppId_t(item.ConsumerApp),
                m_rgchTitle = item.Title,
                m_rgchDescription = item.Description,
                m_ulSteamIDOwner = item.Owner,
                m_rtimeCreated = item.TimeCreated,
                m_rtimeUpdated = item.TimeUpdated,
                m_eVisibility = item.Visibility,
                m_bAcceptedForUse = true,
                m_rgchTags = string.Join(",", item.Tags),
                m_pchFileName = string.Empty,
                m_nFileSize = (int)FolderSize(ContentFolder(item.Id)),
                m_nPreviewFileSize = item.Preview.Length == 0 ? 0 : (int)new FileInfo(Path.Combine(ItemFolder(item.Id), item.Preview)).Length,
                m_rgchURL = string.Empty
            };
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) { return _queries.Remove(handle.m_UGCQueryHandle); }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            Query query;
            pDetails = default(SteamUGCDetails_t);
            if (!_queries.TryGetValue(handle.m_UGCQueryHandle, out query) || index >= query.Details.Count) return false;
            pDetails = query.Details[(int)index];
            return true;
        }

        public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
        {
            Query query;
            pchURL = null;
            if (!_queries.TryGetValue(handle.m_UGCQueryHandle, out query) || index >= query.PreviewUrls.Count) return false;
            pchURL = query.PreviewUrls[(int)index];
            return true;
        }

        // ---- subscriptions and installs ----

        /// <summary>Subscribed and Installed while the item's install folder exists.</summary>
        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            return Directory.Exists(InstallFolder(nPublishedFileID.m_PublishedFileId))
                ? (uint)(EItemState.k_EItemStateSubscribed | EItemState.k_EItemStateInstalled)
                : (uint)EItemState.k_EItemStateNone;
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder,
            uint cchFolderSize, out uint punTimeStamp)
        {
            var folder = InstallFolder(nPublishedFileID.m_PublishedFileId);
            var item = Load(nPublishedFileID.m_PublishedFileId);
            if (item == null || !Directory.Exists(folder))
            {
                punSizeOnDisk = 0;
                pchFolder = null;
                punTimeStamp = 0;
                return false;
            }
            punSizeOnDisk = (ulong)FolderSize(folder);
            pchFolder = folder;
            punTimeStamp = item.TimeUpdated;
            return true;
        }

        public static uint GetNumSubscribedItems() { return (uint)SubscribedIds().Count; }

        /// <summary>Fills pvecPublishedFileID with up to cMaxEntries subscribed items and returns how many.</summary>
        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            var ids = SubscribedIds();
            uint count = (uint)Math.Min(Math.Min(ids.Count, cMaxEntries), pvecPublishedFileID.Length);
            for (int i = 0; i < count; i++) pvecPublishedFileID[i] = new PublishedFileId_t(ids[i]);
            return count;
        }

        private static List<ulong> SubscribedIds()
        {
            var dir = Path.Combine(Root, "installed");
            if (!Directory.Exists(dir)) return new List<ulong>();
            return Directory.GetDirectories(dir).Select(d => Path.GetFileName(d))
                .Select(n => { ulong id; return ulong.TryParse(n, out id) ? id : 0UL; })
                .Where(id => id != 0).OrderBy(id => id).ToList();
        }

        /// <summary>Subscribes and installs at once; ItemInstalled_t and DownloadItemResult_t follow the result.</summary>
        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            var item = Load(nPublishedFileID.m_PublishedFileId);
            if (item == null)
                return Dispatcher.Post(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = EResult.k_EResultFileNotFound, m_nPublishedFileId = nPublishedFileID });
            var call = Dispatcher.Post(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = nPublishedFileID });
            Install(item);
            return call;
        }

        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            var folder = InstallFolder(nPublishedFileID.m_PublishedFileId);
            bool subscribed = Directory.Exists(folder);
            if (subscribed) Directory.Delete(folder, true);
            return Dispatcher.Post(new RemoteStorageUnsubscribePublishedFileResult_t
            {
                m_eResult = subscribed ? EResult.k_EResultOK : EResult.k_EResultFail,
                m_nPublishedFileId = nPublishedFileID
            });
        }

        private static void Install(Item item)
        {
            var content = ContentFolder(item.Id);
            if (Directory.Exists(content)) CopyFolder(content, InstallFolder(item.Id));
            else
            {
                if (Directory.Exists(InstallFolder(item.Id))) Directory.Delete(InstallFolder(item.Id), true);
                Directory.CreateDirectory(InstallFolder(item.Id));
            }
            var id = new PublishedFileId_t(item.Id);
            var app = new AppId_t(item.ConsumerApp);
            Dispatcher.Broadcast(new ItemInstalled_t { m_unAppID = app, m_nPublishedFileId = id });
            Dispatcher.Broadcast(new DownloadItemResult_t { m_unAppID = app, m_nPublishedFileId = id, m_eResult = EResult.k_EResultOK });
        }
    }
}
