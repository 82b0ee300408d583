namespace IxteMex.Common.Ui.Resources {
	public partial class CustomerEditDictionary : MvcFramework.BaseResourceDictionary {
	}
}
