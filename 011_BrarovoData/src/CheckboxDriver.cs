using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// ККТ чекбокс.рф через протокол ArtSoft.
	/// </summary>
	[DataClass("CheckboxDriver")]
	public class CheckboxDriver : ArtSoftFiscalRegisterDriver
	{
	}
}
