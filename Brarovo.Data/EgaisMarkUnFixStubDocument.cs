namespace Brarovo.Data
{
	/// <summary>
	/// Класс для представления акта об установлении фактов отсутствия товара на складе без параметров
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisMarkUnFixStubDocument")]
	public class EgaisMarkUnFixStubDocument : Brarovo.Data.EgaisAbstractStubDocument
	{
	
	
		/// <summary>
		/// Создает экземпляр класса EgaisMarkUnFixStubDocument. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisMarkUnFixStubDocument()
		{
		}
	
		/// <summary>
		/// Adds nothing to the base stub document; the status is passed through and stored by the
		/// base.
		/// </summary>
		public EgaisMarkUnFixStubDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, Brarovo.Data.DocumentStatus status)
			: base(id, dateIncoming, documentNumber, status)
		{
		}
		
		/// <summary>
		/// Overload without a status; whatever status the base assigns in this case applies here
		/// too.
		/// </summary>
		public EgaisMarkUnFixStubDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber)
			: base(id, dateIncoming, documentNumber)
		{
		}
	}
}
