// Stand-in for the back-office server's store: the data set of data.xml as the server's fingerprints
// and entities (a restaurant and its store, a group with its hall, tables and terminal, users, a menu
// group and its products, a terminal's printer with the head office's task queue for it, two customers; no
// EGAIS entities, price list nor stop list), and the registered terminals, kept in a registrations file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace BackOffice
{
    public sealed class BackOfficeData
    {
        private readonly int baseRevision;
        private readonly List<PersistedEntity> entities;
        private readonly string registrationsPath;
        private readonly XElement registrations;
        private readonly Dictionary<Guid, string> tokens = new Dictionary<Guid, string>();
        /// <summary>Each device and the terminal whose agent drives it.</summary>
        private readonly Dictionary<AgentDevice, Guid> deviceTerminals = new Dictionary<AgentDevice, Guid>();
        /// <summary>The agent tasks not yet handed out, in the data set's order.</summary>
        private readonly List<AgentMessage> agentTasks = new List<AgentMessage>();
        private Dictionary<string, string> serverProperties;
        private List<Customer> customers;

        private BackOfficeData(int baseRevision, ServerFingerPrintsInfo fingerPrints, FrontCorporatedProperties corporatedProperties,
            List<PersistedEntity> entities, string registrationsPath, IEnumerable<KeyValuePair<AgentDevice, Guid>> devices,
            IEnumerable<AgentMessage> tasks)
        {
            this.baseRevision = baseRevision;
            foreach (var device in devices)
            {
                deviceTerminals.Add(device.Key, device.Value);
            }
            agentTasks.AddRange(tasks);
            FingerPrints = fingerPrints;
            CorporatedProperties = corporatedProperties;
            this.entities = entities;
            this.registrationsPath = registrationsPath;
            registrations = File.Exists(registrationsPath) ? XElement.Load(registrationsPath) : new XElement("registrations");
            foreach (var e in registrations.Elements("registration"))
            {
                Bind(e);
            }
        }

        /// <summary>The entities revision the data set brings a cash server to: one more for each registration.</summary>
        public int Revision
        {
            get { lock (entities) return baseRevision + tokens.Count; }
        }

        /// <summary>The server's fingerprints: its CRM id, host id, database id and installation path.</summary>
        public ServerFingerPrintsInfo FingerPrints { get; }

        /// <summary>The corporation's and the (first) restaurant's properties for the front.</summary>
        public FrontCorporatedProperties CorporatedProperties { get; }

        /// <summary>The data set and the registrations kept in <paramref name="registrationsPath"/>.</summary>
        public static BackOfficeData Load(string path, string registrationsPath)
        {
            var root = XElement.Load(path);
            var entities = new List<PersistedEntity>();
            var byId = new Dictionary<Guid, PersistedEntity>();
            T Add<T>(T entity) where T : PersistedEntity
            {
                entities.Add(entity);
                byId.Add(entity.Id, entity);
                return entity;
            }
            T Ref<T>(XElement e, string name) where T : PersistedEntity => (T)byId[Guid.Parse((string)e.Attribute(name))];
            foreach (var e in root.Elements("restaurant"))
            {
                var restaurant = Add(new Department { Id = Id(e), Name = (string)e.Attribute("name"),
                    BusinessDateSettings = new BusinessDateSettings(new DayTime((int)e.Attribute("dayStartTime"))),
                    OperationalDaySettings = new OperationalDaySettings(new DayTime((int)e.Attribute("dayCloseTime")), false) });
                foreach (var store in e.Elements("store"))
                {
                    Add(new Store(Id(store), Name(store), AccountType.INVENTORY_ASSETS, restaurant));
                }
            }
            foreach (var e in root.Elements("group"))
            {
                var group = Add(new Group(Id(e), Name(e), FiscalGroupOverrideType.Parse((string)e.Attribute("allowOverrideFiscalGroup")),
                    new TaxationSystemsSettings()));
                group.ServiceMode = (GroupServiceMode)Enum.Parse(typeof(GroupServiceMode), (string)e.Attribute("serviceMode"));
                foreach (var s in e.Elements("section"))
                {
                    var section = Add(new RestaurantSection
                    {
                        Id = Id(s), Name = Name(s), Group = group, DefaultStore = Ref<Store>(s, "store"),
                        PrintKitchenBarcodeType = PrintKitchenBarcodeType.Parse((string)s.Attribute("printKitchenBarcode")),
                        AutoServicePrintOnPay = AutoServicePrintTimeOption.Parse((string)s.Attribute("autoServicePrintOnPay")),
                        OrderItemsGrouping = OrderItemsGroupingType.Parse((string)s.Attribute("orderItemsGrouping")),
                        ChequeReceiveType = ChequeReceiveType.Parse((string)s.Attribute("chequeReceive")),
                    });
                    section.SectionSchema = Add(new RestaurantSectionSchema(Guid.Parse((string)s.Attribute("schema")), Name(s)));
                    group.RestaurantSections.Add(section);
                    foreach (var t in s.Elements("table"))
                    {
                        section.Tables.Add(Add(new Table(Id(t), new LocalizableValue((string)t.Attribute("num")),
                            (int)t.Attribute("num"), (int)t.Attribute("places"))));
                    }
                    foreach (var t in s.Elements("terminal"))
                    {
                        section.Terminals.Add(Add(new Terminal(Id(t), Name(t)) { Driver = new TerminalDriver(), AllowAccess = true }));
                    }
                }
                group.DefaultTable = Ref<Table>(e, "defaultTable");
                group.MainTerminal = Ref<Terminal>(e, "mainTerminal");
            }
            foreach (var e in root.Elements("user"))
            {
                entities.Add(new User(Id(e), Name(e), null)
                {
                    LoginName = (string)e.Attribute("login") ?? "",
                    PasswordHash = e.Attribute("password") == null ? "" : MathUtil.HexSHA1((string)e.Attribute("password")),
                    Pin = (string)e.Attribute("pin"),
                    Employee = true,
                    // A server's user always carries its permissions map (none set here).
                    Permissions = new Dictionary<Permission, PermissionState>(),
                });
            }
            var devices = new List<KeyValuePair<AgentDevice, Guid>>();
            var tasks = new List<AgentMessage>();
            foreach (var e in root.Elements("printer"))
            {
                // An OPOS printer, run by the agent (its id is the agent's of the terminal named, once registered).
                var printer = Add(new PrinterDevice(Id(e), Name(e), null, new OPOSPrinterDriver())
                {
                    Settings = new OPOSPrinterDriverSettings(DeviceType.PRINTER_DEVICE.DeviceTypeName, (string)e.Attribute("name"), 48, 24, 19)
                        { FriendlyName = (string)e.Attribute("name") },
                });
                devices.Add(new KeyValuePair<AgentDevice, Guid>(printer, Guid.Parse((string)e.Attribute("terminal"))));
                foreach (var t in e.Elements())
                {
                    CashRegisterTask task = t.Name == "printText"
                        ? new PrintTextTask(true, Id(t), printer.Id, t.Value)
                        : (CashRegisterTask)new XReportTask(true, Id(t), printer.Id);
                    task.CashierName = entities.OfType<User>().First(u => u.Id == Guid.Parse((string)t.Attribute("cashier"))).Name.Value;
                    tasks.Add(task);
                }
            }
            foreach (var menu in root.Elements("menu"))
            {
                var group = new ProductGroup(Id(menu), Name(menu), null, ProductGroupType.GENERIC) { Code = (string)menu.Attribute("code") };
                entities.Add(group);
                foreach (var e in menu.Elements("product"))
                {
                    entities.Add(new Product(Id(e), Name(e), null, ProductType.Parse((string)e.Attribute("type")))
                    {
                        Parent = group,
                        Num = (string)e.Attribute("num"),
                        DefaultSalePrice = decimal.Parse((string)e.Attribute("price"), CultureInfo.InvariantCulture),
                    });
                }
            }
            foreach (var e in root.Elements("account"))
            {
                Add(new Account(Id(e), Name(e), AccountType.Parse((string)e.Attribute("type"))));
            }
            foreach (var e in root.Elements("productItemCategory"))
            {
                Add(new ProductItemCategory(Id(e), (string)e.Attribute("code"), (string)e.Attribute("name"), (string)e.Attribute("name"), true));
            }
            foreach (var e in root.Elements("cafeSetup"))
            {
                // The restaurant's setup: its own settings at their defaults, but for the reserves' times and its accounts.
                var reserves = e.Element("reserves");
                entities.Add(new CafeSetup(Id(e), new CleanEventsSettings(), new ChequePrintSettings("", "", ""),
                    new ReservesSettings((int)reserves.Attribute("allowedLateMinutes"), (int)reserves.Attribute("preparedTimeMinutes"),
                        new DayTime((int)TimeSpan.Parse((string)reserves.Attribute("defaultStart")).TotalMinutes)),
                    new ReportOfQualitySettings(), new DocumentSettings(), new PbxSettings(), new TapiSettings(), new OrdermanSettings(),
                    new WaiterDebtSettings(null, null, null), Ref<Account>(e, "prepayReturnAccount"),
                    Ref<Account>(e, "defaultInvoiceRevenueAccount"), Ref<Account>(e, "defaultInvoiceAccountTo"))
                {
#pragma warning disable 618 // the chart's accounts are all optional; none is set here
                    ChartOfAccounts = new ChartOfAccounts(),
#pragma warning restore 618
                    CafeSessionSetup = new CafeSessionSettings(),
                    PrepayItemCategory = Ref<ProductItemCategory>(e, "prepayItemCategory"),
                    PaymentItemCategory = Ref<ProductItemCategory>(e, "paymentItemCategory"),
                    DishesSelectionMode = DishesSelectionMode.Parse((string)e.Attribute("dishesSelection")),
                    OrderTypeFillRequirements = OrderTypeFillRequirements.Parse((string)e.Attribute("orderTypeFill")),
                });
            }
            foreach (var e in root.Elements("salarySettings"))
            {
                entities.Add(new SalarySettings(Id(e))
                {
                    StrictDepartmentCheck = (bool)e.Attribute("strictDepartmentCheck"),
                    StrictScheduleCheck = (bool)e.Attribute("strictScheduleCheck"),
                });
            }
            foreach (var e in root.Elements("deliverySettings"))
            {
                // The delivery settings, restrictions and logistics (one each a server): at their defaults but the service type.
                entities.Add(new DeliverySettings(Id(e), DeliverySettingsServiceType.Parse((string)e.Attribute("serviceType")), Guid.Empty));
                entities.Add(new DeliveryRestrictions(Guid.Parse((string)e.Attribute("restrictions")))
                    { Restrictions = new List<DeliveryRestrictionItem>(), DeliveryZones = new List<DeliveryZone>() });
                entities.Add(new LogisticsSettings(Guid.Parse((string)e.Attribute("logistics")))
                    { LogisticsSettingsItems = new List<LogisticsSettingsItem>() });
            }
            var customers = new List<Customer>();
            foreach (var e in root.Elements("customer"))
            {
                // A guest with a name, one (main) phone and a card; the gender and personal data status the cash server reads, as a new one's.
                var customer = (Customer)Activator.CreateInstance(typeof(Customer), true);
                customer.Id = Id(e);
                customer.Name = (string)e.Attribute("name");
                customer.CardNumber = (string)e.Attribute("card");
                customer.Gender = Gender.NOT_SPECIFIED;
                customer.PersonalDataStatus = PersonalDataStatus.PROVIDED;
                customer.Phones.Add(new CustomerPhone((string)e.Attribute("phone"), null, true));
                customers.Add(customer);
            }
            var server = root.Element("server");
            var fingerPrints = new ServerFingerPrintsInfo((string)server.Attribute("crmId"), (string)server.Attribute("hwId"),
                Id(server), (string)server.Attribute("installationPath"));
            var corporation = root.Element("corporation");
            var currency = corporation.Element("currency");
            // The corporation itself, an entity too (the front reads its local taxes: none set).
            entities.Add(new Corporation(Id(corporation), null, (string)corporation.Attribute("name"), null, null, null,
                new Currency((string)currency.Attribute("iso"), (string)currency.Attribute("shortNameForGui"),
                    (string)currency.Attribute("shortName"), (string)currency.Attribute("centName")),
                null, null, null, null, new LocalTaxSettings(), null, null, null, null, null));
            var department = entities.OfType<Department>().First();
            var corporatedProperties = new FrontCorporatedProperties
            {
                CorporationId = Id(corporation),
                CorporationName = (string)corporation.Attribute("name"),
                Currency = new Currency((string)currency.Attribute("iso"), (string)currency.Attribute("shortNameForGui"),
                    (string)currency.Attribute("shortName"), (string)currency.Attribute("centName")),
                MoneyPrecision = (int)corporation.Attribute("moneyPrecision"),
                PersonalDataProcessingSettings = new PersonalDataProcessingSettings(false, false,
                    CustomerDataTransferType.Parse((string)corporation.Attribute("customerDataTransfer"))),
                DepartmentId = department.Id,
                DepartmentName = department.Name,
            };
            return new BackOfficeData((int)root.Attribute("revision"), fingerPrints, corporatedProperties, entities, registrationsPath,
                devices, tasks)
            {
                serverProperties = root.Elements("serverProperty").ToDictionary(e => (string)e.Attribute("name"), e => (string)e.Attribute("value")),
                customers = customers,
            };
        }

        /// <summary>The server's property of this name; null for one the data set does not set.</summary>
        public string ServerProperty(string name)
        {
            return serverProperties.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>
        /// The customers and streets after the caller's local revisions: none come (the data set's customers
        /// come with the backup) and the revisions stay.
        /// </summary>
        public BrdDataLoadingResponse GetBrdData(BrdDataLoadingRequest request)
        {
            return new BrdDataLoadingResponse(request.CustomersLocalRevision, request.StreetsLocalRevision)
            {
                Customers = new List<Customer>(),
                Streets = new List<Street>(),
            };
        }

        /// <summary>
        /// The EGAIS organizations, products and their alcohol codes after <paramref name="revisionFrom"/>, up to the
        /// data set's revision (which registrations do not move): the data set holds none.
        /// </summary>
        public EgaisEntitiesUpdate GetEgaisUpdate(int revisionFrom)
        {
            return new EgaisEntitiesUpdate(revisionFrom, baseRevision, null)
            {
                Organizations = new List<EgaisOrganizationEntity>(),
                Products = new List<EgaisProductEntity>(),
                ReplyFormAs = new List<EgaisReplyFormA>(),
                AlcCodeByProduct = new Dictionary<Guid, HashSet<string>>(),
                ProductByAlcCode = new Dictionary<string, Guid>(),
            };
        }

        /// <summary>
        /// The price list after <paramref name="knownRevision"/>, at the data set's revision: the data set holds no
        /// price list documents, so a receiver below that revision gets the full (empty) price list, one at it no change.
        /// </summary>
        public PriceListUpdateDto GetPriceListUpdate(int knownRevision)
        {
            return new PriceListUpdateDto(baseRevision, null, knownRevision < baseRevision ? PriceListUpdateType.ALL : PriceListUpdateType.PARTIAL)
            {
                CurrentPrices = new Dictionary<PriceListItemKey, PriceListItemDto>(),
                ExpiredPrices = new Dictionary<PriceListItemKey, PriceListItemDto>(),
                NextPrices = new Dictionary<PriceListItemKey, PriceListItemDto>(),
                DeletedItemIds = new HashSet<Guid>(),
                Documents = new Dictionary<Guid, TreeMenuChangeDocumentHeaderDto>(),
            };
        }

        /// <summary>
        /// The stop list after <paramref name="knownRevision"/>, at the data set's revision: the data set holds no
        /// stop list items, so a receiver below that revision gets the full (empty) stop list, one at it no change.
        /// </summary>
        public StopListUpdateDto GetStopListUpdate(int knownRevision)
        {
            return new StopListUpdateDto(baseRevision, knownRevision < baseRevision);
        }

        /// <summary>
        /// The backup of the request's group: the data set's customers (it holds no streets, reserves or
        /// deliveries), at the known revisions.
        /// </summary>
        public FrontEntitiesBackup GetBackup(FrontEntitiesBackupRequest request)
        {
            var backup = new FrontEntitiesBackup(request.StreetsKnownLocalRevision, request.CustomersKnownLocalRevision);
            customers.ForEach(backup.Customers.Add);
            return backup;
        }

        /// <summary>The token the terminal (by its launcher id) was registered with; null for a terminal never registered.</summary>
        public string TokenOf(Guid launcherId)
        {
            lock (entities)
            {
                return tokens.TryGetValue(launcherId, out var token) ? token : null;
            }
        }

        /// <summary>
        /// Registers the launcher (one registered before keeps its token) and returns its token: it takes the
        /// data set's first terminal that no launcher holds, or, when all are held, a new terminal of its own
        /// in no section. The registration is kept in the registrations file.
        /// </summary>
        public string Register(Guid launcherId, Guid? agentId, string name)
        {
            lock (entities)
            {
                if (tokens.TryGetValue(launcherId, out var token))
                {
                    return token;
                }
                var registration = new XElement("registration", new XAttribute("launcher", launcherId),
                    new XAttribute("agent", agentId?.ToString() ?? ""), new XAttribute("name", name ?? ""),
                    new XAttribute("token", Guid.NewGuid().ToString("N")));
                Bind(registration);
                registrations.Add(registration);
                registrations.Save(registrationsPath);
                return tokens[launcherId];
            }
        }

        private void Bind(XElement registration)
        {
            var launcherId = (Guid)registration.Attribute("launcher");
            var terminal = entities.OfType<Terminal>().FirstOrDefault(t => t.LauncherId == null);
            if (terminal == null)
            {
                terminal = new Terminal(launcherId, new LocalizableValue((string)registration.Attribute("name"))) { Driver = new TerminalDriver(), AllowAccess = true };
                entities.Add(terminal);
            }
            terminal.LauncherId = launcherId.ToString();
            terminal.AgentId = Guid.TryParse((string)registration.Attribute("agent"), out var agentId) ? agentId : (Guid?)null;
            if (terminal.AgentId != null && !entities.Any(e => e.Id == agentId))
            {
                // The terminal's agent, as the server knows it once registered (its addresses are not known here).
                entities.Add(new Agent(agentId, new LocalizableValue((string)registration.Attribute("name"))));
            }
            tokens.Add(launcherId, (string)registration.Attribute("token"));
            foreach (var device in deviceTerminals.Where(d => d.Value == terminal.Id))
            {
                device.Key.AgentId = terminal.AgentId;
            }
        }

        /// <summary>
        /// The next agent task (in the data set's order) for a device of this agent, handed out once; null when none is left.
        /// </summary>
        public AgentMessage TakeAgentTask(Guid? agentId)
        {
            lock (entities)
            {
                var task = agentTasks.FirstOrDefault(t => deviceTerminals.Keys.Any(d => d.Id == t.DeviceId && d.AgentId != null && d.AgentId == agentId));
                agentTasks.Remove(task);
                return task;
            }
        }

        /// <summary>The user with this login whose password has this hash (hex SHA-1, any case); null if none.</summary>
        public User FindUser(string login, string passwordHash)
        {
            lock (entities)
            {
                return entities.OfType<User>().FirstOrDefault(u => u.LoginName == login &&
                    string.Equals(u.PasswordHash, passwordHash, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The entities changed after <paramref name="fromRevision"/>: all of them (a full update when the
        /// receiver has none, revision below 0) or, once at the data set's revision, none.
        /// </summary>
        public EntitiesUpdate GetUpdate(int fromRevision)
        {
            lock (entities)
            {
                if (fromRevision >= Revision)
                {
                    return new EntitiesUpdate(null, Revision, false);
                }
                var items = entities
                    .Select(e => new EntitiesUpdateItem(e.Id, e.GetType().Name, Serializer.GetXmlText(e), e.Deleted))
                    .ToList();
                return new EntitiesUpdate(items, Revision, fromRevision < 0);
            }
        }

        /// <summary>
        /// The front's repositories after <paramref name="fromRevision"/> (their own revision: the data set's, which
        /// registrations do not move): all that the data set holds, the corporated properties, or, once there, none.
        /// </summary>
        public FrontCompositeUpdate GetCompositeUpdate(int fromRevision)
        {
            return fromRevision >= baseRevision
                ? new FrontCompositeUpdate(fromRevision, baseRevision, false, null, null, null, null, null, null, null)
                : new FrontCompositeUpdate(fromRevision, baseRevision, true, CorporatedProperties, null, null, null, null, null, null);
        }

        private static Guid Id(XElement e)
        {
            return Guid.Parse((string)e.Attribute("id"));
        }

        private static LocalizableValue Name(XElement e)
        {
            return new LocalizableValue((string)e.Attribute("name"));
        }
    }
}
