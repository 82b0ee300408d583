namespace IxteMex.Api.V6
{
    public interface IScaleFactory
    {

    }
}
