/*
 * Resolves repositories through one Unity container per connection, stored in a static parent
 * container that all derived factories share. For a new connection key, the base factory builds
 * its container. That container is then read by reflection from the base class's private static
 * field and registered here under the key. Later calls with that key resolve from the stored
 * container.
 */
using System.Reflection;
using CRMSecurityProvider.Configuration;
using Unity;

namespace CRMSecurityProvider.Support.Repository.Factory
{
    public abstract class RepositoryFactory : CRMSecurityProvider.Repository.Factory.RepositoryFactory
    {
        /// <summary>
        /// Parent container, created lazily and held for the process; it keeps one child container
        /// per connection key.
        /// </summary>
        private static IUnityContainer unityContainer;

        private static readonly object locker = new object();

        protected RepositoryFactory()
        { }

        protected T ResolveRepository<T>(ConfigurationSettings settings)
        {
            // Url "a", Organization "b" and User "c" give the key "a,b,c".
            var instanceKey = string.Format("{0},{1},{2}", settings.Url, settings.Organization, settings.User);

            if (unityContainer == null)
            {
                lock (locker)
                {
                    if (unityContainer == null)
                        unityContainer = new UnityContainer();
                }
            }

            // The check is repeated under the lock so that concurrent first calls for one key run
            // the base resolve and capture only once.
            if (!unityContainer.IsRegistered<IUnityContainer>(instanceKey))
            {
                lock (locker)
                {
                    #region Fix - Multithreading support

                    if (!unityContainer.IsRegistered<IUnityContainer>(instanceKey))
                    {
                        base.Resolve<T>(settings);

                        // bypass static field unityContainer in base RepositoryFactory

                        FieldInfo staticField = typeof(CRMSecurityProvider.Repository.Factory.RepositoryFactory).GetField("unityContainer", BindingFlags.Static | BindingFlags.GetField | BindingFlags.NonPublic);
                        IUnityContainer connectionContainer = staticField.GetValue(null) as IUnityContainer;

                        unityContainer.RegisterInstance<IUnityContainer>(instanceKey, connectionContainer);

                        // After capture the base field is set to null, so the captured container
                        // stays reachable here under its key.
                        staticField.SetValue(null, null);
                    }

                    #endregion
                }
            }

            return unityContainer.Resolve<IUnityContainer>(instanceKey).Resolve<T>();
        }
    }
}
