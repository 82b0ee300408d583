using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для чекового принтера
	/// </summary>
	[DataClass("ChequePrinterDriver")]
	public abstract partial class ChequePrinterDriver : PrinterDriver
	{
	}
}
