namespace IxteMex.Api.V10Preview1.Data
{
	internal sealed partial class Projector
	{
	}
}
