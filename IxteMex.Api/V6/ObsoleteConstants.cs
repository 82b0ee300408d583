extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6
{
	/// <summary>
	/// Holds a phone length limit kept for compatibility; the value itself is a constant, so no
	/// instance is needed to read it.
	/// </summary>
	internal sealed class ObsoleteConstants {
		public ObsoleteConstants()
		{} // ObsoleteConstants

		/// <summary>
		/// Макс.длина телефона, устаревшее значение.
		/// </summary>
		public const int ObsoleteMaxPhoneLenght = 40;
	} // ObsoleteConstants
} // IxteMex.Api.V6
