namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ISimpleChoice: interface of plug-in API V6.
    /// </summary>
    public interface ISimpleChoice
    {

    }
}
