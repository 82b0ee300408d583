namespace IxteMex.Api.Data.Common
{
    public struct VoidValue
    {
        public static object Default { get; set; }
    }
}
