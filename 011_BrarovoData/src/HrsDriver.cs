using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для ККМ HRS
	/// </summary>
	[DataClass("HrsDriver")]
	public class HrsDriver : ChequePrinterDriver
	{
	}
}
