using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;

namespace EPRT
{
    /// <summary>
    /// Finds domain controllers and account SIDs through the framework's own lookups.
    /// </summary>
    internal static class NetAPIHelpers
    {
        /// <summary>
        /// Returns the host name of a domain controller of the domain; forceRediscovery asks the
        /// locator again instead of taking its cached answer.
        /// </summary>
        public static string GetDCNameForDomain(string domain, bool forceRediscovery)
        {
            DirectoryContext context = new DirectoryContext(DirectoryContextType.Domain, domain);
            LocatorOptions options = forceRediscovery ? LocatorOptions.ForceRediscovery : 0;
            return DomainController.FindOne(context, options).Name;
        }

        /// <summary>
        /// Returns the SID of the account and the domain it belongs to. The name is looked up
        /// through this machine and the domains it trusts, which include the domain of dcName.
        /// </summary>
        public static SecurityIdentifier GetSIDByName(string dcName, string accountName, out string accountDomain)
        {
            SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
            string fullName = sid.Translate(typeof(NTAccount)).Value;
            int slash = fullName.IndexOf('\\');
            accountDomain = slash < 0 ? string.Empty : fullName.Substring(0, slash);
            return sid;
        }
    }
}
