/*
 * Sorts the rules of an Outlook rule group into pre-utility, main and post-utility lists, and
 * builds lookup maps of which storages and folders must be scanned and which main rules apply to
 * each storage, folder or folder's items. The constructor does all the work. It walks the group's
 * rules in order, expands each main rule over the checked folder tree through the folder loader,
 * merges rule restrictions into one restriction, and can preload specific messages as items. The
 * four dictionaries are filled only during construction. The public getters then read them,
 * sorting results by path depth and name or by rule index.
 */
#region Using directives

using System;
using System.Collections.Generic;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook.Properties;
#endregion

namespace TordeLor.Engine.Component.Outlook {
    /// <summary>
    /// Loader for rule groups
    /// </summary>
    public class GroupLoader {
        #region Fields (14)

        /// <summary>
        /// Maps each storage to the set of folders the scan must visit; only the keys matter, since
        /// every stored value is true. Its key sets drive GetStorages and GetFolders.
        /// </summary>
        private Dictionary<IOutlookStorageInfo, Dictionary<IOutlookFolderInfo, bool>> m_folderProcessMap =
            new Dictionary<IOutlookStorageInfo, Dictionary<IOutlookFolderInfo, bool>>();

        /// <summary>
        /// Maps each storage to the Storage-type main rules that run on it, with no duplicates per
        /// storage.
        /// </summary>
        private Dictionary<IOutlookStorageInfo, List<IOutlookRule>> m_mapStorageRule =
            new Dictionary<IOutlookStorageInfo, List<IOutlookRule>>();

        /// <summary>
        /// Maps each folder to the Folder-type main rules that run on that folder.
        /// </summary>
        private Dictionary<IOutlookFolderInfo, List<IOutlookRule>> m_mapFolderRule =
            new Dictionary<IOutlookFolderInfo, List<IOutlookRule>>();

        /// <summary>
        /// Maps each folder to the main rules whose type is an item kind (mail, task, contact and
        /// so on) and that run on that folder's items.
        /// </summary>
        private Dictionary<IOutlookFolderInfo, List<IOutlookRule>> m_mapItemRule =
            new Dictionary<IOutlookFolderInfo, List<IOutlookRule>>();

