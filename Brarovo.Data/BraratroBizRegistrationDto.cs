/*
 * Bundles six registration strings (organization name, address, admin name, email, password and
 * currency) into one object. Only OrganizationName and AdminName carry CanBeNull annotations, and
 * nothing here validates or transforms any value.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("BraratroBizRegistrationDto")]
  public class BraratroBizRegistrationDto
  {
    private string organizationName;
    private string address;
    private string adminName;
    private string email;
    private string password;
    private string currency;

    /// <summary>
    /// Leaves every field null; being protected, it can be reached only from subclasses or by
    /// reflection.
    /// </summary>
    protected BraratroBizRegistrationDto()
    {
    }

    /// <summary>
    /// Copies the arguments as given; the CanBeNull marks are annotations only, and none of the
    /// parameters is checked for null.
    /// </summary>
    public BraratroBizRegistrationDto([CanBeNull] string organizationName, string address, [CanBeNull] string adminName, string email, string password, string currency) {
      this.organizationName = organizationName;
      this.address = address;
      this.adminName = adminName;
      this.email = email;
      this.password = password;
      this.currency = currency;
    }

    [CanBeNull]
    public string OrganizationName {
      get { return organizationName; }
      set { organizationName = value; }
    }

    public string Address {
      get { return address; }
      set { address = value; }
    }

    [CanBeNull]
    public string AdminName {
      get { return adminName; }
      set { adminName = value; }
    }

    public string Email {
      get { return email; }
      set { email = value; }
    }

    public string Password {
      get { return password; }
      set { password = value; }
    }

    public string Currency {
      get { return currency; }
      set { currency = value; }
    }
  }
}
