/*
 * Holds the EGAIS connection settings for the cash server. The constructor turns each connection
 * from the office server into an immutable EgaisSettingsItem and copies MarkKeepDays as is.
 * Settings narrows the list to the local terminal on first read and caches that result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [CashServerDataClass]
    public sealed class EgaisSettings : IEgaisSettings
    {
        private readonly ReadOnlyCollection<IEgaisSettingsItem> settings;
        private ReadOnlyCollection<IEgaisSettingsItem> settingsForTerminal; 

        public EgaisSettings()
        {
        }

        public EgaisSettings(Brarovo.Data.EgaisConnectionsSettings egaisConnectionsSettings)
        {
            if (egaisConnectionsSettings == null)
                throw new ArgumentNullException("egaisConnectionsSettings");

            // The list is wrapped as read-only, so callers cannot add or remove connections.
            settings = egaisConnectionsSettings.Connections.Select(c => new EgaisSettingsItem(c.FsRarId, c.Name, c.TerminalId, c.AllowedTerminals)).ToList<IEgaisSettingsItem>().AsReadOnly();
            markKeepDays = egaisConnectionsSettings.MarkKeepDays;
        }

        /// <summary>
        /// A null result from RestrictSettingsForTerminal is not stored, so the next read tries the
        /// filter again.
        /// </summary>
        public ReadOnlyCollection<IEgaisSettingsItem> Settings => settingsForTerminal ?? (settingsForTerminal = RestrictSettingsForTerminal());

        private readonly int markKeepDays;
        public int MarkKeepDays => markKeepDays;

        /// <summary>
        /// An item with a null AllowedTerminals list applies to every terminal. For example, take X
        /// with no list and Y with [T1]: on T1 the result is X and Y, and on T2 it is X alone. With
        /// no local terminal known, the result is null as soon as any item names terminals, here
        /// because of Y.
        /// </summary>
        private ReadOnlyCollection<IEgaisSettingsItem> RestrictSettingsForTerminal()
        {
            var terminal = ServiceFactory.Instance.LocalDevices.LocalTerminal;
            if (terminal == null)
            {
                if (settings.Any(s => s.AllowedTerminals != null && s.AllowedTerminals.Count > 0))
                    return null;

                return settings;
            }
            // When a terminal is known, an item with an empty, non-null list matches no terminal,
            // because Contains is false.
            return settings.Where(item => item.AllowedTerminals == null || item.AllowedTerminals.Contains(terminal.Id)).ToList().AsReadOnly();
        }
    }

    public sealed class EgaisSettingsItem : IEgaisSettingsItem
    {
        private readonly string fsRarId;
        private readonly string name;
        private readonly Guid? terminalId;
        private readonly ICollection<Guid> allowedTerminals;

        public EgaisSettingsItem()
        {
        }

        /// <summary>
        /// FsRarId and name are required, while terminalId and allowedTerminals may be null. The
        /// collection is kept as passed, not copied.
        /// </summary>
        public EgaisSettingsItem(string fsRarId, string name, Guid? terminalId, ICollection<Guid> allowedTerminals)
        {
            if (fsRarId == null)
                throw new ArgumentNullException("fsRarId");

            if (name == null)
                throw new ArgumentNullException("name");

            this.fsRarId = fsRarId;
            this.name = name;
            this.terminalId = terminalId;
            this.allowedTerminals = allowedTerminals;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string FsRarId
        {
            get
            {
                return fsRarId;
            }
        }

        public Guid? TerminalId
        {
            get
            {
                return terminalId;
            }
        }

        public ICollection<Guid> AllowedTerminals
        {
            get
            {
                return allowedTerminals;
            }
        }
    }
}
