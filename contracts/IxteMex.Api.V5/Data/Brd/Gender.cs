namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// Gender: enum of plug-in API V5.
    /// </summary>
    public enum Gender
    {
        None,
        Male,
        Female
    }
}
