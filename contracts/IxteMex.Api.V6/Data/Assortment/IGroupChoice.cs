namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// IGroupChoice: interface of plug-in API V6.
    /// </summary>
    public interface IGroupChoice
    {

    }
}
