/*
 * Holds eight byte sequences, a set and a cancel sequence for each of bold, italic, reverse and
 * underline. The constructor stores the arrays it receives, and the getter-only properties expose
 * them unchanged.
 */
namespace Brarovo.Data
{
    public class FontAttributesEsc
    {
        public byte[] BoldSet { get; }
        public byte[] BoldCancel { get; }
        public byte[] ItalicSet { get; }
        public byte[] ItalicCancel { get; }
        public byte[] ReverseSet { get; }
        public byte[] ReverseCancel { get; }
        public byte[] UnderlineSet { get; }
        public byte[] UnderlineCancel { get; }

        /// <summary>
        /// Arguments come in set/cancel pairs in the order bold, italic, reverse, underline. No
        /// argument is checked, so a null array is stored as null.
        /// </summary>
        public FontAttributesEsc(byte[] boldSet, byte[] boldCancel, byte[] italicSet, byte[] italicCancel, byte[] reverseSet, byte[] reverseCancel, byte[] underlineSet, byte[] underlineCancel)
        {
            BoldSet = boldSet;
            BoldCancel = boldCancel;
            ItalicSet = italicSet;
            ItalicCancel = italicCancel;
            ReverseSet = reverseSet;
            ReverseCancel = reverseCancel;
            UnderlineSet = underlineSet;
            UnderlineCancel = underlineCancel;
        }
    }
}
