/*
 * Shows Outlook storages, their folders and address groups as a lazily loaded tree whose nodes
 * carry one of four check states: Unchecked, SimpleCheck, CompleteCheck or ChildrenCheck. Load
 * resets everything, then fills the stored-state map from the given check items, builds the
 * storage level and walks to each checked item. As each node is created, its stored state is
 * applied to it. Clicks, the Space key and a context menu change a node's state, push the change
 * down to loaded descendants and recompute ancestor states from their children. GetCheckedItems
 * turns the loaded tree back into check items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;

internal sealed class OutlookFolderTree2 : FolderTreeView
{
	/// <summary>
	/// Win32 left-button double-click message, intercepted in WndProc.
	/// </summary>
	private const int WM_LBUTTONDBLCLK = 0x0203;

	/// <summary>
	/// Check states keyed by entry hash, filled from the loaded check items. LoadStorages and
	/// LoadChildren also record inherited CompleteCheck states here, so nodes created later pick
	/// them up through ApplyStoredState.
	/// </summary>
	private readonly Dictionary<ulong, OutlookCheckState> checkStates;

	/// <summary>
	/// While the menu is open, its Tag holds the right-clicked TreeNode; a null Tag means the menu
	/// is closed.
	/// </summary>
	private readonly ContextMenuStrip checkItemMenu;

	private IOutlookCheckItem[] checkItems;

	private IContainer components;

	
	public OutlookFolderTree2()
	{
		ToolStripMenuItem[] menuItems;
		menuItems = new ToolStripMenuItem[8];
		checkStates = new Dictionary<ulong, OutlookCheckState>();
		checkItemMenu = new ContextMenuStrip();
		InitializeComponent();
		components.Add(checkItemMenu);
		checkItemMenu.Closed += OnCheckItemMenuClosed;
		ToolStripItemCollection items = checkItemMenu.Items;
		// Each item's Tag is the state it applies. The image index shown goes with that state: 0
		// Unchecked, 1 CompleteCheck, 2 SimpleCheck, 3 ChildrenCheck.
		ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Resources2.TextResource47, StateImageList.Images[1], OnCheckItemMenu);
		// Named items encode the folder type plus "1" (check) or "0" (uncheck); OnMouseClick
		// filters and enables items by this name.
		toolStripMenuItem.Name = OutlookFolderType.Root.ToString() + "1";
		toolStripMenuItem.Tag = OutlookCheckState.CompleteCheck;
		menuItems[0] = toolStripMenuItem;
		ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(Resources2.TextResource51, StateImageList.Images[0], OnCheckItemMenu);
		toolStripMenuItem2.Name = OutlookFolderType.Root.ToString() + "0";
		toolStripMenuItem2.Tag = OutlookCheckState.Unchecked;
		menuItems[1] = toolStripMenuItem2;
		ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(Resources2.TextResource49, StateImageList.Images[1], OnCheckItemMenu);
		toolStripMenuItem3.Name = OutlookFolderType.Storages.ToString() + "1";
		toolStripMenuItem3.Tag = OutlookCheckState.CompleteCheck;
		menuItems[2] = toolStripMenuItem3;
		ToolStripMenuItem toolStripMenuItem4 = new ToolStripMenuItem(Resources2.TextResource53, StateImageList.Images[0], OnCheckItemMenu);
		toolStripMenuItem4.Name = OutlookFolderType.Storages.ToString() + "0";
		toolStripMenuItem4.Tag = OutlookCheckState.Unchecked;
		menuItems[3] = toolStripMenuItem4;
		// The four unnamed items are the folder-level choices; their empty Name fails both prefix
		// tests in OnMouseClick.
		ToolStripMenuItem toolStripMenuItem5 = new ToolStripMenuItem(Resources2.TextResource48, StateImageList.Images[2], OnCheckItemMenu);
		toolStripMenuItem5.Tag = OutlookCheckState.SimpleCheck;
		menuItems[4] = toolStripMenuItem5;
		ToolStripMenuItem toolStripMenuItem6 = new ToolStripMenuItem(Resources2.TextResource50, StateImageList.Images[1], OnCheckItemMenu);
		toolStripMenuItem6.Tag = OutlookCheckState.CompleteCheck;
		menuItems[5] = toolStripMenuItem6;
		ToolStripMenuItem toolStripMenuItem7 = new ToolStripMenuItem(Resources2.TextResource52, StateImageList.Images[3], OnCheckItemMenu);
		toolStripMenuItem7.Tag = OutlookCheckState.ChildrenCheck;
		menuItems[6] = toolStripMenuItem7;
		ToolStripMenuItem toolStripMenuItem8 = new ToolStripMenuItem(Resources2.TextResource54, StateImageList.Images[0], OnCheckItemMenu);
		toolStripMenuItem8.Tag = OutlookCheckState.Unchecked;
		menuItems[7] = toolStripMenuItem8;
		items.AddRange(menuItems);
	}

	
	/// <summary>
	/// Only nodes already loaded into the tree are visited, so unexpanded subtrees add nothing
	/// beyond what their ancestors' states imply.
	/// </summary>
	public OutlookCheckItem[] GetCheckedItems()
	{
		List<OutlookCheckItem> list;
		list = new List<OutlookCheckItem>();
		CollectCheckedItems(list, Nodes);
		return list.ToArray();
	}

	
	/// <summary>
	/// The order matters. Stored states must exist before any node is created, and storages must
	/// exist before checked items can be located. ApplyStoredStates runs last so a CompleteCheck
	/// pushes down to everything loaded on the way.
	/// </summary>
	public void Load(IOutlookLogon logon, IOutlookCheckItem[] checkItems)
	{
		this.logon = logon;
		this.checkItems = checkItems;
		Nodes.Clear();
		this.checkStates.Clear();
		// LoadStorages only builds when this map is empty, so it is cleared here to force a
		// rebuild.
		GetItemsById().Clear();
		if (logon != null && logon.IsConnected)
		{
			displayName = this.logon.CurrentProfile;
			LoadCheckStates();
			LoadStorages();
			SelectCheckedItems();
			ApplyStoredStates(Nodes);
			if (GetCurrentItem() != null)
			{
				GetCurrentItem().Expand2();
			}
			this.Enabled = Nodes.Count > 0;
			return;
		}
		this.Enabled = false;
	}

	
	/// <summary>
	/// Lazy loading: the child list replaces the placeholder node added when the parent was
	/// created. Without checkability, storages get no placeholder.
	/// </summary>
	protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
	{
		base.OnBeforeExpand(e);
		if (GetIsCheckable())
		{
			LoadChildren(GetItemFromNode(e.Node));
		}
	}

	
	/// <summary>
	/// Walks the item's folder path from its store node, loading each level and matching children
	/// by entry id. Returns the deepest node reached, or null if any level has no match. Returns
	/// the store node when the path is empty. Root and Storages items and items failing validation
	/// return null.
	/// </summary>
	protected TreeItemNode FindNodeForItem(IOutlookCheckItem checkItem, bool expand)
	{
		TreeItemNode node = null;
		if (checkItem.FolderType != OutlookFolderType.Root && checkItem.FolderType != OutlookFolderType.Storages && GetFolderLoader().ValidateItemCheck(checkItem))
		{
			IOutlookFolderInfo folderInfo = GetFolderLoader().CreateFolderInfo(checkItem.EntryId);
			if (folderInfo != null && GetItemsById().TryGetValue(folderInfo.Store, out node))
			{
				List<IOutlookFolderInfo> path = GetFolderLoader().GetFoldersPath(folderInfo);
				foreach (IOutlookFolderInfo pathFolder in path)
				{
					if (node == null)
					{
						break;
					}
					List<TreeItemNode> children = LoadChildren(node);
					if (expand)
					{
						node.Expand2();
					}
					// Reset before matching so a missing path folder leaves null, which ends the
					// walk on the next iteration.
					node = null;
					foreach (TreeItemNode child in children)
					{
						if (child.GetEntryId() == pathFolder.Id)
						{
							node = child;
							break;
						}
					}
				}
			}
		}
		return node;
	}

	
	protected override void WndProc(ref Message message)
	{
		if (message.Msg == WM_LBUTTONDBLCLK)
		{
			// The hit test uses the current cursor position rather than the message parameters.
			TreeViewHitTestInfo hitTest = HitTest(PointToClient(Cursor.Position));
			if (hitTest.Location == TreeViewHitTestLocations.StateImage)
			{
				// Swallowing the message keeps the base TreeView from acting on a double-click
				// over the check image; single clicks there are handled in OnMouseDown.
				message.Result = IntPtr.Zero;
				return;
			}
		}
		base.WndProc(ref message);
	}

	
	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Space && SelectedNode != null)
		{
			ToggleCheck(SelectedNode);
			return;
		}
		base.OnKeyDown(e);
	}

	
	protected override void OnMouseDown(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			TreeViewHitTestInfo hitTest = HitTest(e.Location);
			if (hitTest.Node != null && hitTest.Location == TreeViewHitTestLocations.StateImage)
			{
				ToggleCheck(hitTest.Node);
			}
		}
		base.OnMouseDown(e);
	}

	
	/// <summary>
	/// Storage nodes see only their Root or Storages check/uncheck pair, with just the item that
	/// changes the state enabled. Other nodes see the four folder-level states, each enabled unless
	/// it is already current.
	/// </summary>
	protected override void OnMouseClick(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right)
		{
			TreeViewHitTestInfo hitTest = HitTest(e.Location);
			if (hitTest.Node != null && (hitTest.Location == TreeViewHitTestLocations.Label || hitTest.Location == TreeViewHitTestLocations.RightOfLabel || hitTest.Location == TreeViewHitTestLocations.Image || hitTest.Location == TreeViewHitTestLocations.StateImage))
			{
				TreeItemNode node = GetItemFromNode(hitTest.Node);
				foreach (ToolStripItem menuItem in checkItemMenu.Items)
				{
					if (node.IsStorage())
					{
						bool visible = menuItem.Name.StartsWith(node.IsStoreRoot() ? OutlookFolderType.Root.ToString() : OutlookFolderType.Storages.ToString());
						menuItem.Visible = visible;
						if (!visible)
						{
							continue;
						}
						if (node.GetCheckState() == OutlookCheckState.CompleteCheck)
						{
							// A fully checked storage can only be unchecked, an unchecked one only
							// checked; partial states allow both.
							menuItem.Enabled = menuItem.Name[menuItem.Name.Length - 1] == '0';
						}
						else if (node.GetCheckState() == OutlookCheckState.Unchecked)
						{
							menuItem.Enabled = menuItem.Name[menuItem.Name.Length - 1] == '1';
						}
						else
						{
							menuItem.Enabled = true;
						}
					}
					else
					{
						bool visible = !menuItem.Name.StartsWith(OutlookFolderType.Root.ToString()) && !menuItem.Name.StartsWith(OutlookFolderType.Storages.ToString());
						menuItem.Visible = visible;
						if (visible)
						{
							OutlookCheckState outlookCheckState = (OutlookCheckState)menuItem.Tag;
							if (outlookCheckState == OutlookCheckState.ChildrenCheck)
							{
								// ChildrenCheck from the menu is offered only while the folder
								// itself is checked.
								menuItem.Enabled = node.GetCheckState() == OutlookCheckState.CompleteCheck || node.GetCheckState() == OutlookCheckState.SimpleCheck;
							}
							else
							{
								menuItem.Enabled = node.GetCheckState() != outlookCheckState;
							}
						}
					}
				}
				checkItemMenu.Tag = hitTest.Node;
				checkItemMenu.Show(this, e.Location);
				// Blocks this handler, pumping messages, until OnCheckItemMenu or
				// OnCheckItemMenuClosed clears the Tag.
				while (checkItemMenu.Tag != null)
				{
					Application.DoEvents();
				}
			}
		}
		base.OnMouseClick(e);
	}

	
	private void OnCheckItemMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
	{
		// On ItemClicked the Tag is kept so the click handler, which reads it, still finds the
		// node; that handler clears it itself.
		if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
		{
			checkItemMenu.Tag = null;
		}
	}

	
	private void OnCheckItemMenu(object sender, EventArgs e)
	{
		TreeNode treeNode = (TreeNode)checkItemMenu.Tag;
		ApplyCheckState(treeNode, (OutlookCheckState)((ToolStripItem)sender).Tag);
		checkItemMenu.Tag = null;
	}

	
	/// <summary>
	/// Expands and selects only when exactly one item was loaded; otherwise nodes are located
	/// without expanding. Updating each found node's parent makes ancestors reflect states applied
	/// to freshly loaded children.
	/// </summary>
	private void SelectCheckedItems()
	{
		if (this.checkItems != null)
		{
			bool single = this.checkItems.Length == 1;
			foreach (IOutlookCheckItem checkItem in this.checkItems)
			{
				TreeItemNode node = FindNodeForItem(checkItem, single);
				if (node != null)
				{
					UpdateParentState(node.GetNode().Parent);
				}
				if (single)
				{
					// Storage items are not resolved by FindNodeForItem, so a single storage item
					// is matched against the root's children by storage id.
					if (node == null && checkItem.FolderType == OutlookFolderType.Storages)
					{
						IOutlookStorageInfo storageInfo = logon.FolderLoader.GetStorageFromCheck(checkItem);
						if (storageInfo != null)
						{
							foreach (TreeItemNode item in GetCurrentItem().GetChildItems())
							{
								if (item.GetEntryId() == storageInfo.Id)
								{
									node = item;
									break;
								}
							}
						}
					}
					if (node != null)
					{
						node.SelectInTree();
						node.GetNode().EnsureVisible();
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Sets every node in the collection and all loaded descendants to CompleteCheck or Unchecked,
	/// with no check of current states.
	/// </summary>
	private void SetNodesChecked(TreeNodeCollection nodes, bool isChecked)
	{
		foreach (TreeNode treeNode in nodes)
		{
			TreeItemNode node = GetItemFromNode(treeNode);
			node.SetCheckState(isChecked ? OutlookCheckState.CompleteCheck : OutlookCheckState.Unchecked);
			SetNodesChecked(treeNode.Nodes, isChecked);
		}
	}

	
	/// <summary>
	/// Depth-first. A CompleteCheck node forces its subtree complete after its descendants got
	/// their own stored states, so the ancestor wins.
	/// </summary>
	private void ApplyStoredStates(TreeNodeCollection nodes)
	{
		foreach (TreeNode treeNode in nodes)
		{
			TreeItemNode node = GetItemFromNode(treeNode);
			OutlookCheckState outlookCheckState = ApplyStoredState(node);
			if (treeNode.Nodes != null)
			{
				ApplyStoredStates(treeNode.Nodes);
			}
			if (outlookCheckState == OutlookCheckState.CompleteCheck)
			{
				SetChildrenChecked(treeNode, isChecked: true);
			}
		}
	}

	
	/// <summary>
	/// Loads children only when the node's stored state is not Unchecked, and reports whether the
	/// node is now marked loaded.
	/// </summary>
	private bool LoadIfChecked(TreeItemNode node)
	{
		if (ApplyStoredState(node) != OutlookCheckState.Unchecked)
		{
			LoadChildren(node);
			return node.IsLoaded();
		}
		return false;
	}

	
	private void LoadStorages()
	{
		try
		{
			// The storage level is built once per Load; an already filled id map skips the whole
			// block.
			if (GetItemsById().Count == 0)
			{
				SetCurrentItem(TreeItemNode.CreateRoot(this));
				OutlookCheckState rootState = ApplyStoredState(GetCurrentItem());
				GetItemsById().Clear();
				List<IOutlookStorageInfo> storages = GetFolderLoader().GetAllStorages(true);
				storages.Sort(CompareByName);
				foreach (IOutlookStorageInfo storage in storages)
				{
					TreeItemNode node = TreeItemNode.AddStorageNode(GetCurrentItem(), storage);
					// A fully checked root makes every storage fully checked. The state is also
					// recorded in the map, so the ApplyStoredState just below keeps it.
					if (rootState == OutlookCheckState.CompleteCheck)
					{
						this.checkStates[storage.EntryHash] = rootState;
						node.SetCheckState(rootState);
					}
					if (GetIsCheckable())
					{
						// Placeholder child so the storage shows an expand glyph and
						// OnBeforeExpand can load it.
						node.AddFolder(null);
					}
					ApplyStoredState(node);
					// Keyed by storage id; FindNodeForItem looks up the store node through this
					// map.
					GetItemsById()[storage.Id] = node;
				}
				UpdateParentState(GetCurrentItem().GetNode());
				GetCurrentItem().Expand2();
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	
	/// <summary>
	/// Returns the cached child items once loaded. Otherwise it replaces the placeholder with real
	/// folders and any address entries. If an error occurs, the message is shown and whatever list
	/// exists at that point is returned, possibly partial or null.
	/// </summary>
	private List<TreeItemNode> LoadChildren(TreeItemNode node)
	{
		List<TreeItemNode> children = null;
		try
		{
			if (node.IsLoaded())
			{
				children = node.GetChildItems();
			}
			else
			{
				children = new List<TreeItemNode>();
				node.ClearChildNodes();
				// Read before children are added; a CompleteCheck parent passes that state to
				// every new child and records it in the map.
				OutlookCheckState outlookCheckState = node.GetCheckState();
				IOutlookFolderCollection folders = node.LoadFolders(GetFolderLoader());
				if (folders != null && folders.Count > 0)
				{
					foreach (IOutlookFolderInfo folderInfo in folders)
					{
						TreeItemNode folderNode = node.AddFolder(folderInfo);
						if (outlookCheckState == OutlookCheckState.CompleteCheck)
						{
							folderNode.SetCheckState(OutlookCheckState.CompleteCheck);
							this.checkStates[folderInfo.EntryHash] = OutlookCheckState.CompleteCheck;
						}
						else
						{
							ApplyStoredState(folderNode);
						}
						if (GetIsReadOnly())
						{
							// Sub-groups are only attached in read-only mode; they become address
							// children when this folder is expanded.
							IOutlookAddressCollection subGroups = GetFolderLoader().GetSubGroups(folderInfo);
							if (subGroups.Count > 0)
							{
								folderNode.SetAddresses(subGroups);
							}
						}
						if (folderInfo.HasChildren || folderNode.GetAddresses() != null)
						{
							// Placeholder for a folder that has subfolders or addresses, checked
							// like its parent so a later SetChildrenChecked sees consistent
							// states.
							TreeItemNode placeholderNode = folderNode.AddFolder(null);
							if (outlookCheckState == OutlookCheckState.CompleteCheck)
							{
								placeholderNode.SetCheckState(OutlookCheckState.CompleteCheck);
							}
						}
						children.Add(folderNode);
					}
					// A node with no folders and no addresses is not marked loaded, so it is
					// queried again on the next expand.
					node.SetLoaded(true);
				}
				if (node.GetAddresses() != null)
				{
					foreach (IOutlookAddress address in node.GetAddresses())
					{
						TreeItemNode addressNode = TreeItemNode.AddAddressNode(node, address);
						if (outlookCheckState == OutlookCheckState.CompleteCheck)
						{
							addressNode.SetCheckState(OutlookCheckState.CompleteCheck);
							this.checkStates[address.EntryHash] = OutlookCheckState.CompleteCheck;
						}
						else
						{
							ApplyStoredState(addressNode);
						}
						children.Add(addressNode);
					}
					node.SetLoaded(true);
				}
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		return children;
	}

	
	/// <summary>
	/// Recurses only into children whose state actually changed. A child already in the target
	/// state is assumed to have a consistent subtree below it.
	/// </summary>
	private void SetChildrenChecked(TreeNode treeNode, bool isChecked)
	{
		for (int index = 0; index < treeNode.Nodes.Count; index++)
		{
			bool changed = false;
			TreeItemNode node = GetItemFromNode(treeNode.Nodes[index]);
			if (isChecked && node.GetCheckState() != OutlookCheckState.CompleteCheck)
			{
				node.SetCheckState(OutlookCheckState.CompleteCheck);
				changed = true;
			}
			else if (!isChecked && node.GetCheckState() != OutlookCheckState.Unchecked)
			{
				node.SetCheckState(OutlookCheckState.Unchecked);
				changed = true;
			}
			if (changed)
			{
				SetChildrenChecked(treeNode.Nodes[index], isChecked);
			}
		}
	}

	
	/// <summary>
	/// With isChecked true it counts CompleteCheck children; with false it counts children whose
	/// IsChecked returns true.
	/// </summary>
	private int CountChildren(TreeNode treeNode, bool isChecked)
	{
		int count = 0;
		for (int index = 0; index < treeNode.Nodes.Count; index++)
		{
			TreeItemNode node = GetItemFromNode(treeNode.Nodes[index]);
			if (isChecked)
			{
				if (node.GetCheckState() == OutlookCheckState.CompleteCheck)
				{
					count++;
				}
			}
			else if (node.IsChecked())
			{
				count++;
			}
		}
		return count;
	}

	
	/// <summary>
	/// Recomputes one node's state from its direct children, then climbs to the parent only if the
	/// state changed. Example: an Unchecked storage whose three children are all CompleteCheck and
	/// report IsChecked becomes CompleteCheck, while an Unchecked folder in the same case becomes
	/// ChildrenCheck.
	/// </summary>
	private void UpdateParentState(TreeNode treeNode)
	{
		if (treeNode == null)
		{
			return;
		}
		int total = treeNode.Nodes.Count;
		if (total <= 0)
		{
			return;
		}
		int anyChecked = CountChildren(treeNode, isChecked: false);
		int fullyChecked = CountChildren(treeNode, isChecked: true);
		TreeItemNode node = GetItemFromNode(treeNode);
		bool changed = false;
		switch (node.GetCheckState())
		{
		case OutlookCheckState.Unchecked:
			if (anyChecked > 0)
			{
				if (fullyChecked == total && node.IsStorage())
				{
					node.SetCheckState(OutlookCheckState.CompleteCheck);
					changed = true;
				}
				else
				{
					node.SetCheckState(OutlookCheckState.ChildrenCheck);
					changed = true;
				}
			}
			break;
		// A simply checked folder becomes complete once every child is checked; only storages drop
		// to Unchecked when no child is.
		case OutlookCheckState.SimpleCheck:
			if (anyChecked > 0 && anyChecked == total)
			{
				node.SetCheckState(OutlookCheckState.CompleteCheck);
				changed = true;
			}
			else if (anyChecked == 0 && node.IsStorage())
			{
				node.SetCheckState(OutlookCheckState.Unchecked);
				changed = true;
			}
			break;
		case OutlookCheckState.CompleteCheck:
			if (anyChecked == 0)
			{
				// Folders keep their own check as SimpleCheck when children are cleared; storages
				// cannot be simply checked.
				node.SetCheckState(node.IsStorage() ? OutlookCheckState.Unchecked : OutlookCheckState.SimpleCheck);
				changed = true;
			}
			else if (fullyChecked < total)
			{
				node.SetCheckState(node.IsStorage() ? OutlookCheckState.ChildrenCheck : OutlookCheckState.SimpleCheck);
				changed = true;
			}
			break;
		case OutlookCheckState.ChildrenCheck:
			if (anyChecked == 0)
			{
				node.SetCheckState(OutlookCheckState.Unchecked);
				changed = true;
			}
			else if (fullyChecked == total)
			{
				node.SetCheckState(OutlookCheckState.CompleteCheck);
				changed = true;
			}
			break;
		}
		if (changed)
		{
			UpdateParentState(treeNode.Parent);
		}
	}

	
	/// <summary>
	/// Unchecked and SimpleCheck go to CompleteCheck, and CompleteCheck goes to Unchecked; each of
	/// these also pushes the new state to the children. ChildrenCheck goes to CompleteCheck for
	/// storages or to SimpleCheck for folders. The node itself is then recomputed before its
	/// parent, since its children may pull it to another state.
	/// </summary>
	private void ToggleCheck(TreeNode treeNode)
	{
		TreeItemNode node = GetItemFromNode(treeNode);
		switch (node.GetCheckState())
		{
		case OutlookCheckState.Unchecked:
			node.SetCheckState(OutlookCheckState.CompleteCheck);
			SetChildrenChecked(treeNode, isChecked: true);
			break;
		case OutlookCheckState.SimpleCheck:
			node.SetCheckState(OutlookCheckState.CompleteCheck);
			SetChildrenChecked(treeNode, isChecked: true);
			break;
		case OutlookCheckState.CompleteCheck:
			node.SetCheckState(OutlookCheckState.Unchecked);
			SetChildrenChecked(treeNode, isChecked: false);
			break;
		case OutlookCheckState.ChildrenCheck:
			if (node.IsStorage())
			{
				node.SetCheckState(OutlookCheckState.CompleteCheck);
				SetChildrenChecked(treeNode, isChecked: true);
			}
			else
			{
				node.SetCheckState(OutlookCheckState.SimpleCheck);
			}
			break;
		}
		UpdateParentState(treeNode);
		UpdateParentState(treeNode.Parent);
		OnChanged();
	}

	
	/// <summary>
	/// Applies a state chosen from the context menu. SimpleCheck unchecks the subtree;
	/// ChildrenCheck leaves children alone but falls back to Unchecked when no child is checked.
	/// </summary>
	private void ApplyCheckState(TreeNode treeNode, OutlookCheckState outlookCheckState)
	{
		TreeItemNode node = GetItemFromNode(treeNode);
		switch (outlookCheckState)
		{
		case OutlookCheckState.CompleteCheck:
			node.SetCheckState(outlookCheckState);
			SetChildrenChecked(treeNode, isChecked: true);
			break;
		case OutlookCheckState.Unchecked:
			node.SetCheckState(outlookCheckState);
			SetChildrenChecked(treeNode, isChecked: false);
			break;
		case OutlookCheckState.SimpleCheck:
			node.SetCheckState(outlookCheckState);
			SetChildrenChecked(treeNode, isChecked: false);
			break;
		case OutlookCheckState.ChildrenCheck:
			node.SetCheckState((CountChildren(treeNode, isChecked: false) > 0) ? outlookCheckState : OutlookCheckState.Unchecked);
			break;
		}
		UpdateParentState(treeNode);
		UpdateParentState(treeNode.Parent);
		OnChanged();
	}

	
	/// <summary>
	/// Only Root items and items that pass validation are stored; a later item with the same entry
	/// hash overwrites an earlier one.
	/// </summary>
	private void LoadCheckStates()
	{
		this.checkStates.Clear();
		if (this.checkItems != null)
		{
			foreach (IOutlookCheckItem checkItem in this.checkItems)
			{
				if (checkItem.FolderType == OutlookFolderType.Root || GetFolderLoader().ValidateItemCheck(checkItem))
				{
					this.checkStates[checkItem.EntryHash] = checkItem.CheckState;
				}
			}
		}
	}

	private void CollectCheckedItems(List<OutlookCheckItem> outlookCheckItems, TreeNodeCollection nodes)
	{
		if (nodes == null)
		{
			return;
		}
		foreach (TreeNode treeNode in nodes)
		{
			TreeItemNode folderNode = GetItemFromNode(treeNode);
			if (folderNode == null)
			{
				continue;
			}
			// The store root is entered even when unchecked, so checked storages beneath it are
			// still collected.
			if (folderNode.IsChecked() || folderNode.IsStoreRoot())
			{
				if (folderNode.GetCheckState() == OutlookCheckState.CompleteCheck || folderNode.GetCheckState() == OutlookCheckState.SimpleCheck)
				{
					OutlookCheckItem item = (OutlookCheckItem)logon.CreateObject(OutlookObjectType.CheckItem);
					((OutlookObjectImpl)item).EntryId = folderNode.GetEntryData();
					((OutlookStorageImpl)item).CheckState = folderNode.GetCheckState();
					if (folderNode.IsStoreRoot())
					{
						((OutlookStorageImpl)item).AppendPath(null, null, OutlookFolderType.Root, OutlookItemType.Message, 0);
					}
					else
					{
						((OutlookStorageImpl)item).FullPath = folderNode.GetPathItems();
					}
					outlookCheckItems.Add(item);
				}
				// A CompleteCheck node already implies its whole subtree, so its descendants are
				// not listed separately.
				if (folderNode.GetCheckState() != OutlookCheckState.CompleteCheck)
				{
					CollectCheckedItems(outlookCheckItems, treeNode.Nodes);
				}
			}
		}
	}

	
	/// <summary>
	/// Sets the node's state only when its entry hash is in the map. On a miss the node keeps its
	/// state, and the returned value is whatever TryGetValue writes for a missing key, the enum's
	/// default.
	/// </summary>
	private OutlookCheckState ApplyStoredState(TreeItemNode treeNode)
	{
		OutlookCheckState outlookCheckState = OutlookCheckState.Unchecked;
		if (this.checkStates.TryGetValue(treeNode.GetEntryHash(), out outlookCheckState))
		{
			treeNode.SetCheckState(outlookCheckState);
		}
		return outlookCheckState;
	}

	/// <summary>
	/// Disposing the container also disposes the context menu added to it in the constructor.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
	}
}
