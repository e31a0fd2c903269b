namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// Token table of the product's hidden strings. The strings are not part of this code base:
	/// every token returns an empty string.
	/// </summary>
	internal enum Token
	{
		PM8, PM15, PM53, PM56, PM57, PM75, PM76, PM91,
	}

	internal class StringSecurity
	{
		internal static readonly StringSecurity VersionInfo = new StringSecurity();

		internal string Token(Token token)
		{
			return string.Empty;
		}
	}
}
