// Stand-in for the Parse .NET SDK (namespace Parse): ParseUser with sign-up, log-in, log-out and the
// current user, kept on the device (as the SDK does) in ParseCurrentUser.json in
// UnityEngine.Application.persistentDataPath: object id, username, session token.
// Not the real SDK; written from the game's calls.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    /// <summary>
    /// Keeps the signed-in user consistent between the server store and the device file.
    /// SignUpAsync and LogInAsync add a new session token to the user's server record, then
    /// SetCurrent writes the file and refreshes the cache that CurrentUser reads. CurrentUser
    /// reloads the file only when the folder, write time or length it was keyed on changes, so a
    /// rewrite by another process shows up on the next read. LogOut removes the token from every
    /// server user, logs a server failure as a warning instead of throwing, and always deletes the
    /// file. SaveAsync and queries send CurrentSessionToken to authenticate.
    /// </summary>
    public class ParseUser : ParseObject
    {
        internal const string UserClassName = "_User";
        public const string CurrentUserFileName = "ParseCurrentUser.json";

        static readonly object CurrentGate = new object();
        static string cachedKey;           // folder + file time the cached user was read from
        static ParseUser cachedUser;

        string password;

        public ParseUser() : base(UserClassName)
        {
        }

        public string Username
        {
            get { return this["username"] as string; }
            set { this["username"] = value; }
        }

        public string Password
        {
            set { password = value; }
        }

        internal string SessionToken { get; set; }

        /// <summary>The user logged in on this device (the current data folder), or null.</summary>
        public static ParseUser CurrentUser
        {
            get
            {
                lock (CurrentGate)
                {
                    string folder = UnityEngine.Application.persistentDataPath;
                    string key = FileKey(folder);
                    if (key != cachedKey)
                    {
                        cachedUser = Load(folder);
                        cachedKey = key;
                    }
                    return cachedUser;
                }
            }
        }

        internal static string CurrentSessionToken
        {
            get { return CurrentUser?.SessionToken; }
        }

        /// <summary>Creates the user on the server (UsernameTaken if the name exists) and logs it in.</summary>
        public Task SignUpAsync()
        {
            string folder = UnityEngine.Application.persistentDataPath;
            string username = Username;
            string secret = password;
            return ParseServer.Call(() =>
            {
                if (string.IsNullOrEmpty(username))
                    throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
                if (string.IsNullOrEmpty(secret))
                    throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
                UserRecord record = ParseServer.Run(true, data =>
                {
                    if (data.Users.Any(u => u.Username == username))
                        throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
                    UserRecord created = new UserRecord
                    {
                        ObjectId = ParseServer.NewObjectId(data),
                        Username = username,
                        PasswordHash = ParseServer.HashPassword(secret),
                    };
                    created.Sessions.Add(ParseServer.NewSessionToken());
                    data.Users.Add(created);
                    return created;
                });
                ObjectId = record.ObjectId;
                SessionToken = record.Sessions[0];
                password = null;
                SetCurrent(this, folder);
                return true;
            });
        }

        /// <summary>Logs in with the right password (ObjectNotFound otherwise) and makes the user current.</summary>
        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            string folder = UnityEngine.Application.persistentDataPath;
            return ParseServer.Call(() =>
            {
                if (string.IsNullOrEmpty(username))
                    throw new ParseException(ParseException.ErrorCode.UsernameMissing, "username is required.");
                if (string.IsNullOrEmpty(password))
                    throw new ParseException(ParseException.ErrorCode.PasswordMissing, "password is required.");
                string hash = ParseServer.HashPassword(password);
                ParseUser user = ParseServer.Run(true, data =>
                {
                    UserRecord record = data.Users.FirstOrDefault(u => u.Username == username && u.PasswordHash == hash);
                    if (record == null)
                        throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
                    string token = ParseServer.NewSessionToken();
                    record.Sessions.Add(token);
                    return new ParseUser { ObjectId = record.ObjectId, Username = record.Username, SessionToken = token };
                });
                SetCurrent(user, folder);
                return user;
            });
        }

        /// <summary>Forgets the current user on this device and ends its session on the server.</summary>
        public static void LogOut()
        {
            string token = CurrentSessionToken;
            if (token != null)
            {
                try
                {
                    ParseServer.Run(true, data =>
                    {
                        foreach (UserRecord user in data.Users)
                            user.Sessions.Remove(token);
                        return true;
                    });
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("Parse stand-in: could not end the session: " + e.Message);
                }
            }
            SetCurrent(null, UnityEngine.Application.persistentDataPath);
        }

        static string FilePath(string folder)
        {
            return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, CurrentUserFileName);
        }

        static string FileKey(string folder)
        {
            string path = FilePath(folder);
            if (path == null || !File.Exists(path))
                return folder + "|none";
            return folder + "|" + File.GetLastWriteTimeUtc(path).Ticks + "|" + new FileInfo(path).Length;
        }

        static ParseUser Load(string folder)
        {
            string path = FilePath(folder);
            if (path == null || !File.Exists(path))
                return null;
            try
            {
                JObject saved = JObject.Parse(File.ReadAllText(path));
                string objectId = (string)saved["objectId"];
                if (string.IsNullOrEmpty(objectId))
                    return null;
                return new ParseUser { ObjectId = objectId, Username = (string)saved["username"], SessionToken = (string)saved["sessionToken"] };
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Parse stand-in: unreadable " + path + ": " + e.Message);
                return null;
            }
        }

        /// <summary>Writes (or, for null, deletes) the current-user file of the folder and caches the user.</summary>
        static void SetCurrent(ParseUser user, string folder)
        {
            lock (CurrentGate)
            {
                string path = FilePath(folder);
                if (path != null)
                {
                    if (user == null)
                    {
                        File.Delete(path);
                    }
                    else
                    {
                        Directory.CreateDirectory(folder);
                        JObject saved = new JObject
                        {
                            ["objectId"] = user.ObjectId,
                            ["username"] = user.Username,
                            ["sessionToken"] = user.SessionToken,
                        };
                        File.WriteAllText(path, saved.ToString());
                    }
                }
                if (folder == UnityEngine.Application.persistentDataPath)
                {
                    cachedUser = user;
                    cachedKey = FileKey(folder);
                }
            }
        }
    }
}
