using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Controls.WinForms;
using TordeLor.Engine;
using TordeLor.Executor.Generic;
using Xunit;
using Action = System.Action;

namespace TordeLor.Tests.Executor
{
	public class ExecutorTests
	{
		static readonly string home = Path.Combine(Path.GetTempPath(), "ExecutorTests", Guid.NewGuid().ToString("N"));
		static readonly string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TordeLor.Executor.exe");

		static readonly BlockingCollection<Action> starts = new BlockingCollection<Action>();

		static ExecutorTests()
		{
			// The product's data folder (options, settings, user schemas) goes under a folder of the test's own.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
			var thread = new Thread(() => { foreach (Action start in starts.GetConsumingEnumerable()) start(); }) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		static (int code, string output, string error) RunExe(params string[] args)
		{
			var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
			{
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			start.EnvironmentVariables["XDG_DATA_HOME"] = home;
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd(), error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output, error);
			}
		}

		[Fact]
		public void CommandLineRunsASchemaWithTheExternalsGiven()
		{
			string schema = Schemas.LimitCheck(Path.Combine(home, "cli", "limit.rjs"));
			var yes = RunExe(CliTag.SchemaFilePath + "=" + schema, "Limit=7");
			Assert.True(yes.code == 0, yes.error);
			Assert.Contains("limit.rjs: " + ConnectorType.Yes, yes.output);
			var no = RunExe(CliTag.SchemaFilePath + "=" + schema, "Limit=3", CliTag.Log);
			Assert.Equal(0, no.code);
			Assert.Contains("limit.rjs: " + ConnectorType.No, no.output);
		}

		[Fact]
		public void LibraryGroupsOfTheLibrariesFolderRun()
		{
			string schema = Schemas.LibraryCheck(Path.Combine(home, "cli", "library.rjs"));
			var run = RunExe(CliTag.SchemaFilePath + "=" + schema, "V=5");
			Assert.True(run.code == 0, run.error);
			Assert.Contains("library.rjs: " + ConnectorType.Output, run.output);
		}

		[Fact]
		public void ExternalsWithRawAndWidthMacrosRunAsWritten()
		{
			string schema = Schemas.Check(Path.Combine(home, "cli", "who.rjs"), "Who check", typeof(StringObject), "Who", BlockCondition.Equal, "50%% %L3");
			var run = RunExe(CliTag.SchemaFilePath + "=" + schema, "Who=50%% %L3");
			Assert.True(run.code == 0, run.error);
			Assert.Contains("who.rjs: " + ConnectorType.Yes, run.output);
		}

		[Fact]
		public void ExternalsWithMacroTagsAreExpanded()
		{
			string schema = Schemas.Check(Path.Combine(home, "cli", "tags.rjs"), "Tags check", typeof(StringObject), "Who", BlockCondition.Equal, "Ann-nobody");
			Environment.SetEnvironmentVariable("TL_WHO", "Annabel");
			var run = RunExe(CliTag.SchemaFilePath + "=" + schema, "Who=<rj:macro Width=\"3\" Id=\"%TL_WHO\" />-<rj:macro Default=\"nobody\" Id=\"%TL_NONE\" />");
			Assert.True(run.code == 0, run.error);
			Assert.Contains("tags.rjs: " + ConnectorType.Yes, run.output);
		}

		[Fact]
		public void MissingSchemaFileFailsWithItsName()
		{
			string missing = Path.Combine(home, "missing.rjs");
			var run = RunExe(CliTag.SchemaFilePath + "=" + missing);
			Assert.NotEqual(0, run.code);
			Assert.Contains("Schema file not found: " + missing, run.error);
		}
	
		[Fact]
		public void OptionsUtilitiesAndFavoritesAreSavedAndLoadedBack()
		{
			Assert.StartsWith(home, Globals.ProductDataFolder);
			string schema = Schemas.LimitCheck(Path.Combine(home, "data", "favorite.rjs"));
			Data.BasicUtilities.Clear();
			Data.Favorites.Clear();
			Data.Options.LogMode = Tracer.Mode.Append;
			Data.Options.LogSize = 64;
			Data.Options.LogFolder = Path.Combine(home, "logs");
			var utility = new Utility { Id = Guid.NewGuid(), Schema = schema };
			utility.Properties["Limit"] = "7";
			Data.BasicUtilities.Add(utility);
			Data.Favorites.Add(new Schema(schema));
			Data.Area area = Data.Area.Options | Data.Area.Basic | Data.Area.Favorites;
			Data.Save(ref area);
			Assert.Equal(Data.Area.None, area);

			Data.Options.Clear();
			Data.Favorites.Clear();
			Data.Load(Data.Area.Options | Data.Area.Favorites);
			Assert.Equal(Tracer.Mode.Append, Data.Options.LogMode);
			Assert.Equal(64, Data.Options.LogSize);
			Assert.Equal(Path.Combine(home, "logs"), Data.Options.LogFolder);
			Assert.Equal("Limit check", Data.Favorites.Single().Name);
			// Loading basic utilities back looks for a hidden file pattern that the stand-in can't
			// give (README), so the saved file is read as Data.Load would read it.
			string saved = Directory.GetFiles(Path.Combine(Globals.ProductDataFolder, "1694382753", "Basic"), "favorite.*").Single();
			var read = new Utility();
			read.Load(saved, Data.XmlTypes);
			Assert.Equal(utility.Id, read.Id);
			Assert.Equal(schema, read.Schema);
			Assert.Equal("7", read.Properties.Get<string>("Limit"));
		}

