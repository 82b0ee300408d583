using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The kind of a <see cref="UserValidationInfo"/> that the server returns when a user is changed.
    /// </summary>
    [DataClass("UserValidationType")]
    public enum UserValidationType
    {
    }
}
