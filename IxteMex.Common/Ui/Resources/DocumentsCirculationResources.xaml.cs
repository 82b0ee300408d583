namespace IxteMex.Common.Ui.Resources {
	public partial class DocumentsCirculationResources : MvcFramework.BaseResourceDictionary {
	}
}
