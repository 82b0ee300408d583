/*
 * Reports whether XmlConvert.VerifyXmlChars rejects a string; any exception it throws counts as
 * breaking serialization.
 */
extern alias IxteMexApiV7;
using System.Xml;

namespace IxteMex.Api.V7.Helpers
{
	internal static class StringArgumentHelper
	{
		internal static bool BreaksXmlSerialization(this string s)
		{
			try
			{
				XmlConvert.VerifyXmlChars(s);
				return false;
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch
			{
			}
			return true;
		}
	}
}
