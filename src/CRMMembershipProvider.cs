/*
 * Parameterless membership provider that hands the base provider new user and profile repository
 * factories from this namespace.
 */
using CRMSecurityProvider.Support.Repository.Factory;

namespace CRMSecurityProvider.Support
{
    public class CRMMembershipProvider : CRMSecurityProvider.CRMMembershipProvider
    {
        public CRMMembershipProvider()
            : base(new UserRepositoryFactory(), new ProfileRepositoryFactory())
        {
        }
    }
}
