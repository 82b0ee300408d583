namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>Text broken into lines at the tape width (word wrap).</summary>
    public class Split : TagElement
    {
        public Split(params object[] content)
            : base("split", content)
        {
        }
    }
}
