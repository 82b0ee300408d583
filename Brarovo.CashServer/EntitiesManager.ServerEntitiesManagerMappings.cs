/*
 * Registers, once per application domain, which concrete class stands behind each entity interface
 * of the server's root-entity manager. The static constructor of the nested ServerEntitiesManager
 * first obtains a logger, then makes one MapEntityInterfaceTypeToEntityType call per pair, passing
 * the interface as the first type argument and the implementing class as the second. The using
 * aliases at the top fix which namespace each short class name in those calls binds to. Because
 * everything runs from a static constructor, the registrations are done before the manager type is
 * first used.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Upgrade;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.PaymentSystem.BraratroCard51;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using DBVersion = Brarovo.CashServer.Data.DBVersion;
using Account = Brarovo.CashServer.Data.Account;
using PayInOutType = Brarovo.CashServer.Data.PayInOutType;
using PenaltyOrBonusType = Brarovo.CashServer.Data.PenaltyOrBonusType;
using CashFlowCategory = Brarovo.CashServer.Data.CashFlowCategory;
using ServiceFeeDiscountType = Brarovo.CashServer.Data.ServiceFeeDiscountType;
using ProductScale = Brarovo.CashServer.Data.ProductScale;
using ModifierSchema = Brarovo.CashServer.Data.ModifierSchema;
using CashRegister = Brarovo.CashServer.Data.CashRegister;
using PowerDevice = Brarovo.CashServer.Data.PowerDevice;
using FrontSessionsProperties = Brarovo.CashServer.Data.FrontSessionsProperties;
using Table = Brarovo.CashServer.Data.Table;
using CafeSetup = Brarovo.CashServer.Data.CafeSetup;
using ScaleDevice = Brarovo.CashServer.Data.ScaleDevice;
using AgentDevice = Brarovo.CashServer.Data.AgentDevice;
using PaymentType = Brarovo.CashServer.PaymentSystem.PaymentType;
using AggregatorCommissionType = Brarovo.CashServer.PaymentSystem.AggregatorCommissionType;
using ConfigurablePaymentType = Brarovo.CashServer.PaymentSystem.ConfigurablePaymentType;
using WriteoffPaymentType = Brarovo.CashServer.PaymentSystem.WriteoffPaymentType;
using CreditPaymentType = Brarovo.CashServer.PaymentSystem.CreditPaymentType;
using BraratroCard51PaymentType = Brarovo.CashServer.PaymentSystem.BraratroCard51.BraratroCard51PaymentType;
using BraratroCard51Settings = Brarovo.CashServer.PaymentSystem.BraratroCard51.BraratroCard51Settings;
using PluginSettings = Brarovo.CashServer.PaymentSystem.PluginSettings;

namespace Brarovo.CashServer
{
    /// <summary>
    /// Менеджер.
    /// </summary>
    internal sealed partial class EntitiesManager : IEntitiesManager, IEntitiesProvider, IDisposable
    {
        #region Internal classes

        /// <summary>
        /// Менеджер корневых сущностей сервера.
        /// </summary>
        internal sealed partial class ServerEntitiesManager : RootEntitiesManager<ServerEntity, IServerEntity, ServerRootEntityAttribute>, IServerEntitiesManager
        {
            #region Static methods

            /// <summary>
            /// Runs exactly once, before the first instance of ServerEntitiesManager is created or
            /// any of its static members is accessed. If any statement here throws, the runtime
            /// wraps the error in TypeInitializationException, and every later use of the type
            /// fails with that same exception. So one bad registration disables the whole manager,
            /// not just one entity type.
            /// </summary>
            static ServerEntitiesManager()
            {
                // Assigned before any mapping call, so code reached from those calls already finds
                // RmsLog set. The logger is requested for the DBVersion type, which through the
                // alias above is the Data one.
                RmsLog = LogFactory.Instance.GetLogger<DBVersion>();

                // Account here resolves through the alias, so changing or removing that alias
                // changes which class gets registered without any edit to this line.
                MapEntityInterfaceTypeToEntityType<IAccount, Account>();
                // Where no alias exists, a fully qualified name fixes the class. Many of these
                // classes live in Data.Entities.CashServerEntities, which none of the using
                // directives imports, so the full name is how these lines reach them.
                MapEntityInterfaceTypeToEntityType<IRemovalType, Brarovo.CashServer.Data.Entities.CashServerEntities.RemovalType>();
                MapEntityInterfaceTypeToEntityType<IPayInOutType, PayInOutType>();
                MapEntityInterfaceTypeToEntityType<IPenaltyOrBonusType, PenaltyOrBonusType>();
                MapEntityInterfaceTypeToEntityType<ICashFlowCategory, CashFlowCategory>();
                // BaseDiscountType is written in full even though Brarovo.CashServer.Data is
                // imported. The full name binds it to the Data type regardless of what the other
                // imported namespaces declare.
                MapEntityInterfaceTypeToEntityType<IBaseDiscountType, Brarovo.CashServer.Data.BaseDiscountType>();
                MapEntityInterfaceTypeToEntityType<IDiscountPeriod, Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountPeriod>();
                MapEntityInterfaceTypeToEntityType<ILuckyTicketDiscountType, Brarovo.CashServer.Data.LuckyTicketDiscountType>();
                MapEntityInterfaceTypeToEntityType<IServiceFeeDiscountType, ServiceFeeDiscountType>();
                MapEntityInterfaceTypeToEntityType<IServiceFee, Brarovo.CashServer.Data.Entities.CashServerEntities.ServiceFee>();
                MapEntityInterfaceTypeToEntityType<ICardDiscountType, Brarovo.CashServer.Data.CardDiscountType>();
                MapEntityInterfaceTypeToEntityType<IDiscountCard, Brarovo.CashServer.Data.DiscountCard>();
                MapEntityInterfaceTypeToEntityType<IPaymentTypeDiscountConstraint, Brarovo.CashServer.Data.PaymentTypeDiscountConstraint>();
                MapEntityInterfaceTypeToEntityType<ICookingPlaceType, Brarovo.CashServer.Data.CookingPlaceType>();
                MapEntityInterfaceTypeToEntityType<IProduct, Brarovo.CashServer.Data.Product>();
                MapEntityInterfaceTypeToEntityType<IProductCategory, Brarovo.CashServer.Data.ProductCategory>();
                MapEntityInterfaceTypeToEntityType<IProductGroup, Brarovo.CashServer.Data.ProductGroup>();
                MapEntityInterfaceTypeToEntityType<IProductTreeEntity, Brarovo.CashServer.Data.ProductTreeEntity>();
                MapEntityInterfaceTypeToEntityType<IProductSize, Brarovo.CashServer.Data.ProductSize>();
                MapEntityInterfaceTypeToEntityType<IProductScale, ProductScale>();
                MapEntityInterfaceTypeToEntityType<IProductTagGroup, Brarovo.CashServer.Data.ProductTagGroup>();
                MapEntityInterfaceTypeToEntityType<IProductTag, Brarovo.CashServer.Data.ProductTag>();
                MapEntityInterfaceTypeToEntityType<IAllergenGroup, Brarovo.CashServer.Data.AllergenGroup>();
                MapEntityInterfaceTypeToEntityType<IModifierSchema, ModifierSchema>();
                MapEntityInterfaceTypeToEntityType<IMeasuringUnit, Brarovo.CashServer.Data.Entities.CashServerEntities.MeasuringUnit>();
                MapEntityInterfaceTypeToEntityType<IClientPriceCategory, Brarovo.CashServer.Data.ClientPriceCategory>();
                MapEntityInterfaceTypeToEntityType<IQuickLabels, Brarovo.CashServer.Data.QuickLabels>();
                MapEntityInterfaceTypeToEntityType<IComboDefinition, Brarovo.CashServer.Data.ComboDefinition>();
                MapEntityInterfaceTypeToEntityType<IComboDefinitionCategory, Brarovo.CashServer.Data.ComboDefinitionCategory>();
                MapEntityInterfaceTypeToEntityType<IComboStep, Brarovo.CashServer.Data.ComboStep>();
                MapEntityInterfaceTypeToEntityType<IPickListLabel, Brarovo.CashServer.Data.PickListLabel>();
                MapEntityInterfaceTypeToEntityType<IUser, Brarovo.CashServer.Data.User>();
                MapEntityInterfaceTypeToEntityType<IRole, Brarovo.CashServer.Data.Role>();
                MapEntityInterfaceTypeToEntityType<IGroup, Brarovo.CashServer.Data.Group>();
                MapEntityInterfaceTypeToEntityType<IPointOfSale, Brarovo.CashServer.Data.PointOfSale>();
                MapEntityInterfaceTypeToEntityType<IRestaurantSection, Brarovo.CashServer.Data.RestaurantSection>();
                MapEntityInterfaceTypeToEntityType<IRestaurantSectionSchema, Brarovo.CashServer.Data.RestaurantSectionSchema>();
                MapEntityInterfaceTypeToEntityType<ITerminal, Brarovo.CashServer.Data.Terminal>();
                // DiscountDevice is taken from DiscountSystem rather than Data, unlike
                // CashRegister and PowerDevice below, which resolve through aliases into Data.
                MapEntityInterfaceTypeToEntityType<IDiscountDevice, Brarovo.CashServer.DiscountSystem.DiscountDevice>();
                MapEntityInterfaceTypeToEntityType<ICashRegister, CashRegister>();
                // Printer has no alias and no namespace prefix, so it binds through the imported
                // namespaces. If a second imported namespace declared a Printer, this line would
                // become ambiguous and stop compiling until an alias or full name is added. The
                // same holds for DonationType, AdditionalCurrency, ExternalPaymentType and
                // ServerUpgradeSettingsContainer below.
                MapEntityInterfaceTypeToEntityType<IPrintingDevice, Printer>();
                MapEntityInterfaceTypeToEntityType<IAgent, Brarovo.CashServer.Data.Agent>();
                MapEntityInterfaceTypeToEntityType<IPowerDevice, PowerDevice>();
                MapEntityInterfaceTypeToEntityType<IFrontSessionsProperties, FrontSessionsProperties>();
                MapEntityInterfaceTypeToEntityType<ITable, Table>();
                // Qualified because, inside namespace Brarovo.CashServer, the bare name
                // PaymentSystem binds to the namespace Brarovo.CashServer.PaymentSystem. The class
                // of that name therefore has to be reached as PaymentSystem.PaymentSystem.
                MapEntityInterfaceTypeToEntityType<IPaymentSystem, PaymentSystem.PaymentSystem>();
                MapEntityInterfaceTypeToEntityType<IPaymentType, PaymentType>();
                MapEntityInterfaceTypeToEntityType<IDonationType, DonationType>();
                MapEntityInterfaceTypeToEntityType<IAggregatorCommissionType, AggregatorCommissionType>();
                MapEntityInterfaceTypeToEntityType<IAdditionalCurrency, AdditionalCurrency>();
                MapEntityInterfaceTypeToEntityType<IConfigurablePaymentType, ConfigurablePaymentType>();
                MapEntityInterfaceTypeToEntityType<IWriteoffPaymentType, WriteoffPaymentType>();
                MapEntityInterfaceTypeToEntityType<IExternalPaymentType, ExternalPaymentType>();
                MapEntityInterfaceTypeToEntityType<ICreditPaymentType, CreditPaymentType>();
                // Both BraratroCard51 registrations go through aliases into the
                // PaymentSystem.BraratroCard51 namespace, not Services.Data.BraratroCard51, which
                // is imported as well.
                MapEntityInterfaceTypeToEntityType<IBraratroCard51PaymentType, BraratroCard51PaymentType>();
                MapEntityInterfaceTypeToEntityType<IBraratroCard51Settings, BraratroCard51Settings>();
                MapEntityInterfaceTypeToEntityType<IPluginSettings, PluginSettings>();
                MapEntityInterfaceTypeToEntityType<ICafeSetup, CafeSetup>();
                MapEntityInterfaceTypeToEntityType<ISalarySettings, Brarovo.CashServer.Data.Entities.CashServerEntities.SalarySettings>();
                MapEntityInterfaceTypeToEntityType<IDeliveryRestrictions, Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryRestrictions>();
                MapEntityInterfaceTypeToEntityType<IDeliverySettings, Brarovo.CashServer.Data.Entities.CashServerEntities.DeliverySettings>();
                MapEntityInterfaceTypeToEntityType<IDeliverySmsSendingSettings, Brarovo.CashServer.Data.Entities.CashServerEntities.DeliverySmsSendingSettings>();
                MapEntityInterfaceTypeToEntityType<ILogisticsSettings, Brarovo.CashServer.Data.Entities.CashServerEntities.LogisticsSettings>();
                MapEntityInterfaceTypeToEntityType<IAutoAdditionSettings, Brarovo.CashServer.Data.Entities.CashServerEntities.AutoAdditionSettings>();
                MapEntityInterfaceTypeToEntityType<IDeliveryConfirmationSettings, Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryConfirmationSettings>();
                MapEntityInterfaceTypeToEntityType<IStore, Brarovo.CashServer.Data.Entities.CashServerEntities.Store>();
                MapEntityInterfaceTypeToEntityType<ICorporation, Brarovo.CashServer.Data.Entities.CashServerEntities.Corporation>();
                MapEntityInterfaceTypeToEntityType<IDeliveryCancelCause, Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryCancelCause>();
                // Region lives in Brarovo.CashServer.Data.Entities, not in the CashServerEntities
                // sub-namespace that its neighbours use.
                MapEntityInterfaceTypeToEntityType<IRegion, Brarovo.CashServer.Data.Entities.Region>();
                MapEntityInterfaceTypeToEntityType<ICity, Brarovo.CashServer.Data.Entities.CashServerEntities.City>();
                MapEntityInterfaceTypeToEntityType<IMarketingSource, Brarovo.CashServer.Data.Entities.CashServerEntities.MarketingSource>();
                MapEntityInterfaceTypeToEntityType<IDepartment, Brarovo.CashServer.Data.Department>();
                MapEntityInterfaceTypeToEntityType<IOrderType, Brarovo.CashServer.Data.Entities.CashServerEntities.OrderType>();
                MapEntityInterfaceTypeToEntityType<ITaxCategory, Brarovo.CashServer.Data.Entities.CashServerEntities.TaxCategory>();
                MapEntityInterfaceTypeToEntityType<IProductItemCategory, Brarovo.CashServer.Data.ProductItemCategory>();
                // PaymentMethod carries its full PaymentSystem namespace, so it binds to that
                // class whatever the other imports contain.
                MapEntityInterfaceTypeToEntityType<IPaymentMethod, Brarovo.CashServer.PaymentSystem.PaymentMethod>();
                MapEntityInterfaceTypeToEntityType<ILocalTax, Brarovo.CashServer.Data.Entities.CashServerEntities.LocalTax>();
                MapEntityInterfaceTypeToEntityType<ICashDrawer, Brarovo.CashServer.Data.Entities.CashServerEntities.CashDrawer>();
                // FrontReport comes from the Reports namespace, while the report template
                // interface on the next line maps to a class in CashServerEntities. Each interface
                // gets its own registration.
                MapEntityInterfaceTypeToEntityType<IFrontReport, Brarovo.CashServer.Reports.FrontReport>();
                MapEntityInterfaceTypeToEntityType<IStiReportTemplate, Brarovo.CashServer.Data.Entities.CashServerEntities.StiReportTemplate>();
                MapEntityInterfaceTypeToEntityType<IIncentiveProgram, Brarovo.CashServer.Data.Entities.CashServerEntities.IncentiveProgram>();
                MapEntityInterfaceTypeToEntityType<IWaiterTeam, Brarovo.CashServer.Data.Entities.CashServerEntities.WaiterTeam>();
                MapEntityInterfaceTypeToEntityType<IWaiterTeamAssignments, Brarovo.CashServer.Data.Entities.CashServerEntities.WaiterTeamAssignments>();
                // SurveyItem sits one level deeper, in a Survey sub-namespace of
                // CashServerEntities.
                MapEntityInterfaceTypeToEntityType<ISurveyItem, Brarovo.CashServer.Data.Entities.CashServerEntities.Survey.SurveyItem>();
                MapEntityInterfaceTypeToEntityType<IScaleDevice, ScaleDevice>();
                MapEntityInterfaceTypeToEntityType<IAlcoholClass, Brarovo.CashServer.Data.Entities.CashServerEntities.AlcoholClass>();
                MapEntityInterfaceTypeToEntityType<IAlcoholClassGroup, Brarovo.CashServer.Data.Entities.CashServerEntities.AlcoholClassGroup>();

                MapEntityInterfaceTypeToEntityType<IAgentDevice, AgentDevice>();
                MapEntityInterfaceTypeToEntityType<IOuterEconomicActivityNomenclatureCode, Brarovo.CashServer.Data.Entities.CashServerEntities.OuterEconomicActivityNomenclatureCode>();
                // IServerUpgradeSettings maps to ServerUpgradeSettingsContainer, a name that does
                // not follow the pattern of the other lines, where the class name is the interface
                // name without its leading I. It has no alias or prefix, so it binds through one
                // of the imported namespaces, and which one can change if those imports change.
                MapEntityInterfaceTypeToEntityType<IServerUpgradeSettings, ServerUpgradeSettingsContainer>();
            }

            #endregion
        }

        #endregion
    }
}
