// Stand-in for ASP.NET's SQL Server membership and role providers: users (name, password hash,
// e-mail, key, locked) and their roles are kept in one tab-separated file under App_Data.
// Only the members the site reaches are implemented.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;

namespace Stubs.Membership
{
    /// <summary>
    /// The file: one line a user, "user TAB name TAB sha256(password) TAB email TAB key TAB locked",
    /// and one line a role held, "role TAB name TAB role".
    /// </summary>
    internal static class MembershipStore
    {
        private static readonly object Sync = new object();

        internal class UserRecord
        {
            public string Name, PasswordHash, Email;
            public Guid Key;
            public bool Locked;
        }

        internal static string FilePath(string configured)
        {
            string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            return Path.Combine(dataDirectory, configured ?? "membership.tsv");
        }

        internal static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")).Select(b => b.ToString("x2")));
            }
        }

        // Runs change on the users and roles read from the file, then writes them back if it changed
        // any.
        internal static T Use<T>(string path, Func<List<UserRecord>, List<string[]>, T> change)
        {
            lock (Sync)
            {
                List<UserRecord> users = new List<UserRecord>();
                List<string[]> roles = new List<string[]>();
                string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                foreach (string line in lines)
                {
                    string[] f = line.Split('\t');
                    if (f[0] == "user" && f.Length >= 6)
                        users.Add(new UserRecord { Name = f[1], PasswordHash = f[2], Email = f[3], Key = new Guid(f[4]), Locked = f[5] == "1" });
                    else if (f[0] == "role" && f.Length >= 3)
                        roles.Add(new[] { f[1], f[2] });
                }
                T result = change(users, roles);
                string[] changed = users.Select(u => string.Join("\t", "user", u.Name, u.PasswordHash, u.Email ?? "", u.Key.ToString(), u.Locked ? "1" : "0"))
                    .Concat(roles.Select(r => string.Join("\t", "role", r[0], r[1]))).ToArray();
                if (!changed.SequenceEqual(lines))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllLines(path, changed);
                }
                return result;
            }
        }
    }

    public class FileMembershipProvider : MembershipProvider
    {
        private string _file;
        private int _minRequiredPasswordLength = 6;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            _file = config["file"];
            if (!string.IsNullOrEmpty(config["minRequiredPasswordLength"]))
                _minRequiredPasswordLength = Convert.ToInt32(config["minRequiredPasswordLength"]);
        }

        private string Path { get { return MembershipStore.FilePath(_file); } }

        /// <summary>
        /// Every date here is the current time, the comment and question are null and the user is
        /// always approved, where the SQL Server provider returns the values it stored.
        /// </summary>
        private MembershipUser ToUser(MembershipStore.UserRecord u)
        {
            if (u == null) return null;
            DateTime now = DateTime.Now;
            return new MembershipUser(Name, u.Name, u.Key, u.Email, null, null, true, u.Locked, now, now, now, now, DateTime.MinValue);
        }

        private static MembershipStore.UserRecord Find(List<MembershipStore.UserRecord> users, string name)
        {
            return users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// isApproved, passwordQuestion and passwordAnswer are ignored, where the SQL Server
        /// provider stores them.
        /// </summary>
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            MembershipCreateStatus result = MembershipCreateStatus.Success;
            MembershipUser created = MembershipStore.Use(Path, (users, roles) =>
            {
                if (string.IsNullOrEmpty(username) || username.Contains("\t")) { result = MembershipCreateStatus.InvalidUserName; return null; }
                if (password == null || password.Length < MinRequiredPasswordLength) { result = MembershipCreateStatus.InvalidPassword; return null; }
                if (Find(users, username) != null) { result = MembershipCreateStatus.DuplicateUserName; return null; }
                var record = new MembershipStore.UserRecord { Name = username, PasswordHash = MembershipStore.Hash(password), Email = email, Key = providerUserKey as Guid? ?? Guid.NewGuid() };
                users.Add(record);
                return ToUser(record);
            });
            status = result;
            return created;
        }

        /// <summary>
        /// userIsOnline is ignored, where the SQL Server provider updates the user's last-activity
        /// date when it is true.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            return MembershipStore.Use(Path, (users, roles) => ToUser(Find(users, username)));
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            Guid key = providerUserKey is Guid ? (Guid)providerUserKey : new Guid(Convert.ToString(providerUserKey));
            return MembershipStore.Use(Path, (users, roles) => ToUser(users.FirstOrDefault(u => u.Key == key)));
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            MembershipUserCollection all = new MembershipUserCollection();
            totalRecords = MembershipStore.Use(Path, (users, roles) =>
            {
                foreach (var u in users.OrderBy(u => u.Name).Skip(pageIndex * pageSize).Take(pageSize)) all.Add(ToUser(u));
                return users.Count;
            });
            return all;
        }

        /// <summary>
        /// A wrong password is only refused: failures are not counted and no user is ever locked
        /// here, whereas the SQL Server provider locks a user after MaxInvalidPasswordAttempts
        /// failures within PasswordAttemptWindow.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            return MembershipStore.Use(Path, (users, roles) =>
            {
                var u = Find(users, username);
                return u != null && !u.Locked && u.PasswordHash == MembershipStore.Hash(password);
            });
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            if (newPassword == null || newPassword.Length < MinRequiredPasswordLength) return false;
            return MembershipStore.Use(Path, (users, roles) =>
            {
                var u = Find(users, username);
                if (u == null || u.PasswordHash != MembershipStore.Hash(oldPassword)) return false;
                u.PasswordHash = MembershipStore.Hash(newPassword);
                return true;
            });
        }

        public override string ResetPassword(string username, string answer)
        {
            string password = System.Web.Security.Membership.GeneratePassword(Math.Max(MinRequiredPasswordLength, 8), 0);
            return MembershipStore.Use(Path, (users, roles) =>
            {
                var u = Find(users, username);
                if (u == null) throw new MembershipPasswordException("Unknown user: " + username);
                u.PasswordHash = MembershipStore.Hash(password);
                return password;
            });
        }

        public override bool UnlockUser(string userName)
        {
            return MembershipStore.Use(Path, (users, roles) =>
            {
                var u = Find(users, userName);
                if (u == null) return false;
                u.Locked = false;
                return true;
            });
        }

        public override int MinRequiredPasswordLength { get { return _minRequiredPasswordLength; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override bool EnablePasswordReset { get { return true; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return int.MaxValue; } }
        public override int PasswordAttemptWindow { get { return 0; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }
        public override string ApplicationName { get; set; }

        /// <summary>
        /// This member and the ones below throw NotSupportedException, where the SQL Server
        /// provider carries them out.
        /// </summary>
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }

    public class FileRoleProvider : RoleProvider
    {
        private string _file;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            _file = config["file"];
        }

        private string Path { get { return MembershipStore.FilePath(_file); } }

        public override bool IsUserInRole(string username, string roleName)
        {
            return GetRolesForUser(username).Contains(roleName, StringComparer.OrdinalIgnoreCase);
        }

        public override string[] GetRolesForUser(string username)
        {
            return MembershipStore.Use(Path, (users, roles) =>
                roles.Where(r => string.Equals(r[0], username, StringComparison.OrdinalIgnoreCase)).Select(r => r[1]).ToArray());
        }

        /// <summary>
        /// Any role name is accepted and a pairing that already exists is skipped, where
        /// SqlRoleProvider throws ProviderException for an unknown role or a user already in the
        /// role.
        /// </summary>
        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            MembershipStore.Use(Path, (users, roles) =>
            {
                foreach (string u in usernames)
                    foreach (string r in roleNames)
                        if (!roles.Any(x => string.Equals(x[0], u, StringComparison.OrdinalIgnoreCase) && x[1] == r))
                            roles.Add(new[] { u, r });
                return 0;
            });
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            MembershipStore.Use(Path, (users, roles) =>
                roles.RemoveAll(x => usernames.Contains(x[0], StringComparer.OrdinalIgnoreCase) && roleNames.Contains(x[1])));
        }

        public override string[] GetAllRoles()
        {
            return MembershipStore.Use(Path, (users, roles) => roles.Select(r => r[1]).Distinct().ToArray());
        }

        public override bool RoleExists(string roleName) { return GetAllRoles().Contains(roleName); }
        public override string ApplicationName { get; set; }
        /// <summary>
        /// Roles cannot be created in this stub, so for GetAllRoles and RoleExists a role exists
        /// only while some user holds it; the SQL Server provider keeps roles as records of their
        /// own.
        /// </summary>
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
        public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
    }
}
