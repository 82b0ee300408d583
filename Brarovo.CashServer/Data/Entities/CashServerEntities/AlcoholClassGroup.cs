using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// Группа классов алкоголя.
	/// </summary>
	[ServerRootEntity]
	public sealed class AlcoholClassGroup : ServerEntity, IRmsAssignable<Brarovo.Data.AlcoholClassGroup>, IRmsCompatible<Brarovo.Data.AlcoholClassGroup>, IAlcoholClassGroup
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
		/// Тип алкоголя.
		/// </summary>
		public AlcoholType AlcoholType { get; private set; }

		/// <summary>
		/// Динамический конвертер.
		/// </summary>
		/// <param name="source">RMS-сущность, из которой происходит конвертирование.</param>
		/// <param name="cache">Контекст.</param>
		public void ConvertFrom(Brarovo.Data.AlcoholClassGroup source, IDeserializationContext cache)
		{
			// Base fields are read first, then the localized name and the alcohol type.
			ReadPersistedEntityFields(source);

			name = LocalizableString.FromLocalizableValue(source.Name);
			AlcoholType = source.Type;
		}

		/// <summary>
		/// Создает экземпляр RMS-сущности.
		/// </summary>
		/// <returns>Новый экземпляр RMS-сущности.</returns>
		public Brarovo.Data.AlcoholClassGroup ConvertTo()
		{
			// The RMS entity built here carries only the Id; the other two arguments are null.
			return new Brarovo.Data.AlcoholClassGroup(Id, null, null);
		}
	}
}
