/*
 * Lists the two selection modes a document editor can report: single or multiple.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public enum DocumentEditSelectionMode
	{
		SingleSelection,
		MultipleSelection
	}
}
