using System;
using System.Collections.Generic;

namespace OBTAVEL
{
    /// <summary>
    /// Values kept in memory between scenes for the rest of the run. GetVar converts the stored
    /// value to the asked type (an int asked of a float is rounded).
    /// </summary>
    public static class BufferManager
    {
        private static readonly Dictionary<Vars, object> vars = new Dictionary<Vars, object>();

        public static void SetVar<T>(Vars key, T value)
        {
            vars[key] = value;
        }

        public static T GetVar<T>(Vars key, T default_value)
        {
            object value;
            if (!vars.TryGetValue(key, out value))
                return default_value;
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
