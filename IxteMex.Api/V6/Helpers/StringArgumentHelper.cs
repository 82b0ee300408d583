extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Xml;

namespace IxteMex.Api.V6.Helpers
{
	/// <summary>
	/// Хелпер для строковых аргументов, которые передаются на сервера.
	/// </summary>
	internal static class StringArgumentHelper
	{
		/// <summary>
		/// Проверяет можно ли строку сериализовать в XML.
		/// </summary>
		internal static bool BreaksXmlSerialization(this string s)
		{
			try
			{
				// Throws on any character outside the XML character range; a null string also
				// lands in the catch and is reported as breaking.
				XmlConvert.VerifyXmlChars(s);
				return false;
			}
			catch
			{
				// Every exception counts as "breaks", so callers cannot tell a bad character apart
				// from a null argument.
				return true;
			}
		}
	}
}
