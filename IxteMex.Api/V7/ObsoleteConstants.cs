/*
 * Holds the constant ObsoleteMaxPhoneLenght, set to 40.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7
{
	internal sealed class ObsoleteConstants
	{
		public const int ObsoleteMaxPhoneLenght = 40;
	}
}
