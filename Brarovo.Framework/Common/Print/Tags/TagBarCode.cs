namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>An EAN-13 barcode; its text is the digits.</summary>
    public sealed class TagBarCode : TagBase
    {
        public static readonly TagBarCode Instance = new TagBarCode();

        private TagBarCode()
            : base("barcode")
        {
        }
    }
}
