using System;
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Native
{
  public class OutlookNicknameItem : IOutlookNicknameItem
  {
    /// <summary>
    /// Gibt an ob der Nickname neu ist
    /// </summary>
    private Boolean _NewNickname;

    /// <summary>
    /// Initialisiert die Instanz der Nicknameitem Klasse
    /// </summary>
    public OutlookNicknameItem()
    { }

    /// <summary>
    /// Ruft den Nickname des Outlookkontaktes ab oder legt ihn fest.
    /// </summary>
    public virtual String NickName
    {
      get { return _NickName; }
      set { _NickName = value; }
    }
    private String _NickName;

    /// <summary>
    /// Ruft den Namen des Outlookkontaktes ab oder legt ihn fest.
    /// </summary>
    public virtual String DisplayName
    {
      get { return _DisplayName; }
      set { _DisplayName = value; }
    }
    private String _DisplayName;

    /// <summary>
    /// Ruft die E-Mail-Addresse des Outlookkontaktes ab oder legt sie fest.
    /// </summary>
    public virtual String EmailAddress
    {
      get { return _EmailAddress; }
      set { _EmailAddress = value; }
    }
    private String _EmailAddress;

    /// <summary>
    ///  Ruft die SMTP-Addresse des Outlookkontaktes ab oder legt sie fest.    
    /// </summary>
    public virtual String SMTPAddress
    {
      get { return _SMTPAddress; }
      set { _SMTPAddress = value; }
    }
    private String _SMTPAddress;

    /// <summary>
    /// Ruft die Adresstyp des Outlookkontaktes ab oder legt sie fest.    
    /// </summary>
    public virtual String Addrtype
    {
      get { return _Addrtype; }
      set { _Addrtype = value; }
    }
    private String _Addrtype;

    /// <summary>
    /// Ruft den DropDownAnzeigenamen des Outlookkontaktes ab oder legt ihn fest.
    /// </summary>
    public virtual String DropDownDisplayName
    {
      get { return _DropDownDisplayName; }
      set { _DropDownDisplayName = value; }
    }
    private String _DropDownDisplayName;

    /// <summary>
    /// Ruft den Objekttyp des Outlookkontaktes ab oder legt ihn fest.
    /// </summary>
    public virtual Int32 ObjectType
    {
      get { return _ObjectType; }
      set { _ObjectType = value; }
    }
    private Int32 _ObjectType;

    /// <summary>
    /// Ruft den Anzeigetyp des Outlookkontaktes ab oder legt ihn fest.
    /// </summary>
    public virtual Int32 DisplayType
    {
      get { return _DisplayType; }
      set { _DisplayType = value; }
    }
    private Int32 _DisplayType;

    /// <summary>
    /// Ruft die Gewichtung des Outlookkontaktes ab oder legt ihn fest.
    /// </summary>
    public virtual Int32 Weight
    {
      get { return _Weight; }
      set { _Weight = value; }
    }
    private Int32 _Weight;

    /// <summary>
    /// Ruft die EntryId des Outlookkontaktes ab oder legt sie fest.
    /// </summary>
    public virtual Byte[] EntryId
    {
      get { return _EntryId; }
      set { _EntryId = value; }
    }
    private Byte[] _EntryId;

    /// <summary>
    /// Ruft die SearchKey des Outlookkontaktes ab oder legt sie fest.
    /// </summary>
    public virtual Byte[] SearchKey
    {
      get { return _SearchKey; }
      set { _SearchKey = value; }
    }
    private Byte[] _SearchKey;

    /// <summary>
    /// Ruft ob ist dieser Eintrag neu angelegt wurde oder legt ihn fest.
    /// </summary>
    public virtual Boolean NewNickname
    {
      get { return _NewNickname; }
      set { _NewNickname = value; }
    }

    public virtual List<IOutlookPropertyValue> CustomProperties
    {
      get { return null; }
    }
  }

  public class OutlookNicknameCache : IOutlookNicknameCache
  {
    /// <summary>
    /// Gibt die EntryId der Quelle des Nickname-Caches an
    /// </summary>
    private Byte[] _EntryId;

    /// <summary>
    /// Gibt Namen der Datei des Nickname-Caches an
    /// </summary>
    private String _Filename;

    /// <summary>
    /// Gibt den Storage des Nickname-Caches an
    /// </summary>
    private IOutlookStorageInfo _Storage;

    /// <summary>
    /// Gibt die Metadata des Nickname-Caches an
    /// </summary>
    private UInt32 _Metadata;

    /// <summary>
    /// Gibt die MajorVersion des Nickname-Caches an
    /// </summary>
    private UInt32 _MajorVersion;

    /// <summary>
    /// Gibt die MinorVersion des Nickname-Caches an
    /// </summary>
    private UInt32 _MinorVersion;

    /// <summary>
    /// Gibt die ExtraInformation des Nickname-Caches an
    /// </summary>
    private Byte[] _ExtraInformation;

    /// <summary>
    /// Gibt die Reserved1 des Nickname-Caches an
    /// </summary>
    private UInt32 _Reserved1;

    /// <summary>
    /// Gibt die Reserved2 des Nickname-Caches an
    /// </summary>
    private UInt32 _Reserved2;

    /// <summary>
    /// Die eigentliche Caching-Liste
    /// </summary>
    private List<IOutlookNicknameItem> _Items;
   
    /// <summary>
    /// Initialisiert die OutlookNicknameCache Klasse
    /// </summary>
    public OutlookNicknameCache()
    {
      _Items = new List<IOutlookNicknameItem>();
    }
    
    /// <summary>
    /// Ruft die EntryId des Nickname-Cache-Quelle ab oder legt sie fest
    /// </summary>
    public virtual Byte[] EntryId
    {
      get { return _EntryId; }
      set
      {
        _EntryId = value;
      }
    }

    /// <summary>
    /// Ruft den Datenamen des Nickname-Cache-Quelle ab oder legt sie fest
    /// </summary>
    public virtual String Filename
    {
      get { return _Filename; }
      set { _Filename = value; }
    }

    /// <summary>
    /// Ruft den Storage des Nickname-Cache-Quelle ab oder legt sie fest
    /// </summary>
    public virtual IOutlookStorageInfo Storage
    {
      get { return _Storage; }
      set { _Storage = value; }
    }

    /// <summary>
    /// Ruft die Metadata des Nickname-Caches-Quelle ab oder legt sie fest
    /// </summary>
    public virtual UInt32 Metadata
    {
      get { return _Metadata; }
      set { _Metadata = value; }
    }

    /// <summary>
    /// Ruft die MajorVersion des Nickname-Cache-Quelle ab oder legt sie fest
    /// </summary>
    public virtual UInt32 MajorVersion
    {
      get { return _MajorVersion; }
      set { _MajorVersion = value; }
    }

    /// <summary>
    /// Ruft die MinorVersion des Nickname-Cache-Quelle ab oder legt sie fest
    /// </summary>
    public virtual UInt32 MinorVersion
    {
      get { return _MinorVersion; }
      set { _MinorVersion = value; }
    }

    /// <summary>
    /// Ruft die ExtraInformation des Nickname-Cache-Quelle ab oder legt sie fest
    /// </summary>
    public virtual Byte[] ExtraInformation
    {
      get { return _ExtraInformation; }
      set { _ExtraInformation = value; }
    }

    /// <summary>
    /// Ruft Variable Reserved1 ab oder legt sie Quelle fest.
    /// </summary>
    public virtual UInt32 Reserved1
    {
      get { return _Reserved1; }
      set { _Reserved1 = value; }
    }

    /// <summary>
    /// Ruft die Variable Reserved2 ab oder legt sie fest.
    /// </summary>
    public virtual UInt32 Reserved2
    {
      get { return _Reserved2; }
      set { _Reserved2 = value; }
    }

    /// <summary>
    /// Ruft die Caching-Liste ab.
    /// </summary>
    public virtual List<IOutlookNicknameItem> Items
    {
      get { return _Items; }
    }
      
    /// <summary>
    /// Liest die Cacheliste aus dem Datenstrom
    /// </summary>
    /// <param name="stream">Der Datenstrom mit dem Inhalt des Nickname-Caches</param>
    /// <returns>true, wenn die Cacheliste gelesen werden konnte</returns>
    public Boolean Deserialize(Common.DataStream stream)
    {
      Clear();

      if(stream.Length > 12)
      {
        stream.Seek(0, System.IO.SeekOrigin.Begin);
        System.IO.BinaryReader reader = null;
        try
        {
          reader = new System.IO.BinaryReader(stream);
          Metadata = (UInt32)reader.ReadInt32();
          if(Metadata != 0x0DF0ADBAU)
            return false;
          MajorVersion = (UInt32)reader.ReadInt32();
          MinorVersion = (UInt32)reader.ReadInt32();
          if (!IsValidLength(reader, 4))
            return false;
          UInt32 numberOfEntries = (UInt32)reader.ReadInt32();
          if (!IsValidLength(reader, (Int64)numberOfEntries * 4))
            return false;
          for(UInt32 entryIndex = 0; entryIndex < numberOfEntries; ++entryIndex)
          {
            OutlookNicknameItem item = ReadNextItem(reader);
            if(item == null)
              return false;
            _Items.Add(item);
          }

          //Größe der Zusatzinformation
          UInt32 extraInforamtionLength = (UInt32)reader.ReadInt32();

          //Plausibilitätsprüfung
          if (extraInforamtionLength > 1024*1024)
            return false;

          //Zusatzinformation einlesen
          if (extraInforamtionLength > 0)
            ExtraInformation = reader.ReadBytes((int)extraInforamtionLength);

          Reserved1 = (UInt32)reader.ReadInt32();
          Reserved2 = (UInt32)reader.ReadInt32();
        }
        finally
        {
          if(reader != null)
            reader.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Schreibt die Cacheliste in einen Datenstrom, so wie Deserialize sie liest
    /// </summary>
    /// <returns>Der Datenstrom mit dem Inhalt des Nickname-Caches</returns>
    public Common.DataStream Serialize()
    {
      Common.DataStream stream = new Common.DataStream();
      System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
      writer.Write(0x0DF0ADBAU);
      writer.Write(MajorVersion);
      writer.Write(MinorVersion);
      writer.Write(_Items.Count);
      foreach (IOutlookNicknameItem item in _Items)
        WriteItem(writer, item);

      Byte[] extraInformation = ExtraInformation ?? new Byte[0];
      writer.Write(extraInformation.Length);
      writer.Write(extraInformation);
      writer.Write(Reserved1);
      writer.Write(Reserved2);
      writer.Flush();
      stream.Position = 0;
      return stream;
    }


    #region private Methoden

    /// <summary>
    /// Löscht die aktuelle Cacheliste
    /// </summary>
    private void Clear()
    {
      _Items.Clear();
      Metadata = 0;
      MajorVersion = 0;
      MinorVersion = 0;
      ExtraInformation = null;
      Reserved1 = 0;
      Reserved2 = 0;

      Filename = null;
      Storage = null;
      EntryId = null;
    }

    /// <summary>
    /// Liest den nächsten Nicknameitem aus der Cacheliste ein
    /// </summary>
    private OutlookNicknameItem ReadNextItem(System.IO.BinaryReader reader)
    {      
      OutlookNicknameItem item = new OutlookNicknameItem();
      
      //Anzahl der Properties auslesen
      UInt32 numberOfProperties = (UInt32)reader.ReadInt32();
      if (!IsValidLength(reader, (Int64)numberOfProperties * 8))
        return null;
      for(UInt32 propertyIndex = 0; propertyIndex < numberOfProperties; ++propertyIndex)
      {
        UInt32 propertyTag = (UInt32)reader.ReadInt32();
        reader.ReadInt32(); // Wert 1

        switch (propertyTag)
        {
          case DISPLAYNAME_KEY:  //PR_DISPLAY_NAME
            String displayName = ReadUnicode(reader);
            if (displayName == null)
              return null;
            item.DisplayName = displayName;
            break;
          case NICKNAME_KEY: //PR_NICKNAME
            String nickName = ReadUnicode(reader);
            if (nickName == null)
              return null;
            item.NickName = nickName;
            break;
          case NEWENTRY_KEY: //PR_NICKNAME_NEW_ENTRY
            Boolean isNew = reader.ReadInt16() == 0 ? false : true;
            item.NewNickname = isNew;
            break;
          case ENTRYID_KEY: //PR_ENTRYID
            byte[] entryId = ReadBytes(reader);
            if (entryId == null)
              return null;
            item.EntryId = entryId;
            break;
          case EMAIL_KEY: //PR_EMAIL_ADDRESS
            String email = ReadUnicode(reader);
            if (email == null)
              return null;
            item.EmailAddress = email;
            break;
          case TYPE_KEY: //PR_OBJECT_TYPE
            item.ObjectType = reader.ReadInt32();
            break;
          case SMTP_KEY: //Adresse
            String smtpAddress = ReadUnicode(reader);
            if (smtpAddress == null)
              return null;
            item.SMTPAddress = smtpAddress;
            break;
          case SEARCHKEY_KEY: //PR_SEARCH_KEY
            byte[] searchKey = ReadBytes(reader);
            if (searchKey == null)
              return null;
            item.SearchKey = searchKey;
            break;
          case ADDRTYPE_KEY: //PR_ADDRTYPE
            String addrType = ReadUnicode(reader);
            if (addrType == null)
              return null;
            item.Addrtype = addrType;
            break;
          case DISPLAYTYPE_KEY: //PR_DISPLAY_TYPE
            item.DisplayType = reader.ReadInt32();
            break;
          case DROPDOWN_KEY: //PR_NICKNAME_DROPDOWN_DISPLAY_NAME
            String dropDownDisplayName = ReadUnicode(reader);
            if (dropDownDisplayName == null)
              return null;
            item.DropDownDisplayName = dropDownDisplayName;
            break;
          case WEIGHT_KEY: //Gewichtung
            item.Weight = reader.ReadInt32();
            break;
          default: //andere Tags: Wert nach Typ überspringen, so wie WriteItem ihn schreibt
            UInt32 propertyType = propertyTag & 0xFFFF;
            if (propertyType == 0x001F || propertyType == 0x001E || propertyType == 0x0102)
            {
              if (ReadBytes(reader) == null)
                return null;
            }
            else if (propertyType == 0x000B)
              reader.ReadInt16();
            else
              reader.ReadInt32();
            break;
        }
      }

      return item;
    }

    /// <summary>
    /// Schreibt ein Nicknameitem: die Anzahl der Properties, dann je Tag, Wert 1 und Inhalt;
    /// Zeichenketten und Bytes ohne Wert werden ausgelassen
    /// </summary>
    private void WriteItem(System.IO.BinaryWriter writer, IOutlookNicknameItem item)
    {
      List<KeyValuePair<UInt32, Object>> properties = new List<KeyValuePair<UInt32, Object>>();
      foreach (KeyValuePair<UInt32, Object> property in new[] {
        new KeyValuePair<UInt32, Object>(DISPLAYNAME_KEY, item.DisplayName),
        new KeyValuePair<UInt32, Object>(NICKNAME_KEY, item.NickName),
        new KeyValuePair<UInt32, Object>(NEWENTRY_KEY, item.NewNickname),
        new KeyValuePair<UInt32, Object>(ENTRYID_KEY, item.EntryId),
        new KeyValuePair<UInt32, Object>(EMAIL_KEY, item.EmailAddress),
        new KeyValuePair<UInt32, Object>(TYPE_KEY, item.ObjectType),
        new KeyValuePair<UInt32, Object>(SMTP_KEY, item.SMTPAddress),
        new KeyValuePair<UInt32, Object>(SEARCHKEY_KEY, item.SearchKey),
        new KeyValuePair<UInt32, Object>(ADDRTYPE_KEY, item.Addrtype),
        new KeyValuePair<UInt32, Object>(DISPLAYTYPE_KEY, item.DisplayType),
        new KeyValuePair<UInt32, Object>(DROPDOWN_KEY, item.DropDownDisplayName),
        new KeyValuePair<UInt32, Object>(WEIGHT_KEY, item.Weight) })
      {
        if (property.Value != null)
          properties.Add(property);
      }

      writer.Write(properties.Count);
      foreach (KeyValuePair<UInt32, Object> property in properties)
      {
        writer.Write(property.Key);
        writer.Write(1); // Wert 1
        Byte[] bytes = property.Value is String ? System.Text.Encoding.Unicode.GetBytes((String)property.Value) : property.Value as Byte[];
        if (bytes != null)
        {
          writer.Write(bytes.Length);
          writer.Write(bytes);
        }
        else if (property.Value is Boolean)
          writer.Write((Int16)((Boolean)property.Value ? 1 : 0));
        else
          writer.Write((Int32)property.Value);
      }
    }

    /// <summary>
    /// Liest die nächsten Bytes ohne "szenenspezifischen" Informationen
    /// </summary>
    private Byte[] ReadBytes(System.IO.BinaryReader reader)
    {
      Int32 skip = reader.ReadInt32();
      if (!IsValidLength(reader, skip))
        return null;
      return reader.ReadBytes(skip); //Wert 4
    }

    /// <summary>
    /// Prüft ob die angegebene Länge im restlichen Datenstrom enthalten ist
    /// </summary>
    private static Boolean IsValidLength(System.IO.BinaryReader reader, Int64 length)
    {
      System.IO.Stream baseStream = reader.BaseStream;
      return length >= 0 && length <= baseStream.Length - baseStream.Position;
    }

    /// <summary>
    /// Liest die nächste Unicode-Zeichenkette ohne "szenenspezifischen" Informationen.
    /// </summary>
    private String ReadUnicode(System.IO.BinaryReader reader)
    {
      Byte[] value = ReadBytes(reader); //Wert 4
      if (value == null)
        return null;
      return System.Text.Encoding.Unicode.GetString(value);
    }
    
    #endregion

    private const UInt32 DISPLAYNAME_KEY = 0x3001001F; //PR_DISPLAY_NAME
    private const UInt32 NICKNAME_KEY = 0x6001001F; //PR_NICKNAME
    private const UInt32 NEWENTRY_KEY = 0x6002000B; //PR_NICKNAME_NEW_ENTRY
    private const UInt32 ENTRYID_KEY = 0x0FFF0102; //PR_ENTRYID
    private const UInt32 TYPE_KEY = 0x0FFE0003; //PR_OBJECT_TYPE
    private const UInt32 EMAIL_KEY = 0x3003001F; //PR_EMAIL_ADDRESS
    private const UInt32 SEARCHKEY_KEY = 0x300B0102; //PR_SEARCH_KEY
    private const UInt32 ADDRTYPE_KEY = 0x3002001F; //PR_ADDRTYPE
    private const UInt32 SMTP_KEY = 0x39FE001F; // PR_SMTP_ADDRESS
    private const UInt32 DISPLAYTYPE_KEY = 0x39000003; //PR_DISPLAY_TYPE
    private const UInt32 DROPDOWN_KEY = 0x6003001F; //PR_NICKNAME_DROPDOWN_DISPLAY_NAME
    private const UInt32 WEIGHT_KEY = 0x60040003;
  }
}
