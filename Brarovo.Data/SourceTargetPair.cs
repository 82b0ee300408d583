/*
 * Pairs two ServerNode values as a source and a target. Both setters throw ArgumentNullException
 * on null, but the constructors do not check. The protected constructor leaves both null, and the
 * public one accepts null as given. Nothing stops source and target from being the same node.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SourceTargetPair")]
    public class SourceTargetPair
    {
        [NotNullField] private ServerNode source;

        [NotNullField] private ServerNode target;

        protected SourceTargetPair()
        {
        }

        public SourceTargetPair(ServerNode source, ServerNode target)
        {
            this.source = source;
            this.target = target;
        }

        public ServerNode Source {
            get { return source; }
            set {
                // A failed assignment throws before the field changes, so the previous source
                // stays in place.
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                source = value;
            }
        }

        public ServerNode Target {
            get { return target; }
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                target = value;
            }
        }
    }
}
