using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для КСМ Азимут и Прим (без фискального блока)
	/// </summary>
	[DataClass("AzimuthPrimDriver")]
	public class AzimuthPrimDriver : ChequePrinterDriver
	{
	}
}
