/*
 * Builds membership, profile and role providers on one connection read from the command line. It
 * then creates a user, checks the password, reads the e-mail back through the profile provider and
 * adds the user to a role.
 */
#:project ../src/CRMSecurityProvider.Support.csproj
using System.Collections.Specialized;
using CRMSecurityProvider.Support;

var config = new NameValueCollection { { "url", args[0] }, { "organization", args[1] }, { "user", args[2] } };
var membership = new CRMMembershipProvider();
var profile = new CRMProfileProvider();
var roles = new CRMRoleProvider();
membership.Initialize("membership", config);
profile.Initialize("profile", config);
roles.Initialize("roles", config);
// Arguments are URL, organization, CRM user, site user name, password, e-mail and role, in that
// order.
string user = args[3], password = args[4], role = args[6];
Console.WriteLine($"created {user}: {membership.CreateUser(user, password, args[5])}");
Console.WriteLine($"{user} signs in: {membership.ValidateUser(user, password)}");
Console.WriteLine($"email of {user}: {profile.GetPropertyValue(user, "email")}");
roles.AddUserToRole(user, role);
Console.WriteLine($"{user} in {role}: {roles.IsUserInRole(user, role)}");
