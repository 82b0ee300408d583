/*
 * Data-contract flag telling whether a call is user-interactive; the parameterless constructor
 * leaves it false.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data
{
    [DataContract]
    public class CallerDeterminator
    {
        [DataMember]
        public bool UserInteractive { get; init; }

        public CallerDeterminator()
        { }

        public CallerDeterminator(bool userInteractive)
        {
            UserInteractive = userInteractive;
        }
    }
}
