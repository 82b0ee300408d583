/*
 * Maps each bool to one of two shared boxed objects, so converting never boxes anew.
 */
namespace IxteMex.Common.Extensions
{
    public static class BoolExtensions
    {
        private static readonly object TrueValue = true;
        private static readonly object FalseValue = false;

        public static object ToBoxedBool(this bool value)
        {
            return value ? TrueValue : FalseValue;
        }
    }
}
