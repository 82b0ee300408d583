namespace Brarovo.Data
{
	/// <summary>
	/// Базовый класс для документов заявки на списание
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisAbstractStubDocument")]
	public abstract class EgaisAbstractStubDocument : Brarovo.Data.StubDocument
	{
	
	
		/// <summary>
		/// Создает экземпляр класса EgaisAbstractStubDocument. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisAbstractStubDocument()
		{
		}
	
		/// <summary>
		/// Protected; only subclasses such as the unfix stub document construct it, and it only
		/// forwards to the stub document base.
		/// </summary>
		protected EgaisAbstractStubDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, Brarovo.Data.DocumentStatus status)
			: base(id, dateIncoming, documentNumber, status)
		{
		}
		
		/// <summary>
		/// The overload without a status; the status is whatever the base sets.
		/// </summary>
		protected EgaisAbstractStubDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber)
			: base(id, dateIncoming, documentNumber)
		{
		}
	}
}
