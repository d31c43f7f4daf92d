/*
 * Builds, at type initialisation, the path of a data folder under Globals.ProductDataFolder and of
 * two files inside it, with names taken from i.hf, and holds three private string-keyed tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Engine;
using TordeLor.Executor.Generic;

internal static class AppPaths
{
    /// <summary>
    /// Declared before both file paths because static initialisers run in text order; moved below
    /// them, DataFolder would still be null when they are built.
    /// </summary>
    public static readonly String DataFolder = Globals.ProductDataFolder + Path.DirectorySeparatorChar + i.hf(708730086);
    public static readonly String SettingsFilePath = DataFolder + Path.DirectorySeparatorChar + i.hf(708730069);
    public static readonly String ProfileFilePath = DataFolder + Path.DirectorySeparatorChar + i.hf(708729912);

    private static readonly Dictionary<String, IComponentPropertiesControl> controls = new Dictionary<String, IComponentPropertiesControl>();
    private static readonly Dictionary<String, IComponentPropertiesControl> customControls = new Dictionary<String, IComponentPropertiesControl>();
    private static readonly Dictionary<String, Image> images = new Dictionary<String, Image>();
}
