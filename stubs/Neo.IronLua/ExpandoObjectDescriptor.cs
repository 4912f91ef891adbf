// Small stand-in for NeoLua's API as FenviDex calls it (ExpressionComponent.cs), running on MoonSharp.
// This file: how scripts see an ExpandoObject (StatTracker's event logs, x.allEvents).
using System;
using System.Collections.Generic;
using System.Dynamic;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;

namespace Neo.IronLua
{
    /// <summary>
    /// MoonSharp's own userdata does not see an ExpandoObject's members, so this one reads and
    /// writes them by name on the live object. A missing member is an error, as for other userdata.
    /// </summary>
    sealed class ExpandoObjectDescriptor : IUserDataDescriptor
    {
        public string Name
        {
            get { return typeof(ExpandoObject).Name; }
        }

        public Type Type
        {
            get { return typeof(ExpandoObject); }
        }

        public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
        {
            object value;
            if (obj != null && index.Type == DataType.String && ((IDictionary<string, object>)obj).TryGetValue(index.String, out value))
            {
                return DynValue.FromObject(script, value);
            }

            return null;
        }

        public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing)
        {
            if (obj == null || index.Type != DataType.String)
            {
                return false;
            }

            ((IDictionary<string, object>)obj)[index.String] = LuaGlobal.ToClr(value, null);
            return true;
        }

        public string AsString(object obj)
        {
            return obj != null ? obj.ToString() : null;
        }

        public DynValue MetaIndex(Script script, object obj, string metaname)
        {
            return null;
        }

        public bool IsTypeCompatible(Type type, object obj)
        {
            return type.IsInstanceOfType(obj);
        }
    }
}
