namespace Brarovo.Data
{
	/// <summary>
	/// Маркетинговая акция
	/// </summary>
	[Brarovo.Framework.Data.DataClass("BraratroCard51MarketingCampaign")]
	public class BraratroCard51MarketingCampaign
	{
		#region Поля

		/// <summary>
		/// programName, isApplicable and isCertificate stay at null or false when the short
		/// constructor is used.
		/// </summary>
		private System.Guid id;
		private string programName;
		private bool isApplicable;
		private bool isCertificate;
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string name = "";

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		protected BraratroCard51MarketingCampaign()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard51MarketingCampaign(
			System.Guid id,
			string name,
			string programName,
			bool isApplicable,
			bool isCertificate
		)
		{
			// Name is stored here without the null check that the setter applies.
			this.id = id;
			this.name = name;
			this.programName = programName;
			this.isApplicable = isApplicable;
			this.isCertificate = isCertificate;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public BraratroCard51MarketingCampaign(
			System.Guid id,
			string name
		)
		{
			this.id = id;
			this.name = name;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Идентификатор маркетинговой кампании
		/// </summary>
		public System.Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Название маркетинговой кампании
		/// </summary>
		public string Name
		{
			get { return name; }
			set
			{
				// Null is rejected to match the NotNullField mark on the field.
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				name = value;
			}
		}

		/// <summary>
		/// Программа лояльности, к которой относится маркетинговая кампания
		/// </summary>
		public string ProgramName
		{
			get { return programName; }
			set { programName = value; }
		}

		/// <summary>
		/// Доступна ли маркетиговая кампания (только для просмотра)
		/// </summary>
		public bool IsApplicable
		{
			get { return isApplicable; }
			set { isApplicable = value; }
		}

		/// <summary>
		/// Определяет, является ли кампания сертификатом
		/// </summary>
		public bool IsCertificate
		{
			get { return isCertificate; }
			set { isCertificate = value; }
		}

		#endregion
	}
}
