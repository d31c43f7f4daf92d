using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TordeLor.Component.Outlook.Native;

/// <summary>
/// The tree of a profile's stores and folders that the folder pickers share. Each tree node's Tag
/// holds its <see cref="TreeItemNode"/>; a node's check state is its state image (the index of an
/// <see cref="OutlookCheckState"/>). The store nodes are kept by store id. Folders of another item
/// type than the tree's filter are shown in a grey font.
/// </summary>
internal class FolderTreeView : TreeView
{
	protected IOutlookLogon logon;

	protected string displayName;

	private readonly Dictionary<uint, TreeItemNode> itemsById = new Dictionary<uint, TreeItemNode>();

	private TreeItemNode currentItem;

	private bool isCheckable;

	private bool isReadOnly;

	private OutlookItemType itemType = OutlookItemType.None;

	private Font font;

	private event EventHandler changed;

	public FolderTreeView()
	{
		StateImageList = CreateStateImages();
		ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
	}

	public Dictionary<uint, TreeItemNode> GetItemsById()
	{
		return itemsById;
	}

	public TreeItemNode GetCurrentItem()
	{
		return currentItem;
	}

	public void SetCurrentItem(TreeItemNode value)
	{
		currentItem = value;
	}

	public bool GetIsCheckable()
	{
		return isCheckable;
	}

	public void SetIsCheckable(bool value)
	{
		isCheckable = value;
	}

	public bool GetIsReadOnly()
	{
		return isReadOnly;
	}

	public void SetIsReadOnly(bool value)
	{
		isReadOnly = value;
	}

	public OutlookItemType GetItemType()
	{
		return itemType;
	}

	public void SetItemType(OutlookItemType value)
	{
		itemType = value;
	}

	/// <summary>
	/// The font of folders that can't hold the tree's item type.
	/// </summary>
	public Font GetFont()
	{
		if (font == null)
			font = new Font(Font, FontStyle.Italic);
		return font;
	}

	public IOutlookFolderLoader GetFolderLoader()
	{
		return logon.FolderLoader;
	}

	public TreeItemNode GetItemFromNode(TreeNode node)
	{
		return node == null ? null : node.Tag as TreeItemNode;
	}

	public void AddChangeHandler(EventHandler handler)
	{
		changed += handler;
	}

	/// <summary>
	/// Raised when the user changes a check state.
	/// </summary>
	protected void OnChanged()
	{
		if (changed != null)
			changed(this, EventArgs.Empty);
	}

	protected static int CompareByName(IOutlookStorageInfo x, IOutlookStorageInfo y)
	{
		return string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && font != null)
			font.Dispose();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Images for the check states by their value: unchecked, checked, checked without the
	/// subfolders, some subfolders checked.
	/// </summary>
	private static ImageList CreateStateImages()
	{
		ImageList images = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
		foreach (ButtonState state in new[] { ButtonState.Normal, ButtonState.Checked, ButtonState.Checked | ButtonState.Flat, ButtonState.Inactive })
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				ControlPaint.DrawCheckBox(graphics, new Rectangle(1, 1, 13, 13), state);
				if (state == ButtonState.Inactive)
					graphics.FillRectangle(Brushes.Gray, 5, 5, 6, 6);
			}
			images.Images.Add(image);
		}
		return images;
	}
}
