using System.Configuration;

namespace GalvoNor.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Mono saves a user setting that was not changed as an empty value, which the next start
        /// cannot parse; setting each one to itself first keeps its value.
        /// </summary>
        public override void Save() {
            foreach (SettingsProperty property in this.Properties) {
                if (property.Attributes[typeof(UserScopedSettingAttribute)] != null) {
                    this[property.Name] = this[property.Name];
                }
            }
            base.Save();
        }
    }
}
