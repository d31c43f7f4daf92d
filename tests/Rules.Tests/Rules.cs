using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;
using Xunit;

namespace TordeLor.Tests.Rules
{
	/// <summary>
	/// Schema files for rules, logons on the MAPI stand-in's fixture (stubs/Mapi), and a group as text.
	/// </summary>
	internal static class Rules
	{
		public static readonly string Home = Path.Combine(Path.GetTempPath(), "RulesTests", Guid.NewGuid().ToString("N"));

		static Rules()
		{
			ComponentInfo.Load();
			PropertyMetadata.Initialize();
			Function.Initialize();
			ComponentInfo.FindBy("Outlook").Initialize();
		}

		public static OutlookLogon Logon()
		{
			var logon = new OutlookLogon();
			Assert.True(logon.Initialize("Outlook"));
			return logon;
		}

		/// <summary>
		/// A schema package of the product's version: its name, the iterator type it takes (none for a
		/// utility), the restrictions its properties ask for, its externals, and a layout with English texts.
		/// </summary>
		public static string Schema(string name, string input, string restrictions, params string[] externals)
		{
			var metadata = new DataCollection { { StorageFile.DataId, Guid.NewGuid().ToString() }, { StorageFile.DataName, name }, { StorageFile.DataCulture, "en" } };
			VersionEx version;
			VersionEx.TryParse(Globals.ProductVersion, out version);
			metadata[StorageFile.DataVersion] = version;
			if (input != null)
				metadata[SchemaFile.DataInput] = input;
			if (restrictions != null)
				metadata[StorageFile.DataProperties] = new DataCollection { { ConstNames.CustomPropertiesRuleRestrictions, restrictions } };
			var list = new SchemaExternals();
			foreach (string external in externals)
				list.Add(new SchemaExternals.External { Name = external });
			var texts = new LocalizedStrings { Culture = CultureInfo.GetCultureInfo("en") };
			texts.Add("Title", name);
			string path = Path.Combine(Home, name + ".rjs");
			Directory.CreateDirectory(Home);
			using (SchemaFile file = SchemaFile.Open(path))
			{
				file.UpdateNative(Native(input != null, externals), null);
				file.UpdateMetadata(metadata, null);
				file.UpdateExternals(list, null);
				file.UpdateLayout(new MemoryStream(Encoding.UTF8.GetBytes("<Layout />")), new[] { texts });
				file.Save();
			}
			return path;
		}

		/// <summary>
		/// A schema's block graph that goes from its start straight to the Output finish, with its
		/// externals (Input, of the iterated type, among them when it takes one).
		/// </summary>
		static Stream Native(bool input, string[] externals)
		{
			var root = new RootContext(true);
			foreach (string name in input ? externals.Concat(new[] { "Input" }) : externals)
			{
				BaseObject obj = BaseObject.Create(name == "Input" ? typeof(OutlookItemObject) : typeof(StringObject), name, null, null);
				obj.Flags |= ObjectFlags.External;
				root.GlobalManager.Register(obj);
			}
			BlockGroup group = root.RootGroup;
			Connector output = group.Blocks.Start.Connectors[ConnectorType.Output], finish = group.Blocks.FinishBlocks[0].Connectors.Inputs[0];
			output.External = finish;
			finish.External = output;
			var native = new MemoryStream();
			SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes).Serialize(native, root.Serialize());
			return native;
		}

		public static OutlookRule Rule(IOutlookLogon logon, string schema, int index)
		{
			return new OutlookRule(logon) { Schema = schema, Index = index };
		}

		/// <summary>
		/// A registry key of the test's own under the current user.
		/// </summary>
		public static string Key()
		{
			return @"HKEY_CURRENT_USER\Software\QuareTia.example\Tests\" + Guid.NewGuid().ToString("N");
		}

		public static void DeleteKey(string key)
		{
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key.Substring(@"HKEY_CURRENT_USER\".Length), false);
		}

		/// <summary>
		/// What a group keeps: its values, its rules in their order with their settings, schema,
		/// selections (as the converters write them), externals and restrictions, and its triggers.
		/// </summary>
		public static string Describe(IOutlookGroup group)
		{
			var text = new StringBuilder();
			text.AppendLine(string.Join("|", group.Id, group.Name, group.Description, group.IsEnabled, group.ManualFlags));
			foreach (IOutlookRule rule in group.Rules)
			{
				text.AppendLine(string.Join("|", rule.Id, rule.Index, rule.Name, Path.GetFileName(rule.Schema), rule.IsEnabled, rule.IsIgnoreErrors, rule.IsExpandGroups,
					rule.IsAllowSecureChange, rule.LoggingLevel, rule.IteratedType, rule.HasLayout));
				text.AppendLine("  folders: " + string.Join(" ; ", OutlookItemsConverter.CreateStringsFromItems(rule.Logon, rule.Folders) ?? new string[0]));
				text.AppendLine("  emails: " + string.Join(" ; ", OutlookEmailsConverter.CreateStringsFromEmails(rule.Logon, rule.Emails)));
				text.AppendLine("  externals: " + string.Join(" ; ", (rule.Externals ?? new SchemaExternals()).Select(e => e.Name + "=" + e.Value)));
				text.AppendLine("  restrictions: " + string.Join(" ; ", rule.Restrictions.Select(r => r.Type + " " + r.Relop + " " + Convert.ToString(r.Value, CultureInfo.InvariantCulture))));
			}
			foreach (IOutlookTrigger trigger in group.Triggers)
			{
				text.Append(string.Join("|", trigger.Id, trigger.Type, trigger.Name, trigger.IsEnabled, trigger.IsDelayed, trigger.Delay, trigger.IsRandom));
				var scheduler = trigger as TriggerScheduler;
				if (scheduler != null)
					text.Append("|" + string.Join("|", scheduler.Flags, scheduler.PollPeriod, scheduler.DateFrom.ToString("o"), scheduler.DateTo.ToString("o")));
				text.AppendLine();
			}
			return text.ToString();
		}
	}
}
