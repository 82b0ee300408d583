/*
 * Checks strings for characters that break a single-line layout (bell, backspace, form feed,
 * newline, carriage return, vertical tab) or that XML cannot hold, and lists the escaped forms of
 * the layout-breaking ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace IxteMex.Api.V10.Helpers
{
	using LayoutBreakingSymbols = Dictionary<char, string>;

	internal static class StringArgumentHelper
	{
		private static readonly LayoutBreakingSymbols LayoutBreakingSymbols = new LayoutBreakingSymbols
		{
			{ '\a', @"\a" },
			{ '\b', @"\b" },
			{ '\f', @"\f" },
			{ '\n', @"\n" },
			{ '\r', @"\r" },
			{ '\v', @"\v" }
		};

		internal static bool BreaksLayout(this string s)
		{
			return s.IndexOfAny(LayoutBreakingSymbols.Keys.ToArray()) >= 0;
		}

		internal static string LayoutBreakingSymbolsString()
		{
			return string.Join(", ", LayoutBreakingSymbols.Values);
		}

		internal static bool BreaksXmlSerialization(this string s)
		{
			try
			{
				XmlConvert.VerifyXmlChars(s);
				return false;
			}
			catch
			{
				// Any exception from the check counts as breaking, including the one
				// VerifyXmlChars throws for a null string.
				return true;
			}
		}
	}
}
