/*
 * Computes horizontal positions and content-area sizes for printed elements from an
 * IPrinterPageSettings, and escapes text before it is emitted. All three helpers are static and
 * keep no state.
 */
using System;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;

namespace Brarovo.Common.Agent.Drivers.PrinterDrivers
{
    internal class PrinterDriverHelper
    {
        public static int GetPositionX(IPrinterPageSettings pageSettings, int elementWidth, string align, bool addLeftWhitespace = false)
        {
            // The whitespace flag overrides alignment and always puts the element at the left
            // margin.
            if (addLeftWhitespace)
            {
                return pageSettings.MarginLeft;
            }
            switch (align)
            {
                case "left":
                    return pageSettings.MarginLeft;
                case "center":
                    // Centers within the span between the margins, and negative results clamp to
                    // 0. For example, width 576, left margin 10, right margin 20 and element 200
                    // give (576+10-20-200)/2 = 183.
                    return Math.Max(0, (pageSettings.PrintableWidthOrDefault + pageSettings.MarginLeft - pageSettings.MarginRight - elementWidth) / 2);
                case "right":
                    // The element's right edge sits at the right margin: with the same numbers,
                    // 576-20-200 = 356.
                    return Math.Max(0, pageSettings.PrintableWidthOrDefault - pageSettings.MarginRight - elementWidth);
                default:
                    // Only the exact lowercase values left, center and right are accepted.
                    throw new ArgumentOutOfRangeException(nameof(align));
            }
        }

        public static (int contentWidth, int? contentHeight) CalculateContentAreaSize(IPrinterPageSettings pageSettings)
        {
            // A missing printable width counts as 0, so it ends in the default result below.
            int contentWidth = (pageSettings.PrintableWidth ?? 0) - pageSettings.MarginLeft - pageSettings.MarginRight;
            if (contentWidth <= 0)
            {
                // default here is (0, null), the same result a null printable height would give
                // for the height part.
                return default;
            }

            if (pageSettings.PrintableHeight == null)
            {
                // A null printable height is returned as a null content height while the width is
                // still returned.
                return (contentWidth, null);
            }
            int contentHeight = pageSettings.PrintableHeight.Value - pageSettings.MarginBottom - pageSettings.MarginTop;
            if (contentHeight <= 0)
            {
                return default;
            }

            return (contentWidth, contentHeight);
        }

        public static string EscapeChars(string source)
        {
            // Trailing spaces and tabs are dropped first, then each double quote becomes the
            // sequence \["].
            return source.TrimEnd(' ', '\t').Replace("\"", "\\[\"]");
        }
    }
}
