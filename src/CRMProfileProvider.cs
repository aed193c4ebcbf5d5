/*
 * Parameterless profile provider that hands the base provider new profile and user repository
 * factories, in that order.
 */
using CRMSecurityProvider.Support.Repository.Factory;

namespace CRMSecurityProvider.Support
{
    public class CRMProfileProvider : CRMSecurityProvider.CRMProfileProvider
    {
        public CRMProfileProvider()
            : base(new ProfileRepositoryFactory(), new UserRepositoryFactory())
        {
        }
    }
}
