extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class Projector
	{
	}
}
