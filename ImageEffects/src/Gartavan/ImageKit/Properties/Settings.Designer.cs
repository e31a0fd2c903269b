#pragma warning disable 1591

namespace Gartavan.ImageKit.Properties {
		/// <summary>
		/// 表示一个设置类。
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
		internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

				static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

				public static Settings Default {
						get {
								return defaultInstance;
						}
				}
		}
}
