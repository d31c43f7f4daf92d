namespace TordeLor.Component.Outlook.Controls.WinForms.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TordeLor.Component.Outlook.Controls.WinForms.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string E_ComponentNotSet => ResourceManager.GetString("E_ComponentNotSet", resourceCulture);

        internal static string Form1_Day2 => ResourceManager.GetString("Form1_Day2", resourceCulture);

        internal static string Form1_Day3 => ResourceManager.GetString("Form1_Day3", resourceCulture);

        internal static string Form1_Day4 => ResourceManager.GetString("Form1_Day4", resourceCulture);

        internal static string Form1_Day5 => ResourceManager.GetString("Form1_Day5", resourceCulture);

        internal static string Form1_Day6 => ResourceManager.GetString("Form1_Day6", resourceCulture);

        internal static string Form1_Day7 => ResourceManager.GetString("Form1_Day7", resourceCulture);

        internal static string Form1_Day8 => ResourceManager.GetString("Form1_Day8", resourceCulture);

        internal static string Form1_Day9 => ResourceManager.GetString("Form1_Day9", resourceCulture);

        internal static string Form1_From => ResourceManager.GetString("Form1_From", resourceCulture);

        internal static string Form1_To => ResourceManager.GetString("Form1_To", resourceCulture);

        internal static string Form1_ClearDate => ResourceManager.GetString("Form1_ClearDate", resourceCulture);

        internal static string Form1_PollPeriod => ResourceManager.GetString("Form1_PollPeriod", resourceCulture);

        internal static string Form1_AllAttachments => ResourceManager.GetString("Form1_AllAttachments", resourceCulture);

        internal static string Form1_AllMails => ResourceManager.GetString("Form1_AllMails", resourceCulture);

        internal static string Form1_FirstNew => ResourceManager.GetString("Form1_FirstNew", resourceCulture);
    }
}
