/*
 * Tests the Support providers and repository factories against the in-memory CRM store. That store
 * keeps records per URL and organization pair and holds them for the whole run, so each test uses
 * its own organization names to keep its records apart from other tests.
 */
using System.Collections.Specialized;
using CRMSecurityProvider.Configuration;
using CRMSecurityProvider.Support;
using CRMSecurityProvider.Support.Repository.Factory;
using Xunit;

public class SupportTests
{
    /// <summary>
    /// Configures the provider as a site would, always with URL "u" and user "x", so two sites made
    /// here differ only by organization.
    /// </summary>
    private static T Site<T>(T provider, string organization) where T : CRMSecurityProvider.CRMProviderBase
    {
        provider.Initialize("site", new NameValueCollection { { "url", "u" }, { "organization", organization }, { "user", "x" } });
        return provider;
    }

    private static ConfigurationSettings Connection(string organization, string url = "u", string user = "x")
    {
        return new ConfigurationSettings { Url = url, Organization = organization, User = user };
    }

    [Fact]
    public void Membership()
    {
        var site = Site(new CRMMembershipProvider(), "m");
        site.CreateUser("ann", "pw1", "a@x");
        var other = Site(new CRMMembershipProvider(), "m");
        // This provider is a separate instance from the one that created the user, so success here
        // shows the record is shared through the same organization rather than held by a provider.
        Assert.True(other.ValidateUser("ann", "pw1"));
        Assert.False(other.ValidateUser("ann", "pw2"));
        // Organization "m2" is a separate store, so the same name and password must fail there.
        Assert.False(Site(new CRMMembershipProvider(), "m2").ValidateUser("ann", "pw1"));
    }

    [Fact]
    public void Profile()
    {
        Site(new CRMMembershipProvider(), "p").CreateUser("cid", "pw", "c@x");
        Assert.Equal("c@x", Site(new CRMProfileProvider(), "p").GetPropertyValue("cid", "email"));
        // The user exists only in organization "p", so the test expects null for the same name
        // under "p2".
        Assert.Null(Site(new CRMProfileProvider(), "p2").GetPropertyValue("cid", "email"));
    }

    [Fact]
    public void Roles()
    {
        Site(new CRMRoleProvider(), "r").AddUserToRole("dan", "editors");
        var other = Site(new CRMRoleProvider(), "r");
        Assert.True(other.IsUserInRole("dan", "editors"));
        Assert.False(Site(new CRMRoleProvider(), "r2").IsUserInRole("dan", "editors"));
    }

    [Fact]
    public void FactoriesCachePerConnection()
    {
        var factory = new RoleRepositoryFactory();
        var first = factory.GetRepository(Connection("f"));
        Assert.Same(first, factory.GetRepository(Connection("f")));
        // An equal connection must give back the cached repository, while changing any one of URL,
        // organization or user must give a different one.
        Assert.NotSame(first, factory.GetRepository(Connection("f", url: "v")));
        Assert.NotSame(first, factory.GetRepository(Connection("f2")));
        Assert.NotSame(first, factory.GetRepository(Connection("f", user: "y")));
    }

    [Fact]
    public void ConcurrentFirstCalls()
    {
        // Threads enough for first calls to race.
        ThreadPool.SetMinThreads(8, 8);
        var factory = new UserRepositoryFactory();
        var repositories = new object[400];
        // With i % 100, each of 100 connections is requested four times in parallel. Exactly 100
        // distinct results means racing first calls for one connection still end up sharing one
        // repository.
        Parallel.For(0, 400, i => repositories[i] = factory.GetRepository(Connection("c" + i % 100)));
        Assert.Equal(100, repositories.Distinct().Count());
    }
}
