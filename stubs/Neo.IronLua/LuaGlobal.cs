// Small stand-in for NeoLua's API as FenviDex calls it (ExpressionComponent.cs), running on MoonSharp.
// This file: an environment (globals, packages, running chunks) and the values a run returns.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;

namespace Neo.IronLua
{
    /// <summary>
    /// One environment: a MoonSharp script whose globals belong to it alone. A script admits one
    /// thread at a time, so every access goes through this environment's lock; different
    /// environments run at the same time.
    /// </summary>
    public class LuaGlobal
    {
        readonly Script m_script = new Script();
        readonly object m_lock = new object();
        /// <summary>
        /// Each chunk loaded into this script, kept while the chunk lives.
        /// </summary>
        readonly ConditionalWeakTable<LuaChunk, DynValue> m_functions = new ConditionalWeakTable<LuaChunk, DynValue>();

        internal LuaGlobal()
        {
        }

        /// <summary>
        /// Makes the type's static members (or an enum's values) reachable under the name.
        /// </summary>
        public void RegisterPackage(string name, Type type)
        {
            lock (m_lock)
            {
                m_script.Globals[name] = UserData.CreateStatic(type);
            }
        }

        /// <summary>
        /// A global. Set: numbers, strings and bools become Lua values, null becomes nil, other
        /// objects userdata. Get: the CLR value (see ToClr).
        /// </summary>
        public object this[string name]
        {
            get
            {
                lock (m_lock)
                {
                    return ToClr(m_script.Globals.Get(name), null);
                }
            }
            set
            {
                lock (m_lock)
                {
                    m_script.Globals[name] = value;
                }
            }
        }

        /// <summary>
        /// Removes every global, the standard libraries included.
        /// </summary>
        public void Clear()
        {
            lock (m_lock)
            {
                m_script.Globals.Clear();
            }
        }

        /// <summary>
        /// Runs the chunk against these globals and returns every value it returns.
        /// </summary>
        public LuaResult DoChunk(LuaChunk chunk)
        {
            lock (m_lock)
            {
                DynValue function = m_functions.GetValue(chunk, c => m_script.LoadString(c.Code, null, c.Name));
                DynValue returned = m_script.Call(function);

                DynValue[] values = returned.Type == DataType.Tuple ? returned.Tuple
                    : returned.Type == DataType.Void ? new DynValue[0]
                    : new DynValue[] { returned };

                object[] result = new object[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    result[i] = ToClr(values[i], null);
                }

                return new LuaResult(result);
            }
        }

        /// <summary>
        /// Lua value to CLR: nil is null, numbers double, userdata the object it wraps, and a table
        /// a Dictionary of its converted keys and values (one dictionary per table, so cycles hold).
        /// </summary>
        internal static object ToClr(DynValue value, Dictionary<Table, Dictionary<object, object>> converted)
        {
            if (value.Type != DataType.Table)
            {
                return value.ToObject();
            }

            converted = converted ?? new Dictionary<Table, Dictionary<object, object>>();

            Dictionary<object, object> dictionary;
            if (!converted.TryGetValue(value.Table, out dictionary))
            {
                dictionary = new Dictionary<object, object>();
                converted.Add(value.Table, dictionary);

                foreach (TablePair pair in value.Table.Pairs)
                {
                    dictionary[ToClr(pair.Key, converted)] = ToClr(pair.Value, converted);
                }
            }

            return dictionary;
        }
    }

    /// <summary>
    /// The values a chunk returned, in order.
    /// </summary>
    public class LuaResult
    {
        internal LuaResult(object[] values)
        {
            Values = values;
        }

        public object[] Values { get; private set; }
    }
}