		[Fact]
		public void WindowPicksASchemaSetsItsPropertiesAndShowsTheRun()
		{
			Schemas.LimitCheck(Path.Combine(Globals.DefaultUserSchemasFolder, "limit.rjs"));
			Start(() =>
			{
				PickSchema();
				Form properties = Window("ComponentForm");
				Button ok = All(properties).OfType<Button>().First(b => b.DialogResult == DialogResult.OK);
				On(properties, () =>
				{
					Assert.False(ok.Enabled);
					All(properties).OfType<TextBox>().Single().Text = "7";
					Assert.True(ok.Enabled);
					ok.PerformClick();
				});
				ProgressControl progress = Until(() => OpenForms().SelectMany(All).OfType<ProgressControl>().FirstOrDefault());
				Until(() => progress.Status.StatusType == InfoType.Information ? progress : null);
				On(progress, () => Assert.Contains(All(progress).OfType<TextBox>(), t => t.Text.Contains("limit.rjs: " + ConnectorType.Yes)));
				On(progress, () => progress.FindForm().Close());
			});
		}

		[Fact]
		public void WindowPlacementIsKeptBetweenTwoStarts()
		{
			Schemas.LimitCheck(Path.Combine(Globals.DefaultUserSchemasFolder, "limit.rjs"));
			var placed = new Rectangle(120, 90, 640, 520);
			Start(() =>
			{
				PickSchema();
				Form properties = Window("ComponentForm");
				On(properties, () => { properties.Bounds = placed; properties.DialogResult = DialogResult.Cancel; });
			});
			// A new start reads the settings file again.
			Assembly.LoadFrom(exe).GetType("UserSettings").GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Start(() =>
			{
				PickSchema();
				Form properties = Window("ComponentForm");
				On(properties, () => { Assert.Equal(placed, properties.Bounds); properties.DialogResult = DialogResult.Cancel; });
			});
		}

		[Fact]
		public void WindowKeepsASchemaMarkedFavoriteForTheNextStart()
		{
			string schema = Schemas.LimitCheck(Path.Combine(Globals.DefaultUserSchemasFolder, "limit.rjs"));
			Start(() =>
			{
				PickSchema(grid => grid.ContextMenuStrip.Items[0].PerformClick());
				Form properties = Window("ComponentForm");
				On(properties, () => properties.DialogResult = DialogResult.Cancel);
			});
			Assert.Equal(new[] { schema }, Data.Favorites.Select(favorite => favorite.File));
			Start(() =>
			{
				Form select = Window("SelectSchemaForm");
				DataGridView grid = All(select).OfType<DataGridView>().Single();
				Until(() => grid.RowCount > 0 ? grid : null);
				On(select, () => { Assert.True(grid.Columns[0].Visible && (bool)((DataRowView)grid.Rows[0].DataBoundItem)[0]); select.DialogResult = DialogResult.Cancel; });
			});
		}

		/// <summary>
		/// Runs the executor without arguments while the test works its windows. Every start runs on
		/// the same thread, as Mono's WinForms posts to the first thread that showed a window.
		/// </summary>
		static void Start(Action drive)
		{
			object result = null;
			var done = new ManualResetEvent(false);
			starts.Add(() =>
			{
				// As in a new process: the loader's events don't wait for a message loop.
				SynchronizationContext.SetSynchronizationContext(null);
				try { result = Assembly.LoadFrom(exe).EntryPoint.Invoke(null, new object[] { new string[0] }); }
				finally { done.Set(); }
			});
			try
			{
				drive();
			}
			finally
			{
				if (!done.WaitOne(20000))
					foreach (Form form in OpenForms())
						form.Invoke((Action)form.Close);
			}
			Assert.Equal(0, result);
		}

		static void PickSchema(Action<DataGridView> marks = null)
		{
			Form select = Window("SelectSchemaForm");
			DataGridView grid = All(select).OfType<DataGridView>().Single();
			Until(() => grid.RowCount > 0 ? grid : null);
			On(select, () => { grid.Rows[0].Selected = true; marks?.Invoke(grid); select.DialogResult = DialogResult.OK; });
		}

		static Form Window(string typeName)
		{
			return Until(() => OpenForms().FirstOrDefault(f => f.Visible && f.GetType().Name == typeName));
		}

		static T Until<T>(Func<T> get) where T : class
		{
			for (DateTime deadline = DateTime.Now.AddSeconds(20); DateTime.Now < deadline; Thread.Sleep(100))
			{
				T value = get();
				if (value != null)
					return value;
			}
			throw new TimeoutException();
		}

		static void On(Control control, Action action)
		{
			control.Invoke(action);
		}

		static Form[] OpenForms()
		{
			try { return Application.OpenForms.Cast<Form>().ToArray(); }
			catch (InvalidOperationException) { return new Form[0]; }
		}

		static System.Collections.Generic.IEnumerable<Control> All(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}
	}
}
