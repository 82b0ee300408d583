/*
 * Exposes a client price category's code, name, manual-assignment flag, id and the entity itself
 * as read-only dependency properties. All of them are set only through Update. The constructor
 * calls Update, and AllPriceCategoriesModel calls it again when the server entity changes, so
 * bindings to one instance follow later versions of the category.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;

namespace IxteMex.Model.PriceCategories {

	internal sealed class PriceCategoryModel : ModelBase<PriceCategoryModel>, IPriceCategoryModel {

		public PriceCategoryModel(IClientPriceCategory clientPriceCategory) {
			if (clientPriceCategory == null) {
				throw new ArgumentNullException(nameof(clientPriceCategory));
			}
			Update(clientPriceCategory);
		}

		/// <summary>
		/// Overwrites every property from the given entity; a null argument throws before anything
		/// changes.
		/// </summary>
		internal void Update(IClientPriceCategory clientPriceCategory) {
			if (clientPriceCategory == null) {
				throw new ArgumentNullException(nameof(clientPriceCategory));
			}
			ClientPriceCategory = clientPriceCategory;
			Code = clientPriceCategory.Code;
			Name = clientPriceCategory.Name;
			AssignableManually = clientPriceCategory.AssignableManually;
			Id = clientPriceCategory.Id;
		}

		public string Code {
			get => (string)GetValue(CodeProperty);
			// The setter goes through the private key, since a read-only dependency property
			// cannot be set through its public DependencyProperty.
			private set => SetValue(CodePropertyKey, value);
		}

		/// <summary>
		/// The key stays private so only this class can write Code; the public CodeProperty below
		/// is for reading and binding. Name, AssignableManually, Id and ClientPriceCategory follow
		/// the same pattern.
		/// </summary>
		private static readonly DependencyPropertyKey CodePropertyKey = RegisterReadOnly((PriceCategoryModel o) => o.Code);
		public static readonly DependencyProperty CodeProperty = CodePropertyKey.DependencyProperty;

		public string Name {
			get => (string)GetValue(NameProperty);
			private set => SetValue(NamePropertyKey, value);
		}

		private static readonly DependencyPropertyKey NamePropertyKey = RegisterReadOnly((PriceCategoryModel o) => o.Name);
		public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

		public bool AssignableManually {
			get => (bool)GetValue(AssignableManuallyProperty);
			private set => SetValue(AssignableManuallyPropertyKey, value);
		}

		private static readonly DependencyPropertyKey AssignableManuallyPropertyKey = RegisterReadOnly((PriceCategoryModel o) => o.AssignableManually);
		public static readonly DependencyProperty AssignableManuallyProperty = AssignableManuallyPropertyKey.DependencyProperty;

		public Guid Id {
			get => (Guid)GetValue(IdProperty);
			private set => SetValue(IdPropertyKey, value);
		}

		private static readonly DependencyPropertyKey IdPropertyKey = RegisterReadOnly((PriceCategoryModel o) => o.Id);
		public static readonly DependencyProperty IdProperty = IdPropertyKey.DependencyProperty;

		/// <summary>
		/// Keeps the source entity itself, replaced on each Update.
		/// </summary>
		public IClientPriceCategory ClientPriceCategory {
			get => (IClientPriceCategory)GetValue(ClientPriceCategoryProperty);
			private set => SetValue(ClientPriceCategoryPropertyKey, value);
		}

		private static readonly DependencyPropertyKey ClientPriceCategoryPropertyKey = RegisterReadOnly((PriceCategoryModel o) => o.ClientPriceCategory);
		public static readonly DependencyProperty ClientPriceCategoryProperty = ClientPriceCategoryPropertyKey.DependencyProperty;
	}
}
