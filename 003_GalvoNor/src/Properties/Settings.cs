using System.Configuration;

namespace GalvoNor.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono's settings provider saves an empty value for each setting not assigned since the
        /// start, and that value replaces the default at the next start (an empty
        /// CurrentServoType stops the program); so each setting is assigned its own value first.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in Properties)
                this[property.Name] = this[property.Name];
            base.Save();
        }
    }
}
