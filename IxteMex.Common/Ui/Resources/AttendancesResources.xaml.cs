namespace IxteMex.Common.Ui.Resources {
	public partial class AttendancesResources : MvcFramework.BaseResourceDictionary {
	}
}
