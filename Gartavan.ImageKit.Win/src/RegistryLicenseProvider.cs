/*
 * Grants component licenses from a registry check. At runtime every type gets a runtime license
 * with no check. At design time the provider reads a value named after the type's GUID under a
 * subkey of HKEY_CLASSES_ROOT, and issues a license only when that value exactly equals the stored
 * type list. Otherwise it throws with the message chosen in the constructor, or returns null.
 */
using System;
using System.ComponentModel;

using Microsoft.Win32;


namespace Gartavan.ImageKit.Win
{
	internal class RegistryLicenseProvider : LicenseProvider
	{
		private static readonly string licenseKey = "Software\\Microsoft\\.NETFramework\\LicensedClasses";
		/// <summary>
		/// Semicolon-separated, assembly-qualified type names, matched as one whole string rather
		/// than per entry.
		/// </summary>
		private static readonly string licenseValue = @"Gartavan.ImageKit.Win.ImageKit, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ImageScanner, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ImageViewer, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ImageProcessor, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ImagerScanner, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ImagerViewer, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ImagerProcessor, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.ToolbarDesigner, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463;Gartavan.ImageKit.Win.MenubarDesigner, Gartavan.ImageKit.Win, Version=3.0.2.0, Culture=neutral, PublicKeyToken=6b71c9d78180b463";

		private string licenseMsg;

		public RegistryLicenseProvider()
		{
			string tmpName = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
			tmpName = tmpName.Substring(0, 8);
			tmpName = tmpName.ToUpper();
			// Only an exact match of the first eight upper-cased characters of the culture's
			// English name selects the message variant that mentions CHS.
			if(tmpName.CompareTo("INVALIDK") == 0)
			{
				licenseMsg = "ImageKit should be used in windows OS.\nImageKit can only be used in designer of VS.NET, but not used in console application.\nLicense not found on CHS platform.\n";
			}
			else
			{
				licenseMsg = "ImageKit should be used in windows OS.\nImageKit can only be used in designer of VS.NET, but not used in console application.\nLicense not found.\n";
			}
		}

		public override License GetLicense(LicenseContext context, Type type, object instance, Boolean allowExceptions)
		{
			// Runtime use never reads the registry, so runtime licensing needs no registry entry.
			if(context.UsageMode == LicenseUsageMode.Runtime)
			{
				return new ImageKitRuntLicense(type);
			}

			if(context.UsageMode == LicenseUsageMode.Designtime)
			{
				RegistryKey rk = Registry.ClassesRoot.OpenSubKey(licenseKey);
				if(rk != null)
				{
					// A missing value, or a value that is not a string, leaves key null or makes
					// the cast fail.
					string key = (string)rk.GetValue(type.GUID.ToString());
					if (key != null)
					{
						// Passing false makes the comparison case-sensitive.
						if(String.Compare(licenseValue, key, false) == 0)
						{
							return new ImageKitLicense(type);
						}
					}
				}
				if(allowExceptions)
				{
					throw new LicenseException(type, instance, licenseMsg);
				}
				else
				{
					return null;
				}
			}
			// Any other usage mode returns null, even when allowExceptions is true.
			return null;
		}
	}
}
