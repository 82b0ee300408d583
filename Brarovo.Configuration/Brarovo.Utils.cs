/*
 * Declares a subscriber contract with one Subscribe overload for each of the seven device-type
 * classes that IDeviceListCreator takes, with the overload chosen by the argument's compile-time
 * type.
 */
namespace Brarovo.Configuration {
    
    
    public interface IEntityListenerSubscriber {
        
        void Subscribe(Brarovo.Data.CardProcessingDeviceType deviceType);
        
        void Subscribe(Brarovo.Data.CashRegisterDeviceType deviceType);
        
        void Subscribe(Brarovo.Data.CustomerDisplayDeviceType deviceType);
        
        void Subscribe(Brarovo.Data.PrinterDeviceType deviceType);
        
        void Subscribe(Brarovo.Data.ScaleDeviceType deviceType);
        
        void Subscribe(Brarovo.Data.PowerDeviceType deviceType);
        
        void Subscribe(Brarovo.Data.CashDrawerDeviceType deviceType);
    }
}
