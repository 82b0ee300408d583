namespace IxteMex.Api.V6
{
    public interface ICashRegisterFactory
    {

    }
}
