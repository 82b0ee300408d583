// Stand-in for CredentialManagement.PersistanceType: how long a saved credential lives.
namespace CredentialManagement
{
    public enum PersistanceType
    {
        /// <summary>Until the logon session (here: the process) ends.</summary>
        Session = 1,

        /// <summary>Across sessions, for this user on this computer.</summary>
        LocalComputer = 2,

        /// <summary>Across sessions, roaming with the user.</summary>
        Enterprise = 3
    }
}
