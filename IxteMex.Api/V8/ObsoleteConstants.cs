/*
 * Holds one internal constant, ObsoleteMaxPhoneLenght, set to 40.
 */
namespace IxteMex.Api.V8
{
    internal sealed class ObsoleteConstants
    {
        public const int ObsoleteMaxPhoneLenght = 40;
    }
}
