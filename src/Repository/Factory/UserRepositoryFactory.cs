/*
 * Supplies user repositories through the inherited per-connection resolver, so settings with the
 * same URL, organization and user share one underlying container.
 */
using CRMSecurityProvider.Configuration;
using CRMSecurityProvider.Repository;
using CRMSecurityProvider.Repository.Factory;

namespace CRMSecurityProvider.Support.Repository.Factory
{
    public class UserRepositoryFactory : RepositoryFactory, IUserRepositoryFactory
    {
        public UserRepositoryBase GetRepository(ConfigurationSettings settings)
        {
            return ResolveRepository<UserRepositoryBase>(settings);
        }
    }
}
