namespace IxteMex.Common.Ui.Resources {
	public partial class EgaisInvoicesListDictionary : MvcFramework.BaseResourceDictionary {
	}
}
