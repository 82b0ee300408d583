using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для ФР с протоколом PrimFR
	/// </summary>
	[DataClass("PrimFRDriver")]
	public class PrimFRDriver : ChequePrinterDriver
	{
	}
}
