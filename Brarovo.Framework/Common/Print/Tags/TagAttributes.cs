namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>The values of the tape markup's attributes: alignment, QR error correction and size.</summary>
    public static class TagAttributes
    {
        public const string LEFT = "left";
        public const string CENTER = "center";
        public const string RIGHT = "right";

        public const string LOW = "low";
        public const string MEDIUM = "medium";
        public const string HIGH = "high";
        public const string ULTRA = "ultra";

        public const string NORMAL = "normal";
    }
}
