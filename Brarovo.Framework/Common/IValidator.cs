namespace Brarovo.Framework.Common
{
    /// <summary>A settings page that checks what was entered in it (given by the driver settings).</summary>
    public interface IValidator
    {
    }
}
