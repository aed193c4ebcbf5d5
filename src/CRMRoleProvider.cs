/*
 * Parameterless role provider that hands the base provider a new role repository factory.
 */
using CRMSecurityProvider.Support.Repository.Factory;

namespace CRMSecurityProvider.Support
{
    public class CRMRoleProvider : CRMSecurityProvider.CRMRoleProvider
    {
        public CRMRoleProvider()
            : base(new RoleRepositoryFactory())
        {
        }
    }
}