        private IProgressControl m_progress;
        private List<IOutlookRule> m_lstPreUtils;
        private List<IOutlookRule> m_lstMainRules;
        private List<IOutlookRule> m_lstPostUtils;
        private IOutlookFolderLoader m_loader;
        private List<IOutlookItemInfo> m_lstItems;
        /// <summary>
        /// Starts as Unknown; the first main rule in the group fixes it.
        /// </summary>
        private OutlookItemType m_enmType = OutlookItemType.Unknown;
        /// <summary>
        /// Polled after each mapped storage or folder; when it returns true, mapping stops early
        /// and the maps hold only what was added so far.
        /// </summary>
        private CancellationPendingHandler CancellationPending;
        private IOutlookRestriction m_restriction;
        private OutlookExecutionContext m_context;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes an instance of the <see cref="GroupLoader" /> class
        /// </summary>
        public GroupLoader(IOutlookFolderLoader loader, OutlookExecutionContext context, IProgressControl progress, CancellationPendingHandler cancellationPending) {
            IOutlookRule rule = null;
            FolderLoader = loader;
            Context = context;
            m_progress = progress;
            CancellationPending = cancellationPending;
            IteratedType = OutlookItemType.Unknown;
            // Rules with no iterated type that come before the first main rule are pre-utilities;
            // after any main rule, such rules become post-utilities. Example: rules [U1, Mail1,
            // U2, Mail2, U3] give PreUtils [U1], MainRules [Mail1, Mail2], PostUtils [U2, U3].
            bool isPreUtils = true;
            foreach (IOutlookRule rl in Context.Group.Rules) {
                rule = rl;
                #region Check for restrictions
                rule.IsEnabled = true;
                // A group-start marker may not appear in the group's rule list; its name is added
                // to the error text.
                if (rule.IteratedType == OutlookItemType.GroupStart)
                    throw new Exception(Resources.msg_Engine_GroupLoader1 + ((IOutlookPersist)rule).Name);
                #endregion
                if (rule.IteratedType != OutlookItemType.Unknown) {
                    // The first main rule fixes the group's iterated type, so any later main rule
                    // of another type, such as a Task rule after a Mail rule, aborts construction.
                    if (IteratedType == OutlookItemType.Unknown)
                        IteratedType = rule.IteratedType;
                    if (IteratedType != rule.IteratedType)
                        throw new Exception(Resources.msg_Engine_GroupLoader2 + rule.IteratedType + Resources.msg_Engine_GroupLoader2b + ((IOutlookPersist)rule).Name);
                    // Folders given on the context take precedence; otherwise the context rule's
                    // own folder list is used through a cast. Each main rule is mapped over all of
                    // these folders.
                    IOutlookCheckItem[] folders = Context.Folders ?? ((IOutlookObjectWithFolders)Context.Rule).Folders;
                    if (folders != null) {
                        foreach (IOutlookCheckItem route in folders) {
                            AppendToMaps(rule, route);
                            // A cancellation returns from the constructor at once, leaving this
                            // rule out of MainRules and the restriction and skipping message
                            // preloading.
                            if (CancellationPending())
                                return;
                        }
                    }
                    MainRules = Utilities.SafeAdd(MainRules, rule);
                    AppendToRestriction(rule);
                    isPreUtils = false;
                } else if (isPreUtils)
                    PreUtils = Utilities.SafeAdd(PreUtils, rule);
                else
                    PostUtils = Utilities.SafeAdd(PostUtils, rule);
            }
            // When a native message object is supplied, exactly one folder and one message must be
            // given; the single item built from them carries that native object.
            if (Context.NativeMessage != null) {
                if (Context.FoldersCount != 1 || Context.MessagesCount != 1)
                    throw new Exception(Resources.msg_Engine_GroupLoader3);
                IOutlookCheckItem folder = Context.Folders[0];
                IOutlookFolderInfo fi = loader.GetFolderFromCheck(folder);
                if (fi == null)
                    throw new Exception(Resources.msg_Engine_GroupLoader4);
                IOutlookItemInfo item = loader.CreateItemInfo(fi, Context.Messages[0]);
                if (item == null)
                    throw new Exception(Resources.msg_Engine_GroupLoader5);
                (item).NativeItemObject = context.NativeMessage;
                if (Items == null)
                    Items = new List<IOutlookItemInfo>();
                Items.Add(item);
            } else if (Context.MessagesCount > 0) {
                // Otherwise the message byte arrays must all belong to one folder. Entries the
                // loader cannot turn into an item are skipped, and construction fails only if none
                // succeeds.
                if (Context.FoldersCount != 1)
                    throw new Exception(Resources.msg_Engine_GroupLoader3);
                IOutlookCheckItem folder = Context.Folders[0];
                IOutlookFolderInfo fi = loader.GetFolderFromCheck(folder);
                if (fi == null)
                    throw new Exception(Resources.msg_Engine_GroupLoader4);
                foreach (byte[] pByte in Context.Messages) {
                    IOutlookItemInfo item = loader.CreateItemInfo(fi, pByte);
                    if (item != null)
                    {
                        if (Items == null)
                            Items = new List<IOutlookItemInfo>();
                        Items.Add(item);
                    }
                }
                // Fails with the same resource message as the folder-count check when no message
                // produced an item.
                if (Items == null)
                    throw new Exception(Resources.msg_Engine_GroupLoader3);
            }
        }
        #endregion Constructors

        #region Properties (11)

        /// <summary>
        /// List of blocks to execute PreProcess 
        /// </summary>
        public List<IOutlookRule> PreUtils {
          get { return m_lstPreUtils; }
          private set { m_lstPreUtils = value; }
        }

        /// <summary>
        /// Main blocks to execute loading
        /// </summary>
        public List<IOutlookRule> MainRules {
          get { return m_lstMainRules; }
          private set { m_lstMainRules = value; }
        }

        /// <summary>
	    /// List of blocks to execute PostProcess 
	    /// </summary>
        public List<IOutlookRule> PostUtils {
          get { return m_lstPostUtils; }
          private set { m_lstPostUtils = value; }
        }

        /// <summary>
        /// Folder Loader for iteration
        /// </summary>
        public IOutlookFolderLoader FolderLoader {
          get { return m_loader; }
          private set { m_loader = value; }
        }

        /// <summary>
        /// List of items found
        /// </summary>
        public List<IOutlookItemInfo> Items {
          get { return m_lstItems; }
          private set { m_lstItems = value; }
        }

        /// <summary>
        /// Type of items being iterated
        /// </summary>
        public OutlookItemType IteratedType {
          get { return m_enmType; }
          private set { m_enmType = value; }
        }

        /// <summary>
        /// Total restriction
        /// </summary>
        public IOutlookRestriction Restriction {
          get { return m_restriction; }
          private set { m_restriction = value; }
        }

