using System;

namespace TordeLor.Component.Outlook.Native
{
    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("64019063-5EE8-461E-87BF-053589099D0D")]
    public enum OutlookPriority
    {
        NonUrgent = -1,		
		Normal = 0,		
		Urgent = 1
	}
#endif

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("1BA124B5-0689-49D3-AD3A-AF49D6648F36")]
    public enum OutlookPropertyStorageType
    {
        IdentifyBySubject,
        IdentifyByEntryID,
        IdentifyByMessageClass
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("68D97E3A-7549-4711-9D35-00D03FCD8A2A")]
    public enum OutlookPropertyType
    {
        Unspecified = 0x0000,
        Null = 0x0001,
        I2 = 0x0002,
        Long = 0x0003,
        R4 = 0x0004,
        Double = 0x0005,
        Currency = 0x0006,
        Apptime = 0x0007,
        Error = 0x000A,
        Boolean = 0x000B,
        Object = 0x000D,
        I8 = 0x0014,
        String8 = 0x001E,
        Unicode = 0x001F,
        Systime = 0x0040,   // File time
        Clsid = 0x0048,     // OLE GUID
        Binary = 0x0102,
        Ptr = 0x0103,
        // Add 0x1000 for arrays
        MultiValue = 0x1000,
        Multi_I2 = 0x1002,
        Multi_Long = 0x1003,
        Multi_R4 = 0x1004,
        Multi_Double = 0x1005,
        Multi_Currency = Multi_I2 | Currency,
        Multi_Apptime = 0x1007,
        Multi_Error = 0x100A,
        Multi_Boolean = 0x100B,
        Multi_Object = 0x100D,
        Multi_I8 = 0x1014,
        Multi_String8 = 0x101E,
        Multi_Unicode = 0x101F,
        Multi_Systime = 0x1040,
        Multi_Clsid = 0x1048,
        Multi_Binary = 0x1102,
        Multi_Ptr = 0x1103,
    }

    [System.Runtime.InteropServices.Guid("C37E89E1-AAB1-4A3C-9ACD-981F0C79BC22")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum OutlookRestrictionBitMaskType
    {
        EqualZero = 0x00000000,
        NotEqualZero = 0x00000001
    }

    [System.Flags]
    [System.Runtime.InteropServices.Guid("A0896C3F-882C-419E-97D2-BE1D1133FBAE")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum OutlookRestrictionFuzzy
    {
        Fullstring = 0x00000000,
        Substring = 0x00000001,
        Prefix = 0x00000002,
        IgnoreCase = 0x00010000,
        IgnoreNonSpace = 0x00020000,
        Loose = 0x00040000
    }

    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E2A5A795-C8CA-4C22-AD17-85EB96732B30")]
    public enum OutlookRestrictionRelop
    {
        RelopLt = 0x00000000,
        RelopLe = 0x00000001,
        RelopGt = 0x00000002,
        RelopGe = 0x00000003,
        RelopEq = 0x00000004,
        RelopNe = 0x00000005,
        RelopRe = 0x00000006
    }
#endif

    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("EA5D505B-57EB-4AC9-95A2-E410596711A6")]
    public enum OutlookRestrictionType
    {
        And = 0x00000000,
        Or = 0x00000001,
        Not = 0x00000002,
        Content = 0x00000003,
        Property = 0x00000004,
        Compare = 0x00000005,
        BitMask = 0x00000006,
        Size = 0x00000007,
        Exist = 0x00000008,
        Sub = 0x00000009,
        Comment = 0x0000000A
    }
#endif

    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.Guid("089660D2-A633-46E8-9AA2-1C9DFB025588")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum OutlookRuleType
    {
        Rule,
        Utility
    }
#endif

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("C7C73E54-02B4-49BE-B618-83F6603312CB")]
    public enum OutlookSensitivity
	{
		None = 0,		
		Personal = 1,		
		Private = 2,		
		Confidential = 3
	}

    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("237288D7-E890-471C-BDF2-AB15A1DB4467")]
    public enum OutlookStorageEvent
	{
		None,		
		FolderCreated,		
		FolderDeleted,		
		FolderMoved,		
		FolderCopied
	}
#endif

    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.Guid("646746B6-6CA9-4F5F-94A9-C799B7356AF3")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum OutlookStorageType
    {
        Unknown,
        Root,
        Storage,
        Folder
    }
#endif

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("DCA98FBB-E52E-4253-9BAC-2AFB44C95A7B")]
    public enum OutlookSubRestrictionType
    {
        MessageRecipients = 0x0E12000D,
        MessageAttachments = 0x0E13000D
    }

    [System.Runtime.InteropServices.Guid("50AF58A9-D7C9-476B-935D-1042F0351B22")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum OutlookUserType
    {
        Store = 1,
        Addrbook = 2,
        Folder = 3,
        Abcont = 4,
        Message = 5,
        Mailuser = 6,
        Attach = 7,
        Distlist = 8,
        Profsect = 9,
        Status = 10,
        Session = 11,
        Forminfo = 12
    }

    // Repeats TordeLor.Component.Outlook.Native's enum of the same name (built there).
#if REPEATS_002
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("83BE2FC5-A0B9-48B0-B19A-7EC9ACD71612")]
    public enum OutlookVersion
	{
        None = 0,
        Outlook97 = 8,
		Outlook2000 = 9,		
		OutlookXP = 10,		
		Outlook2003 = 11,		
		Outlook2007 = 12,
        Version13,
        Outlook2010 = 14,
        Outlook2013 = 15,
        Outlook2016 = 16,
        Version17,
        Version18,
        Version19,
        Version20
	}
#endif

    [System.Flags]
    [System.Runtime.InteropServices.Guid("42837C0F-CA52-4CBA-9D7B-B63CFC14CF72")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum RJAddressType
    {		
		Unknown = 0x0000,		
		Address = 0x0001,		
		Email = 0x0002,		
		Alias = 0x0003,		
		Disting = 0x0004,		
		Name = 0x0005,		
		Proxy = 0x0006
	}

    [System.Runtime.InteropServices.Guid("10072160-DC7A-461E-80AC-66FAFDCA6621")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Flags]
    public enum RJFlags
    {		
		None = 0x0000,		
		NoCache = 0x0001,		
		OnlineMode = 0x0002,		
		LogonDefault = 0x0004,		
		LogonUI = 0x0008,		
		AddinMode = 0x0010,		
		SearchFolders = 0x0020,
		CLIMode = 0x0040
	}

	[System.Runtime.InteropServices.ComVisible(true)]
    [System.Flags]
    [System.Runtime.InteropServices.Guid("B6ED4B86-8644-4793-AED5-453BABF31B7F")]
    public enum RJIdType
    {		
		ItemId = 0x00,		
		EntryId = 0x01,		
		FolderId = 0x02,		
		StorageId = 0x03,		
		SectionId = 0x04,		
		ServiceId = 0x05,		
		ProviderId = 0x06,	
		UserId = 0x07
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("4797C56F-0934-4B79-8561-8A631BE20408")]
    [System.Flags]
    public enum RJQueryFlags
    {
        None        = 0x0,
        Server      = 0x1,
        Local       = 0x2,
        Unread      = 0x4
    }

    [System.Runtime.InteropServices.Guid("58869587-B6A5-48DE-8A3E-2D64556E01D1")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum RuleRestrictionType
    {
        None=0,
        DateFrom,
        DateTo,
        HasAttachments,
        HasArchiveOrExpire,
    }

}
