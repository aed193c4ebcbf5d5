// Stand-in for the CRM security provider module and its CRM server, which keeps records in memory.
using System.Collections.Concurrent;
using System.Collections.Specialized;
using CRMSecurityProvider.Configuration;
using CRMSecurityProvider.Repository;
using CRMSecurityProvider.Repository.Factory;
using Unity;

namespace CRMSecurityProvider.Configuration
{
    public class ConfigurationSettings
    {
        public string Url { get; set; }
        public string Organization { get; set; }
        public string User { get; set; }
    }
}

namespace CRMSecurityProvider.Repository
{
    /// <summary>
    /// One organization's records on the CRM server.
    /// </summary>
    internal class CrmOrganization
    {
        private static readonly ConcurrentDictionary<(string, string), CrmOrganization> organizations = new();

        public readonly ConcurrentDictionary<string, string[]> Users = new();
        public readonly ConcurrentDictionary<(string, string), bool> RoleMembers = new();

        public static CrmOrganization Of(ConfigurationSettings settings)
        {
            return organizations.GetOrAdd((settings.Url, settings.Organization), key => new CrmOrganization());
        }
    }

    public class UserRepositoryBase
    {
        private readonly CrmOrganization crm;

        public UserRepositoryBase(ConfigurationSettings settings)
        {
            crm = CrmOrganization.Of(settings);
        }

        public bool CreateUser(string userName, string password, string email)
        {
            return crm.Users.TryAdd(userName, new[] { password, email });
        }

        public bool ValidateUser(string userName, string password)
        {
            return crm.Users.TryGetValue(userName, out var user) && user[0] == password;
        }
    }

    public class ProfileRepositoryBase
    {
        private readonly CrmOrganization crm;

        public ProfileRepositoryBase(ConfigurationSettings settings)
        {
            crm = CrmOrganization.Of(settings);
        }

        public string GetPropertyValue(string userName, string propertyName)
        {
            return propertyName == "email" && crm.Users.TryGetValue(userName, out var user) ? user[1] : null;
        }
    }

    public class RoleRepositoryBase
    {
        private readonly CrmOrganization crm;

        public RoleRepositoryBase(ConfigurationSettings settings)
        {
            crm = CrmOrganization.Of(settings);
        }

        public void AddUserToRole(string userName, string roleName)
        {
            crm.RoleMembers[(userName, roleName)] = true;
        }

        public bool IsUserInRole(string userName, string roleName)
        {
            return crm.RoleMembers.ContainsKey((userName, roleName));
        }
    }
}

namespace CRMSecurityProvider.Repository.Factory
{
    public interface IUserRepositoryFactory
    {
        UserRepositoryBase GetRepository(ConfigurationSettings settings);
    }

    public interface IProfileRepositoryFactory
    {
        ProfileRepositoryBase GetRepository(ConfigurationSettings settings);
    }

    public interface IRoleRepositoryFactory
    {
        RoleRepositoryBase GetRepository(ConfigurationSettings settings);
    }

    /// <summary>
    /// Serves every connection from the container built for the first one.
    /// </summary>
    public abstract class RepositoryFactory
    {
        private static IUnityContainer unityContainer;

        protected T Resolve<T>(ConfigurationSettings settings)
        {
            if (unityContainer == null)
            {
                unityContainer = new UnityContainer().RegisterInstance(settings).RegisterSingleton<UserRepositoryBase>()
                    .RegisterSingleton<ProfileRepositoryBase>().RegisterSingleton<RoleRepositoryBase>();
            }
            return unityContainer.Resolve<T>();
        }
    }
}

namespace CRMSecurityProvider
{
    /// <summary>
    /// Takes the connection from a web site's provider configuration.
    /// </summary>
    public abstract class CRMProviderBase
    {
        protected ConfigurationSettings settings;

        public void Initialize(string name, NameValueCollection config)
        {
            settings = new ConfigurationSettings { Url = config["url"], Organization = config["organization"], User = config["user"] };
        }
    }

    public class CRMMembershipProvider : CRMProviderBase
    {
        private readonly IUserRepositoryFactory users;

        public CRMMembershipProvider(IUserRepositoryFactory userRepositoryFactory, IProfileRepositoryFactory profileRepositoryFactory)
        {
            users = userRepositoryFactory;
        }

        public bool CreateUser(string username, string password, string email)
        {
            return users.GetRepository(settings).CreateUser(username, password, email);
        }

        public bool ValidateUser(string username, string password)
        {
            return users.GetRepository(settings).ValidateUser(username, password);
        }
    }

    public class CRMProfileProvider : CRMProviderBase
    {
        private readonly IProfileRepositoryFactory profiles;

        public CRMProfileProvider(IProfileRepositoryFactory profileRepositoryFactory, IUserRepositoryFactory userRepositoryFactory)
        {
            profiles = profileRepositoryFactory;
        }

        public string GetPropertyValue(string username, string propertyName)
        {
            return profiles.GetRepository(settings).GetPropertyValue(username, propertyName);
        }
    }

    public class CRMRoleProvider : CRMProviderBase
    {
        private readonly IRoleRepositoryFactory roles;

        public CRMRoleProvider(IRoleRepositoryFactory roleRepositoryFactory)
        {
            roles = roleRepositoryFactory;
        }

        public void AddUserToRole(string username, string roleName)
        {
            roles.GetRepository(settings).AddUserToRole(username, roleName);
        }

        public bool IsUserInRole(string username, string roleName)
        {
            return roles.GetRepository(settings).IsUserInRole(username, roleName);
        }
    }
}
