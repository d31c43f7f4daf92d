/*
 * Wraps a WinForms TreeNode with Outlook data and keeps the pair linked both ways: the wrapper
 * holds the TreeNode and the TreeNode's Tag holds the wrapper. Static factories create the root,
 * store, folder, address and plain text nodes, attach them under a parent and set their label,
 * parent link and image index. Check state is kept in the TreeNode's StateImageIndex. Virtual
 * getters return null or zero in this base type. The path item list is built once from the parent
 * chain and then cached.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

internal class TreeItemNode
{
  /// <summary>
  /// The owning tree. Factories pass it on to children and read the tree's item type and font from
  /// it.
  /// </summary>
  private readonly FolderTreeView m_TreeCtrl;

  private string m_PathName;
  /// <summary>
  /// Null until GetPathItems first builds it. After that the cached list is returned, even if the
  /// label changes.
  /// </summary>
  private List<IOutlookPathItem> m_PathItemCollection = null;

  private TreeNode m_Node = null;
  /// <summary>
  /// Once true, OutlookFolderTree.LoadFolders returns the existing children instead of clearing and
  /// reloading them.
  /// </summary>
  private bool m_LoadedChildren = false;

  /// <summary>
  /// When this is set, OutlookFolderTree.LoadFolders adds one address node under this node for each
  /// entry.
  /// </summary>
  private IOutlookAddressCollection m_AdditionalAddresses = null;

  // It is parent node
  private TreeItemNode m_ParentNode = null;

  /// <summary>
  /// The node is set before SetCheckState, because the check state is written into that node's
  /// StateImageIndex.
  /// </summary>
  public TreeItemNode(FolderTreeView treeCtrl, TreeNode node)
  {
    SetNode(node);
    m_TreeCtrl = treeCtrl;
    SetCheckState(OutlookCheckState.Unchecked);
  }

  public TreeNode GetNode()
  {
    return m_Node;
  }

  public void SetNode(TreeNode value)
  {
    m_Node = value;
  }

  public bool IsLoaded()
  {
    return m_LoadedChildren;
  }

  public void SetLoaded(bool value)
  {
    m_LoadedChildren = value;
  }

  public IOutlookAddressCollection GetAddresses()
  {
    return m_AdditionalAddresses;
  }

  public void SetAddresses(IOutlookAddressCollection value)
  {
    m_AdditionalAddresses = value;
  }

  /// <summary>
  /// Each child's Tag is cast back to its wrapper, and this holds for every node made by the
  /// factories. A placeholder text child is included too.
  /// </summary>
  public List<TreeItemNode> GetChildItems()
  {
    List<TreeItemNode> childFolders = new List<TreeItemNode>();

    if (GetNode() != null)
    {
      foreach (TreeNode node in GetNode().Nodes)
        childFolders.Add((TreeItemNode)node.Tag);
    }

    return childFolders;
  }

  public virtual OutlookFolderType GetFolderType()
  {
    return OutlookFolderType.Storages;
  }

  public virtual ushort GetFlags()
  {
    return 0;
  }

  public virtual OutlookItemType GetItemType()
  {
    return OutlookItemType.Item;
  }

  /// <summary>
  /// Builds the list by copying the parent's list and adding one entry for this node. For example,
  /// the root gives an empty list, a store under it gives one item, and a folder in that store
  /// gives two. Container types use text built from resource strings around the folder type name
  /// instead of the label.
  /// </summary>
  public List<IOutlookPathItem> GetPathItems()
  {
    if (m_PathItemCollection == null)
    {
      m_PathItemCollection = new List<IOutlookPathItem>();

      if (GetParent() != null)
      {
        string displayText = IsContainer()
          ? string.Concat(ResourceStrings.GetString(-2085462470), GetFolderType().ToString(), ResourceStrings.GetString(-2085462478))
          : m_PathName;

        this.SetPathItems(GetParent().GetPathItems());
        GetPathItems().Add(new OutlookPathItem(
          null, displayText, m_PathName, GetFolderType(), GetItemType(), GetFlags()));
      }
    }

    return m_PathItemCollection;
  }

  public void SetPathItems(List<IOutlookPathItem> value)
  {
    // The cast sends the call to the IEnumerable overload; without it, this method would call
    // itself.
    this.SetPathItems((IEnumerable<IOutlookPathItem>)value);
  }
  
  public string GetLabel()
  {
    return m_PathName;
  }

  public void SetLabel(string value)
  {
    m_PathName = value;
    // This needs an attached TreeNode, because the visible text is updated along with the stored
    // name.
    GetNode().Text = value;
  }

  public OutlookCheckState GetCheckState()
  {
    // The enum values are used directly as state image indexes, so any cast must map to a valid
    // image.
    return (OutlookCheckState)GetNode().StateImageIndex;
  }

  public void SetCheckState(OutlookCheckState value)
  {
    GetNode().StateImageIndex = (int)value;
  }

  #region Abstract 

  public virtual byte[] GetEntryData()
  {
    return null;
  }

  public virtual ulong GetEntryId()
  {
    return 0ul;
  }

  public virtual ulong GetStoreId()
  {
    return 0ul;
  }

  public virtual ulong GetEntryHash()
  {
    return 0ul;
  }

  public virtual ulong GetPathHash()
  {
    return 0ul;
  }

  /// <summary>
  /// By default a node is keyed by its store id, which is 0 in this base type.
  /// </summary>
  public virtual ulong Key()
  {
    return GetStoreId();
  }

  public virtual uint GetSessionIndex()
  {
    return 0;
  }
  #endregion

  #region Etc

  public bool IsChecked()
  {
    return (GetCheckState() != OutlookCheckState.Unchecked);
  }

  /// <summary>
  /// Returns false for the listed types, including the Storages type this base reports, and true
  /// for every other folder type.
  /// </summary>
  public bool IsContainer()
  {
    switch (GetFolderType())
    {
      case OutlookFolderType.Simple:
      case OutlookFolderType.Search:
      case OutlookFolderType.PublicFolders:
      case OutlookFolderType.Shared:
      case OutlookFolderType.RSS:
      case OutlookFolderType.Storages:
      case OutlookFolderType.Public:
      case OutlookFolderType.AddressBook:
        return false;
    }

    return true;
  }

  public bool IsStoreRoot()
  {
    return (GetFolderType() == OutlookFolderType.Storages);
  }
  
  /// <summary>
  /// Unlike IsStoreRoot, this also counts the Public type as a storage.
  /// </summary>
  public bool IsStorage()
  {
    return ((GetFolderType() == OutlookFolderType.Storages) ||
        (GetFolderType() == OutlookFolderType.Public));
  }

  public bool IsPublicRoot()
  {
    return (GetFolderType() == OutlookFolderType.Public);
  }

  public bool IsNotStorage()
  {
    return (!IsStorage());
  }

  protected TreeItemNode GetParent()
  {
    return m_ParentNode;
  }

  protected void SetParent(TreeItemNode value)
  {
    m_ParentNode = value;
  }

  #endregion

  #region Static Factory Methods

  /// <summary>
  /// Creates the root node and adds it to the tree
  /// </summary>
  public static TreeItemNode CreateRoot(FolderTreeView treeCtrl)
  {
    // The visible text and the path name come from different resources, so the path entry can
    // differ from what the tree shows.
    TreeNode treeNode = treeCtrl.Nodes.Add(Resources2.TextResource74);
    TreeItemNode node = new TreeItemNode(treeCtrl, treeNode);
    node.m_PathName = ResourceStrings.GetString(-2085462486);
    node.SetCheckState(OutlookCheckState.Unchecked);
    treeNode.Tag = node;
    treeNode.SelectedImageIndex = treeNode.ImageIndex = 8;

    return node;
  }

  /// <summary>
  /// Creates a storage node and adds it to the tree
  /// </summary>
  public static TreeItemNode AddStorageNode(TreeItemNode parentNode, IOutlookStorageInfo info)
  {
    string displayText = info.Name;

    // The default store is inserted at index 0, ahead of the stores already added. With
    // name-sorted stores A, B and C where B is the default, the tree shows B, A, C.
    TreeNode node = info.IsDefault ?
      parentNode.GetNode().Nodes.Insert(0, displayText) : parentNode.GetNode().Nodes.Add(displayText);

    OutlookStorageNode childNode = new OutlookStorageNode(
      parentNode != null ? parentNode.m_TreeCtrl : null, node, info);
    childNode.SetParent(parentNode);
    childNode.m_PathName = displayText;
    node.Tag = childNode;
    node.SelectedImageIndex = node.ImageIndex = 9;

    return childNode;
  }

  public static TreeItemNode AddFolderNode(TreeItemNode parentNode, IOutlookFolderInfo folder)
  {
    string displayText = folder.Name;
    TreeNode node = parentNode.GetNode().Nodes.Add(displayText);
    if (folder != null)
    {
      // A folder whose item type is not valid for the tree's item type is drawn in the tree's
      // alternate font.
      if (!OutlookUtils.ValidFolderType(folder.ItemType, parentNode.m_TreeCtrl.GetItemType()))
        node.NodeFont = parentNode.m_TreeCtrl.GetFont();
    }

    OutlookFolderNode childNode = new OutlookFolderNode(parentNode.m_TreeCtrl, node, folder);
    childNode.SetParent(parentNode);
    childNode.m_PathName = displayText;
    node.Tag = childNode;
    // Folder types greater than 0 are used as the image index, and any other value falls back to
    // image 0.
    node.SelectedImageIndex = node.ImageIndex = folder.FolderType > 0 ? (int)folder.FolderType : 0;
    
    return childNode;
  }

  public static TreeItemNode AddAddressNode(TreeItemNode parentNode, IOutlookAddress address)
  {
    string displayText = address.DisplayName;

    TreeNode node = parentNode.GetNode().Nodes.Add(displayText);
    AddressNode childNode = new AddressNode(parentNode.m_TreeCtrl, node, address);
    childNode.SetParent(parentNode);
    childNode.m_PathName = displayText;
    node.Tag = childNode;
    node.SelectedImageIndex = node.ImageIndex = 14;
   
    // At this point AddressNode does not need an outlook object
    address.ReleaseInternalObject(false, true);

    return childNode;
  }

  public static TreeItemNode AddTextNode(TreeItemNode parentNode, string caption)
  {
    // A plain base node with image 0. AddFolder(null) uses it as the expand placeholder.
    TreeNode node = parentNode.GetNode().Nodes.Add(caption);
    TreeItemNode childNode = new TreeItemNode(parentNode.m_TreeCtrl, node);
    childNode.SetParent(parentNode);
    childNode.m_PathName = node.Text;
    node.Tag = childNode;
    node.SelectedImageIndex = node.ImageIndex = 0;

    return childNode;
  }

  #endregion

  public virtual bool CanHoldItems(OutlookItemType itemType)
  {
    return false;
  }

  /// <summary>
  /// The base returns null, which OutlookFolderTree.LoadFolders treats as having no folders.
  /// </summary>
  public virtual IOutlookFolderCollection LoadFolders(IOutlookFolderLoader logon)
  {
    return null;
  }

  public virtual IOutlookCheckItem LoadCheckItem(IOutlookFolderLoader logon)
  {
    return null;
  }

  #region Helper Methods

  /// <summary>
  /// Always stores a new list. A null input gives an empty list, which GetPathItems then treats as
  /// already built.
  /// </summary>
  public void SetPathItems(IEnumerable<IOutlookPathItem> value)
  {
    m_PathItemCollection = new List<IOutlookPathItem>();
    if (value != null)
    {
      m_PathItemCollection.AddRange(value);
    }
  }

  public TreeItemNode AddFolder(IOutlookFolderInfo folderInfo)
  {
    if (folderInfo != null)
      return AddFolderNode(this, folderInfo);

    // With no folder, a placeholder text child is added so the tree shows an expand glyph.
    return AddTextNode(this, ResourceStrings.GetString(-2085462489));
  }

  public void ClearChildNodes()
  {
    GetNode().Nodes.Clear();
  }

  public void Expand2()
  {
    // The node is marked loaded before Expand, so the OnBeforeExpand handler in OutlookFolderTree
    // reuses the current children instead of reloading them.
    SetLoaded(true);
    GetNode().Expand();
  }

  public void SelectInTree()
  {
    // This needs the node to be attached to a TreeView, because selection is set through that
    // control.
    GetNode().TreeView.SelectedNode = GetNode();
  }

  #endregion
}
