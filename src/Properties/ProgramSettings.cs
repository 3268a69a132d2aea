using System.Configuration;

namespace Telsalia
{
    /// <summary>
    /// The program's application settings.
    /// </summary>
    internal sealed class ProgramSettings : ApplicationSettingsBase
    {
        private static ProgramSettings m_Default = (ProgramSettings)Synchronized(new ProgramSettings());

        public static ProgramSettings Default
        {
            get { return m_Default; }
        }

        /// <summary>
        /// The file extension of user scripts.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(".fbs")]
        public string ScriptExtension
        {
            get { return (string)this["ScriptExtension"]; }
        }

        /// <summary>
        /// Writes each script compile error to the debug output as well.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool ExtraScriptErrorLogging
        {
            get { return (bool)this["ExtraScriptErrorLogging"]; }
        }
    }
}
