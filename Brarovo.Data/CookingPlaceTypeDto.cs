/*
 * Pairs a Guid id with a display name for one cooking place type. The name starts as an empty
 * string and its setter refuses null, and ToString renders the name followed by the id in
 * parentheses.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("CookingPlaceTypeDto")]
    public class CookingPlaceTypeDto {
        /// <summary>
        /// Protected, so outside code must supply the id and name through the public constructor.
        /// </summary>
        protected CookingPlaceTypeDto() {
        }

        public CookingPlaceTypeDto(Guid id, String name) {
            this.id = id;
            this.name = name;
        }

        public override String ToString() {
            return $"{Name} ({Id})";
        }

        Guid id;

        [NotNullField]
        [HasDefaultValue]
        String name = "";

        public Guid Id {
            get {
                return id;
            }
            set {
                this.id = value;
            }
        }

        public String Name {
            get {
                return name;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.name = value;
            }
        }
    }
}
