namespace IxteMex.Common.Ui.Resources {
	public partial class HardwareDictionary : MvcFramework.BaseResourceDictionary {
	}
}
