namespace IxteMex.Api.Payment
{
    public class RemotableScaleFactory
    {
    }
}
