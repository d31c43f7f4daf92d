using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Native
{
  [System.Reflection.DefaultMember("Item")]
  public partial class OutlookFolderCollection : KeyedCollection<String, IOutlookFolderInfo>, IOutlookFolderCollection
  {
    public OutlookFolderCollection()
    {
    }

    protected override string GetKeyForItem(IOutlookFolderInfo item)
    {
      return item.Name == null ? null : item.Name.ToLower();
    }

    public virtual IOutlookFolderInfo SearchItem(String name)
    {
      IOutlookFolderInfo info = null;
      if (Dictionary != null)
      {
        if (name != null)
          Dictionary.TryGetValue(name.ToLower(), out info);
      }
      return info;
    }

    /// <summary>
    /// Sortiert die Ordner nach dem Namen
    /// </summary>
    public virtual void Sort()
    {
      List<IOutlookFolderInfo> list = Items as List<IOutlookFolderInfo>;
      if (list != null)
        list.Sort(CompareFolder);
    }    

    /// <summary>
    /// Vergleicht die Folderinfos nach dem Namen
    /// </summary>
    private static Int32 CompareFolder(IOutlookFolderInfo x, IOutlookFolderInfo y)
    {
      return String.Compare(x.Name, y.Name, true);
    }

    /// <summary>
    /// Interner Speicher für die Ladenstatus-Eigenschaft
    /// </summary>
    private Boolean _IsLoaded;

    /// <summary>
    /// Gibt an ob die Ordnerliste geladen ist
    /// </summary>
    public virtual Boolean IsLoaded
    {
      get { return _IsLoaded; }
      set { _IsLoaded = value; }
    }
  }
}
