using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для ККМ МАРИЯ-301Ф (АТОЛ)
	/// </summary>
	[DataClass("Maria301Driver")]
	public class Maria301Driver : ChequePrinterDriver
	{
	}
}
