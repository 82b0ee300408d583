namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A line break: what follows starts a new line.</summary>
    public class Np : TagElement
    {
        public Np(params object[] content)
            : base("np", content)
        {
        }
    }
}
