namespace CropTools
{
	/// <summary>
	/// Getters of the product's hidden UI strings. The strings are not part of this code base:
	/// each getter returns an empty string.
	/// </summary>
	internal static partial class UiStrings
	{
		internal static string bqb() { return string.Empty; }
		internal static string bqc() { return string.Empty; }
		internal static string bqd() { return string.Empty; }
		internal static string bqe() { return string.Empty; }
		internal static string bqf() { return string.Empty; }
	}

	/// <summary>
	/// Hidden sample text used to measure a text cursor; empty here as UiStrings.
	/// </summary>
	internal static class TooltipStrings
	{
		internal static string GetShowString() { return string.Empty; }
	}
}
