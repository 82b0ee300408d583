/*
 * Defines a fixed set of named text constraints in an enum-like class, each holding a minimum
 * length, a maximum length and a regular-expression pattern. The constructor is private, so the
 * static instances listed here are the only ones. Parse maps a constant's name back to its shared
 * instance, VALUES returns all of them in declaration order, and _Value and ToString give the
 * name. Nothing in this class tests a string against a pattern or length. It only carries the
 * bounds for callers to check with.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Localization.SideSpecific;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    [DataClass("EgaisConstraints")]
    [EnumClass]
    public class EgaisConstraints
    {
        /// <summary>
        /// The ANY_STRING constants accept any characters ('.*') and differ only in their maximum
        /// length. A minimum of 0 lets an empty string pass.
        /// </summary>
        public static readonly EgaisConstraints ANY_STRING_2000 = new EgaisConstraints("ANY_STRING_2000", 0, 2000, ".*");

        public static readonly EgaisConstraints ANY_STRING_255 = new EgaisConstraints("ANY_STRING_255", 0, 255, ".*");

        public static readonly EgaisConstraints ANY_STRING_64 = new EgaisConstraints("ANY_STRING_64", 0, 64, ".*");

        public static readonly EgaisConstraints ANY_STRING_50 = new EgaisConstraints("ANY_STRING_50", 0, 50, ".*");

        /// <summary>
        /// Int32.MaxValue as the maximum is larger than any .NET string length, so the length bound
        /// never rejects a value here.
        /// </summary>
        public static readonly EgaisConstraints ANY_STRING_UNLIMITED = new EgaisConstraints("ANY_STRING_UNLIMITED", 0, Int32.MaxValue, ".*");

        /// <summary>
        /// Exactly three digits, because the minimum and maximum are both 3 and the pattern is
        /// three 0-9 characters. For example, '123' fits and '12' fails the minimum length.
        /// </summary>
        public static readonly EgaisConstraints COUNTRY = new EgaisConstraints("COUNTRY", 3, 3, "[0-9][0-9][0-9]");

        /// <summary>
        /// The minimum length is 0, but the pattern '[0-9]+' needs at least one digit. An empty
        /// value therefore meets the length bounds but not the pattern when the pattern is matched
        /// against the whole string.
        /// </summary>
        public static readonly EgaisConstraints FSRAR_ID = new EgaisConstraints("FSRAR_ID", 0, 50, "[0-9]+");

        /// <summary>
        /// Allows 10 or 12 digits. The length range 10..12 alone would also admit an 11-digit
        /// value, so the alternation in the pattern is what excludes 11.
        /// </summary>
        public static readonly EgaisConstraints INN = new EgaisConstraints("INN", 10, 12, "(\\d{10}|\\d{12})");

        /// <summary>
        /// The single-length variants of INN, fixed at exactly 10 or exactly 12 digits.
        /// </summary>
        public static readonly EgaisConstraints INN10 = new EgaisConstraints("INN10", 10, 10, "[0-9]{10}");

        public static readonly EgaisConstraints INN12 = new EgaisConstraints("INN12", 12, 12, "[0-9]{12}");

        /// <summary>
        /// Exactly nine digits.
        /// </summary>
        public static readonly EgaisConstraints KPP = new EgaisConstraints("KPP", 9, 9, "[0-9]{9}");

        /// <summary>
        /// When matched as a whole, the pattern needs a non-whitespace first and last character.
        /// For example, 'a b' passes, while ' a' and 'a ' fail even within the length range. A
        /// minimum of 1 also rejects the empty string.
        /// </summary>
        public static readonly EgaisConstraints NOT_EMPTY_STRING_5 = new EgaisConstraints("NOT_EMPTY_STRING_5", 1, 5, "\\S+(.*\\S+)*");

        public static readonly EgaisConstraints NOT_EMPTY_STRING_50 = new EgaisConstraints("NOT_EMPTY_STRING_50", 1, 50, "\\S+(.*\\S+)*");

        public static readonly EgaisConstraints NOT_EMPTY_STRING_64 = new EgaisConstraints("NOT_EMPTY_STRING_64", 1, 64, "\\S+(.*\\S+)*");

        public static readonly EgaisConstraints NOT_EMPTY_STRING_UNLIMITED = new EgaisConstraints("NOT_EMPTY_STRING_UNLIMITED", 1, Int32.MaxValue, "\\S+(.*\\S+)*");

        /// <summary>
        /// Only ASCII letters and digits, with at least one character because of '+', up to 255.
        /// </summary>
        public static readonly EgaisConstraints PDF417_STRING = new EgaisConstraints("PDF417_STRING", 0, 255, "[A-Za-z0-9]+");

        /// <summary>
        /// Exactly two digits, for example '12'.
        /// </summary>
        public static readonly EgaisConstraints REGION_CODE = new EgaisConstraints("REGION_CODE", 2, 2, "[0-9][0-9]");

        /// <summary>
        /// Matches the name exactly and case-sensitively and returns the shared static instance, so
        /// a parsed value is the same object as the field. Any other string, including null (which
        /// matches no case), throws ArgumentException.
        /// </summary>
        public static EgaisConstraints Parse(String value) {
            switch (value) {
                case "ANY_STRING_2000":
                    return ANY_STRING_2000;
                case "ANY_STRING_255":
                    return ANY_STRING_255;
                case "ANY_STRING_64":
                    return ANY_STRING_64;
                case "ANY_STRING_50":
                    return ANY_STRING_50;
                case "ANY_STRING_UNLIMITED":
                    return ANY_STRING_UNLIMITED;
                case "COUNTRY":
                    return COUNTRY;
                case "FSRAR_ID":
                    return FSRAR_ID;
                case "INN":
                    return INN;
                case "INN10":
                    return INN10;
                case "INN12":
                    return INN12;
                case "KPP":
                    return KPP;
                case "NOT_EMPTY_STRING_5":
                    return NOT_EMPTY_STRING_5;
                case "NOT_EMPTY_STRING_50":
                    return NOT_EMPTY_STRING_50;
                case "NOT_EMPTY_STRING_64":
                    return NOT_EMPTY_STRING_64;
                case "NOT_EMPTY_STRING_UNLIMITED":
                    return NOT_EMPTY_STRING_UNLIMITED;
                case "PDF417_STRING":
                    return PDF417_STRING;
                case "REGION_CODE":
                    return REGION_CODE;
            default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on every read, so changing the returned array does not affect later
        /// calls. When adding a constant, keep this list, Parse and the field declarations in step.
        /// </summary>
        public static EgaisConstraints[] VALUES {
            get 
            {
                return new EgaisConstraints[ ]{ANY_STRING_2000, ANY_STRING_255, ANY_STRING_64, ANY_STRING_50, ANY_STRING_UNLIMITED, COUNTRY, FSRAR_ID, INN, INN10, INN12, KPP, NOT_EMPTY_STRING_5, NOT_EMPTY_STRING_50, NOT_EMPTY_STRING_64, NOT_EMPTY_STRING_UNLIMITED, PDF417_STRING, REGION_CODE};
            }
        }

        private readonly int minLength;
        private readonly int maxLength;
        private readonly string pattern;
        private readonly string __value;

        /// <summary>
        /// The first argument must equal the field name and its Parse case, because _Value,
        /// ToString and Parse all rely on that string.
        /// </summary>
        private EgaisConstraints(string __value, int minLength, int maxLength, string pattern) {
            this.__value = __value;
            this.minLength = minLength;
            this.maxLength = maxLength;
            this.pattern = pattern;
        }


        public string _Value {
            get { return __value; }
        }

        /// <summary>
        /// Returns the constant's name, for example "KPP", rather than its pattern or lengths.
        /// </summary>
        public override string ToString() {
            return  __value;
        }

        public int MinLength {
            get { return minLength; }
        }
        public int MaxLength {
            get { return maxLength; }
        }
        public string Pattern {
            get { return pattern; }
        }
    }
}
