using System.ComponentModel;
using System.Configuration;

namespace GalvoNor.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono's settings provider writes every setting still at its default as an empty value,
        /// which the next start then reads back instead of the default; assigning each setting
        /// its own value before the save has them all written as they are.
        /// </summary>
        protected override void OnSettingsSaving(object sender, CancelEventArgs e)
        {
            foreach (SettingsProperty property in Properties)
                this[property.Name] = this[property.Name];
            base.OnSettingsSaving(sender, e);
        }
    }
}
