/*
 * License provider that grants every runtime use a RuntimeLicense keyed by the type's GUID. At
 * design time it opens a ClassesRoot subkey and grants a DesignTimeLicense only when the value
 * named by the type's GUID equals the expected string; otherwise it throws a LicenseException with
 * a culture-chosen message or returns null. Other usage modes get null.
 */
namespace Gartavan.ImageKit.Win {
	#region  引用类型

	using System;
	using System.ComponentModel;
	using Microsoft.Win32;

	#endregion
	/// <summary>
	/// 授权类
	/// </summary>
	internal class Licenser : LicenseProvider {
		#region  常量
		private static readonly string COMPONENT_GARTAVAN_KEY = StringSecurity.VersionInfo.Token(Token.PM15);
		private static readonly string COMPONENT_GARTAVAN_VALUE = StringSecurity.VersionInfo.Token(Token.PM8);
		#endregion

		#region  字段
		private string Msg;
		#endregion

		#region  构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
		public Licenser() {
			// The error message is chosen by comparing the first eight characters of the culture's
			// English name, upper-cased, with a token string.
			if (System.Globalization.CultureInfo.CurrentCulture.EnglishName.Substring(0, 8).ToUpper()
				.CompareTo(StringSecurity.VersionInfo.Token(Token.PM53)) == 0) {
				Msg = StringSecurity.VersionInfo.Token(Token.PM56);
			} else {
				Msg = StringSecurity.VersionInfo.Token(Token.PM57);
			}
		}
		#endregion

		#region  方法

		/// <summary>
		/// 获取软件授权信息
		/// </summary>
		/// <param name="context">授权上下文</param>
		/// <param name="type">类型</param>
		/// <param name="instance">实例</param>
		/// <param name="allowExceptions">是否允许产生异常</param>
		/// <returns>授权结果</returns>
		public override System.ComponentModel.License GetLicense(LicenseContext context, System.Type type, object instance, bool allowExceptions) {
			// Runtime use is granted without any registry check.
			if (context.UsageMode == LicenseUsageMode.Runtime) {
				return new RuntimeLicense(type);
			} else if (context.UsageMode == LicenseUsageMode.Designtime) {
				RegistryKey runtimeReg = Registry.ClassesRoot.OpenSubKey(COMPONENT_GARTAVAN_KEY);

				if (runtimeReg != null) {
					string encKey = (string)runtimeReg.GetValue(type.GUID.ToString());

					if (encKey != null) {
						// The comparison is case-sensitive.
						if (String.Compare(COMPONENT_GARTAVAN_VALUE, encKey, false) == 0) {
							return new DesignTimeLicense(type); //授权允许
						}
					}
				}

				// Without permission to throw, a failed design-time check returns null.
				if (allowExceptions) {
					throw new LicenseException(type, instance, Msg);
				}

				return null;
			} else {
				return null;
			}
		}
		#endregion
	}

	/// <summary>
	/// 实施授权类
	/// </summary>
	internal class RuntimeLicense : License {
		#region  字段
		private System.Type t;
		#endregion

		#region  构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="t">授权类型</param>
		internal RuntimeLicense(System.Type t) {
			// A null type is rejected up front because LicenseKey reads its GUID.
			if (t == null) {
				throw new System.NullReferenceException(StringSecurity.VersionInfo.Token(Token.PM91));
			}

			this.t = t;
		}
		#endregion

		#region  属性
		/// <summary>
		/// 获取授权信息Key
		/// </summary>
		public override string LicenseKey {
			// The key is the licensed type's GUID in string form.
			get { return t.GUID.ToString(); }
		}
		#endregion

		#region  方法

		/// <summary>
		/// 销毁实例
		/// </summary>
		public override void Dispose() {
		}
		#endregion
	}
}
