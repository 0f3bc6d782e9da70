// Stand-in for the game's Parse server (the hosted backend behind the Parse .NET SDK): the store of
// users (with password hashes and session tokens) and saved objects (class name, object id, fields,
// ACL owner). In the JSON file that the PARSE_STANDIN_STORE setting names, else ParseServer.json in
// the data folder, beside the device's signed-in user (read before and written after each
// operation, locked meanwhile), so separate runs share it.
// Not the real server; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    internal class UserRecord
    {
        public string ObjectId;
        public string Username;
        public string PasswordHash;
        public List<string> Sessions = new List<string>();
    }

    internal class ObjectRecord
    {
        public string ClassName;
        public string ObjectId;
        public string AclOwner;
        public JObject Fields = new JObject();
    }

    internal class ServerData
    {
        public List<UserRecord> Users = new List<UserRecord>();
        public List<ObjectRecord> Objects = new List<ObjectRecord>();
    }

    /// <summary>The in-process server.</summary>
    internal static class ParseServer
    {
        const string StoreSetting = "PARSE_STANDIN_STORE";
        static readonly object Gate = new object();
        static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            Formatting = Formatting.Indented,
        };

        /// <summary>A network-like call: runs on the thread pool; any failure is a ParseException.</summary>
        internal static Task<T> Call<T>(Func<T> body)
        {
            return Task.Run(() =>
            {
                try
                {
                    return body();
                }
                catch (ParseException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e);
                }
            });
        }

        /// <summary>Runs one operation on the data under the lock; loads and saves the store file around it.</summary>
        internal static T Run<T>(bool modifies, Func<ServerData, T> operation)
        {
            lock (Gate)
            {
                string path = Environment.GetEnvironmentVariable(StoreSetting);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(UnityEngine.Application.persistentDataPath, "ParseServer.json");
                using (FileStream stream = OpenExclusive(path))
                {
                    string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                    ServerData data = (text.Trim().Length == 0 ? null
                        : JsonConvert.DeserializeObject<ServerData>(text, JsonSettings)) ?? new ServerData();
                    T result = operation(data);
                    if (modifies)
                    {
                        byte[] bytes = new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(data, JsonSettings));
                        stream.SetLength(0);
                        stream.Position = 0;
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    return result;
                }
            }
        }

        static FileStream OpenExclusive(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (attempt < 500)
                {
                    Thread.Sleep(10); // another process holds the store
                }
            }
        }

        /// <summary>The user owning a session token; null without a token; InvalidSessionToken for an unknown one.</summary>
        internal static UserRecord Authenticate(ServerData data, string sessionToken)
        {
            if (sessionToken == null)
                return null;
            UserRecord user = data.Users.FirstOrDefault(u => u.Sessions.Contains(sessionToken));
            if (user == null)
                throw new ParseException(ParseException.ErrorCode.InvalidSessionToken, "Invalid session token");
            return user;
        }

        internal static string HashPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
        }

        internal static string NewSessionToken()
        {
            return "r:" + Guid.NewGuid().ToString("N");
        }

        internal static string NewObjectId(ServerData data)
        {
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            while (true)
            {
                char[] id = new char[10];
                for (int i = 0; i < id.Length; i++)
                    id[i] = letters[Random.Shared.Next(letters.Length)];
                string candidate = new string(id);
                if (!data.Users.Any(u => u.ObjectId == candidate) && !data.Objects.Any(o => o.ObjectId == candidate))
                    return candidate;
            }
        }

        /// <summary>A client value as stored: objects become pointers (class and id), the rest plain JSON.</summary>
        internal static JToken Encode(object value)
        {
            if (value == null)
                return JValue.CreateNull();
            if (value is ParseObject pointed)
                return new JObject { ["__type"] = "Pointer", ["className"] = pointed.ClassName, ["objectId"] = pointed.ObjectId };
            return JToken.FromObject(value);
        }

        /// <summary>A stored value as the client sees it: pointers become objects (users with their name).</summary>
        internal static object Decode(JToken token, ServerData data)
        {
            if (token is JValue plain)
                return plain.Value;
            if (token is JObject pointer && (string)pointer["__type"] == "Pointer")
            {
                string className = (string)pointer["className"];
                string objectId = (string)pointer["objectId"];
                if (className == ParseUser.UserClassName)
                    return new ParseUser { ObjectId = objectId, Username = data.Users.FirstOrDefault(u => u.ObjectId == objectId)?.Username };
                ParseObject target = ParseObject.CreateByClassName(className);
                target.ObjectId = objectId;
                return target;
            }
            return token.DeepClone();
        }

        /// <summary>A fresh client object holding a stored record (of the registered subclass, or the given type).</summary>
        internal static ParseObject Materialize(ObjectRecord record, ServerData data, Type type = null)
        {
            ParseObject result = type != null ? (ParseObject)Activator.CreateInstance(type, true)
                                              : ParseObject.CreateByClassName(record.ClassName);
            result.ObjectId = record.ObjectId;
            foreach (KeyValuePair<string, JToken> field in record.Fields)
                result.Fields[field.Key] = Decode(field.Value, data);
            result.ACL = record.AclOwner == null ? null : ParseACL.ForOwnerId(record.AclOwner);
            return result;
        }

        /// <summary>Whether a stored field equals a query value (a pointer matches by object id; null matches null or absent).</summary>
        internal static bool FieldEquals(ObjectRecord record, string key, JToken wanted)
        {
            JToken stored = record.Fields[key];
            if (wanted.Type == JTokenType.Null)
                return stored == null || stored.Type == JTokenType.Null;
            if (stored == null)
                return false;
            if (wanted is JObject wantedPointer && (string)wantedPointer["__type"] == "Pointer")
                return stored is JObject storedPointer && (string)storedPointer["__type"] == "Pointer"
                    && (string)storedPointer["objectId"] == (string)wantedPointer["objectId"];
            return JToken.DeepEquals(stored, wanted);
        }

        /// <summary>The object id a pointer field holds, or null.</summary>
        internal static string PointerId(ObjectRecord record, string key)
        {
            return record.Fields[key] is JObject pointer ? (string)pointer["objectId"] : null;
        }
    }
}
