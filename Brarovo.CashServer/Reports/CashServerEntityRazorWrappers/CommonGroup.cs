namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	using Services.EventsJournal;

	using Reports = IxteMex.PrintTemplates.Reports;

	/// <summary>
	/// Report-template view of a journal entry group (the problem operations report lists them).
	/// </summary>
	internal sealed class CommonGroup : CashServerEntity<ICommonGroup>, Reports.TemplateModels.ICommonGroup
	{
		private CommonGroup(ICommonGroup entity) : base(entity)
		{
		}

		internal static Reports.TemplateModels.ICommonGroup Create(WrapContext context, ICommonGroup commonGroup)
		{
			return new CommonGroup(commonGroup);
		}
	}
}
