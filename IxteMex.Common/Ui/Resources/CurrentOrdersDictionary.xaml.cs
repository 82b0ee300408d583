namespace IxteMex.Common.Ui.Resources {
	public partial class CurrentOrdersDictionary : MvcFramework.BaseResourceDictionary {
	}
}
