using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для ФР Азимут и Прим с фискальным блоком
	/// </summary>
	[DataClass("AzimuthFnPrimDriver")]
	public class AzimuthFnPrimDriver : ChequePrinterDriver
	{
	}
}
