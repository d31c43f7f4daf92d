/*
 * Works out, for one group of Outlook rules, where each rule has to run. It splits the group's
 * rules into pre-utilities, main rules and post-utilities. It then walks the checked folder
 * selections through the folder loader and records, per storage and per folder, which main rules
 * apply there. All of this happens in the constructor, and the private setters are used only
 * during construction. Afterwards a caller reads GetStorages, GetFolders and the Get*Rules
 * methods, which return sorted lists, and reads Items when specific messages were passed in. The
 * restriction items of every main rule are merged into the one shared Restriction.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;

using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    public class GroupFolderLoader
    {
        private readonly IProgressControl progress;
        private readonly CancellationPendingHandler cancellationPendingHandler;

        /// <summary>
        /// Every storage reached, mapped to the folders visited in it. The bool value is always
        /// true and only the presence of a key matters, so a folder reached by several rules or
        /// selections is listed once.
        /// </summary>
        private readonly Dictionary<IOutlookStorageInfo, Dictionary<IOutlookFolderInfo, bool>> storageMap = new Dictionary<IOutlookStorageInfo, Dictionary<IOutlookFolderInfo, bool>>();
        /// <summary>
        /// Rules whose IteratedType is Storage, keyed by the storage they run on. Each list holds a
        /// rule at most once.
        /// </summary>
        private readonly Dictionary<IOutlookStorageInfo, List<IOutlookRule>> storageRules = new Dictionary<IOutlookStorageInfo, List<IOutlookRule>>();
        /// <summary>
        /// Rules iterating folders, keyed by each folder they must visit.
        /// </summary>
        private readonly Dictionary<IOutlookFolderInfo, List<IOutlookRule>> folderRules = new Dictionary<IOutlookFolderInfo, List<IOutlookRule>>();
        /// <summary>
        /// Rules iterating any item kind, keyed by the folder whose items they must process.
        /// </summary>
        private readonly Dictionary<IOutlookFolderInfo, List<IOutlookRule>> itemRules = new Dictionary<IOutlookFolderInfo, List<IOutlookRule>>();

        /// <summary>
        /// These stay null until a rule is added, so readers must handle null.
        /// </summary>
        private List<IOutlookRule> preUtils;
        private List<IOutlookRule> mainRules;
        private List<IOutlookRule> postUtils;
        private IOutlookFolderLoader folderLoader;
        private List<IOutlookItemInfo> items;
        /// <summary>
        /// Stays Unknown until the first rule with a concrete type is seen; after that every typed
        /// rule must match it.
        /// </summary>
        private OutlookItemType iteratedType;
        private IOutlookRestriction restriction;

        private OutlookExecutionContext context;

        /// <summary>
        /// Builds all collections eagerly, so construction may enumerate whole storages through the
        /// folder loader. It throws on a Group rule, on mixed rule types, or when explicit messages
        /// cannot be resolved.
        /// </summary>
        internal GroupFolderLoader(IOutlookFolderLoader folderLoader, OutlookExecutionContext context, IProgressControl progress, CancellationPendingHandler cancellationPendingHandler)
        {
            this.FolderLoader = folderLoader;
            this.Context = context;
            this.progress = progress;
            this.cancellationPendingHandler = cancellationPendingHandler;

            this.IteratedType = OutlookItemType.Unknown;

            // filled stays true only until the first typed rule. Untyped rules before it become
            // pre-utilities, and any untyped rule after it becomes a post-utility, even one lying
            // between two typed rules.
            bool filled = true;
            foreach (IOutlookRule rule in Context.Group.Rules)
            {
                rule.IsEnabled = true; // force thise

                if (rule.IteratedType == OutlookItemType.Group)
                    throw new Exception("First-level group cannot be grouped. Rule: " + rule.Name);

                if (rule.IteratedType != OutlookItemType.Unknown)
                {
                    if (this.IteratedType == OutlookItemType.Unknown)
                        this.IteratedType = rule.IteratedType;

                    // For example, a Message rule followed by a Folder rule throws on the second
                    // one, because one loader iterates a single item type.
                    if (this.IteratedType != rule.IteratedType)
                        throw new Exception("Cannot process rules of different type: " + rule.IteratedType + ". Rule: " + rule.Name);

                    // Context.Folders takes priority; the rule's own folder list is used only when
                    // Context.Folders is null.
                    IOutlookCheckItem[] folders = Context.Folders ?? Context.Rule.Folders/*deprecated backword compatibility*/;
                    if (folders != null)
                    {
                        foreach (IOutlookCheckItem folder in folders)
                        {
                            FillFromRule(rule, folder);

                            // Cancellation returns from the whole constructor. The current rule is
                            // then not added to MainRules, later rules are not sorted, and Items
                            // is not filled.
                            if (cancellationPendingHandler != null && cancellationPendingHandler.Invoke())
                                return;
                        }
                    }

                    // The result is stored back because the list field starts null.
                    this.MainRules = this.MainRules.SafeAdd(rule);

                    // Runs once per typed rule, so restrictions from all main rules pile up in one
                    // Restriction.
                    FillFromRule(rule);
                    filled = false;
                }
                else
                {
                    if (filled)
                        this.PreUtils = this.PreUtils.SafeAdd(rule);
                    else
                        this.PostUtils = this.PostUtils.SafeAdd(rule);
                }
            }

            // A live native message is accepted only with exactly one folder and one message
            // entry. The entry is resolved to an item info, which then carries the native object
            // so it can be used directly.
            if (this.Context.NativeMessage != null)
            {
                if (this.Context.FoldersCount != 1 || this.Context.MessagesCount != 1)
                    throw new Exception("Wrong outlook native items usage");

                IOutlookCheckItem checkFolder = this.Context.Folders[0];

                IOutlookFolderInfo folder = folderLoader.GetFolderFromCheck(checkFolder);
                if (folder == null)
                    throw new Exception("Folder not found");

                IOutlookItemInfo itemInfo = folderLoader.CreateItemInfo(folder, this.Context.Messages[0]);
                if (itemInfo == null)
                    throw new Exception("Cannot get message for the given entryid");

                itemInfo.NativeItemObject = context.NativeMessage;

                if (this.Items == null)
                    this.Items = new List<IOutlookItemInfo>();

                this.Items.Add(itemInfo);
            }
            else if (this.Context.MessagesCount > 0)
            {
                // Explicit message entries must all belong to the single selected folder.
                if (this.Context.FoldersCount != 1)
                    throw new Exception("Wrong outlook native items usage");

                IOutlookCheckItem checkFolder = this.Context.Folders[0];

                IOutlookFolderInfo folder = folderLoader.GetFolderFromCheck(checkFolder);
                if (folder == null)
                    throw new Exception("Folder not found");

                // Entries that resolve to null are skipped. Only when none resolve is the whole
                // call rejected, so two valid entries out of three give two items.
                foreach (byte[] entryId in this.Context.Messages)
                {
                    IOutlookItemInfo itemInfo = folderLoader.CreateItemInfo(folder, entryId);

                    if (itemInfo != null)
                    {
                        if (this.Items == null)
                            this.Items = new List<IOutlookItemInfo>();

                        this.Items.Add(itemInfo);
                    }
                }

                if (this.Items == null)
                    throw new Exception("Wrong outlook native items usage");
            }
        }

        public List<IOutlookRule> PreUtils
        {
            get { return this.preUtils; }
            private set { this.preUtils = value; }
        }

        public List<IOutlookRule> MainRules
        {
            get { return this.mainRules; }
            private set { this.mainRules = value; }
        }

        public List<IOutlookRule> PostUtils
        {
            get { return this.postUtils; }
            private set { this.postUtils = value; }
        }

        public IOutlookFolderLoader FolderLoader
        {
            get { return this.folderLoader; }
            private set { this.folderLoader = value; }
        }

        public List<IOutlookItemInfo> Items
        {
            get { return this.items; }
            private set { this.items = value; }
        }

        public OutlookItemType IteratedType
        {
            get { return this.iteratedType; }
            private set { this.iteratedType = value; }
        }

        public IOutlookRestriction Restriction
        {
            get { return this.restriction; }
            private set { this.restriction = value; }
        }


        public OutlookExecutionContext Context
        {
            get { return this.context; }
            private set { this.context = value; }
        }
        #region Build collection for delayed execution

        /// <summary>
        /// These report whether any rule was registered at each level. The getters below rely on
        /// them to return null quickly.
        /// </summary>
        public bool HasStorageRules
        {
            get { return this.storageRules.Count > 0; }
        }

        public bool HasFolderRules
        {
            get { return this.folderRules.Count > 0; }
        }

        public bool HasItemRules
        {
            get { return this.itemRules.Count > 0; }
        }

        /// <summary>
        /// Returns null when the storage has no rules. Otherwise it sorts the stored list in place
        /// by rule Index, so every call leaves the shared list reordered and callers receive that
        /// same list object.
        /// </summary>
        public List<IOutlookRule> GetStorageRules(IOutlookStorageInfo storage)
        {
            List<IOutlookRule> rules = null;
            if (this.HasStorageRules)
            {
                this.storageRules.TryGetValue(storage, out rules);

                if (rules != null && rules.Count > 1)
                    rules.Sort(CompareRulesByIndex);
            }
            return rules;
        }

        /// <summary>
        /// Same lookup as GetStorageRules, for folder-iterating rules; null means no rule for this
        /// folder.
        /// </summary>
        public List<IOutlookRule> GetFolderRules(IOutlookFolderInfo folder)
        {
            List<IOutlookRule> rules = null;
            if (this.HasFolderRules)
            {
                this.folderRules.TryGetValue(folder, out rules);

                if (rules != null && rules.Count > 1)
                    rules.Sort(CompareRulesByIndex);
            }
            return rules;
        }

        /// <summary>
        /// Looks up item rules by the folder holding the items; also sorts the stored list in
        /// place.
        /// </summary>
        public List<IOutlookRule> GetItemRules(IOutlookFolderInfo folder)
        {
            List<IOutlookRule> rules = null;
            if (this.HasItemRules)
            {
                this.itemRules.TryGetValue(folder, out rules);

                if (rules != null && rules.Count > 1)
                    rules.Sort(CompareRulesByIndex);
            }
            return rules;
        }

        /// <summary>
        /// Builds a new list of every storage key on each call, ordered by CompareStorages, so
        /// iteration is stable whatever order the dictionary holds.
        /// </summary>
        public List<IOutlookStorageInfo> GetStorages()
        {
            List<IOutlookStorageInfo> storages = new List<IOutlookStorageInfo>();
            foreach (KeyValuePair<IOutlookStorageInfo, Dictionary<IOutlookFolderInfo, bool>> pair in this.storageMap)
                storages.Add(pair.Key);

            if (storages.Count > 1)
                storages.Sort(CompareStorages);

            return storages;
        }

        /// <summary>
        /// An unknown storage yields an empty list, not null. Folders are ordered by path depth
        /// first, so parents come before deeper folders.
        /// </summary>
        public List<IOutlookFolderInfo> GetFolders(IOutlookStorageInfo storage)
        {
            List<IOutlookFolderInfo> folders = new List<IOutlookFolderInfo>();

            Dictionary<IOutlookFolderInfo, bool> storageFolders;
            if (storageMap.TryGetValue(storage, out storageFolders))
            {
                foreach (KeyValuePair<IOutlookFolderInfo, bool> pair in storageFolders)
                    folders.Add(pair.Key);

                if (folders.Count > 1)
                    folders.Sort(CompareFolders);
            }

            return folders;
        }

        #endregion

        #region Comparision methods

        /// <summary>
        /// Compares storages by their FullPath through CompareIds.
        /// </summary>
        private static int CompareStorages(IOutlookStorageInfo first, IOutlookStorageInfo second)
        {
            return CompareIds(first.FullPath, second.FullPath);
        }

        /// <summary>
        /// Compares folders by their FullPath through CompareIds.
        /// </summary>
        private static int CompareFolders(IOutlookFolderInfo first, IOutlookFolderInfo second)
        {
            return CompareIds(first.FullPath, second.FullPath);
        }

        /// <summary>
        /// Sorts rules by ascending Index, which decides their execution order within a storage or
        /// folder.
        /// </summary>
        private static int CompareRulesByIndex(IOutlookRule first, IOutlookRule second)
        {
            if (first.Index < second.Index)
                return -1;
            else if (first.Index > second.Index)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// A shorter path sorts first, whatever its names. For equal lengths, DisplayName is
        /// compared ordinally element by element. For example, [Inbox] sorts before [Inbox, A], and
        /// [Inbox, B] before [Inbox, C]. A null path sorts before any non-null one.
        /// </summary>
        private static int CompareIds(List<IOutlookPathItem> firstId, List<IOutlookPathItem> secondId)
        {
            if (firstId != null && secondId != null)
            {
                if (firstId.Count < secondId.Count)
                    return -1;
                else if (firstId.Count > secondId.Count)
                    return 1;
                else
                {
                    for (int i = 0; i < firstId.Count; ++i)
                    {
                        int compare = String.CompareOrdinal(firstId[i].DisplayName, secondId[i].DisplayName);
                        if (compare != 0)
                            return compare;
                    }

                    return 0;
                }
            }
            else if (firstId == null && secondId == null)
                return 0;
            else if (firstId == null)
                return -1;
            else
                return 1;
        }

        #endregion

        // A selection's states as OutlookItemsConverter reads them: SimpleCheck is the folder
        // alone, CompleteCheck the folder with its subfolders, OnlyChildren only its subfolders.
        private void FillFromRule(IOutlookRule rule, IOutlookCheckItem folder)
        {
            // Selections in any other check state contribute nothing.
            if (folder.CheckState == OutlookCheckState.SimpleCheck
                || folder.CheckState == OutlookCheckState.CompleteCheck
                || folder.CheckState == OutlookCheckState.OnlyChildren)
            {
                if (folder.FolderType == OutlookFolderType.All)
                {
                    // A SimpleCheck on the All node adds nothing, because that node has no items
                    // or folders of its own.
                    if (folder.CheckState == OutlookCheckState.CompleteCheck || folder.CheckState == OutlookCheckState.OnlyChildren)
                        FillFromAllStorages(rule);
                }
                else if (folder.FolderType == OutlookFolderType.Storages)
                {
                    IOutlookStorageInfo storage = FolderLoader.GetStorageFromCheck(folder);
                    if (storage != null)
                        FillFromStorage(rule, storage, true);
                }
                else
                {
                    IOutlookFolderInfo checkFolder = FolderLoader.GetFolderFromCheck(folder);
                    if (checkFolder != null)
                    {
                        IOutlookStorageInfo storage = FolderLoader.GetStorageFromId(checkFolder.Store);
                        // Only registers the storage here, plus the rule when it iterates
                        // storages, without walking the storage roots; the selected folder is
                        // walked separately below.
                        Dictionary<IOutlookFolderInfo, bool> storageFolders = this.FillFromStorage(rule, storage, false);

                        // SimpleCheck visits only this folder, CompleteCheck visits it and all
                        // descendants, and OnlyChildren skips it but visits all descendants.
                        FillFromFolder(rule, checkFolder, storageFolders, folder.CheckState == OutlookCheckState.CompleteCheck || folder.CheckState == OutlookCheckState.OnlyChildren, folder.CheckState != OutlookCheckState.OnlyChildren);
                    }
                }
            }
        }

        /// <summary>
        /// Records the folder as visited in its storage's map and files the rule under it when
        /// processCurrent is set, then recurses depth-first through subfolders when
        /// processSubfolders is set.
        /// </summary>
        private void FillFromFolder(IOutlookRule rule, IOutlookFolderInfo folder, Dictionary<IOutlookFolderInfo, bool> storage, bool processSubfolders, bool processCurrent)
        {
            if (processCurrent)
            {
                bool visited;
                // The progress footer changes only the first time a folder is seen in this
                // storage.
                if (!storage.TryGetValue(folder, out visited))
                {
                    storage[folder] = true;
                    if (progress != null)
                        progress.Footer = string.Format(Properties.Resources.Fmt1ProcessFolder, folder.Name);
                }

                // Storage rules match neither case, so the folder is still marked visited but gets
                // no rule.
                switch (rule.IteratedType)
                {
                    case OutlookItemType.Item:
                    case OutlookItemType.Message:
                    case OutlookItemType.Appointment:
                    case OutlookItemType.Contact:
                    case OutlookItemType.JournalEntry:
                    case OutlookItemType.ContactsGroup:
                    case OutlookItemType.Note:
                    case OutlookItemType.Task:
                    {
                        if (!this.itemRules.TryGetValue(folder, out List<IOutlookRule> rulesForCurrentFolder))
                        {
                            rulesForCurrentFolder = new List<IOutlookRule>();
                            this.itemRules[folder] = rulesForCurrentFolder;
                        }
                        if (!rulesForCurrentFolder.Contains(rule))
                            rulesForCurrentFolder.Add(rule);
                    }
                    break;
                    case OutlookItemType.Folder:
                    {
                        if (!this.folderRules.TryGetValue(folder, out List<IOutlookRule> rulesForCurrentFolder))
                        {
                            rulesForCurrentFolder = new List<IOutlookRule>();
                            this.folderRules[folder] = rulesForCurrentFolder;
                        }
                        if (!rulesForCurrentFolder.Contains(rule))
                            rulesForCurrentFolder.Add(rule);
                    }
                    break;
                }
            }
            if (processSubfolders)
            {
                try
                {
                    IOutlookFolderCollection children = this.FolderLoader.GetSubFolders(folder);

                    foreach (IOutlookFolderInfo child in children)
                    {
                        // Every descendant is visited with both flags set, so OnlyChildren skips
                        // only the selected folder itself.
                        FillFromFolder(rule, child, storage, true, true);

                        // The break ends only this level's loop; each enclosing level checks the
                        // handler again after the recursive call returns.
                        if (this.cancellationPendingHandler != null && this.cancellationPendingHandler.Invoke())
                            break;
                    }
                }
                catch // this is an error in NativeFramework. Here is a fix for it
                {
                    if (!this.Context.IgnoreErrors)
                        throw;
                }
            }
        }

        /// <summary>
        /// Each restriction item is cloned before merging, so the shared Restriction does not hold
        /// the rule's own instances.
        /// </summary>
        private void FillFromRule(IOutlookRule rule)
        {
            foreach (IOutlookRestrictionItem restriction in rule.Restrictions)
            {
                if (this.Restriction == null)
                    this.Restriction = new OutlookRestriction();

                this.Restriction.Add(restriction.Clone());
            }
        }

        private void FillFromAllStorages(IOutlookRule rule)
        {
            // Walks every storage the loader reports, with root processing on.
            List<IOutlookStorageInfo> allStorages = FolderLoader.GetAllStorages(true);
            foreach (IOutlookStorageInfo storage in allStorages)
            {
                this.FillFromStorage(rule, storage, true);

                if (this.cancellationPendingHandler != null && this.cancellationPendingHandler.Invoke())
                    break;
            }
        }

        /// <summary>
        /// Makes sure the storage has a folder map, registers Storage rules, and optionally walks
        /// every root folder with full recursion. It returns the storage's folder map so callers
        /// can mark folders in it.
        /// </summary>
        private Dictionary<IOutlookFolderInfo, bool> FillFromStorage(IOutlookRule rule, IOutlookStorageInfo storage, bool processStorageRoots)
        {
            Dictionary<IOutlookFolderInfo, bool> storageFolders;
            if (!this.storageMap.TryGetValue(storage, out storageFolders))
            {
                storageFolders = new Dictionary<IOutlookFolderInfo, bool>();
                this.storageMap[storage] = storageFolders;
            }


            // The progress header shows the storage name each time the storage is entered, not
            // only the first time.
            if (this.progress != null)
                progress.Header = string.Format(Properties.Resources.Fmt1ProcessStorage, storage.Name);

            if (rule.IteratedType == OutlookItemType.Storage)
            {
                List<IOutlookRule> rulesForCurrentStorage;
                if (!this.storageRules.TryGetValue(storage, out rulesForCurrentStorage))
                {
                    rulesForCurrentStorage = new List<IOutlookRule>();
                    this.storageRules[storage] = rulesForCurrentStorage;
                }

                if (!rulesForCurrentStorage.Contains(rule))
                    rulesForCurrentStorage.Add(rule);
            }

            // Storage rules are excluded from this walk, so they register the storage alone and
            // never load its folder tree.
            if (processStorageRoots)
            {
                switch (rule.IteratedType)
                {
                    case OutlookItemType.Item:
                    case OutlookItemType.Message:
                    case OutlookItemType.Appointment:
                    case OutlookItemType.Contact:
                    case OutlookItemType.JournalEntry:
                    case OutlookItemType.ContactsGroup:
                    case OutlookItemType.Note:
                    case OutlookItemType.Task:
                    case OutlookItemType.Folder:
                    {
                        try
                        {
                            IOutlookFolderCollection rootFolders = FolderLoader.GetRootFolders(storage);

                            foreach (IOutlookFolderInfo rootFolder in rootFolders)
                            {
                                FillFromFolder(rule, rootFolder, storageFolders, true, true);

                                if (this.cancellationPendingHandler != null && this.cancellationPendingHandler.Invoke())
                                    break;
                            }
                        }
                        catch // this is an error in NativeFramework. Here is a fix for it
                        {
                            if (!this.Context.IgnoreErrors)
                                throw;
                        }
                    }
                    break;
                }
            }

            return storageFolders;
        }
    }
}
