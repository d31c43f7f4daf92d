/*
 * Builds every storage path the executor uses by combining names with one data folder under the
 * shared product data folder, so the options, favorites, basic and image locations all move
 * together.
 */
using System.IO;


internal static class AppPaths
{
    public static readonly string DataFolder = 
        Path.Combine(TordeLor.Common.Globals.ProductDataFolder, IntegrityGuard.ag(1694382753));
    public static readonly string OptionsFile = 
        Path.Combine(DataFolder, "Options.xml");
    public static readonly string BasicFolder = 
        Path.Combine(DataFolder, "Basic");
    public static readonly string AdvancedFolder = 
        Path.Combine(DataFolder, "Advanced.xml");
    public static readonly string ExtraFolder = 
        Path.Combine(DataFolder, "Image");
    public static readonly string FavoritesFile = 
        Path.Combine(DataFolder, "Favorites.lst");
}
