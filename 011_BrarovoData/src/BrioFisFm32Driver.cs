using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для КСМ БРИО-ФИС (ФМ32)
	/// </summary>
	[DataClass("BrioFisFm32Driver")]
	public class BrioFisFm32Driver : ChequePrinterDriver
	{
	}
}
