/*
 * Holds this assembly's application settings as one shared object. A Settings instance is created
 * once, wrapped with ApplicationSettingsBase.Synchronized so access to it is synchronized, and
 * handed out through Default.
 */
namespace ELBENIX.BOLIB
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        /// <summary>
        /// Created when the class is first used; Default returns this same wrapped object every
        /// time rather than a new one.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Settings()
        {
        }
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
