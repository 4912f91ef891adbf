// Small stand-in for NeoLua's API as FenviDex calls it (ExpressionComponent.cs), running on MoonSharp.
// This file: the engine, its compiled chunks and the compile options.
using System;
using System.Dynamic;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;

namespace Neo.IronLua
{
    /// <summary>
    /// The engine: compiles chunks and creates environments. Compiling is safe from any thread.
    /// </summary>
    public class Lua : IDisposable
    {
        static Lua()
        {
            // Any CLR object that reaches a script becomes userdata exposing its public members.
            UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
            UserData.RegisterType(typeof(ExpandoObject), new ExpandoObjectDescriptor());
            // Syntax and runtime errors are rethrown with the chunk name and line in their message.
            Script.GlobalOptions.RethrowExceptionNested = true;
        }

        /// <summary>
        /// Parses the code; a syntax error throws. The chunk runs in any environment of this engine.
        /// The options only carry a debugger, which MoonSharp does not need for its line numbers.
        /// </summary>
        public LuaChunk CompileChunk(string code, string name, LuaCompileOptions options)
        {
            return new LuaChunk(code, name);
        }

        /// <summary>
        /// A new environment with its own globals and the standard libraries.
        /// </summary>
        public LuaGlobal CreateEnvironment()
        {
            return new LuaGlobal();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Code that has passed the parser. Each environment loads it into its own script on first run.
    /// </summary>
    public class LuaChunk
    {
        internal LuaChunk(string code, string name)
        {
            // A script of its own for each parse, so compiling never enters a script in use.
            new Script(CoreModules.None).LoadString(code, null, name);
            Code = code;
            Name = name;
            IsCompiled = true;
        }

        internal string Code { get; private set; }

        internal string Name { get; private set; }

        public bool IsCompiled { get; private set; }
    }

    /// <summary>
    /// Options for CompileChunk.
    /// </summary>
    public class LuaCompileOptions
    {
        public LuaStackTraceDebugger DebugEngine { get; set; }
    }

    /// <summary>
    /// Marks a compile in debug mode. MoonSharp already reports the line of every error.
    /// </summary>
    public class LuaStackTraceDebugger
    {
    }
}
