using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// Класс алкоголя.
	/// </summary>
	[ServerRootEntity]
	public sealed class AlcoholClass : ServerEntity, IRmsAssignable<Brarovo.Data.AlcoholClass>, IRmsCompatible<Brarovo.Data.AlcoholClass>, IAlcoholClass
	{
		private LocalizableString name;
		/// <summary>
		/// Имя.
		/// </summary>
		public string Name
		{
			get { return name.Value; }
		}

		/// <summary>
		/// Внешний код.
		/// </summary>
		public string Code { get; private set; }

		/// <summary>
		/// Описание.
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Группа классов алкоголя.
		/// </summary>
		[DefaultType(typeof(AlcoholClassGroup))]
		public IAlcoholClassGroup AlcoholClassGroup { get; private set; }

		/// <summary>
		/// Динамический конвертер.
		/// </summary>
		/// <param name="source">RMS-сущность, из которой происходит конвертирование.</param>
		/// <param name="cache">Контекст.</param>
		public void ConvertFrom(Brarovo.Data.AlcoholClass source, IDeserializationContext cache)
		{
			// The persisted base fields are read first, before the class-specific fields.
			ReadPersistedEntityFields(source);

			// The name is kept as a localizable value, and Name reads its current Value on each
			// access.
			name = LocalizableString.FromLocalizableValue(source.Name);
			Code = source.Code;
			Description = source.Description;
			// The group is resolved through the deserialization context and stays null when the
			// source has no group.
			AlcoholClassGroup = cache.GetServerEntityForIfNotNull<AlcoholClassGroup, Brarovo.Data.AlcoholClassGroup>(source.AlcoholClassGroup);
		}

		/// <summary>
		/// Создает экземпляр RMS-сущности.
		/// </summary>
		/// <returns>Новый экземпляр RMS-сущности.</returns>
		public Brarovo.Data.AlcoholClass ConvertTo()
		{
			// Only the Id is carried back to the RMS entity; the name and group are passed as
			// null.
			return new Brarovo.Data.AlcoholClass(Id, null, null);
		}
	}
}
