/*
 * Edits a street's name and city, and exposes IsValidInput, which a static dependency tracker
 * recomputes whenever Name or City changes. The addressing-system flag and the upper-cased title
 * are computed once per process in static fields. CanChangeCity is fixed by the constructor.
 */
using System;
using System.Globalization;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    internal sealed class StreetModel : DisposableModelBase<StreetModel>, IStreetModel
    {
        private static readonly DependenciesTracker<StreetModel> tracker;

        /// <summary>
        /// Field initializers, including the property registrations, run before this static
        /// constructor body, so the keys passed to the tracker are already set.
        /// </summary>
        static StreetModel()
        {
            tracker = new DependenciesTracker<StreetModel>()
                .AddDependency(IsValidInputPropertyKey,
                (StreetModel c) => !string.IsNullOrEmpty(c.Name) && c.City != null,
                NameProperty, CityProperty);
        }

        public StreetModel(bool canChangeCity)
        {
            CanChangeCity = canChangeCity;

            // Each instance must start tracking, or IsValidInput stays at its registered default
            // of false.
            StartTracking(tracker);
        }

        public bool CanChangeCity { get; }

        public bool UseUaeAddressingSystem => useUaeAddressingSystem;
        /// <summary>
        /// It must stay declared above title, because static initializers run in textual order and
        /// title reads this flag.
        /// </summary>
        private static readonly bool useUaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();

        public string Title => title;
        /// <summary>
        /// Uppercased with the invariant culture, so the casing does not depend on the current UI
        /// culture.
        /// </summary>
        private static readonly string title = useUaeAddressingSystem ? BrdLocalResources.EditUaeStreet.ToUpper(CultureInfo.InvariantCulture) : BrdLocalResources.EditStreet.ToUpper(CultureInfo.InvariantCulture);

        public static readonly DependencyProperty NameProperty =
            Register<string>(o => o.Name, string.Empty);

        public static readonly DependencyProperty CityProperty =
            Register<ICity>(o => o.City);

        private static readonly DependencyPropertyKey IsValidInputPropertyKey =
            RegisterReadOnly(o => o.IsValidInput, false);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        public string Name
        {
            get => (string) GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        public ICity City
        {
            get => (ICity) GetValue(CityProperty);
            set => SetValue(CityProperty, value);
        }

        public bool IsValidInput => (bool) GetValue(IsValidInputProperty);
    }
}
