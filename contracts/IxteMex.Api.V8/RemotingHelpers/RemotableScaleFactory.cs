namespace IxteMex.Api.RemotingHelpers
{
    public enum RemotableScaleFactory
    {
    }
}
