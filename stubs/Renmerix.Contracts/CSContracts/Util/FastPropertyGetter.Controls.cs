// Stand-in for the outside Renmerix.CSContracts.Util.FastPropertyGetter and reflection helpers: called members only.
using System.Collections.Concurrent;
using System.Reflection;

namespace Renmerix.CSContracts.Util
{
    /// <summary>
    /// Reads named properties of objects of one type, caching the property lookups.
    /// </summary>
    public partial class FastPropertyGetter
    {
        private readonly Type _type;
        private readonly ConcurrentDictionary<string, PropertyInfo> _properties = new ConcurrentDictionary<string, PropertyInfo>();

        public FastPropertyGetter(Type type)
        {
            _type = type;
        }

        public object Get(object obj, string propertyName)
        {
            PropertyInfo property = _properties.GetOrAdd(propertyName, name =>
                _type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new ArgumentException($"{_type.FullName} has no property {name}.", nameof(propertyName)));
            return property.GetValue(obj);
        }
    }

    public static partial class ReflectionUtil
    {
        /// <summary>
        /// Calls the named public instance method of the object with the given arguments.
        /// </summary>
        public static object InvokeInstanceMethod(this object obj, string methodName, object[] args)
        {
            Type[] argTypes = args?.Select(a => a?.GetType() ?? typeof(object)).ToArray() ?? Type.EmptyTypes;
            MethodInfo method = obj.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public, null, argTypes, null)
                ?? throw new MissingMethodException(obj.GetType().FullName, methodName);
            return method.Invoke(obj, args);
        }
    }
}
