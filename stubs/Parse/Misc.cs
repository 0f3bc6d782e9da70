// Stand-in for the Parse .NET SDK (namespace Parse) and its Unity glue: the attributes, ParseACL,
// ParseException, ParseClient.Initialize, ParseInitializeBehaviour and Parse.Utilities.Conversion.
// Not the real SDK; written from the game's calls. Nothing here contacts any address.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Parse.Utilities;

namespace Parse
{
    /// <summary>The server class a ParseObject subclass is stored as.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; }
    }

    /// <summary>The server field a property maps to (informative; properties pass the name themselves).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName) { }
    }

    /// <summary>Access list of an object: kept with it on the server (as its owner's id), not enforced.</summary>
    public class ParseACL
    {
        public ParseACL(ParseUser owner) { OwnerId = owner?.ObjectId; }
        internal static ParseACL ForOwnerId(string ownerId) { return new ParseACL((ParseUser)null) { OwnerId = ownerId }; }
        internal string OwnerId { get; private set; }
    }

    /// <summary>A failed call; tasks of this stand-in fault with it. Codes keep Parse's numbers.</summary>
    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            OtherCause = -1,
            ObjectNotFound = 101,
            ScriptFailed = 141,
            UsernameMissing = 200,
            PasswordMissing = 201,
            UsernameTaken = 202,
            InvalidSessionToken = 209,
        }

        public ParseException(ErrorCode code, string message, Exception inner = null) : base(message, inner)
        {
            Code = code;
        }

        public ErrorCode Code { get; }
    }

    /// <summary>There is no network: the configuration and its address are not used.</summary>
    public class ParseClient
    {
        public class Configuration
        {
            public string ApplicationId { get; set; }
            public string WindowsKey { get; set; }
            public string Server { get; set; }
        }

        public static void Initialize(Configuration configuration)
        {
        }
    }

    /// <summary>The SDK's scene component. Its Awake does nothing (the game's subclass initialises).</summary>
    public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
    {
        public string applicationID;

        public virtual void Awake()
        {
        }
    }
}

namespace Parse.Utilities
{
    /// <summary>Converts decoded server values to the types the caller asks for.</summary>
    public static class Conversion
    {
        /// <summary>
        /// Returns the value itself when it already is a T; turns a list into a List of T's element
        /// type (converting each item); converts numbers and other primitives; throws
        /// InvalidCastException otherwise. Null gives default(T).
        /// </summary>
        public static T As<T>(object value)
        {
            return (T)To(value, typeof(T));
        }

        internal static object To(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            Type element = ListElementType(target);
            if (element != null && value is IEnumerable items && !(value is string))
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items)
                    list.Add(To(item, element));
                return list;
            }
            if (target.IsEnum && value is IConvertible)
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            throw new InvalidCastException("Cannot convert " + value.GetType() + " to " + type);
        }

        static Type ListElementType(Type type)
        {
            if (!type.IsGenericType)
                return null;
            Type definition = type.GetGenericTypeDefinition();
            bool isList = definition == typeof(List<>) || definition == typeof(IList<>)
                || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>)
                || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>);
            return isList ? type.GetGenericArguments()[0] : null;
        }
    }
}
