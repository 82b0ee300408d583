namespace Brarovo.Framework.Common.Fonts
{
    /// <summary>
    /// The font ids of the print markup (the names of its font elements, as
    /// <see cref="Brarovo.Framework.Common.Print.Tags.TagFont"/> has them), by which the drivers key
    /// their font commands and sizes.
    /// </summary>
    public static class FontCodes
    {
        public const string F0 = "f0";
        public const string F1 = "f1";
        public const string F2 = "f2";
    }
}
