/*
 * Weldelix driver variant that holds VirtualWeldelixSettings, which add a terminal id to the
 * shared Weldelix connection settings. The device goes to the WeldelixDriver base, and the
 * settings are kept here. After the parameterless RPC constructor, settings stay null until
 * Settings is assigned.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Драйвер банковских карт Пластик
	/// </summary>
	[DataClass( "VirtualWeldelixDriver" )]
	public class VirtualWeldelixDriver : WeldelixDriver {
		/// <summary>
		/// Настройки
		/// </summary>
		private VirtualWeldelixSettings settings;

		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public VirtualWeldelixDriver() {
		}

		public VirtualWeldelixDriver( CardProcessingDevice device, VirtualWeldelixSettings settings )
			: base( device ) {
			this.settings = settings;
		}

		/// <summary>
		/// Настройки
		/// </summary>
		public VirtualWeldelixSettings Settings {
			get { return settings; }
			set { settings = value; }
		}
	}
}
