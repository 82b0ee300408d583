/*
 * Describes one cash-flow category as a persisted root entity with a localizable name, a code, an
 * optional parent category of the same type and a required CashFlowType. The Code and Type setters
 * refuse null, while ParentCategory accepts null, so categories can be linked to parents by
 * reference.
 */
using System;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Категория движения средств
    /// </summary>
    [RootEntity]
    [DataClass("CashFlowCategory")]
    public partial class CashFlowCategory : LocalizableNamePersistedEntity {
    
        /// <summary>
        /// Hook run at the end of both constructors, after the fields are assigned. C# removes a
        /// partial method that has no implementing body, together with every call to it.
        /// </summary>
        partial void InitFields();

    
        /// <summary>
        /// Starts as a non-null value, so an instance built by the parameterless constructor
        /// already meets NotNullField for code.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string code = "";


        /// <summary>
        /// Has no NotNullField mark and no setter check, so null is a valid value here.
        /// </summary>
        private CashFlowCategory parentCategory;


        /// <summary>
        /// Has no initializer, so after the parameterless constructor it is null until the Type
        /// setter or deserialization fills it.
        /// </summary>
        [NotNullField]
        private CashFlowType type;


        /// <summary>
        /// Обратите внимание, что хотя данный конструктор и является публичным, не рекомендуется
        /// его вызывать из программного кода C#, т.к. он предназначен для RPC-вызовов.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CashFlowCategory()
            : base()
        {
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными.
        /// </summary>
        public CashFlowCategory(
            Guid id,
            LocalizableValue name,
            String code,
            CashFlowType type
        ) : base(id, name) {
            // Assigns the fields directly, so the null checks in the Code and Type setters are not
            // applied to the constructor's arguments.
            this.code = code;
            this.type = type;
            this.InitFields();
        }


        /// <summary>
        /// код
        /// </summary>
        public string Code{
            get{
                return this.code;
            }
            set{
                // Only null is refused, with ArgumentNullException. Any other string, including an
                // empty one, is stored.
                if(value == null){
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.code = value;
            }
        }


        /// <summary>
        /// категория-родитель
        /// </summary>
        public CashFlowCategory ParentCategory{
            get{
                return this.parentCategory;
            }
            set{
                this.parentCategory = value;
            }
        }


        /// <summary>
        /// тип
        /// </summary>
        public CashFlowType Type{
            get{
                return this.type;
            }
            set{
                // Same guard as Code; reassigning a category to a null type throws and leaves the
                // previous type in place.
                if(value == null){
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.type = value;
            }
        }
    }
}
