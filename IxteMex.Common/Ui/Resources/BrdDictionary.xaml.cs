namespace IxteMex.Common.Ui.Resources {
	public partial class BrdDictionary : MvcFramework.BaseResourceDictionary {
	}
}
