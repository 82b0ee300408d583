namespace Brarovo.Framework.Properties
{
    /// <summary>The framework's strings that 013's generated Resources.Designer.cs lacks, read the same way.</summary>
    internal partial class Resources
    {
        /// <summary>The line shown where the paper is cut (a scissors mark), from the resources.</summary>
        internal static string PaperCutText => ResourceManager.GetString("PaperCutText", resourceCulture);
    }
}
