/*
 * Supplies role repositories through the inherited per-connection resolver, so settings with the
 * same URL, organization and user share one underlying container.
 */
using CRMSecurityProvider.Configuration;
using CRMSecurityProvider.Repository;
using CRMSecurityProvider.Repository.Factory;

namespace CRMSecurityProvider.Support.Repository.Factory
{
    public class RoleRepositoryFactory : RepositoryFactory, IRoleRepositoryFactory
    {
        public RoleRepositoryBase GetRepository(ConfigurationSettings settings)
        {
            return ResolveRepository<RoleRepositoryBase>(settings);
        }
    }
}
