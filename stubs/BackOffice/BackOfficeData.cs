// Stand-in for the back-office server's store: the data set of data.xml as the server's entities
// (a restaurant, its hall, a terminal, users, a menu group and its products) and the tokens of the
// registered terminals.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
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
        private readonly List<PersistedEntity> entities;
        private readonly ConcurrentDictionary<Guid, string> tokens;

        private BackOfficeData(int revision, List<PersistedEntity> entities, IDictionary<Guid, string> tokens)
        {
            Revision = revision;
            this.entities = entities;
            this.tokens = new ConcurrentDictionary<Guid, string>(tokens);
        }

        /// <summary>The entities revision the data set brings a cash server to.</summary>
        public int Revision { get; }

        public static BackOfficeData Load(string path)
        {
            var root = XElement.Load(path);
            var entities = new List<PersistedEntity>();
            var tokens = new Dictionary<Guid, string>();
            foreach (var e in root.Elements("restaurant"))
            {
                entities.Add(new Department { Id = Id(e), Name = (string)e.Attribute("name") });
            }
            foreach (var e in root.Elements("section"))
            {
                entities.Add(new RestaurantSection { Id = Id(e), Name = Name(e) });
            }
            foreach (var e in root.Elements("terminal"))
            {
                entities.Add(new Terminal(Id(e), Name(e)) { LauncherId = Id(e).ToString(), AllowAccess = true });
                tokens.Add(Id(e), (string)e.Attribute("token"));
            }
            foreach (var e in root.Elements("user"))
            {
                entities.Add(new User(Id(e), Name(e), null)
                {
                    LoginName = (string)e.Attribute("login"),
                    PasswordHash = MathUtil.HexSHA1((string)e.Attribute("password")),
                    Pin = (string)e.Attribute("pin"),
                    Employee = true,
                });
            }
            foreach (var menu in root.Elements("menu"))
            {
                var group = new ProductGroup(Id(menu), Name(menu), null, ProductGroupType.GENERIC);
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
            return new BackOfficeData((int)root.Attribute("revision"), entities, tokens);
        }

        /// <summary>The token the terminal was registered with; null for a terminal never registered.</summary>
        public string TokenOf(Guid terminalId)
        {
            return tokens.TryGetValue(terminalId, out var token) ? token : null;
        }

        /// <summary>Registers the terminal (a terminal registered before keeps its token) and returns its token.</summary>
        public string Register(Guid terminalId)
        {
            return tokens.GetOrAdd(terminalId, id => Guid.NewGuid().ToString("N"));
        }

        /// <summary>The user with this login whose password has this hash (hex SHA-1, any case); null if none.</summary>
        public User FindUser(string login, string passwordHash)
        {
            return entities.OfType<User>().FirstOrDefault(u => u.LoginName == login &&
                string.Equals(u.PasswordHash, passwordHash, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The entities changed after <paramref name="fromRevision"/>: all of them (a full update when the
        /// receiver has none, revision below 0) or, once at the data set's revision, none.
        /// </summary>
        public EntitiesUpdate GetUpdate(int fromRevision)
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
