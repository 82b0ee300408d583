/*
 * Mutable pair of session and workshop strings, used as the value type in PreparedRegisterCache;
 * both may be null, and the public parameterless constructor leaves them that way.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PreparedRegisterCacheItem")]
    public class PreparedRegisterCacheItem
    {
        private string session;
        private string workshop;

        public PreparedRegisterCacheItem()
        {
        }

        public PreparedRegisterCacheItem(string session, string workshop)
        {
            this.session = session;
            this.workshop = workshop;
        }

        public string Session
        {
            get { return session; }
            set { session = value; }
        }

        public string Workshop
        {
            get { return workshop; }
            set { workshop = value; }
        }
    }
}
