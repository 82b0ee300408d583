/*
 * A data class that carries only a success flag, set through the constructor or the Success
 * property; the parameterless constructor leaves it false.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ServerResponse")]
    public class ServerResponse
    {
        private bool success;

        public ServerResponse()
        {
        }

        public ServerResponse(bool success)
        {
            this.success = success;
        }

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }
    }
}
