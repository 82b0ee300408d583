using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Данные клиента, относящиеся к серверу braratroNet
    /// </summary>
    [DataClass("CustomerBraratroNetInfo")]
    public class CustomerBraratroNetInfo {
        /// <summary>
        /// Идентификация клиента в системе braratroNet 
        /// </summary>
        private Guid? braratroNetId;
        /// <summary>
        /// Идентификация клиента в системе braratroNet 
        /// </summary>
        public Guid? BraratroNetId {
            get { return braratroNetId; }
            set { braratroNetId = value; }
        }

        /// <summary>
        /// Public, unlike the other customer types here. The id stays null until it is set.
        /// </summary>
        public CustomerBraratroNetInfo() {
        }
        
        /// <summary>
        /// Null is accepted.
        /// </summary>
        public CustomerBraratroNetInfo( Guid? braratroNetId ) {
            this.braratroNetId = braratroNetId;
        }
    }
}
