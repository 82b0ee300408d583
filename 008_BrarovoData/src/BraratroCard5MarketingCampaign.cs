namespace Brarovo.Data
{
	/// <summary> Маркетинговая кампания </summary>
	[Brarovo.Framework.Data.DataClass("BraratroCard5MarketingCampaign")]
	public class BraratroCard5MarketingCampaign
	{
		#region Поля

		/// <summary>
		/// Id stays an empty Guid when the protected constructor is used.
		/// </summary>
		private System.Guid id;
		private bool isApplicable;
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string name = "";

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		protected BraratroCard5MarketingCampaign()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard5MarketingCampaign(
			System.Guid id,
			string name,
			bool isApplicable
		)
		{
			// Name is stored without the setter's null check, so a null here is kept.
			this.id = id;
			this.name = name;
			this.isApplicable = isApplicable;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат значения по умолчанию
		/// </summary>
		public BraratroCard5MarketingCampaign(
			System.Guid id,
			string name
		)
		{
			// isApplicable keeps its default of false here.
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
				// Only null is refused here, to keep the NotNullField mark; empty names are
				// accepted.
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				name = value;
			}
		}

		/// <summary>
		/// Признак возможности использовать маркетинговую кампанию
		/// </summary>
		public bool IsApplicable
		{
			get { return isApplicable; }
			set { isApplicable = value; }
		}

		#endregion
	}
}
