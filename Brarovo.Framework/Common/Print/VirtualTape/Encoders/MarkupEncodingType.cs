namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>The form a driver takes the virtual tape in: the encoder that turns the tape into bytes for it.</summary>
    public enum MarkupEncodingType
    {
        None,
        Markup,
        NoLatinStringMarkup,
        Html,
        Xml,
        Binary,
        ASCII,
        Codepage,
        Cp866,
        Plain866,
        Utf16,
        Jcp,
        Escpos,
        EscposCommands,
        ESC_POS_IMAGE,
        EscToStgEsc,
        EscToStgGraphStgEsc
    }
}