        /// <summary>
        /// Current context while processing
        /// </summary>
        public OutlookExecutionContext Context {
          get { return m_context; }
          private set { m_context = value; }
        }

        /// <summary>
        /// Check if there are rules mapped in the storage rules map
        /// </summary>
        public bool HasStorageRules {
          // True once any storage has received a Storage-type rule; GetStorageRules uses it to
          // skip the lookup.
          get { return m_mapStorageRule.Count > 0; }
        }

        /// <summary>
        /// Check if there are rules mapped in the folder rules map
        /// </summary>
        public bool HasFolderRules {
          get { return m_mapFolderRule.Count > 0; }
        }

        /// <summary>
        /// Check if there are rules mapped in the item rules map
        /// </summary>
        public bool HasItemRules {
          get { return m_mapItemRule.Count > 0; }
        }
        #endregion Properties

        #region Methods (14)

        /// <summary>
        /// Get the storage rules for a storage
        /// </summary>
        /// <param name="storage">The storage</param>
        /// <returns>List o rules or null if not found</returns>
        public List<IOutlookRule> GetStorageRules(IOutlookStorageInfo storage) {
            // Returns the map's own list sorted in place by rule Index, not a new list, so a
            // caller changing it changes the map. Returns null when the storage has no
            // Storage-type rules.
            List<IOutlookRule> lstRules = null;
            if (HasStorageRules) {
                m_mapStorageRule.TryGetValue(storage, out lstRules);
                if (lstRules != null)
                    lstRules.Sort(Compare);
            }
            return lstRules;
        }

        /// <summary>
        /// Get the folder rules for a folder
        /// </summary>
        /// <param name="folder"></param>
        /// <returns>List of rules or null if not found</returns>
        public List<IOutlookRule> GetFolderRules(IOutlookFolderInfo folder) {
            // Same pattern as GetStorageRules, over the Folder-type rule map.
            List<IOutlookRule> lstRules = null;
            if (HasFolderRules) {
                m_mapFolderRule.TryGetValue(folder, out lstRules);
                if (lstRules != null)
                    lstRules.Sort(Compare);
            }
            return lstRules;
        }

        /// <summary>
        /// Get the item rules for a folder
        /// </summary>
        /// <param name="folder"></param>
        /// <returns>List of rules or null if not found</returns>
        public List<IOutlookRule> GetItemRules(IOutlookFolderInfo folder) {
            // Same pattern over the item-type rule map, keyed by the folder whose items are
            // processed.
            List<IOutlookRule> lstRules = null;
            if (HasItemRules) {
                m_mapItemRule.TryGetValue(folder, out lstRules);
                if (lstRules != null)
                    lstRules.Sort(Compare);
            }
            return lstRules;
        }

        /// <summary>
        /// Get a list of storages to process scan
        /// </summary>
        /// <returns>List of storages</returns>
        public List<IOutlookStorageInfo> GetStorages() {
            // Lists every storage reached during mapping, including one that received no rules,
            // sorted by full path.
            List<IOutlookStorageInfo> lstStorages = new List<IOutlookStorageInfo>();
            foreach (KeyValuePair<IOutlookStorageInfo, Dictionary<IOutlookFolderInfo, bool>> pair in m_folderProcessMap)
                lstStorages.Add(pair.Key);
            lstStorages.Sort(Compare);
            return lstStorages;
        }

        /// <summary>
        /// Get a list of folders to process scan
        /// </summary>
        /// <returns>List of folders</returns>
        public List<IOutlookFolderInfo> GetFolders(IOutlookStorageInfo storage) {
            List<IOutlookFolderInfo> lstFolders = new List<IOutlookFolderInfo>();
            Dictionary<IOutlookFolderInfo, bool> dicFolders = null;
            // An unknown storage yields an empty list, not null.
            if (m_folderProcessMap.TryGetValue(storage, out dicFolders)) {
                foreach (KeyValuePair<IOutlookFolderInfo, bool> pair in dicFolders)
                    lstFolders.Add(pair.Key);
                lstFolders.Sort(Compare);
            }
            return lstFolders;
        }

        /// <summary>
        /// Storages and folders are ordered by their FullPath segment lists.
        /// </summary>
        private int Compare(IOutlookStorageInfo x, IOutlookStorageInfo y) {
            return Compare(x.FullPath, y.FullPath);
        }

        private int Compare(IOutlookFolderInfo x, IOutlookFolderInfo y) {
            return Compare(x.FullPath, y.FullPath);
        }

