using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для ФР с протоколом ArtSoft
	/// </summary>
	[DataClass("ArtSoftFiscalRegisterDriver")]
	public class ArtSoftFiscalRegisterDriver : ChequePrinterDriver
	{
	}
}
