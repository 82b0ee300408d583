namespace Brarovo.Framework.Common.Print.VirtualTape
{
    /// <summary>Which way a label or page is printed.</summary>
    public enum PrintOrientation
    {
        DEFAULT,
        TOP_TO_BOTTOM,
        BOTTOM_TO_TOP
    }
}
