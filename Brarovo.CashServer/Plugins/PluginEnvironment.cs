/*
 * These are bit flags, so both parts can be present together (value 3).
 */
using System;

namespace Brarovo.CashServer.Plugins {
	[Flags]
	public enum PluginEnvironment {
		None = 0,
		CashServerExists = 1,
		MainControllerExists = 2
	}
}
