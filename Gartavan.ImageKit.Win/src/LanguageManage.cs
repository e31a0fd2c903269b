/*
 * Supplies the captions, units, format, file extension and dialog filter of the image property
 * dialog through stateless, parameterless static getters, so they can be called in any order and
 * from any caller. Each getter ending in _EN has a matching _JP getter for the other language set,
 * while the rest take no language suffix.
 */
namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// Caption getters of the image property dialog (Japanese and English sets, file filter and
	/// formats). The texts are not part of this code base: each getter returns an empty string.
	/// </summary>
	internal static class LanguageManage
	{
		/// <summary>
		/// If this is used as a composite format with string.Format, the empty result gives an
		/// empty string whatever arguments are passed.
		/// </summary>
		internal static string getAngleFormat() { return string.Empty; }
		/// <summary>
		/// A change to one getter of an _EN and _JP pair should be matched in the other, or the two
		/// language sets will differ.
		/// </summary>
		internal static string getAngleText_EN() { return string.Empty; }
		internal static string getAngleText_JP() { return string.Empty; }
		internal static string getAngleUnitText_EN() { return string.Empty; }
		internal static string getAngleUnitText_JP() { return string.Empty; }
		internal static string getAspectRatioText_EN() { return string.Empty; }
		internal static string getAspectRatioText_JP() { return string.Empty; }
		internal static string getBrowseText() { return string.Empty; }
		internal static string getButtonCancelName() { return string.Empty; }
		internal static string getButtonOKName() { return string.Empty; }
		internal static string getCancelText_EN() { return string.Empty; }
		internal static string getCancelText_JP() { return string.Empty; }
		internal static string getDefaultAngleText() { return string.Empty; }
		internal static string getDialogName() { return string.Empty; }
		internal static string getDialogTitle() { return string.Empty; }
		internal static string getEditImageFileName() { return string.Empty; }
		internal static string getFontName() { return string.Empty; }
		internal static string getImageAngleName() { return string.Empty; }
		internal static string getImageAspectRatioName() { return string.Empty; }
		internal static string getImageBrowseName() { return string.Empty; }
		internal static string getImageExtension() { return string.Empty; }
		internal static string getImageFileText_EN() { return string.Empty; }
		internal static string getImageFileText_JP() { return string.Empty; }
		internal static string getImageNotesName() { return string.Empty; }
		internal static string getImageOpacityName() { return string.Empty; }
		internal static string getLabelEditAngle2Name() { return string.Empty; }
		internal static string getLabelEditAngleName() { return string.Empty; }
		internal static string getLabelEditImageFileName() { return string.Empty; }
		internal static string getLabelImageNotesName() { return string.Empty; }
		internal static string getLabelImageOpacity2Name() { return string.Empty; }
		internal static string getLabelImageOpacityName() { return string.Empty; }
		internal static string getNotesText_EN() { return string.Empty; }
		internal static string getNotesText_JP() { return string.Empty; }
		internal static string getOkText() { return string.Empty; }
		internal static string getOpacityText() { return string.Empty; }
		internal static string getOpacityUnitText() { return string.Empty; }
		/// <summary>
		/// If this is assigned to a FileDialog.Filter, the empty result is accepted and applies no
		/// filter. A non-empty value must be pipe-separated pairs of description and pattern, or
		/// the dialog throws an ArgumentException.
		/// </summary>
		internal static string getOpenDialogFilter() { return string.Empty; }
		internal static string getRefinePasteImageName() { return string.Empty; }
		internal static string getRefinePasteImageText_EN() { return string.Empty; }
		internal static string getRefinePasteImageText_JP() { return string.Empty; }
		internal static string getRelativeOpacityText_EN() { return string.Empty; }
		internal static string getRelativeOpacityText_JP() { return string.Empty; }
		internal static string getSettingImageSuffix_EN() { return string.Empty; }
		internal static string getSettingImageSuffix_JP() { return string.Empty; }
		internal static string getSettingImageText_EN() { return string.Empty; }
		internal static string getSettingImageText_JP() { return string.Empty; }
	}
}
