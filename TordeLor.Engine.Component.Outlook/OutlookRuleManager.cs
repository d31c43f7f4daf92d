/*
 * Loads schema files into SchemaItem objects and caches them in a static dictionary, so each path
 * is opened and parsed once while the cache lives. The SchemaItem constructor reads the metadata
 * first, checks the schema version, then reads the localized strings, the layout and the
 * externals. If the version is incompatible, only Metadata is set and every other property stays
 * null.
 */
namespace TordeLor.Engine.Component.Outlook
{
    using System.Collections.Generic;
    using System.IO;
    using TordeLor.Common;
    using TordeLor.Common.Files;

    public static class OutlookRuleManager
    {
        /// <summary>
        /// The key is the schemaFile string exactly as passed, so two spellings of one path load
        /// separate items, and entries are never removed.
        /// </summary>
        private static Dictionary<string, SchemaItem> m_SchemaItems = new Dictionary<string, SchemaItem>();

        public static SchemaItem LoadSchema(string schemaFile)
        {
            SchemaItem item = null;
            // If the constructor throws, the item is never stored, so the next call for that path
            // tries the load again.
            if (!m_SchemaItems.TryGetValue(schemaFile, out item))
            {
                item = new SchemaItem(schemaFile);
                m_SchemaItems[schemaFile] = item;
            }
            return item;
        }
        public class SchemaItem
        {
            private DataCollection m_Metadata;
            private LocalizedStrings m_LayoutStrings;
            private LocalizedStrings m_ExternalsStrings;
            private TordeLor.Common.UI.Layout m_Layout;
            private SchemaExternals m_Externals;

            public SchemaItem(string schemaFile)
            {
                string culture = null;
                // Disposing the schema file ends the using block, so every read has to happen
                // inside it.
                using (SchemaFile schema = SchemaFile.Open(schemaFile))
                {
                    Metadata = schema.ReadMetadata((System.Globalization.CultureInfo)null);
                    VersionEx schemaVer = Metadata.Get<TordeLor.Common.VersionEx>(CommonMetadata.SchemaVersion);
                    if (Utilities.IsCompatible(schemaVer))
                    {
                        string userCulture = Metadata.Get<string>(CommonMetadata.UserCulture);
                        culture = userCulture;
                        // With no user culture in the metadata, both localization properties stay
                        // null, but the layout and the externals are still read.
                        if (culture != null)
                        {
                            LayoutLocalization = schema.ReadLayoutLocalization(culture, null);
                            ExternalsLocalization = schema.ReadExternalsLocalization(culture, null);
                        }

                        Stream layoutStream = schema.ReadLayout();
                        // A missing layout stream leaves Layout null.
                        if (layoutStream != null)
                            Layout = TordeLor.Common.UI.Layout.ReadXml(layoutStream);
                        Externals = schema.ReadExternals();
                    }
                }
            }
            public DataCollection Metadata
            {
                get { return m_Metadata; }
                private set { m_Metadata = value; }
            }
            public LocalizedStrings LayoutLocalization
            {
                get { return m_LayoutStrings; }
                private set { m_LayoutStrings = value; }
            }
            public LocalizedStrings ExternalsLocalization
            {
                get { return m_ExternalsStrings; }
                private set { m_ExternalsStrings = value; }
            }
            public TordeLor.Common.UI.Layout Layout
            {
                get { return m_Layout; }
                private set { m_Layout = value; }
            }
            public SchemaExternals Externals
            {
                get { return m_Externals; }
                private set { m_Externals = value; }
            }

        }

    }
}
