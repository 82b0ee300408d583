namespace Brarovo.Framework.Services.Api.Client
{
    /// <summary>
    /// The kind of server call a <see cref="ServiceMethodCallAttribute"/> marks.
    /// </summary>
    public enum ServiceMethodCallType
    {
        Create,
    }
}
