using System.Collections.Generic;
using TordeLor.Component.Outlook.Native;

/// <summary>
/// Sorts the enabled groups' enabled triggers for the automatic runs: incoming-message triggers,
/// outgoing-message triggers, and new-message triggers by the folders their group's rules name.
/// </summary>
internal sealed class GroupAutoLoader
{
	private readonly IOutlookFolderLoader loader;

	private readonly Dictionary<ulong, List<IOutlookQueueItem>> folderItems = new Dictionary<ulong, List<IOutlookQueueItem>>();

	public GroupAutoLoader(IOutlookFolderLoader loader)
	{
		this.loader = loader;
	}

	public List<IOutlookQueueItem> IncomingItems { get; private set; }

	public List<IOutlookQueueItem> OutgoingItems { get; private set; }

	public List<IOutlookQueueItem> GetFolderGroups(IOutlookFolderInfo folder)
	{
		List<IOutlookQueueItem> items;
		return this.folderItems.TryGetValue(folder.EntryHash, out items) ? items : null;
	}

	public void Reload(IOutlookGroupList groups)
	{
		IncomingItems = null;
		OutgoingItems = null;
		this.folderItems.Clear();

		if (groups == null)
			return;

		foreach (IOutlookGroup group in groups)
		{
			if (!group.IsEnabled)
				continue;

			foreach (IOutlookTrigger trigger in group.Triggers)
			{
				if (!trigger.IsEnabled)
					continue;

				QueueItem item = new QueueItem { Group = group, Trigger = trigger };
				switch (trigger.Type)
				{
					case OutlookTriggerType.IncomingMessage:
						IncomingItems = Add(IncomingItems, item);
						break;
					case OutlookTriggerType.OutgoingMessage:
						OutgoingItems = Add(OutgoingItems, item);
						break;
					case OutlookTriggerType.MessageCreated:
						foreach (IOutlookRule rule in group.Rules)
						{
							if (rule.Folders == null)
								continue;

							foreach (IOutlookCheckItem check in rule.Folders)
							{
								IOutlookFolderInfo folder = this.loader.GetFolderFromCheck(check);
								if (folder == null)
									continue;

								List<IOutlookQueueItem> items;
								this.folderItems.TryGetValue(folder.EntryHash, out items);
								this.folderItems[folder.EntryHash] = Add(items, item);
							}
						}
						break;
				}
			}
		}
	}

	private static List<IOutlookQueueItem> Add(List<IOutlookQueueItem> items, IOutlookQueueItem item)
	{
		if (items == null)
			items = new List<IOutlookQueueItem>();
		if (!items.Contains(item))
			items.Add(item);
		return items;
	}

	private sealed class QueueItem : IOutlookQueueItem
	{
		public IOutlookTrigger Trigger { get; set; }

		public IOutlookGroup Group { get; set; }

		public IOutlookQueueItem Clone()
		{
			return new QueueItem { Group = Group, Trigger = Trigger };
		}
	}
}