        /// <summary>
        /// Orders by ascending Index. Equal indexes return 0, and List.Sort is not stable, so rules
        /// that share an Index have no fixed order.
        /// </summary>
        private int Compare(IOutlookRule x, IOutlookRule y) {
            IOutlookRule xItem = x;
            if (xItem.Index < y.Index)
                return -1;
            else if (x.Index > y.Index)
                return 1;
            return 0;
        }

        /// <summary>
        /// Shorter paths sort first whatever their names, so every top-level entry comes before any
        /// nested one; for example [Inbox] precedes [Archive, Old]. Equal-length paths are compared
        /// segment by segment with string.CompareTo, which is culture-sensitive. If either path is
        /// null the result is -1.
        /// </summary>
        private int Compare(List<IOutlookPathItem> x, List<IOutlookPathItem> y) {
            if ((x != null) && (y != null)) {
                if (x.Count < y.Count)
                    return -1;
                else if (x.Count > y.Count)
                    return 1;
                else
                    for (int i = 0; i < x.Count; i++) {
                        int nValue = x[i].DisplayName.CompareTo(y[i].DisplayName);
                        if (nValue != 0)
                            return nValue;
                    }
                return 0;
            }
            return -1;
        }

        private void AppendToMaps(IOutlookRule rule, IOutlookCheckItem folder) {
            // Only entries checked Yes, PartialYes or AllYes take part; any other state maps
            // nothing.
            if (folder.CheckState == OutlookCheckState.Yes || folder.CheckState == OutlookCheckState.PartialYes || folder.CheckState == OutlookCheckState.AllYes) {
                if (folder.FolderType == OutlookFolderType.Exchange) {
                    // An Exchange entry with PartialYes or AllYes spreads the rule over every
                    // storage the loader returns; with plain Yes nothing is mapped.
                    if ((folder.CheckState == OutlookCheckState.PartialYes) || (folder.CheckState == OutlookCheckState.AllYes)) {
                        //Exchange fake storage
                        AppendToStorageMap(rule);
                        return;
                    }
                } else if (folder.FolderType == OutlookFolderType.Category) {
                    // A Category entry maps the whole storage it resolves to, recursively; if it
                    // does not resolve, nothing is mapped.
                    IOutlookStorageInfo si = FolderLoader.GetStorageFromCheck(folder);
                    if (si != null) {
                        AppendToRecursiveMaps(rule, si, true);
                        return;
                    }
                } else {
                    // For a plain folder, its storage is registered without recursion, so a
                    // Storage-type rule still attaches and the storage's scan set exists. The
                    // folder tree is then mapped into that set. The check state sets the scope:
                    // Yes maps only the folder, PartialYes maps the folder and all its
                    // descendants, and AllYes maps only the descendants, because includeSelf is
                    // false.
                    IOutlookFolderInfo folderInfo = FolderLoader.GetFolderFromCheck(folder);
                    if (folderInfo != null) {
                        IOutlookStorageInfo si = FolderLoader.GetStorageFromId(folderInfo.Store);
                        Dictionary<IOutlookFolderInfo, bool> dicMap = AppendToRecursiveMaps(rule, si, false);
                        AppendToRecursiveMaps(rule, folderInfo, dicMap, (folder.CheckState == OutlookCheckState.PartialYes) || (folder.CheckState == OutlookCheckState.AllYes), folder.CheckState != OutlookCheckState.AllYes);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Records the folder, when includeSelf is set, in the storage's scan set and, by rule
        /// type, in the folder-rule or item-rule map. It then optionally descends into all
        /// subfolders, where each child is included.
        /// </summary>
        private void AppendToRecursiveMaps(IOutlookRule rule, IOutlookFolderInfo folder, Dictionary<IOutlookFolderInfo, bool> dicMap, bool recursive, bool includeSelf) {
            if (includeSelf) {
                bool bProcessed = false;
                // The progress footer names a folder only when it first enters the scan set, so a
                // folder reached by several rules is shown once.
                if (!dicMap.TryGetValue(folder, out bProcessed)) {
                    dicMap[folder] = true;
                    if (m_progress != null)
                        m_progress.Footer = string.Format(Resources.Fmt1ProcessFolder, folder.Name);
                }
                // Storage-type rules add no folder mapping here, but the folder is still kept in
                // the scan set.
                switch (rule.IteratedType) {
                    case OutlookItemType.Folder:
                        List<IOutlookRule> lstr = null;
                        if (!m_mapFolderRule.TryGetValue(folder, out lstr)) {
                            lstr = new List<IOutlookRule>();
                            m_mapFolderRule[folder] = lstr;
                        }
                        // The Contains check keeps a rule from being listed twice when overlapping
                        // checked folders reach the same folder.
                        if (!lstr.Contains(rule))
                            lstr.Add(rule);
                        break;
                    case OutlookItemType.Appointment:
                    case OutlookItemType.Journal:
                    case OutlookItemType.Task:
                    case OutlookItemType.Mail:
                    case OutlookItemType.Note:
                    case OutlookItemType.MeetingRequest:
                    case OutlookItemType.Contact:
                        List<IOutlookRule> lst1 = null;
                        if (!m_mapItemRule.TryGetValue(folder, out lst1)) {
                            lst1 = new List<IOutlookRule>();
                            m_mapItemRule[folder] = lst1;
                        }
                        if (!lst1.Contains(rule))
                            lst1.Add(rule);

                        break;
                }
            }
            if (recursive) {
                try {
                    // A failure to read subfolders is swallowed when the context ignores errors,
                    // leaving that branch unmapped; otherwise it propagates out of the
                    // constructor.
                    IOutlookFolderCollection collection = FolderLoader.GetSubFolders(folder);
                    foreach (IOutlookFolderInfo child in collection) {
                        AppendToRecursiveMaps(rule, child, dicMap, true, true);
                        // Each recursion level checks for cancellation after a child returns and
                        // stops its own loop if cancellation is pending.
                        if (CancellationPending())
                            break;
                    }
                } catch (Exception ex) {
                    if (!Context.IsIgnoreErrors)
                        throw ex;
                }
            }
        }

        /// <summary>
        /// A clone of each restriction item is added to the merged Restriction, which is created on
        /// first use. It stays null if no main rule has any restriction.
        /// </summary>
        private void AppendToRestriction(IOutlookRule rule) {
            foreach (IOutlookRestrictionItem res in rule.Restrictions) {
                if (Restriction == null)
                    Restriction = new OutlookRestriction();
                Restriction.Add(res.Clone());
            }
        }

        private void AppendToStorageMap(IOutlookRule rule) {
            // Maps the rule recursively over every storage the loader returns for this call.
            List<IOutlookStorageInfo> lst = FolderLoader.GetAllStorages(true);
            foreach (IOutlookStorageInfo storage in lst) {
                AppendToRecursiveMaps(rule, storage, true);
                if (CancellationPending())
                    break;
            }
        }

        /// <summary>
        /// Ensures the storage has a scan set and returns it, so the caller can add that storage's
        /// folders, and attaches Storage-type rules. Recursion into root folders happens only for
        /// Folder and item-type rules, so a Storage-type rule never enumerates folders.
        /// </summary>
        private Dictionary<IOutlookFolderInfo, bool> AppendToRecursiveMaps(IOutlookRule rule, IOutlookStorageInfo storage, bool recursive) {
            Dictionary<IOutlookFolderInfo, bool> dicMap = null;
            if (!m_folderProcessMap.TryGetValue(storage, out dicMap)) {
                dicMap = new Dictionary<IOutlookFolderInfo, bool>();
                m_folderProcessMap[storage] = dicMap;
            }
            // The header is updated on every call, unlike the footer, which changes only for newly
            // added folders.
            if (m_progress != null)
                m_progress.Header = string.Format(Resources.Fmt1ProcessStorage, storage.Name);
            if (rule.IteratedType == OutlookItemType.Storage) {
                List<IOutlookRule> lst = null;
                if (!m_mapStorageRule.TryGetValue(storage, out lst)) {
                    lst = new List<IOutlookRule>();
                    m_mapStorageRule[storage] = lst;
                }
                if (!lst.Contains(rule))
                    lst.Add(rule);
            }
            if (recursive) {
                switch (rule.IteratedType) {
                    case OutlookItemType.Folder:
                    case OutlookItemType.Appointment:
                    case OutlookItemType.Journal:
                    case OutlookItemType.Task:
                    case OutlookItemType.Mail:
                    case OutlookItemType.Note:
                    case OutlookItemType.MeetingRequest:
                    case OutlookItemType.Contact:
                        try {
                            IOutlookFolderCollection collection = FolderLoader.GetRootFolders(storage);
                            foreach (IOutlookFolderInfo folder in collection) {
                                AppendToRecursiveMaps(rule, folder, dicMap, true, true);
                                if (CancellationPending())
                                    break;
                            }
                        } catch (Exception ex) {
                            if (!Context.IsIgnoreErrors)
                                throw ex;
                        }
                        break;
                }
            }
            return dicMap;
        }
        #endregion Methods
    }
}
