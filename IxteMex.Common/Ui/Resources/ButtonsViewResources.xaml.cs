namespace IxteMex.Common.Ui.Resources {
	public partial class ButtonsViewResources : MvcFramework.BaseResourceDictionary {
	}
}
