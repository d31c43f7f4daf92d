using System;
using Microsoft.Win32;
using TordeLor.Common;
using TordeLor.Component.Outlook.Properties;
using Xunit;

namespace TordeLor.Tests.Outlook
{
	public class SettingsTests
	{
		[Fact]
		public void ExecutionSettingsAreSavedToTheRegistryAndLoadedBack()
		{
			string key = @"Software\QuareTia.example\Tests\" + Guid.NewGuid().ToString("N");
			string root = @"HKEY_CURRENT_USER\" + key;
			try
			{
				var saved = new ExecutionSettings { LogFolder = "/tmp/logs", LogSize = 64, LogMode = Tracer.Mode.Append, LastGroupId = Guid.NewGuid(),
					SchemaFolders = new[] { "/tmp/schemas", "/tmp/more" }, LibraryFolders = new[] { "/tmp/libraries" } };
				Assert.True(saved.Save(root));

				var loaded = new ExecutionSettings();
				Assert.True(loaded.Load(root));
				Assert.Equal("/tmp/logs", loaded.LogFolder);
				Assert.Equal(64, loaded.LogSize);
				Assert.Equal(Tracer.Mode.Append, loaded.LogMode);
				Assert.Equal(saved.LastGroupId, loaded.LastGroupId);
				Assert.Equal(saved.SchemaFolders, loaded.SchemaFolders);
				Assert.Equal(saved.LibraryFolders, loaded.LibraryFolders);
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(key, false);
			}
		}
	}
}
