/*
 * Shows the Outlook stores of the current logon profile as a tree and fills in folders only when a
 * node is opened. Reload takes the mode flags and the item to reveal, rebuilds the store level
 * only when the profile has changed, and then calls EnsureVisibleItem. LoadAllStores records each
 * store node in the items-by-id map, and FindNode later uses that map as the start of a path
 * search. LoadFolders is the single loading routine shared by expansion, FindNode and
 * EnsureVisibleItem, and each node's loaded flag stops it from loading the same children twice.
 */
using TordeLor.Component.Outlook.Native;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class OutlookFolderTree : FolderTreeView
{
  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;

  /// <summary>
  /// The item that EnsureVisibleItem expands to and selects. When it is null, Reload leaves the
  /// selection alone.
  /// </summary>
  private IOutlookCheckItem m_CheckedItem = null;

  private IOutlookCheckItem CheckedItem
  {
    get { return m_CheckedItem; }
  }

  private void SetCheckedItem(IOutlookCheckItem value)
  {
    m_CheckedItem = value;
  }

  public void Reload(IOutlookLogon logon, IOutlookCheckItem checkItem, 
    bool folderCheckMode, bool addressCheckMode)
  {
    this.logon = logon;

    // The mode flags are set before LoadAllStores runs, because it reads GetIsCheckable to decide
    // whether each store gets a placeholder child.
    SetIsCheckable(folderCheckMode);

    SetIsReadOnly(addressCheckMode);

    SetCheckedItem(checkItem);

    // The tree is rebuilt only when the profile name differs from the one last loaded, so a second
    // Reload on the same profile keeps the existing nodes and their loaded state.
    if (this.logon.CurrentProfile != displayName)
    {
      displayName = this.logon.CurrentProfile;
      Nodes.Clear();
      GetItemsById().Clear();
      LoadAllStores();
    }

    if (GetCurrentItem() != null)
      GetCurrentItem().Expand2();

    EnsureVisibleItem();
  }

  protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
  {
    base.OnBeforeExpand(e);

    // Folders load lazily only in checkable mode. In the other modes, store nodes get no
    // placeholder child, so there is nothing to expand.
    if (GetIsCheckable())
      LoadFolders(GetItemFromNode(e.Node));
  }

  /// <summary>
  /// Starts at the store node keyed by the folder's store and walks the list from GetFoldersPath,
  /// matching each entry by id among the loaded children of the previous match. For example, a path
  /// [Inbox, Projects] goes store node, then Inbox child, then Projects child. Returns null if the
  /// store or any step is not found.
  /// </summary>
  protected TreeItemNode FindNode(IOutlookFolderInfo parentFolder, bool loadFolders)
  {
    TreeItemNode node = null;
    if (GetItemsById().TryGetValue(parentFolder.Store, out node))
    {
      List<IOutlookFolderInfo> folders = GetFolderLoader().GetFoldersPath(parentFolder);

      foreach (IOutlookFolderInfo folder in folders)
      {
        if (node == null)
          break;

        List<TreeItemNode> childFolderNodes = LoadFolders(node);

        if (loadFolders)
          node.Expand2();

        // Cleared before the search, so if no child matches this folder, the outer loop stops at
        // the next check and null is returned.
        node = null;

        foreach (TreeItemNode childNode in childFolderNodes)
        {
          if (childNode.GetEntryId() == folder.Id)
          {
            node = childNode;
            break;
          }
        }
      }
    }

    return node;
  }

  private void LoadAllStores()
  {
    try
    {
      GetItemsById().Clear();
      // The root becomes the current item, and every store node is attached under it.
      SetCurrentItem(TreeItemNode.CreateRoot(this));
      List<IOutlookStorageInfo> stores = GetFolderLoader().GetAllStorages(true);

      stores.Sort(CompareByName);

      foreach (IOutlookStorageInfo store in stores)
      {
        TreeItemNode node = TreeItemNode.AddStorageNode(GetCurrentItem(), store);

        if (GetIsCheckable())
          node.AddFolder(null);

        // Keyed by store id, which is the key FindNode looks up through a folder's Store.
        GetItemsById()[store.Id] = node;
      }

      GetCurrentItem().Expand2();
    }
    catch (Exception ex)
    {
      // Errors are shown to the user rather than thrown, so a failed load leaves only part of the
      // tree built.
      MessageBox.Show(ex.Message, TordeLor.Common.Globals.ProductName, 
        MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
  }

  /// <summary>
  /// Returns the child nodes, loading them on the first call. On an exception, the error is shown
  /// and the list built so far is returned, or null if no list had been created yet.
  /// </summary>
  private List<TreeItemNode> LoadFolders(TreeItemNode parentNode)
  {
    List<TreeItemNode> childFolderNodes = null;
    try
    {
      if (parentNode.IsLoaded())
      {
        childFolderNodes = parentNode.GetChildItems();
      }
      else
      {
        // Removes the placeholder child that made the node expandable before the real children are
        // added.
        parentNode.ClearChildNodes();

        childFolderNodes = new List<TreeItemNode>();
        IOutlookFolderCollection folders = parentNode.LoadFolders(GetFolderLoader());
        if ((folders != null) && (folders.Count > 0))
        {
          foreach (IOutlookFolderInfo folder in folders)
          {
            TreeItemNode childNode = parentNode.AddFolder(folder);

            if (GetIsReadOnly())
            {
              // In address mode, each folder's sub-groups are stored on its node and become
              // address children when that node loads.
              IOutlookAddressCollection addresses = GetFolderLoader().GetSubGroups(folder);

              if (addresses.Count > 0)
                childNode.SetAddresses(addresses);
            }

            // A placeholder child gives the node an expand glyph before its children are known.
            if ((folder.HasChildren) || (childNode.GetAddresses() != null))
              childNode.AddFolder(null);

            childFolderNodes.Add(childNode);
          }

          // If no folders come back and there are no addresses, the node stays unloaded, so the
          // next expansion tries again.
          parentNode.SetLoaded(true);
        }

        if (parentNode.GetAddresses() != null)
        {
          foreach (IOutlookAddress address in parentNode.GetAddresses())
          {
            TreeItemNode childNode = TreeItemNode.AddAddressNode(parentNode, address);
            childFolderNodes.Add(childNode);
          }

          parentNode.SetLoaded(true);
        }
      }
    }
    catch (Exception ex)
    {
      MessageBox.Show(ex.Message, TordeLor.Common.Globals.ProductName, 
        MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    return childFolderNodes;
  }

  /// <summary>
  /// Each mode selects differently. Address mode finds the address under its parent folder.
  /// Checkable mode walks to the checked folder and expands along the path. Otherwise, the checked
  /// store is matched among the root's children.
  /// </summary>
  private void EnsureVisibleItem()
  {
    if ((CheckedItem == null) || (GetCurrentItem() == null))
      return;

    if (GetIsReadOnly())
    {
      IOutlookAddress currentAddress = 
        GetFolderLoader().GetAddressFromCheck(CheckedItem);

      if (currentAddress != null)
      {
        // Passing false means the path to the parent folder is loaded but not expanded. Only the
        // found node is expanded and shown.
        TreeItemNode parentNode = FindNode(currentAddress.ParentFolder, false); 

        GetCurrentItem().Expand2();

        if (parentNode != null)
        {
          List<TreeItemNode> childFolderNodes = LoadFolders(parentNode);

          TreeItemNode currentNode = null;
          foreach(TreeItemNode n in childFolderNodes)
          {
            // Addresses are matched by display text, so with duplicate names the first one in the
            // tree wins.
            if (n.GetLabel() == currentAddress.DisplayName)
            {
              currentNode = n;
              break;
            }
          }

          if (currentNode != null)
          {
            currentNode.Expand2();
            currentNode.GetNode().EnsureVisible();
            currentNode.SelectInTree();
            return;
          }
        }
      }
    }
    else if (GetIsCheckable())
    {
      if (GetFolderLoader().ValidateItemCheck(CheckedItem))
      {
        IOutlookFolderInfo folderInfo = GetFolderLoader().GetFolderFromCheck(CheckedItem);
        if (folderInfo != null)
        {
          TreeItemNode node = FindNode(folderInfo, true);
          GetCurrentItem().Expand2();
          if (node != null)
          {
            LoadFolders(node);
            node.Expand2();
            node.GetNode().EnsureVisible();
            node.SelectInTree();
            return;
          }
        }
      }
    }
    else
    {
      GetCurrentItem().Expand2();

      // In plain store mode, only the top level is searched, comparing each store node's entry id
      // with the store id.
      IOutlookStorageInfo storageInfo = GetFolderLoader().GetStorageFromCheck(CheckedItem);
      if (storageInfo != null)
      {
        foreach (TreeItemNode node in GetCurrentItem().GetChildItems())
        {
          if (node.GetEntryId() == storageInfo.Id)
          {
            node.GetNode().EnsureVisible();
            node.SelectInTree();
            break;
          }
        }
      }
    }
  }

  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (components != null)
      {
        components.Dispose();
      }
    }

    base.Dispose(disposing);
  }

  #region Component Designer generated code

  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
  }

  #endregion
}
