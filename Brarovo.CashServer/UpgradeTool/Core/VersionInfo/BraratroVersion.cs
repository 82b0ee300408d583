using System;

namespace Brarovo.CashServer.UpgradeTool.Core.VersionInfo
{
    /// <summary>
    /// Class representing braratro Automation image version
    /// </summary>
    public sealed class BraratroVersion : IEquatable<BraratroVersion>, IComparable<BraratroVersion>
    {
        /// <summary>
        /// Maximum possible version of braratro Automation image version
        /// </summary>
        private static readonly BraratroVersion maxVersion = 
            new BraratroVersion(new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue));

        /// <summary>
        /// Used to split version in string format
        /// </summary>
        private static readonly char[] VersionComponentsSeparator = {'.'};

        /// <summary>
        /// Version object representing braratro Automation image version represented by given <see cref="BraratroVersion"/> instance
        /// </summary>
        private readonly Version version;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="version"><see cref="Version"/> object representing braratro Automation image version</param>
        /// <exception cref="ArgumentNullException"><paramref name="version"/> equals null</exception>
        private BraratroVersion(Version version)
        {
            // Every public entry point reaches this check, so the wrapped Version is never null
            // afterwards.
            if (version == null)
                throw new ArgumentNullException("version");

            this.version = version;
        }

        /// <summary>
        /// Image version major number 
        /// </summary>
        public int Major => version.Major;

        /// <summary>
        /// Image version minor number
        /// </summary>
        public int Minor => version.Minor;

        /// <summary>
        /// Image version build number
        /// </summary>
        public int Build => version.Build;

        /// <summary>
        /// Version service pack number
        /// </summary>
        public int ServicePack => Build/10000;

        /// <summary>
        /// Version revision number
        /// </summary>
        public int Revision => version.Revision;

        /// <summary>
        /// braratro branch where version was created
        /// </summary>
        public string Branch => $"{Major}.{Minor}";

        /// <summary>
        /// Maximum possible version of braratro Automation image version
        /// </summary>
        internal static BraratroVersion MaxVersion => maxVersion;

        /// <summary>
        /// Parses braratro Automation image version from string
        /// </summary>
        /// <param name="versionString">Version to parse</param>
        /// <returns>Parsed braratro Automation image version</returns>
        /// <exception cref="ArgumentNullException"><paramref name="versionString"/> equals null</exception>
        /// <exception cref="ArgumentException"><paramref name="versionString"/> doesn't have four components (doesn't have three separators)</exception>
        /// <exception cref="FormatException"><paramref name="versionString"/> has wrong structure</exception>
        /// <exception cref="OverflowException">One of parsed version component overflows 32-bit integer</exception>
        public static BraratroVersion Parse(string versionString)
        {
            // Null is rejected before the component check, which would otherwise fail on Split.
            if (versionString == null)
                throw new ArgumentNullException(nameof(versionString));

            // Version also accepts two or three components and leaves the missing ones at -1, so
            // four parts are required here to keep Build and Revision meaningful.
            EnsureVersionStringHasFourComponents(versionString);

            // Version can still throw FormatException or OverflowException here, and
            // ArgumentException for negative parts; TryParse relies on these three kinds.
            return new BraratroVersion(new Version(versionString));
        }

        /// <summary>
        /// Trys to parse braratro Automation image version from string
        /// </summary>
        /// <param name="versionString">Version to parse</param>
        /// <param name="version">Parsed version (or null if passed <paramref name="versionString"/> isn't one)</param>
        /// <returns>
        ///     True if passed <paramref name="versionString"/> is one, false if doesn't have four components
        ///     (doesn't have three seprators) or has wrong structure or one of parsed version component
        ///     overflows 32-bit integer
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="versionString"/> equals null</exception>
        public static bool TryParse(string versionString, out BraratroVersion version)
        {
            if (versionString == null)
                throw new ArgumentNullException(nameof(versionString));

            // The out value is set to null first, so every false return leaves it null.
            version = null;

            // Only the exception kinds Parse can raise for bad text are caught, and all of them
            // map to false. Null input was already rejected above, so the catch for
            // ArgumentException does not hide it.
            try
            {
                version = BraratroVersion.Parse(versionString);
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ensures passed string containes braratro Automation image version has four componets (three seprators)
        /// </summary>
        /// <param name="versionString">Version to check</param>
        /// <exception cref="ArgumentException"><paramref name="versionString"/> doesn't have four components (doesn't have three separators)</exception>
        private static void EnsureVersionStringHasFourComponents(string versionString)
        {
            // Empty parts are kept by Split, so "1..2.3" still counts as four parts and is then
            // rejected by Version.
            var splittedVersion = versionString.Split(VersionComponentsSeparator);

            // The message text is passed as the parameter name argument, so the exception's
            // ParamName holds the whole input string.
            if (splittedVersion.Length != 4)
                throw new ArgumentException($"Version string must have four components ({versionString})", versionString);
        }

        /// <summary>
        /// Provides version which is previous to the given in braratro Automation images revisions order 
        /// </summary>
        /// <param name="version">Version to make version before for (checked to be non-null before usage)</param>
        /// <returns>Version which precedes the <paramref name="version"/></returns>
        internal static BraratroVersion CreateBefore(BraratroVersion version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));

            // Only the revision is lowered, so 5.1.20003.7 gives 5.1.20003.6. With revision 0,
            // Version throws ArgumentOutOfRangeException because -1 is not allowed.
            return new BraratroVersion(new Version(version.Major, version.Minor, version.Build, version.Revision - 1));
        }

