/*
 * Holds one line of such a document: its position number, product and supplier product, unit,
 * optional container id, several nullable amounts, a price and a comment. Each property stores and
 * returns its field unchanged. Amounts are not derived from each other here, so
 * AmountInPrimaryUnit does not follow a change to Amount or AmountUnit unless a caller sets it.
 * The full constructor fills only the identifying fields and leaves product, amounts, price and
 * comment null.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using Brarovo.Common.Attributes;
using Brarovo.Common.Dal;
using Brarovo.Common.Data;
using Brarovo.Common.Data.Operations;
using Brarovo.Common.Dynamic;
using Brarovo.Common.Environment;
using Brarovo.Common.Exceptions;
using Brarovo.Common.Expressions2;
using Brarovo.Common.Localization;
using Brarovo.Common.PrintableDocuments;
using Brarovo.Common.Rpc;
using Brarovo.Common.Util;
using Brarovo.Framework.Xml;
using Brarovo.Framework.Notifications;
using System.Linq.Expressions;
using Brarovo.Framework.Expressions2;
using Brarovo.Framework.Util;
using Brarovo.Framework.Data;
using System.Reactive.Linq;

namespace Brarovo.Data
{
   [DataClass("AbstractExternalDocumentItem")]
   public abstract class AbstractExternalDocumentItem : Entity
   {
        /// <summary>
        /// Stays 0 unless the five-argument constructor or the setter assigns it; nothing here
        /// keeps numbers unique or consecutive within a document.
        /// </summary>
        int num;
        Product product;
        Product supplierProduct;
        MeasureUnit amountUnit;
        Guid? containerId;
        /// <summary>
        /// All four amount fields and the price are nullable, so null means not set and is distinct
        /// from 0; C# arithmetic on them gives null if either operand is null, for example Amount 2
        /// times a null Price yields null rather than 0.
        /// </summary>
        decimal? incomingAmount;
        decimal? amount;
        decimal? actualAmount;
        decimal? amountInPrimaryUnit;
        decimal? price;
        string comment;
   
        protected AbstractExternalDocumentItem() 
      {
      }
    
        /// <summary>
        /// Sets supplierProduct but not product, so Product stays null until its setter is called;
        /// the amounts and price also start null.
        /// </summary>
        protected AbstractExternalDocumentItem(Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId) : base(id)
        {
            this.num = num;
            this.supplierProduct = supplierProduct;
            this.amountUnit = amountUnit;
            this.containerId = containerId;
        }
    
        /// <summary>
        /// Only the id reaches the base; num stays 0 and every other field stays null.
        /// </summary>
        protected AbstractExternalDocumentItem(Guid id) : base(id)
        {
        }
    
        public int Num
        {
        get
        {
            return num;
        }
       set
       {
            num = value;
       }
        }
        public Product Product
        {
        get
        {
            return product;
        }
       set
       {
            product = value;
       }
        }
        public Product SupplierProduct
        {
        get
        {
            return supplierProduct;
        }
       set
       {
            supplierProduct = value;
       }
        }
        public MeasureUnit AmountUnit
        {
        get
        {
            return amountUnit;
        }
       set
       {
            amountUnit = value;
       }
        }
        public Guid? ContainerId
        {
        get
        {
            return containerId;
        }
       set
       {
            containerId = value;
       }
        }
        public decimal? IncomingAmount
        {
        get
        {
            return incomingAmount;
        }
       set
       {
            incomingAmount = value;
       }
        }
        public decimal? Amount
        {
        get
        {
            return amount;
        }
       set
       {
            amount = value;
       }
        }
        public decimal? ActualAmount
        {
        get
        {
            return actualAmount;
        }
       set
       {
            actualAmount = value;
       }
        }
        public decimal? AmountInPrimaryUnit
        {
        get
        {
            return amountInPrimaryUnit;
        }
       set
       {
            amountInPrimaryUnit = value;
       }
        }
        public decimal? Price
        {
        get
        {
            return price;
        }
       set
       {
            price = value;
       }
        }
        public string Comment
        {
        get
        {
            return comment;
        }
       set
       {
            comment = value;
       }
        }
   }
}
