namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// A value that stands for "no data" where a notification must carry one.
    /// </summary>
    public struct VoidValue
    {
        /// <summary>The one value of the type, for notifications that carry no data.</summary>
        public static VoidValue Default => default(VoidValue);
    }
}
