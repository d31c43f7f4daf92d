using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    public class OutlookRule : IOutlookRule, IOutlookPersist, IOutlookObjectWithEmails, IOutlookObjectWithFolders
    {
        #region Private variables
        string fName;
        OutlookManualFlags fRulePlacement;
        DataCollection fCustomProperties;
        DataCollection fProperties;
        OutlookRuleManager.SchemaItem fSchemaItem;
        SchemaExternals fExternals;
        OutlookItemType fIteratedType = OutlookItemType.Custom;

        IOutlookLogon fLogon;
        IOutlookCheckItem[] fFolders;     // Outlook Folders watch array
        IOutlookCheckEmail[] fEmails;     // Emails watch rule array

        Guid fId;                      // rule Id
        int fIndex;                    // order index
        int fExecutionCount;           // number of executions
        bool fIsEnabled;               // rule enabled
        bool fIsIgnoreErrors;          // ignore errors on script execution
        bool fIsExpandGroups;          // enumerate group emails
        bool fIsAllowSecureChange;     // allow rule to change message properties after security check
        bool fIsDebugEnabled;          // script debug enabled
        string fProfile;               // profile name used with new Outlook instance object
        string fSchema;                // rule schema
        bool fIsBeginExecuted;         // script was executed in OutlookRuleBegin job
        bool fIsEndExecuted;           // script was executed in OutlookRuleEnd job
        LoggingLevel fLoggingLevel;    // audit logging level
        #endregion Private variables

        #region Constructors & Destructor
        public OutlookRule(IOutlookLogon logon)
        {
            fId = Guid.NewGuid();
            fIsEnabled = true;

            LocalSetLogon(logon);
        }

        public OutlookRule(IOutlookLogon logon, int index, ExecutorRule rule)
            : this(logon)
        {
            this.Id = rule.Id;
            this.Index = index;

            // Get externals
            fExternals = rule.Externals;

            // Get custom properties
            fProperties = rule.Properties;

            this.LoggingLevel = rule.LoggingLevel;

            this.Schema = rule.Schema;
        }
        #endregion Constructors & Destructor

        #region Static variables

        static Dictionary<string, OutlookItemType> fIteratedTypeMap = new Dictionary<string, OutlookItemType>()
		{
			{ "inbox",          OutlookItemType.Inbox },
			{ "outbox",         OutlookItemType.Outbox },
			{ "unreadinbox",    OutlookItemType.Unread },
			{ "newitems",       OutlookItemType.New },
			{ "sentitems",      OutlookItemType.Sent },
			{ "drafts",         OutlookItemType.Drafts },
            { "tasks",          OutlookItemType.Tasks },
			{ "recipient",      OutlookItemType.Recipient },
			{ "attachment",     OutlookItemType.Attachment },
			{ "distribution",   OutlookItemType.Distribution },
            { "journal",        OutlookItemType.JournalEntry },
			// A schema's input is the name of the component's iterator type it takes.
			{ "outlookstorageobject",     OutlookItemType.Storage },
			{ "outlookfolderobject",      OutlookItemType.Folder },
			{ "outlookitemobject",        OutlookItemType.Item },
			{ "outlookmessageobject",     OutlookItemType.Message },
			{ "outlookcontactobject",     OutlookItemType.Contact },
			{ "outlookappointmentobject", OutlookItemType.Appointment },
			{ "outlooktaskobject",        OutlookItemType.Task },
			{ "outlookjournalobject",     OutlookItemType.JournalEntry },
			{ "outlooknoteobject",        OutlookItemType.Note },
			{ "outlookaddressobject",     OutlookItemType.Address }
		};

        static Dictionary<string, OutlookManualFlags> fRulePlacementMap = new Dictionary<string, OutlookManualFlags>()
		{
			{ "hidden",         OutlookManualFlags.PR_RULE_COMMENT_HIDDEN },
			{ "deleted",        OutlookManualFlags.PR_RULE_COMMENT_DELETED }
		};
        #endregion Static variables

        #region Public properties
        public IOutlookLogon Logon
        {
            get { return fLogon; }
        }

        /// <summary>
        /// Sets logon for this rule
        /// </summary>
        private void LocalSetLogon(IOutlookLogon value)
        {
            fLogon = value;
        }
        #endregion Public properties

        #region IOutlookRule

        /// <summary>
        /// Gets or sets folder watch rules
        /// </summary>
        public IOutlookCheckItem[] Folders
        {
            get { return fFolders; }
            set { fFolders = value; }
        }

        /// <summary>
        /// Gets or sets emails watch rules
        /// </summary>
        public IOutlookCheckEmail[] Emails
        {
            get { return fEmails; }
            set { fEmails = value; }
        }

        /// <summary>
        /// Gets OutlookRuleManager.SchemaItem for this rule
        /// </summary>
        public OutlookRuleManager.SchemaItem SchemaItem
        {
            get { LoadSchema(); return fSchemaItem; }
        }
        /// <summary>
        /// Sets OutlookRuleManager.SchemaItem for this rule
        /// </summary>
        private void LocalSetSchemaItem(OutlookRuleManager.SchemaItem value)
        {
            fSchemaItem = value;
        }

        /// <summary>
        /// Gets or sets unique id for this rule
        /// </summary>
        public Guid Id
        {
            get { return fId; }
            set { fId = value; }
        }

        /// <summary>
        /// Gets or sets index for this rule
        /// </summary>
        public int Index
        {
            get { return fIndex; }
            set { fIndex = value; }
        }

        /// <summary>
        /// Gets or sets execution count
        /// </summary>
        public int ExecutionCount
        {
            get { return fExecutionCount; }
            set { fExecutionCount = value; }
        }

        /// <summary>
        /// Gets or sets - rule is enabled on not
        /// </summary>
        public bool IsEnabled
        {
            get { return fIsEnabled; }
            set { fIsEnabled = value; }
        }

        /// <summary>
        /// Gets or sets - ignore errors while executing this rulescript
        /// </summary>
        public bool IsIgnoreErrors
        {
            get { return fIsIgnoreErrors; }
            set { fIsIgnoreErrors = value; }
        }

        /// <summary>
        /// Gets or sets if need to expand group emails. Make value true to resolve group emails, 
        /// otherwise group email is a single item when processing Recipients.
        /// </summary>
        public bool IsExpandGroups
        {
            get { return fIsExpandGroups; }
            set { fIsExpandGroups = value; }
        }

        /// <summary>
        /// Gets or sets if need to allow change message in secured folder.
        /// </summary>
        public bool IsAllowSecureChange
        {
            get { return fIsAllowSecureChange; }
            set { fIsAllowSecureChange = value; }
        }

        /// <summary>
        /// Gets enabeel/disable script debug 
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return fIsDebugEnabled; }
            set { fIsDebugEnabled = value; }
        }

        /// <summary>
        /// Gets profile name used with new Outlook instance object
        /// </summary>
        public string Profile
        {
            get { return fProfile; }
            set { fProfile = value; }
        }
        /// <summary>
        /// Gets or sets rule schema
        /// </summary>
        public string Schema
        {
            get { return fSchema; }
            set { fSchema = value; }
        }

        /// <summary>
        /// Gets IsBeginExecuted rule property for this rule
        /// </summary>
        public bool IsBeginExecuted
        {
            get { return fIsBeginExecuted; }
            set { fIsBeginExecuted = value; }
        }
        /// <summary>
        /// Gets IsEndExecuted rule property for this rule
        /// </summary>
        public bool IsEndExecuted
        {
            get { return fIsEndExecuted; }
            set { fIsEndExecuted = value; }
        }

        /// <summary>
        /// Gets or sets audit LoggingLevel level property for this rule
        /// </summary>
        public LoggingLevel LoggingLevel
        {
            get { return fLoggingLevel; }
            set { fLoggingLevel = value; }
        }
        #endregion IOutlookRule

        #region IOutlookPersist

        /// <summary>
        /// Save outlook rule to regestry
        /// </summary>
        public virtual void Save(string path)
        {
            string subKey;

            // Get base KEY object and sub key name
            RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(path, out subKey);

            // Delete existing tree
            baseKey.DeleteSubKeyTree(subKey);

            // Create new key
            RegistryHelper hkey = baseKey.CreateSubKey(subKey);

            // Save data
            if (hkey != null)
            {
                // Guid
                hkey.SetGuid(string.Empty, this.Id);

                // Basic RegName
                hkey.SetString(RegName.Name, Name);
                hkey.SetBool(RegName.IsEnabled, IsEnabled);
                hkey.SetBool(RegName.IsIgnoreErrors, IsIgnoreErrors);
                hkey.SetBool(RegName.IsExpandGroups, IsExpandGroups);
                hkey.SetBool(RegName.IsAllowSecureChange, IsAllowSecureChange);
                hkey.SetEnum(RegName.LoggingLevel, LoggingLevel);
                hkey.SetInt(RegName.Index, Index);
                hkey.SetString(RegName.Schema, Schema);

                SaveFolders(hkey);  // Save folders
                SaveEmails(hkey);   // Save emails
                SaveExternals(hkey);// Save externals

                hkey.Close();   // Close key
            }
            else
                throw new Exception("Failed to save rule: null");
        }

        /// <summary>
        /// Load outlook rule from registry
        /// </summary>
        public virtual void Load(string path)
        {
            RegistryHelper rKey = RegistryHelper.OpenReadKey(path);
            if (rKey != null)
            {
                // Basic RegName's
                this.Id = rKey.GetGuid(string.Empty);

                this.Name = rKey.GetString(RegName.Name);
                this.Schema = rKey.GetString(RegName.Schema);
                this.IsEnabled = rKey.GetBool(RegName.IsEnabled);
                this.LoggingLevel = rKey.GetEnum<LoggingLevel>(RegName.LoggingLevel);
                this.IsIgnoreErrors = rKey.GetBool(RegName.IsIgnoreErrors);
                this.IsExpandGroups = rKey.GetBool(RegName.IsExpandGroups);
                this.IsAllowSecureChange = rKey.GetBool(RegName.IsAllowSecureChange);
                this.Index = rKey.GetInt(RegName.Index);


                LoadFolders(rKey);  // Load folders
                LoadEmails(rKey);   // Load emails

                // A rule whose schema file is missing keeps its name, settings and selections.
                if (System.IO.File.Exists(this.Schema))
                {
                    LoadExternals(rKey);// Load externals

                    // Load schema
                    this.LoadSchema();
                }

                rKey.Close();   // close key
            }
        }
        #endregion IOutlookPersist

        #region Private methods
        private static OutlookManualFlags LocalGetRuleRestrictionItems(DataCollection pData)
        {
            OutlookManualFlags rResult = 0;

            // Custom properties
            if (pData != null)
            {
                foreach (KeyValuePair<string, object> pair in pData)
                {
                    if (pair.Key == ConstNames.CustomPropertiesRuleRestrictions)
                    {
                        string[] items = ((string)pair.Value).Split(',');
                        for (int i = 0; i < items.Length; i++)
                        {
                            OutlookManualFlags mbit;
                            string itemName = items[i].Trim().ToLower();
                            if (fRulePlacementMap.TryGetValue(itemName, out mbit))
                                rResult |= mbit;
                        }
                    }
                }
            }
            return rResult;
        }

        /// <summary>
        /// Load Folders array from registry
        /// </summary>
        private void LoadFolders(RegistryHelper hKey)
        {
            string[] array = hKey.GetStrings(RegName.Folders);

            if (array != null)
                this.Folders = OutlookItemsConverter.CreateItemsFromStrings(this.Logon, array, false);
            else
                this.Folders = null;
        }

        /// <summary>
        /// Load Emails array from registry
        /// </summary>
        private void LoadEmails(RegistryHelper hKey)
        {
            string[] array = hKey.GetStrings(RegName.Emails);

            if (array != null)
                this.Emails = OutlookEmailsConverter.CreateEmailsFromStrings(this.Logon, array, false);
            else
                this.Emails = null;
        }

        /// <summary>
        /// Load Externals array from registry
        /// </summary>
        private void LoadExternals(RegistryHelper hKey)
        {
            if (this.Externals != null)
            {
                RegistryHelper eKey = hKey.OpenSubKey(RegName.Externals);
                if (eKey != null)
                {
                    int count = eKey.GetInt(RegName.Count);
                    for (int i = 0; i < count; i++)
                    {
                        string value = eKey.GetString(RegName.Externalvalue + i);

                        if (value != null)
                        {
                            string name = eKey.GetString(RegName.Externalname + i);
                            SchemaExternals.External external = this.Externals.Find(name);
                            if (external != null)
                                external.Value = value;
                        }
                    }
                    eKey.Close();   // close key
                }
            }
        }

        /// <summary>
        /// Save Folders array to registry
        /// </summary>
        private void SaveFolders(RegistryHelper hKey)
        {
            if (this.Folders != null)
            {
                string[] sArray = OutlookItemsConverter.CreateStringsFromItems(this.Logon, this.Folders);
                hKey.SetStrings(RegName.Folders, sArray);
            }
        }

        /// <summary>
        /// Save Emails array to registry
        /// </summary>
        private void SaveEmails(RegistryHelper hKey)
        {
            if (this.Emails != null)
            {
                string[] sArray = OutlookEmailsConverter.CreateStringsFromEmails(this.Logon, this.Emails);
                hKey.SetStrings(RegName.Emails, sArray);
            }
        }

        /// <summary>
        /// Save Externals array to registry
        /// </summary>
        private void SaveExternals(RegistryHelper hKey)
        {
            if (this.Externals != null && this.Externals.Count > 0)
            {
                int m = 0;
                RegistryHelper eKey = hKey.CreateSubKey(RegName.Externals);
                foreach (SchemaExternals.External item in this.Externals)
                {
                    if (item.Value != null)
                    {
                        eKey.SetString(RegName.Externalname + m, item.Name);
                        eKey.SetString(RegName.Externalvalue + m, item.Value);
                        m++;
                    }
                }
                eKey.SetInt(RegName.Count, m);
                eKey.Close();   // close key
            }
        }
        #endregion Private methods

        #region Public methods
        /// <summary>
        /// Gets OutlookBehaviour for this rule.
        /// </summary>
        public OutlookManualFlags RulePlacement
        {
            get
            {
                if (fRulePlacement == 0 && this.SchemaItem != null)
                {
                    DataCollection externals = this.SchemaItem.Metadata.Get<DataCollection>(SchemaTagConst.Externals);
                    fRulePlacement = GetRulePlacement(this.IteratedType, externals);
                }
                return fRulePlacement;
            }
        }

        /// <summary>
        /// Gets custom properties for this rule.
        /// </summary>
        public DataCollection Properties
        {
            get { return fProperties; }
        }

        /// <summary>
        /// Gets custom properties taken from the schema (SchemaItem).
        /// </summary>
        public DataCollection CustomProperties
        {
            get
            {
                if (fCustomProperties == null && this.SchemaItem != null)
                {
                    fCustomProperties = this.SchemaItem.Metadata.Get<DataCollection>(SchemaTagConst.Externals);
                }
                return fCustomProperties;
            }
        }

        public List<IOutlookRestrictionItem> Restrictions
        {
            get { return GetRuleRestrictions(Externals, CustomProperties); }
        }

        public OutlookItemType IteratedType
        {
            get
            {
                if (fIteratedType == OutlookItemType.Custom)
                    fIteratedType = GetIteratedType(this.InputType);

                return fIteratedType;
            }
        }

        /// <summary>
        /// A utility for a schema that takes no input (the rule form reads it so), else a rule.
        /// </summary>
        public OutlookRuleType RuleType
        {
            get
            {
                if (this.IteratedType == OutlookItemType.Unknown)
                    return OutlookRuleType.Utility;

                return OutlookRuleType.Rule;
            }
        }

        public Guid Component
        {
            get
            {
                LoadSchema();

                return Guid.Empty;
            }
        }

        public bool HasLayout
        {
            get
            {
                if (this.SchemaItem != null && this.SchemaItem.Layout != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Gets input script value.
        /// </summary>
        public string InputType
        {
            get
            {
                if (this.SchemaItem == null)
                    return null;

                return this.SchemaItem.Metadata.Get<string>(SchemaTagConst.Input);
            }
        }

        /// <summary>
        /// Gets input script description.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.SchemaItem == null)
                    return null;

                return this.SchemaItem.Metadata.Get<string>(SchemaTagConst.Description);
            }
        }

        /// <summary>
        /// Gets input script description.
        /// </summary>
        public string InputDescription
        {
            get
            {
                if (this.SchemaItem == null)
                    return null;

                return this.SchemaItem.Metadata.Get<string>(SchemaTagConst.InputDescription);
            }
        }

        /// <summary>
        /// Gets or sets the name of the rule.
        /// </summary>
        public string Name
        {
            get
            {
                if (fName == null && this.SchemaItem != null)
                    fName = this.SchemaItem.Metadata.Get<string>(SchemaTagConst.Name);
                return fName;
            }
            set { fName = value; }
        }

        /// <summary>
        /// Gets externals for this schema item, if available.
        /// </summary>
        public SchemaExternals Externals
        {
            get
            {
                if (fExternals == null)
                {
                    // Create copy of externals
                    if (this.SchemaItem != null && this.SchemaItem.Externals != null)
                        fExternals = this.SchemaItem.Externals.Clone();
                }
                return fExternals;
            }
        }

        /// <summary>
        /// Gets the root layout for this rule.
        /// </summary>
        public Layout Layout
        {
            get
            {
                if (this.SchemaItem == null)
                    return null;

                return this.SchemaItem.Layout;
            }
        }

        /// <summary>
        /// Gets version for this rule.
        /// </summary>
        public VersionEx Version
        {
            get
            {
                if (this.SchemaItem == null)
                    return null;

                return this.SchemaItem.Metadata.Get<VersionEx>(SchemaTagConst.Version);
            }
        }
        #endregion Public methods

        #region Static helper methods
        /// <summary>
        /// Gets OutlookRestrictionItem[] for this rule.
        /// </summary>
        public static List<IOutlookRestrictionItem> GetRuleRestrictions(SchemaExternals externals, DataCollection properties)
        {
            DateTime dt;

            List<IOutlookRestrictionItem> list = new List<IOutlookRestrictionItem>();

            // Custom properties
            if (properties != null)
            {
                foreach (KeyValuePair<string, object> pair in properties)
                {
                    if (pair.Key == ConstNames.CustomPropertiesRuleRestrictions)
                    {
                        string[] items = ((string)pair.Value).Split(',');
                        for (int i = 0; i < items.Length; i++)
                        {
                            SchemaExternals.External external = null;
                            switch (items[i].Trim())
                            {
                                case ConstNames.ExternalReceivedDate:
                                    // Get external "ReceivedDate"
                                    external = externals.Find(ConstNames.ExternalReceivedDate);
                                    if (external != null && external.Value != null && DateTime.TryParse(external.Value, out dt) && dt != DateObject.Empty)
                                    {
                                        // ReceivedDate
                                        dt = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                                        list.Add(new OutlookRestrictionItem(OutlookRestrictionType.DateFrom, OutlookRestrictionRelop.RelopGe, dt));
                                    }
                                    break;


                                case ConstNames.ExternalReceivedDateEnd:
                                    // Get external "ReceivedDateEnd"
                                    external = externals.Find(ConstNames.ExternalReceivedDateEnd);
                                    if (external != null && external.Value != null && DateTime.TryParse(external.Value, out dt) && dt != DateObject.Empty)
                                    {
                                        // ReceivedDateEnd
                                        dt = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
                                        list.Add(new OutlookRestrictionItem(OutlookRestrictionType.DateTo, OutlookRestrictionRelop.RelopLe, dt));
                                    }
                                    break;


                                case ConstNames.ExternalDefaultFilter:
                                    list.Add(new OutlookRestrictionItem(OutlookRestrictionType.AllItems, OutlookRestrictionRelop.RelopEq, null));
                                    break;
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Get manual place for this rule execution behaviour.
        /// </summary>
        public static OutlookManualFlags GetRulePlacement(OutlookItemType type, DataCollection properties)
        {
            OutlookManualFlags rResult;

            OutlookManualFlags inboxOnReceived = OutlookManualFlags.InboxOnReceived;
            OutlookManualFlags inboxWithMoveFlags = inboxOnReceived | OutlookManualFlags.PR_RULE_COMMENT_MOVE_FLAGS;
            OutlookManualFlags newOnReceived = OutlookManualFlags.NewOnReceived;
            OutlookManualFlags unreadOnReceived = OutlookManualFlags.UnreadOnReceived;

            //............................................... Base behaviour based on property type
            switch (type)
            {
                case OutlookItemType.Inbox:
                    rResult = inboxOnReceived;
                    break;
                case OutlookItemType.Unread:
                    rResult = inboxWithMoveFlags | unreadOnReceived | newOnReceived;
                    break;
                case OutlookItemType.New:
                    rResult = inboxWithMoveFlags | newOnReceived;
                    break;
                case OutlookItemType.Sent:
                    rResult = inboxWithMoveFlags | OutlookManualFlags.PR_RULE_COMMENT_SENT_ONLY;
                    break;
                case OutlookItemType.Drafts:
                    rResult = inboxWithMoveFlags | OutlookManualFlags.PR_RULE_COMMENT_DRAFTS_ONLY;
                    break;
                case OutlookItemType.Recipient:
                    rResult = inboxWithMoveFlags | OutlookManualFlags.PR_RULE_COMMENT_RECIPIENT_ONLY;
                    break;
                case OutlookItemType.Distribution:
                    rResult = inboxWithMoveFlags | newOnReceived;
                    break;
                case OutlookItemType.Attachment:
                    rResult = inboxWithMoveFlags | OutlookManualFlags.PR_RULE_COMMENT_ATTACHMENT_ONLY;
                    break;
                case OutlookItemType.Tasks:
                    rResult = inboxWithMoveFlags | OutlookManualFlags.PR_RULE_COMMENT_TASKS_ONLY;
                    break;
                default:
                    rResult = OutlookManualFlags.OnReceived;
                    break;
            }

            //............................................... Appply ovewrites
            if (properties != null)
            {
                rResult |= LocalGetRuleRestrictionItems(properties);

                if ((rResult & OutlookManualFlags.PR_RULE_COMMENT_DELETED) != 0)
                    rResult &= ~OutlookManualFlags.PR_RULE_COMMENT_STOP_PROCESSING;
            }

            return rResult;
        }

        public static OutlookItemType GetIteratedType(string input)
        {
            // A schema without input is a utility, which the planners know as Unknown.
            if (String.IsNullOrEmpty(input))
                return OutlookItemType.Unknown;

            string key = input.ToLower();
            return fIteratedTypeMap[key];
        }
        #endregion Static helper methods

        #region IOutlookSchemaItem Members

        /// <summary>
        /// Load schema for this rule. If Schema property names an existing file, this will attempt to call 
        /// OutlookRuleManager.LoadSchema method in order to initialize SchemaItem property.
        /// </summary>
        public void LoadSchema()
        {
            if (this.Schema != null && fSchemaItem == null && System.IO.File.Exists(this.Schema))
                fSchemaItem = OutlookRuleManager.LoadSchema(this.Schema);
        }

        /// <summary>
        /// Updates externals for this schema item, if externals require new update.
        /// </summary>
        public void UpdateExternals(SchemaExternals externals)
        {
            if (this.Externals != null && externals != null)
            {
                foreach (SchemaExternals.External external in this.Externals)
                {
                    SchemaExternals.External newExternal = externals.Find(external.Name);
                    external.Value = newExternal == null ? null : newExternal.Value;
                }
            }
        }

        /// <summary>
        /// Compare this.SchemaExternals
        /// </summary>
        public bool CompareExternals(SchemaExternals externals)
        {
            if (externals == null)
            {
                return true;
            }

            SchemaExternals data = this.Externals;

            // First check using reference check.
            if (data == externals)
            {
                return true;
            }

            if (data != null && externals != null)
            {
                for (int i = 0; i < externals.Count; ++i)
                {
                    SchemaExternals.External found = data.Find(externals[i].Name);
                    if (found == null)
                    {
                        return false;
                    }
                    if ((found.Value == null) || (externals[i].Value == null))
                    {
                        if (found.Value != externals[i].Value)
                        {
                            return false;
                        }
                    }
                    if ((found.Value != null) && (externals[i].Value != null))
                    {
                        int m = found.Value.CompareTo(externals[i].Value);
                        if (m != 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the clone of this rule.
        /// </summary>
        public IOutlookRule Clone()
        {
            OutlookRule rule = new OutlookRule(Logon);

            rule.Id = this.Id;
            rule.fName = fName;
            rule.IsEnabled = this.IsEnabled;
            rule.LoggingLevel = this.LoggingLevel;
            rule.IsIgnoreErrors = this.IsIgnoreErrors;
            rule.IsExpandGroups = this.IsExpandGroups;
            rule.IsAllowSecureChange = this.IsAllowSecureChange;
            rule.Schema = this.Schema;
            rule.LocalSetSchemaItem(this.SchemaItem);
            rule.Index = this.Index;
            rule.fIteratedType = fIteratedType;
            rule.Profile = Profile;
            // Create copy of externals
            if (this.Externals != null)
                rule.fExternals = this.Externals.Clone();

            // Create copy of properties
            if (this.Properties != null)
                rule.fProperties =  this.Properties.Clone();
            
            // Clone folders
            if (this.Folders != null)
            {
                rule.Folders = new IOutlookCheckItem[this.Folders.Length];
                for (int i = 0; i < this.Folders.Length; i++)
                    rule.Folders[i] = this.Folders[i].Clone();
            }

            // Clone emails
            if (this.Emails != null)
            {
                rule.Emails = new IOutlookCheckEmail[this.Emails.Length];
                for (int i = 0; i < this.Emails.Length; i++)
                    rule.Emails[i] = this.Emails[i].Clone();
            }

            return rule;
        }

        /// <summary>
        /// Gets the Name of the rule.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion IOutlookSchemaItem Members
    }
}
