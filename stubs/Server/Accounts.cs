// The server stand-in's sign-in service (part of WebServer): registration (Mobile/api/register) keeps the new user's
// e-mail and password for as long as the server runs and answers with the login name; a taken e-mail gets the field
// errors. Login (user.php?cmd=login, by e-mail or login name) gives a session token, never premium.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;

namespace WebServerStandIn
{
    public static partial class WebServer
    {
        // e-mail -> password
        static readonly ConcurrentDictionary<string, string> accounts = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static string Account(string path, NameValueCollection query)
        {
            if (path.EndsWith("/Mobile/api/register"))
            {
                string email = query["reg_email"] ?? "";
                if (accounts.TryAdd(email, query["reg_password"] ?? "")) return "{\"success\":true,\"loginname\":\"" + LoginName(email) + "\"}";
                return "{\"success\":false,\"email\":{\"valid\":false,\"error\":\"This e-mail address is already registered.\"},"
                    + "\"name\":{\"valid\":true,\"error\":\"\"},\"country\":{\"valid\":true,\"error\":\"\"},\"password\":{\"valid\":true,\"error\":\"\"}}";
            }
            if (path.EndsWith("/user.php") && query["cmd"] == "login")
            {
                string user = query["login_name"] ?? "";
                foreach (var account in accounts)
                    if ((account.Key.Equals(user, StringComparison.OrdinalIgnoreCase) || LoginName(account.Key) == user) && account.Value == query["password"])
                        return "{\"success\":true,\"loginname\":\"" + LoginName(account.Key) + "\",\"login_token\":\"" + Guid.NewGuid().ToString("N") + "\",\"premium_until\":\"\"}";
                return "{\"success\":false}";
            }
            return null;
        }

        static string LoginName(string email) { return email.Split('@')[0]; }
    }
}
