using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PermissionDeniedException : FrontApiException
    {
        public PermissionDeniedException(string message)
            : base(message)
        {
        }

        public PermissionDeniedException(string message, string[] permissionCodes, string[] permissionNames)
            : base(message)
        {
            PermissionCodes = permissionCodes;
            PermissionNames = permissionNames;
        }

        protected PermissionDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            PermissionCodes = (string[])info.GetValue(nameof(PermissionCodes), typeof(string[]));
            PermissionNames = (string[])info.GetValue(nameof(PermissionNames), typeof(string[]));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(PermissionCodes), PermissionCodes);
            info.AddValue(nameof(PermissionNames), PermissionNames);
        }

        /// <summary>Codes of the permissions the user lacks.</summary>
        public string[] PermissionCodes { get; }

        /// <summary>Names of the permissions the user lacks, for the message shown.</summary>
        public string[] PermissionNames { get; }
    }
}
