namespace IxteMex.Common.Ui.Resources {
	public partial class ButtonDictionary : MvcFramework.BaseResourceDictionary {
	}
}
