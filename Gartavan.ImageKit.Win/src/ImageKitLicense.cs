using System;
using System.ComponentModel;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// Licence granted by RegistryLicenseProvider at run time.
	/// </summary>
	internal class ImageKitRuntLicense : License
	{
		private Type t;

		internal ImageKitRuntLicense(Type t)
		{
			// A null type is rejected here because LicenseKey reads its GUID.
			if (t == null)
			{
				throw new NullReferenceException();
			}
			this.t = t;
		}

		public override string LicenseKey
		{
			get { return t.GUID.ToString(); }
		}

		public override void Dispose()
		{
		}
	}

	/// <summary>
	/// Licence granted by RegistryLicenseProvider at design time, after the registry check.
	/// </summary>
	internal class ImageKitLicense : ImageKitRuntLicense
	{
		internal ImageKitLicense(Type t) : base(t)
		{
		}
	}
}