        /// <summary>
        /// Converts <see cref="BraratroVersion"/> object to string (format MajorNum.MinorNum.BuildNum.RevisionNum)
        /// </summary>
        /// <returns>String representation of given <see cref="BraratroVersion"/> object</returns>
        public override string ToString()
        {
            return version.ToString();
        }

        /// <summary>
        /// Checks given <see cref="BraratroVersion"/> object if it is equal to current object
        /// </summary>
        /// <param name="other"><see cref="BraratroVersion"/> object to check for equality with current one</param>
        /// <returns>True if passed <see cref="BraratroVersion"/> object represents same braratro Automation version as current object</returns>
        public bool Equals(BraratroVersion other)
        {
            // A null argument is unequal, which keeps a == null free of exceptions.
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // Equality is by value on all four components, not by reference.
            return Equals(other.version, version);
        }

        /// <summary>
        /// Checks given <see cref="Object"/> object if it is equal to current object
        /// </summary>
        /// <param name="obj"><see cref="Object"/> object to check for equality with current one</param>
        /// <returns>True if passed <see cref="Object"/> object represents same braratro Automation version as current object</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;

            // The exact type is compared; the class is sealed, so no derived type can be equal.
            if (obj.GetType() != typeof(BraratroVersion)) return false;

            return Equals((BraratroVersion)obj);
        }

        /// <summary>
        /// Provides hash code of current object (just delegates to hash code of Version object used for impementation)
        /// </summary>
        /// <returns>Hash code of current object</returns>
        public override int GetHashCode()
        {
            // The hash comes from the same Version used by Equals, so equal versions always hash
            // alike.
            return version.GetHashCode();
        }

        /// <summary>
        /// Checks if given <see cref="BraratroVersion"/> object is equal to another one
        /// </summary>
        /// <param name="left">First object to compare</param>
        /// <param name="right">Second object to compare</param>
        /// <returns>True if objects represent same braratro version</returns>
        public static bool operator ==(BraratroVersion left, BraratroVersion right)
        {
            // The static object.Equals handles nulls on either side before calling the override,
            // so two nulls are equal.
            return Equals(left, right);
        }

        /// <summary>
        /// Checks if given <see cref="BraratroVersion"/> object is not equal to another one
        /// </summary>
        /// <param name="left">First object to compare</param>
        /// <param name="right">Second object to compare</param>
        /// <returns>True if objects represent different braratro versions</returns>
        public static bool operator !=(BraratroVersion left, BraratroVersion right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Compares braratro versions
        /// </summary>
        /// <param name="other">Braratro version to which the current will be compared</param>
        /// <returns>
        ///     0 if versions are equal, negative integer value if current version
        ///     is lesser or possitive integer value if current version is greater
        /// </returns>
        public int CompareTo(BraratroVersion other)
        {
            // A null argument throws NullReferenceException here, unlike Equals.
            return version.CompareTo(other.version);
        }

        /// <summary>
        /// Checks if current object is lesser than given one
        /// </summary>
        /// <param name="left">Object to check, which version is checked to be lesser than given one</param>
        /// <param name="right">Object to check, whichv version is checked to be greater than given one</param>
        /// <returns>True if current object is lesser than given one</returns>
        public static bool operator <(BraratroVersion left, BraratroVersion right)
        {
            // A null left operand throws, because CompareTo is called on it directly; the other
            // ordering operators behave the same.
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Checks if current object is lesser than or equal to given one
        /// </summary>
        /// <param name="left">Object to check, which version is checked to be lesser than or equal to given one</param>
        /// <param name="right">Object to check, whichv version is checked to be greater than or equal to given one</param>
        /// <returns>True if current object is lesser than or equal to given one</returns>
        public static bool operator <=(BraratroVersion left, BraratroVersion right)
        {
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Checks if current object is greater than given one
        /// </summary>
        /// <param name="left">Object to check, which version is checked to be greater than given one</param>
        /// <param name="right">Object to check, whichv version is checked to be lesser than given one</param>
        /// <returns>True if current object is greater than given one</returns>
        public static bool operator >(BraratroVersion left, BraratroVersion right)
        {
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Checks if current object is greater than or equal to given one
        /// </summary>
        /// <param name="left">Object to check, which version is checked to be greater than or equal to given one</param>
        /// <param name="right">Object to check, whichv version is checked to be lesser than or equal given one</param>
        /// <returns>True if current object is greater than or equal to given one</returns>
        public static bool operator >=(BraratroVersion left, BraratroVersion right)
        {
            return left.CompareTo(right) >= 0;
        }
    }
}
