/*
 * Maps the cash server's running routine to the API service mode: Main is reported as Local and
 * ProxyMode as Remote.
 */
extern alias IxteMexApiV8;
using System.ComponentModel;

using CashServerRoutine = Brarovo.CashServer.Services.Core.CashServerRoutine;
using ServiceMode = IxteMexApiV8::IxteMex.Api.Data.Organization.ServiceMode;

namespace IxteMex.Api.V8.Extensions {
    internal static class ServiceModeExtensions {
        internal static ServiceMode ToApiServiceMode( this CashServerRoutine source ) {
            switch( source ) {
                case CashServerRoutine.Main:
                    return ServiceMode.Local;
                case CashServerRoutine.ProxyMode:
                    return ServiceMode.Remote;
                default:
                    // Any other routine throws InvalidEnumArgumentException with its numeric value
                    // instead of falling back to a default mode.
                    throw new InvalidEnumArgumentException( nameof( source ), (int) source, typeof( CashServerRoutine ) );
            }
        }
    }
}
