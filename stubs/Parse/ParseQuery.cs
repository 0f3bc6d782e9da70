// Stand-in for the Parse .NET SDK (namespace Parse): ParseQuery<T>, equality constraints over the
// objects of T's class on the in-process game server. Not the real SDK; written from the game's calls.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        readonly List<KeyValuePair<string, object>> constraints;

        public ParseQuery() : this(new List<KeyValuePair<string, object>>())
        {
        }

        ParseQuery(List<KeyValuePair<string, object>> constraints)
        {
            this.constraints = constraints;
        }

        /// <summary>A new query that also needs key to equal value (an object matches by ObjectId; null matches null or absent).</summary>
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            return new ParseQuery<T>(new List<KeyValuePair<string, object>>(constraints) { new KeyValuePair<string, object>(key, value) });
        }

        /// <summary>The first matching object (oldest first) as a T, or null.</summary>
        public Task<T> FirstOrDefaultAsync()
        {
            string sessionToken = ParseUser.CurrentSessionToken;
            string className = ParseObject.ClassNameOf(typeof(T));
            List<KeyValuePair<string, object>> wanted = constraints.ToList();
            return ParseServer.Call(() =>
            {
                List<KeyValuePair<string, JToken>> encoded = wanted
                    .Select(c => new KeyValuePair<string, JToken>(c.Key, ParseServer.Encode(c.Value))).ToList();
                return ParseServer.Run(false, data =>
                {
                    ParseServer.Authenticate(data, sessionToken);
                    ObjectRecord found = data.Objects.FirstOrDefault(o => o.ClassName == className
                        && encoded.All(c => ParseServer.FieldEquals(o, c.Key, c.Value)));
                    return found == null ? null : (T)ParseServer.Materialize(found, data, typeof(T));
                });
            });
        }
    }
}
