/*
 * Pairs a read-only collection of per-module usage entries with a dictionary of module limits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brarovo.CashServer.Services.Licensing
{
	public sealed class LicenseUsageDiagnosticInfo
	{
		private readonly ReadOnlyCollection<ModuleUsageDiagnosticInfo> modules;
		private readonly Dictionary<int, int> moduleLimits;

		public LicenseUsageDiagnosticInfo(ReadOnlyCollection<ModuleUsageDiagnosticInfo> modules, Dictionary<int, int> moduleLimits)
		{
			// modules must be non-null; moduleLimits is not checked and may be null.
			if (modules == null) throw new ArgumentNullException(nameof(modules));
			this.modules = modules;
			// The dictionary is stored and exposed as the same mutable instance, so changes made
			// through ModuleLimits are seen by every holder.
			this.moduleLimits = moduleLimits;
		}

		public ReadOnlyCollection<ModuleUsageDiagnosticInfo> Modules
		{
			get { return modules; }
		}

		public Dictionary<int, int> ModuleLimits
		{
			get { return moduleLimits; }
		}
	}
}
