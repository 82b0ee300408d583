namespace Brarovo.Data
{
	/// <summary>
	/// Результат определения подключения наливной организации РАР к событиям слитий и/или игнорирования
	/// событий, отправленных от РАР этой организации, начиная с переданной "снизу" ревизии
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisOpenedPouringMarksResult")]
	public class EgaisOpenedPouringMarksResult
	{
	
		/// <summary>
		/// Список "распробабтываемых" акцизных марок
		/// </summary>
		private System.Collections.Generic.List<string> openedMarks;
	
		/// <summary>
		/// Список игнорируемых акцизных марок
		/// </summary>
		private System.Collections.Generic.List<string> notOpenedMarks;

		/// <summary>
		/// Максимальная экспортируемая ревизия на уровне всей базы
		/// </summary>
		private int maxExportableRevision;

		/// <summary>
		/// Создает экземпляр класса EgaisOpenedPouringMarksResult. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisOpenedPouringMarksResult()
		{
		}
	
		/// <summary>
		/// Only the revision is set; both mark lists stay null until assigned, so callers must
		/// handle null as well as empty.
		/// </summary>
		public EgaisOpenedPouringMarksResult(int maxExportableRevision)
		{
			this.maxExportableRevision = maxExportableRevision;
		}
	
		/// <summary>
		/// The list reference is exposed directly; changes made by a caller change this result.
		/// </summary>
		public System.Collections.Generic.List<string> OpenedMarks
		{
			get
			{
				return this.openedMarks;
			}
			set
			{
				this.openedMarks = value;
			}
		}
	
		public System.Collections.Generic.List<string> NotOpenedMarks
		{
			get
			{
				return this.notOpenedMarks;
			}
			set
			{
				this.notOpenedMarks = value;
			}
		}
	
		/// <summary>
		/// The maximum exportable revision for the whole base, as opposed to the revision passed in
		/// by the caller.
		/// </summary>
		public int MaxExportableRevision
		{
			get
			{
				return this.maxExportableRevision;
			}
			set
			{
				this.maxExportableRevision = value;
			}
		}
	}
}
