extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Контрагент.
	/// </summary>
	[Serializable]
	internal sealed class Counteragent : ICounteragent, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Counteragent()
		{
		}

		#region ICounteragent members

		/// <summary>
		/// Возвращает или задает наименование.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Возвращает или задает код. 
		/// </summary>
		public String Code { get; set; }

		/// <summary>
		/// Возвращает или задает код из 1С: основание для ЕСХН. 
		/// </summary>
		public String AccountingReasonCode { get; set; }

		/// <summary>
		/// Возвращает или задает адрес одной строкой. 
		/// </summary>
		public String Address { get; set; }

		/// <summary>
		/// Возвращает или задает код получателя из 1С. 
		/// </summary>
		public String RecipientCode { get; set; }

		/// <summary>
		/// Возвращает или задает почтовый индекс. 
		/// </summary>
		public String FullAddressPostCode { get; set; }

		/// <summary>
		/// Возвращает или задает страну. 
		/// </summary>
		public String FullAddressCountry { get; set; }

		/// <summary>
		/// Возвращает или задает регион/область/штат. 
		/// </summary>
		public String FullAddressRegion { get; set; }

		/// <summary>
		/// Возвращает или задает город. 
		/// </summary>
		public String FullAddressCity { get; set; }

		/// <summary>
		/// Возвращает или задает улицу. 
		/// </summary>
		public String FullAddressStreet { get; set; }

		/// <summary>
		/// Возвращает или задает дом (и ,если есть, корпус, строение). 
		/// </summary>
		public String FullAddressHouse { get; set; }

		/// <summary>
		/// Возвращает или задает код проекта (отображается, только в режиме печати документов). 
		/// </summary>
		public String PublicOrganizationProjectCode { get; set; }

		/// <summary>
		/// Возвращает или задает код тендера (отображается, только в режиме печати документов). 
		/// </summary>
		public String PublicOrganizationTenderCode { get; set; }
		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private Counteragent(SerializationInfo info, StreamingContext context)
		{
			// Thirteen keys are required here. Reading data that lacks any one of them throws
			// SerializationException, so a newly added property needs matching lines on both
			// sides.
			Name = (String)info.GetValue("Name", typeof(String));
			Code = (String)info.GetValue("Code", typeof(String));
			AccountingReasonCode = (String)info.GetValue("AccountingReasonCode", typeof(String));
			// Address is the one-line form; the FullAddress fields below are stored separately and
			// are not derived from it.
			Address = (String)info.GetValue("Address", typeof(String));
			RecipientCode = (String)info.GetValue("RecipientCode", typeof(String));
			// The mix of String and string is only spelling; both name the same type.
			FullAddressPostCode = (string)info.GetValue("FullAddressPostCode", typeof(string));
			FullAddressCountry = (string)info.GetValue("FullAddressCountry", typeof(string));
			FullAddressRegion = (string)info.GetValue("FullAddressRegion", typeof(string));
			FullAddressCity = (string)info.GetValue("FullAddressCity", typeof(string));
			FullAddressStreet = (string)info.GetValue("FullAddressStreet", typeof(string));
			FullAddressHouse = (string)info.GetValue("FullAddressHouse", typeof(string));
			PublicOrganizationProjectCode = (string)info.GetValue("PublicOrganizationProjectCode", typeof(string));
			PublicOrganizationTenderCode = (string)info.GetValue("PublicOrganizationTenderCode", typeof(string));
		}

		/// <summary>
		/// Вызывается для заполнения объекта <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Every key written here must also be read in the private constructor; the order of
			// the calls does not matter.
			info.AddValue("Name", Name);
			info.AddValue("Code", Code);
			info.AddValue("AccountingReasonCode", AccountingReasonCode);
			info.AddValue("Address", Address);
			info.AddValue("RecipientCode", RecipientCode);
			info.AddValue("FullAddressPostCode", FullAddressPostCode);
			info.AddValue("FullAddressCountry", FullAddressCountry);
			info.AddValue("FullAddressRegion", FullAddressRegion);
			info.AddValue("FullAddressCity", FullAddressCity);
			info.AddValue("FullAddressStreet", FullAddressStreet);
			info.AddValue("FullAddressHouse", FullAddressHouse);
			// The project and tender codes are stored like the other fields, with null allowed.
			info.AddValue("PublicOrganizationProjectCode", PublicOrganizationProjectCode);
			info.AddValue("PublicOrganizationTenderCode", PublicOrganizationTenderCode);
		}

		#endregion
	}
}
