/*
 * Delegate type that turns an arbitrary object into a string.
 */
namespace Brarovo.Framework.Common
{
    public delegate string ToStringHandler(object data);
}
