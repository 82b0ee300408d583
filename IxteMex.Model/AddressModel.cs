/*
 * Holds an editable delivery address as WPF dependency properties, keeps its derived text and
 * validity flags current, and converts to and from the Address data type. Most data properties are
 * registered with a change callback that raises PropertyChanged under the property's name and then
 * rebuilds Line1, Line2, CityName and StringView from the current values. Update and Assign write
 * many properties at once, so they set IsUpdating to hold back those rebuilds and run a single
 * rebuild at the end, inside a block that pauses the static tracker for this instance. The tracker
 * derives StringViewWithRegion and the four IsValid flags from the properties each one is
 * registered against.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Properties;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// The base type is generic over this class, so the static Register calls below take lambdas
    /// typed against AddressModel, and each change callback receives the instance as self.
    /// </summary>
    internal sealed class AddressModel : DisposableModelBase<AddressModel>, IAddressModel
    {
        #region Dependency props

        /// <summary>
        /// Строка общей части полного адреса
        /// (составляющие Street и House)
        /// </summary>
        public static readonly DependencyProperty Line1Property = Register<string>(
            o => o.Line1, string.Empty, Line1Changed_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);
        /// <summary>
        /// Строка частной части полного адреса
        /// (составляющие Flat, Entrance, Floor, Doorphone)
        /// </summary>
        public static readonly DependencyProperty Line2Property = Register<string>(
            o => o.Line2, string.Empty, Line2Changed_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        /// <summary>
        /// HintTitle and HintSubtitle raise PropertyChanged and trigger a rebuild when changed, but
        /// ToAddress does not read them, and Update and Assign do not copy them.
        /// </summary>
        public static readonly DependencyProperty HintTitleProperty = Register<string>(
            o => o.HintTitle, string.Empty, HintTitleChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty HintSubtitleProperty = Register<string>(
            o => o.HintSubtitle, string.Empty, HintSubtitleChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        /// <summary>
        /// Distance defaults to null and has no coercion. A change still triggers the full rebuild,
        /// although ToAddress does not use it.
        /// </summary>
        public static readonly DependencyProperty DistanceProperty = Register<int?>(
            o => o.Distance, null, DistanceChanged_UpdateCache);

        /// <summary>
        /// Region feeds ToAddress and StringViewWithRegion. It has no string coercion, so null
        /// stays null.
        /// </summary>
        public static readonly DependencyProperty RegionProperty = Register<IRegion>(
            o => o.Region, RegionChanged_UpdateCache);

        /// <summary>
        /// Street supplies the street id for ToAddress and gates the rebuild: with no Street, or a
        /// street whose name is empty, StringView is cleared.
        /// </summary>
        public static readonly DependencyProperty StreetProperty = Register<IStreet>(
            o => o.Street, StreetChanged_UpdateCache);

        public static readonly DependencyProperty TitleProperty = Register<string>(
            o => o.Title, string.Empty, TitleChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty HouseProperty = Register<string>(
            o => o.House, string.Empty, HouseChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty BuildingProperty = Register<string>(
            o => o.Building, string.Empty, BuildingChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty FlatProperty = Register<string>(
            o => o.Flat, string.Empty, FlatChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty EntranceProperty = Register<string>(
            o => o.Entrance, string.Empty, EntranceChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty FloorProperty = Register<string>(
            o => o.Floor, string.Empty, FloorChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty DoorphoneProperty = Register<string>(
            o => o.Doorphone, string.Empty, DoorphoneChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty IndexProperty = Register<string>(
            o => o.Index, string.Empty, IndexChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        /// <summary>
        /// ExternalCartographyId is passed to ToAddress untrimmed. It is not part of
        /// FieldsEqualsTo, but Assign checks it separately.
        /// </summary>
        public static readonly DependencyProperty ExternalCartographyIdProperty = Register<string>(
            o => o.ExternalCartographyId, string.Empty, ExternalCartographyIdChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty AdditionalInfoProperty = Register<string>(
            o => o.AdditionalInfo, string.Empty, AdditionalInfoChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        /// <summary>
        /// StringView's callback only stores the new value in _stringView_cached and does not call
        /// DataPropertyChanged, so writing StringView never re-enters the rebuild.
        /// </summary>
        private static readonly DependencyPropertyKey StringViewPropertyKey = RegisterReadOnly<string>(
            o => o.StringView, string.Empty, StringViewChanged_UpdateCache);

        /// <summary>
        /// Представление адреса в виде строки
        /// </summary>
        public static readonly DependencyProperty StringViewProperty = StringViewPropertyKey.DependencyProperty;

        /// <summary>
        /// Registered without a default or a callback; only the tracker entry in the static
        /// constructor supplies its value.
        /// </summary>
        private static readonly DependencyPropertyKey StringViewWithRegionPropertyKey = RegisterReadOnly(
            o => o.StringViewWithRegion);

        /// <summary>
        /// Представление адреса в виде строки с учётом региона
        /// </summary>
        public static readonly DependencyProperty StringViewWithRegionProperty = StringViewWithRegionPropertyKey.DependencyProperty;

        /// <summary>
        /// Адрес является основным
        /// </summary>
        public static readonly DependencyProperty IsMainProperty = Register<bool>(
            _ => _.IsMain);

        /// <summary>
        /// Использовать город клиента
        /// </summary>
        public static readonly DependencyProperty UseAddressCityProperty = Register<bool>(
            _ => _.UseAddressCity);

        /// <summary>
        /// Является новым адресом клиента
        /// </summary>
        public static readonly DependencyProperty IsNewAddressProperty = Register<bool>(
            _ => _.IsNewAddress);

        /// <summary>
        /// Each of the four validity flags starts false and is writable only through its private
        /// key, which only the tracker uses; callers read them through the public properties.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidCityPropertyKey = RegisterReadOnly<bool>(
            o => o.IsValidCity, false);
        public static readonly DependencyProperty IsValidCityProperty = IsValidCityPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidLine1PropertyKey = RegisterReadOnly<bool>(
            o => o.IsValidLine1, false);
        public static readonly DependencyProperty IsValidLine1Property = IsValidLine1PropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidStreetPropertyKey = RegisterReadOnly<bool>(
            o => o.IsValidStreet, false);
        public static readonly DependencyProperty IsValidStreetProperty = IsValidStreetPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(
            o => o.IsValidInput, false);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Имя улицы
        /// (составляющие Street.Name)
        /// </summary>
        public static readonly DependencyProperty StreetNameProperty = Register<string>(
            o => o.StreetName, string.Empty, StreetNameChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);
        /// <summary>
        /// Имя города
        /// (составляющие Street.City.Name)
        /// </summary>
        public static readonly DependencyProperty CityNameProperty = Register<string>(
            o => o.CityName, string.Empty, CityNameChanged_UpdateCache, coerceValueCallback: EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        #endregion Dependency props

        #region Dependency trackers

        /// <summary>
        /// A single static tracker serves every instance; an instance joins it in its constructor
        /// through StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<AddressModel> Tracker = new DependenciesTracker<AddressModel>();

        /// <summary>
        /// Runs once per type. Each AddDependency call names the read-only key to fill, the
        /// function that computes it, and the source properties whose changes should recompute it.
        /// </summary>
        static AddressModel()
        {
            // With Region.Name "North" and StringView "Main St 5", the result is "North", the
            // resource delimiter, then "Main St 5". With no Region it is just StringView.
            Tracker.AddDependency(StringViewWithRegionPropertyKey,
                                  address => address.Region == null ? address.StringView : address.Region.Name + Brarovo.Framework.Properties.Resources.AddressPartsDelimiter + address.StringView,
                                  RegionProperty,
                                  StringViewProperty);
            // IsValidCity follows only CityName, not Street, so it tracks whatever CityName was
            // last set to.
            Tracker.AddDependency(IsValidCityPropertyKey, (d) => d.CalculateIsValidCity(), CityNameProperty);
            // StreetName is a separate string property; nothing in this class copies it from
            // Street, so Update and Assign leave IsValidStreet unchanged.
            Tracker.AddDependency(IsValidStreetPropertyKey, (d) => d.CalculateIsValidStreet(), StreetNameProperty);
            // Recomputed when either name changes. For example, CityName "Springfield" with
            // StreetName "" gives false.
            Tracker.AddDependency(IsValidInputPropertyKey, (d) => d.CalculateIsValidInput(), CityNameProperty, StreetNameProperty);
            // IsValidLine1 depends on Line1 alone, so it changes whenever the rebuild rewrites
            // Line1.
            Tracker.AddDependency(IsValidLine1PropertyKey, (d) => d.CalculateIsValidLine1(), Line1Property);
        }

        #endregion Dependency trackers

        #region Member fields

        /// <summary>
        /// Backs the StringView getter. Only StringViewChanged_UpdateCache writes it, and it starts
        /// empty to match the registered default.
        /// </summary>
        private string _stringView_cached = string.Empty;

        /// <summary>
        /// While true, UpdateLine1Line2AndStringView returns immediately. Update and Assign set it
        /// around their bulk writes so the view is built once instead of after every field.
        /// </summary>
        private bool IsUpdating { get; set; }

        #endregion Member fields

        #region Constructors

        public AddressModel()
        {
            // Enrols this instance with the shared tracker, so the derived flags and
            // StringViewWithRegion follow its property changes.
            StartTracking(Tracker);
        }

        #endregion Constructors

        #region Public methods

        public IAddressModel Update(Address baseAddress)
        {
            // A null baseAddress throws before any property is touched, so the model is left
            // unchanged.
            if (baseAddress == null)
                throw new ArgumentNullException(nameof(baseAddress));

            // The tracker is paused for this instance until the using block ends, covering both
            // the bulk writes and the closing rebuild.
            using (Tracker.WithoutTrackingOf(this))
            {
                // Each assignment below still fires its callback and raises PropertyChanged, but
                // the rebuild step in DataPropertyChanged returns early.
                IsUpdating = true;
                Street = baseAddress.TryGetStreet();
                // CityName comes from the street's city and falls back to empty when Street or its
                // City is null.
                CityName = Street?.City?.Name ?? string.Empty;
                // Line1 and Line2 are taken from baseAddress here. The closing rebuild then
                // rewrites them from ToAddress whenever the street has a name.
                Line1 = baseAddress.GetOrCalculateLine1();
                Line2 = baseAddress.CalculateLine2();
                House = baseAddress.House;
                Building = baseAddress.Building;
                Flat = baseAddress.Flat;
                Entrance = baseAddress.Entrance;
                Floor = baseAddress.Floor;
                Doorphone = baseAddress.Doorphone;
                Index = baseAddress.Index;
                ExternalCartographyId = baseAddress.ExternalCartographyId;
                AdditionalInfo = baseAddress.AdditionalInfo;
                Region = baseAddress.Region;
                IsMain = baseAddress.IsMain;
                // The flag must be cleared before the rebuild; otherwise
                // UpdateLine1Line2AndStringView would return at once and StringView would stay
                // stale.
                IsUpdating = false;
                UpdateLine1Line2AndStringView();
            }
            // Returns the same instance so calls can be chained.
            return this;
        }

        private bool CalculateIsValidLine1()
        {
            // IsNullOrWhiteSpace makes a Line1 of only spaces, such as "   ", count as invalid.
            return !Line1.IsNullOrWhiteSpace();
        }
        private bool CalculateIsValidCity()
        {
            return !CityName.IsNullOrWhiteSpace();
        }
        private bool CalculateIsValidStreet()
        {
            return !StreetName.IsNullOrWhiteSpace();
        }
        /// <summary>
        /// Calls the other two calculators directly instead of reading IsValidStreet and
        /// IsValidCity, so the result does not depend on the order in which the tracker refreshes
        /// those flags.
        /// </summary>
        private bool CalculateIsValidInput()
        {
            return CalculateIsValidStreet() && CalculateIsValidCity();
        }

        /// <summary>
        /// Rebuilds the derived address text from the current fields. It is called after every
        /// data-property change and once at the end of Update and Assign.
        /// </summary>
        private void UpdateLine1Line2AndStringView()
        {
            if (IsUpdating)
                return;

            // The null-conditional returns null when Street is missing, and ?? true sends that
            // case into the clearing branch. Line1 and Line2 keep their previous values in this
            // branch.
            if (Street?.Name.IsNullOrEmpty() ?? true)
            {
                StringView = string.Empty;
                return;
            }

            // ToAddress takes a snapshot with trimmed strings, so the Line1, Line2 and StringView
            // computed from it reflect trimmed values.
            var address = ToAddress();

            // IsUpdating is false here, so if a written value differs from the current one, its
            // change callback goes through DataPropertyChanged and re-enters this method with the
            // values just written.
            Line1 = address.GetOrCalculateLine1();
            Line2 = address.CalculateLine2();
            CityName = Street?.City?.Name ?? string.Empty;
            StringView = address.StringView();
            // Raised explicitly because StringView's own callback does not notify. It fires on
            // every pass that reaches this line, even when the setter skipped an unchanged value.
            InvokePropertyChanged(new PropertyChangedEventArgs(nameof(StringView)));
        }

        /// <summary>
        /// Shared by every data-property callback: it notifies first, so listeners see the edited
        /// field before the derived text is rebuilt.
        /// </summary>
        private void DataPropertyChanged(DpChangedEventArgs args)
        {
            InvokePropertyChanged(new PropertyChangedEventArgs(args.Property.Name));
            UpdateLine1Line2AndStringView();
        }

        /// <summary>
        /// Copies another model into this one. It returns early when FieldsEqualsTo finds no
        /// difference and IsMain, ExternalCartographyId and CityName also match, and then nothing
        /// is raised. A null source throws from FieldsEqualsTo. Line2
        /// is recalculated from the source's Address rather than copied as it stands.
        /// </summary>
        public IAddressModel Assign(IAddressModel source)
        {
            // FieldsEqualsTo does not compare IsMain, ExternalCartographyId or CityName, so they
            // are checked here as well. Any difference among them forces a full copy.
            if (FieldsEqualsTo(source)
                && IsMain == source.IsMain
                && Equals(ExternalCartographyId, source.ExternalCartographyId)
                && Equals(CityName, source.CityName))
                return this;

            // Title, HintTitle, HintSubtitle, Distance, StreetName, UseAddressCity and
            // IsNewAddress are not copied below and keep their current values.
            using (Tracker.WithoutTrackingOf(this))
            {
                IsUpdating = true;
                Street = source.Street;
                CityName = source.CityName;
                Line1 = source.Line1;
                Line2 = source.ToAddress().CalculateLine2();
                House = source.House;
                Building = source.Building;
                Flat = source.Flat;
                Entrance = source.Entrance;
                Floor = source.Floor;
                Doorphone = source.Doorphone;
                Index = source.Index;
                ExternalCartographyId = source.ExternalCartographyId;
                AdditionalInfo = source.AdditionalInfo;
                Region = source.Region;
                IsMain = source.IsMain;
                // As in Update, the flag is cleared before the single rebuild so that the rebuild
                // actually runs.
                IsUpdating = false;
                UpdateLine1Line2AndStringView();
            }
            return this;
        }

        public IAddressModel Clone()
        {
            // A fresh model starts at the registered defaults. If the source also holds defaults
            // in every compared field, Assign returns early and the fresh model is already
            // equivalent.
            var clone = new AddressModel();
            return clone.Assign(this);
        }

        /// <summary>
        /// Обрезает пробелы в строковых полях адреса
        /// </summary>
        public void TrimStringProperties()
        {
            // These assignments are not wrapped in IsUpdating, so each changed field fires its own
            // callback and triggers a rebuild, which can rewrite Line1, Line2 and CityName before
            // the later trims run.
            Line1 = Line1.TrimSafe();
            Line2 = Line2.TrimSafe();
            CityName = CityName.TrimSafe();
            House = House.TrimSafe();
            Building = Building.TrimSafe();
            Flat = Flat.TrimSafe();
            Entrance = Entrance.TrimSafe();
            Floor = Floor.TrimSafe();
            Doorphone = Doorphone.TrimSafe();
            Index = Index;
            AdditionalInfo = AdditionalInfo.TrimSafe();
        }

        /// <summary> Создает новый объект <see cref="Address"/>, содержащий значения свойств объекта <see cref="AddressModel"/>. </summary>
        /// <remarks> Обратите внимание, метод копирует параметры по их ссылке. Если параметры типа не immutable и косвенно обоих экземпляров AddressModel и Address имеют ссылки на тот же параметр, любое изменение этого параметра одним из ссылающихся экземпляров будут иметь эффект на все ссылающиеся экземпляры.</remarks>
        /// <returns> Копия адреса. </returns>
        public Address ToAddress()
        {
            // Index and ExternalCartographyId pass through untrimmed. A missing Street becomes
            // Guid.Empty, and CityName, StreetName, Title, the hints and Distance are not carried
            // over.
            return new Address(
                line1: Line1.TrimSafe(),
                line2: Line2.TrimSafe(),
                house: House.TrimSafe(),
                building: Building.TrimSafe(),
                flat: Flat.TrimSafe(),
                entrance: Entrance.TrimSafe(),
                floor: Floor.TrimSafe(),
                doorphone: Doorphone.TrimSafe(),
                index: Index,
                externalCartographyId: ExternalCartographyId,
                additionalInfo: AdditionalInfo.TrimSafe(),
                streetId: Street?.Id ?? Guid.Empty,
                region: Region,
                isMain: IsMain);
        }

        public bool FieldsEqualsTo(IAddressModel addressModel)
        {
            // Throws on null, which also makes Assign throw for a null source before it writes
            // anything.
            if (addressModel == null)
                throw new ArgumentNullException(nameof(addressModel));

            // Street is compared with EntityEqualityComparer.Default and the other members with
            // object.Equals, so two distinct street instances can count as equal under that
            // comparer.
            return EntityEqualityComparer.Default.Equals(Street, addressModel.Street)
                   && Equals(Line1, addressModel.Line1)
                   && Equals(Line2, addressModel.Line2)
                   && Equals(House, addressModel.House)
                   && Equals(Building, addressModel.Building)
                   && Equals(Flat, addressModel.Flat)
                   && Equals(Entrance, addressModel.Entrance)
                   && Equals(Floor, addressModel.Floor)
                   && Equals(Doorphone, addressModel.Doorphone)
                   && Equals(Index, addressModel.Index)
                   && Equals(AdditionalInfo, addressModel.AdditionalInfo)
                   && Equals(Region, addressModel.Region);
        }

        #endregion Public methods

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised by DataPropertyChanged for each changed data property and by the rebuild for
        /// StringView; UseAddressCity and IsNewAddress raise nothing through it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(PropertyChangedEventArgs e)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        #endregion INotifyPropertyChanged

        #region Callbacks

        /// <summary>
        /// Every data-property callback in this region forwards to DataPropertyChanged in the same
        /// way; only StringViewChanged_UpdateCache differs.
        /// </summary>
        private static void Line1Changed_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void Line2Changed_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void HintTitleChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void HintSubtitleChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void DistanceChanged_UpdateCache(AddressModel self, DpChangedEventArgs<int?> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void RegionChanged_UpdateCache(AddressModel self, DpChangedEventArgs<IRegion> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void StreetChanged_UpdateCache(AddressModel self, DpChangedEventArgs<IStreet> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void TitleChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void HouseChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void BuildingChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void FlatChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void EntranceChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void FloorChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void DoorphoneChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void IndexChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void ExternalCartographyIdChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        private static void AdditionalInfoChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        /// <summary>
        /// Keeps the getter's cache in step with the dependency property. It deliberately does not
        /// notify or rebuild, which avoids a loop with the rebuild that sets StringView.
        /// </summary>
        private static void StringViewChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self._stringView_cached = e.NewValue;
        }

        private static void StreetNameChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            // A StreetName change triggers a rebuild, although the rebuild reads Street rather
            // than StreetName.
            self.DataPropertyChanged(e);
        }

        private static void CityNameChanged_UpdateCache(AddressModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged(e);
        }

        #endregion Callbacks

        #region Properties

        /// <summary>
        /// Строка общей части полного адреса
        /// (составляющие Street и House)
        /// </summary>
        public string Line1
        {
            get { return (string)GetValue(Line1Property); }
            // A value written here from outside is replaced at the next rebuild whenever Street
            // has a name, because the rebuild writes back ToAddress().GetOrCalculateLine1().
            set { SetValue(Line1Property, value); }
        }

        /// <summary>
        /// Строка частной части полного адреса
        /// (составляющие Flat, Entrance, Floor, Doorphone)
        /// </summary>
        public string Line2
        {
            get { return (string)GetValue(Line2Property); }
            set { SetValue(Line2Property, value); }
        }

        public string HintTitle
        {
            get { return (string)GetValue(HintTitleProperty); }
            set { SetValue(HintTitleProperty, value); }
        }

        public string HintSubtitle
        {
            get { return (string)GetValue(HintSubtitleProperty); }
            set { SetValue(HintSubtitleProperty, value); }
        }

        /// <summary>Расстояние в метрах до места доставки</summary>
        public int? Distance
        {
            // Null means no distance is set; this value is not carried into ToAddress.
            get { return (int?)GetValue(DistanceProperty); }
            set { SetValue(DistanceProperty, value); }
        }

        public IRegion Region
        {
            get { return (IRegion)GetValue(RegionProperty); }
            set { SetValue(RegionProperty, value); }
        }

        public IStreet Street
        {
            get { return (IStreet)GetValue(StreetProperty); }
            // Changing Street triggers a rebuild, and that rebuild re-derives CityName from the
            // new street's city.
            set { SetValue(StreetProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string House
        {
            get { return (string)GetValue(HouseProperty); }
            set { SetValue(HouseProperty, value); }
        }

        public string Building
        {
            get { return (string)GetValue(BuildingProperty); }
            set { SetValue(BuildingProperty, value); }
        }

        public string Flat
        {
            get { return (string)GetValue(FlatProperty); }
            set { SetValue(FlatProperty, value); }
        }

        public string Entrance
        {
            get { return (string)GetValue(EntranceProperty); }
            set { SetValue(EntranceProperty, value); }
        }

        public string Floor
        {
            get { return (string)GetValue(FloorProperty); }
            set { SetValue(FloorProperty, value); }
        }

        public string Doorphone
        {
            get { return (string)GetValue(DoorphoneProperty); }
            set { SetValue(DoorphoneProperty, value); }
        }

        public string Index
        {
            get { return (string)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public string ExternalCartographyId
        {
            get { return (string)GetValue(ExternalCartographyIdProperty); }
            set { SetValue(ExternalCartographyIdProperty, value); }
        }

        public string AdditionalInfo
        {
            get { return (string)GetValue(AdditionalInfoProperty); }
            set { SetValue(AdditionalInfoProperty, value); }
        }

        /// <summary>
        /// Представление адреса в виде строки
        /// </summary>
        public string StringView
        {
            // Reads the cache instead of calling GetValue; the two stay equal because the
            // property's change callback updates the cache.
            get { return _stringView_cached; }
            private set
            {
                // Two nulls count as equal and are skipped. For example, writing null again over a
                // cached null leaves the dependency property untouched.
                if (_stringView_cached == null && value == null)
                    return;
                // An unchanged non-null string is skipped too, so only a real difference reaches
                // SetValue and its callback.
                if (value != null && _stringView_cached != null && value.Equals(_stringView_cached))
                    return;
                SetValue(StringViewPropertyKey, value);
            }
        }

        /// <summary>
        /// Представление адреса в виде строки с учётом региона
        /// </summary>
        public string StringViewWithRegion
        {
            // The tracker writes this value from Region and StringView; it has no setter here.
            get { return (string)GetValue(StringViewWithRegionProperty); }
        }

        /// <summary>
        /// Адрес является основным
        /// </summary>
        public bool IsMain
        {
            // IsMain goes into ToAddress and is checked in Assign, but FieldsEqualsTo ignores it.
            get { return (bool)GetValue(IsMainProperty); }
            set { SetValue(IsMainProperty, value); }
        }

        /// <summary>
        /// Использовать город клиента
        /// </summary>
        public bool UseAddressCity
        {
            // UseAddressCity has no change callback, so changing it neither raises PropertyChanged
            // through this class's event nor triggers a rebuild.
            get { return (bool)GetValue(UseAddressCityProperty); }
            set { SetValue(UseAddressCityProperty, value); }
        }

        /// <summary>
        /// Является новым адресом клиента
        /// </summary>
        public bool IsNewAddress
        {
            // Like UseAddressCity, IsNewAddress has no callback and is not copied by Update or
            // Assign.
            get { return (bool)GetValue(IsNewAddressProperty); }
            set { SetValue(IsNewAddressProperty, value); }
        }

        /// <summary>
        /// Является ли название города валидным
        /// </summary>
        public bool IsValidCity
        {
            get
            {
                // All four validity flags are computed by the tracker and read here through their
                // public dependency properties.
                return (bool)GetValue(IsValidCityProperty);
            }
        }

        /// <summary>
        /// Является адрес дома валидным
        /// </summary>
        public bool IsValidLine1
        {
            get
            {
                return (bool)GetValue(IsValidLine1Property);
            }
        }

        /// <summary>
        /// Является название улицы валидным
        /// </summary>
        public bool IsValidStreet
        {
            get
            {
                return (bool)GetValue(IsValidStreetProperty);
            }
        }

        /// <summary>
        /// Является ли ввод валидным
        /// </summary>
        public bool IsValidInput
        {
            get
            {
                return (bool)GetValue(IsValidInputProperty);
            }
        }

        /// <summary>
        /// Имя улицы
        /// (составляющие Street.Name)
        /// </summary>
        public string StreetName
        {
            get { return (string)GetValue(StreetNameProperty); }
            // StreetName is set only by callers or bindings; nothing in this class derives it from
            // Street.
            set { SetValue(StreetNameProperty, value); }
        }
        /// <summary>
        /// Имя города
        /// (составляющие Street.City.Name)
        /// </summary>
        public string CityName
        {
            get { return (string)GetValue(CityNameProperty); }
            // CityName is written by Update, Assign, the rebuild and TrimStringProperties, so a
            // value set by hand lasts only until the next rebuild that has a named street.
            set { SetValue(CityNameProperty, value); }
        }

        #endregion Properties
    }
}
