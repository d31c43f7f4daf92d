using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Controls.WinForms;
using TordeLor.Executor.Generic;

/// <summary>
/// The executor's start. With arguments (Name=value, as the components' CliParameters describe; any
/// other name gives an external its value) it runs the schema on the console; without, it lets the
/// user pick a schema, set its properties and watch the run.
/// </summary>
internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        ManualResetEvent loaded = new ManualResetEvent(false);
        Loader.Loaded += delegate(Data.Area area)
        {
            if (area == Data.Area.None)
            {
                loaded.Set();
            }
        };
        Loader.Start(args.Length == 0, false);
        loaded.WaitOne();
        foreach (ComponentInfo info in ComponentInfo.Loaded)
        {
            info.Initialize();
        }
        try
        {
            return args.Length > 0 ? RunCommandLine(args) : RunWindow();
        }
        finally
        {
            foreach (ComponentInfo info in ComponentInfo.Loaded)
            {
                info.Uninitialize();
            }
        }
    }

    private static int RunCommandLine(string[] args)
    {
        List<CliParameter> parameters = new List<CliParameter>();
        foreach (ComponentInfo info in ComponentInfo.Loaded)
        {
            parameters.AddRange(info.CliParameters);
        }
        DataCollection properties = new DataCollection();
        SchemaExternals externals = new SchemaExternals();
        List<string> schemas = new List<string>();
        bool log = false;
        foreach (string arg in args)
        {
            string[] pair = arg.Split(new char[] { '=' }, 2);
            string value = pair.Length > 1 ? pair[1] : null;
            CliParameter parameter = parameters.Find(p => p.Id == pair[0]);
            if (parameter.Id != null)
            {
                properties[parameter.Id] = parameter.Type == typeof(string[]) ? value.Split(',')
                    : parameter.Type == typeof(bool) ? (object)(value == null || bool.Parse(value)) : value;
            }
            if (pair[0] == CliTag.SchemaFilePath)
            {
                schemas.Add(value);
            }
            else if (pair[0] == CliTag.UtilityId)
            {
                Data.Load(Data.Area.Basic);
                foreach (string id in value.Split(','))
                {
                    Utility utility = Data.BasicUtilities.Find(u => u.Id == new Guid(id));
                    if (utility == null)
                    {
                        Console.Error.WriteLine("Unknown utility: " + id);
                        return 2;
                    }
                    schemas.Add(utility.Schema);
                    foreach (KeyValuePair<string, object> property in utility.Properties)
                    {
                        properties[property.Key] = property.Value;
                    }
                }
            }
            else if (pair[0] == CliTag.Log)
            {
                log = value == null || bool.Parse(value);
            }
            else if (parameter.Id == null)
            {
                externals.Add(new SchemaExternals.External { Name = pair[0], Value = value });
            }
        }
        if (schemas.Count == 0)
        {
            Console.Error.WriteLine("Parameters: " + CliTag.SchemaFilePath + "=<schema file> | " + CliTag.UtilityId + "=<id,...>, <external>=<value> ...");
            foreach (CliParameter parameter in parameters)
            {
                Console.Error.WriteLine("  " + parameter.Id + ": " + parameter.Description);
            }
            return 2;
        }

        int exitCode = 0;
        ManualResetEvent stopped = new ManualResetEvent(false);
        Executor.Initialize(delegate(Exception exception)
        {
            if (exception != null)
            {
                Console.Error.WriteLine(exception.Message);
                exitCode = 1;
            }
            stopped.Set();
        }, null, null, delegate(string text, string separator)
        {
            Console.WriteLine(text + separator);
        }, false);
        Executor.Run(schemas.ConvertAll(file => CreateRule(file, externals, properties)).ToArray(), properties, log);
        stopped.WaitOne();
        return exitCode;
    }

    private static int RunWindow()
    {
        Application.EnableVisualStyles();
        string culture = UserSettings.LoadSettings().GetCulture();
        if (culture.Length > 0)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(culture);
        }
        string file;
        using (SelectSchemaForm select = new SelectSchemaForm(SchemaManagerMode.Manager))
        {
            select.Initialize(new string[] { Globals.DefaultSchemasFolder, Globals.DefaultUserSchemasFolder },
                Array.ConvertAll(ComponentInfo.Loaded, info => info.Id));
            select.FavoriteFiles = Data.Favorites.ConvertAll(schema => schema.File).ToArray();
            DialogResult result = select.ShowDialog();
            if (select.FavoriteFiles != null)
            {
                Data.Favorites.Clear();
                Data.Favorites.AddRange(Array.ConvertAll(select.FavoriteFiles, favorite => new Schema(favorite)));
                Data.Area favorites = Data.Area.Favorites;
                Data.Save(ref favorites);
            }
            if (result != DialogResult.OK || (file = select.SelectedFile) == null)
            {
                return 0;
            }
        }
        Utility utility = Data.BasicUtilities.Find(u => string.Equals(u.Schema, file, StringComparison.OrdinalIgnoreCase));
        if (utility == null)
        {
            utility = new Utility { Id = Guid.NewGuid(), Schema = file };
            Data.BasicUtilities.Add(utility);
        }
        using (ComponentForm form = new ComponentForm(file, utility.Properties))
        {
            if (form.ShowDialog() != DialogResult.OK)
            {
                return 0;
            }
        }
        Data.Area area = Data.Area.Basic;
        Data.Save(ref area);

        Form window = new Form { Text = Path.GetFileNameWithoutExtension(file), Size = new System.Drawing.Size(600, 450), StartPosition = FormStartPosition.CenterScreen };
        ProgressControl progress = new ProgressControl { Dock = DockStyle.Fill };
        window.Controls.Add(progress);
        bool closing = false;
        window.Shown += delegate
        {
            progress.Initialize();
            Executor.Initialize(progress.Stop, () => closing, progress.CreateProgress, progress.WriteInfo, true);
            Executor.Run(new ExecutorRule[] { CreateRule(file, null, utility.Properties) }, utility.Properties, false);
        };
        window.FormClosing += delegate
        {
            closing = true;
            Executor.Stop();
        };
        Application.Run(window);
        return 0;
    }

    /// <summary>
    /// The schema's own externals, those given replacing theirs; an external left without a value
    /// takes it from the properties of the same name.
    /// </summary>
    private static ExecutorRule CreateRule(string file, SchemaExternals given, DataCollection properties)
    {
        SchemaExternals externals = null;
        if (File.Exists(file))
        {
            using (SchemaFile schema = SchemaFile.Open(file))
            {
                externals = schema.ReadExternals();
            }
        }
        externals = externals ?? new SchemaExternals();
        foreach (SchemaExternals.External external in given ?? new SchemaExternals())
        {
            externals.Remove(external.Name);
            externals.Add(external);
        }
        return new ExecutorRule(Guid.NewGuid(), file, externals, LoggingLevel.Errors, properties);
    }
}
