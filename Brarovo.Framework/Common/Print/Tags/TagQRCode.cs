namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>A QR code; its text is what the code holds.</summary>
    public sealed class TagQRCode : TagBase
    {
        public static readonly TagQRCode Instance = new TagQRCode();

        private TagQRCode()
            : base("qrcode")
        {
        }
    }
}
