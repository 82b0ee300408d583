namespace IxteMex.Api.V4.Data.Assortment
{
    public interface IGroupModifier
    {

    }
}
