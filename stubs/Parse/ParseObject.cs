// Stand-in for the Parse .NET SDK (namespace Parse): ParseObject, a record of named fields that is
// saved to the in-process game server (ParseServer). Not the real SDK; written from the game's calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Parse.Utilities;

namespace Parse
{
    public class ParseObject
    {
        static readonly ConcurrentDictionary<string, Type> Subclasses = new ConcurrentDictionary<string, Type>();

        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        /// <summary>For subclasses: the class name comes from their ParseClassName attribute.</summary>
        protected ParseObject()
        {
            ClassName = ClassNameOf(GetType());
        }

        internal ParseObject(string className)
        {
            ClassName = className;
        }

        internal string ClassName { get; }

        /// <summary>Null until the first SaveAsync, when the server gives it.</summary>
        public string ObjectId { get; internal set; }

        public ParseACL ACL { get; set; }

        public object this[string key]
        {
            get { lock (Fields) return Fields.TryGetValue(key, out object value) ? value : null; }
            set { lock (Fields) Fields[key] = value; }
        }

        /// <summary>Makes objects of the class named by T's ParseClassName come back from the server as T.</summary>
        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            Subclasses[ClassNameOf(typeof(T))] = typeof(T);
        }

        public static T Create<T>() where T : ParseObject, new()
        {
            return new T();
        }

        internal static string ClassNameOf(Type type)
        {
            if (typeof(ParseUser).IsAssignableFrom(type))
                return ParseUser.UserClassName;
            return type.GetCustomAttribute<ParseClassNameAttribute>()?.ClassName ?? type.Name;
        }

        /// <summary>An empty object of the subclass registered for the class name, or a plain ParseObject.</summary>
        internal static ParseObject CreateByClassName(string className)
        {
            if (className == ParseUser.UserClassName)
                return new ParseUser();
            return Subclasses.TryGetValue(className, out Type type)
                ? (ParseObject)Activator.CreateInstance(type, true)
                : new ParseObject(className);
        }

        /// <summary>The field converted to T (stored numbers come back as long or double); default(T) when absent.</summary>
        protected T GetProperty<T>(string name)
        {
            object value = this[name];
            return value == null ? default(T) : Conversion.As<T>(value);
        }

        protected void SetProperty<T>(T value, string name)
        {
            this[name] = value;
        }

        /// <summary>Sends all fields; the first save creates the object on the server and sets ObjectId.</summary>
        public Task SaveAsync()
        {
            string sessionToken = ParseUser.CurrentSessionToken;
            List<KeyValuePair<string, object>> snapshot;
            lock (Fields)
                snapshot = Fields.ToList();
            string aclOwner = ACL?.OwnerId;
            return ParseServer.Call(() =>
            {
                JObject encoded = new JObject();
                foreach (KeyValuePair<string, object> field in snapshot)
                    encoded[field.Key] = ParseServer.Encode(field.Value);
                ObjectId = ParseServer.Run(true, data =>
                {
                    ParseServer.Authenticate(data, sessionToken);
                    ObjectRecord record;
                    if (ObjectId == null)
                    {
                        record = new ObjectRecord { ClassName = ClassName, ObjectId = ParseServer.NewObjectId(data) };
                        data.Objects.Add(record);
                    }
                    else
                    {
                        record = data.Objects.FirstOrDefault(o => o.ClassName == ClassName && o.ObjectId == ObjectId);
                        if (record == null)
                            throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                    }
                    foreach (KeyValuePair<string, JToken> field in encoded)
                        record.Fields[field.Key] = field.Value;
                    record.AclOwner = aclOwner;
                    return record.ObjectId;
                });
                return true;
            });
        }
    }
}
