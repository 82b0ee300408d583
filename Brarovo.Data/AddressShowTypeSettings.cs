using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Настройки формата отображения адреса для СА.
	/// </summary>
	[DataClass(VocabTypes.AddressShowTypeSettings)]
	public class AddressShowTypeSettings
	{
		/// <summary>
		/// Parameterless constructor for the data layer; it leaves AddressShowType null despite
		/// NotNullField.
		/// </summary>
		protected AddressShowTypeSettings()
		{
		}

		/// <summary>
		/// The address type is not checked for null here, unlike the property setter.
		/// </summary>
		public AddressShowTypeSettings(bool useNewFormat, AddressShowType addressShowType, bool useLiveSearch)
		{
			this.useNewFormat = useNewFormat;
			this.addressShowType = addressShowType;
			this.useLiveSearch = useLiveSearch;
		}

		/// <summary>
		/// Использовать новый формат вывода адреса.
		/// </summary>
		public bool UseNewFormat
		{
			get
			{
				return useNewFormat;
			}
			set
			{
				useNewFormat = value;
			}
		}
		
		/// <summary>
		/// Формат отображения адреса по умолчанию.
		/// </summary>
		public AddressShowType AddressShowType
		{
			get
			{
				return addressShowType;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				addressShowType = value;
			}
		}

		private bool useNewFormat;
		[NotNullField]
		private AddressShowType addressShowType;
		private bool useLiveSearch;
		/// <summary>
		/// Использовать живой поиск в формах выбора адреса.
		/// </summary>
		public bool UseLiveSearch
		{
			get
			{
				return useLiveSearch;
			}
			set
			{
				useLiveSearch = value;
			}
		}
	}
}
