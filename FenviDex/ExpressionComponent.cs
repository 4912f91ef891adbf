using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Neo.IronLua;
using System.Drawing;
using System.Diagnostics;

namespace FenviDex
{
    /// <summary>
    /// A Lua expression run against the library items bound as its globals, plus the rules that
    /// format its string results for display. The Lua engine is static and shared by every
    /// instance, and each instance builds its own environment from it.
    /// </summary>
    [Serializable()]
    public class ExpressionComponent
    {
        public enum LuaState { NoChange, On, Off }

        [XmlIgnore]
        [Browsable(false)]
        public Evaluation lastEvaluation;

        /// <summary>
        /// One console shared by all instances. It is null while closed.
        /// </summary>
        public static GUIConfirm debugConsole = null;

        /// <summary>
        /// Creates the console on first use and shows it. Setting scriptConsole makes every
        /// EvaluateExpression write to this console, so the flag and the form are set here and
        /// cleared together in ShutdownDebug.
        /// </summary>
        public static void InitializeDebug()
        {
            if ( debugConsole == null )
            {
                debugConsole = new GUIConfirm(true, false, true) { infoLabel = { Text = "FenviDex Script Console" }, infoLabel2 = { Visible = false } };
                debugConsole.SetConfirmText("Clear", true);
                debugConsole.SetCancelText("Close", true);
                debugConsole.Text = "Script Console";

                debugConsole.checkBox1.Text = "Component Performance Only";
                debugConsole.checkBox1.Visible = true;

                // Handlers are attached only when the form is created, so repeated calls do not
                // add them twice.
                debugConsole.cancelButton.Click += new EventHandler(cancelButton_Click);
                debugConsole.confirmButton.Click += new EventHandler(clearButton_Click);
            }

            GlobalVariables.scriptConsole = true;
            debugConsole.Show();
        }

        static void cancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                ShutdownDebug();
            }
            catch ( Exception ex )
            {
                ErrorHandling.HandleException(ex);
            }
        }

        static void clearButton_Click(object sender, EventArgs e)
        {
            try
            {
                debugConsole.textBox.Clear();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        public static void ShutdownDebug()
        {
            if ( debugConsole != null)
            {
                debugConsole.cancelButton.Click -= new EventHandler(cancelButton_Click);
                debugConsole.Close();
            }

            GlobalVariables.scriptConsole = false;
            // Cleared even when it was already null, so the next InitializeDebug builds a fresh
            // form.
            debugConsole = null;
        }

        /// <summary>
        /// Writes one evaluation to the console in this order: the expression in the given color,
        /// exception text in red, non-null results one per line in green, script debug prints in
        /// pink, and the run time in blue. Does nothing while the console is closed.
        /// </summary>
        public static void DisplayDebug( string expression, Evaluation evaluation, DebugInfo debug, Color color)
        {
            // Thread safe debug printout to console.
            if ( debugConsole != null )
            {
                debugConsole.AddText(DateTime.Now.ToShortTimeString() + "\n" + expression + "\n\n", color);

                if ( evaluation.exception != null )
                {
                    string ex = "Exception: " + evaluation.exception.Message + "\n";
                    if ( evaluation.exception.InnerException != null && evaluation.exception.InnerException.Message != null)
                    {
                        ex += evaluation.exception.InnerException.Message;
                    }
                    ex += "\n\n";

                    debugConsole.AddText(ex, Color.Red);
                }

                // Expression results.
                string r = "";
                if ( evaluation.result != null )
                {
                    foreach ( var node in evaluation.result)
                    {
                        if ( node != null)
                        {
                            r += node.ToString() + "\n";
                        }
                    }
                }

                debugConsole.AddText(r, Color.Green);

                if ( debug != null && debug.printStr != null && debug.printStr.Length > 0)
                {
                    debugConsole.AddText("Debug: " + debug.printStr + "\n", Color.HotPink);
                }

                debugConsole.AddText(evaluation.processingTime.ToString() + " ms\n\n", Color.Blue);
            }
        }

        /// <summary>
        /// Per-instance output target for scripts. It is bound as the Lua global 'debug', and
        /// printStr is reset before each run.
        /// </summary>
        [Browsable(false)]
        readonly DebugInfo m_debugInfo = new DebugInfo();

        [Browsable(false)]
        [Category( CATEGORY_CONTENT )]
        public string expression { get; set; }

        readonly Stopwatch stopWatch = new Stopwatch();


        /// <summary>
        /// Sanitize values prior to Serialization
        /// </summary>
        private void OnSerializing()
        {
            // Encodes the five string fields for writing. OnSerialized reverses this, so the live
            // object keeps readable values after saving.
            expression = GlobalFunctions.SerializeString(expression);
            name = GlobalFunctions.SerializeString(name);
            defaultValue = GlobalFunctions.SerializeString(defaultValue);
            regexSplit = GlobalFunctions.SerializeString(regexSplit);
            truncatedString = GlobalFunctions.SerializeString(truncatedString);
        }

        /// <summary>
        /// Cleanup after serialization
        /// </summary>
        private void OnSerialized()
        {
            expression = GlobalFunctions.DeserializeString(expression);
            name = GlobalFunctions.DeserializeString(name);
            defaultValue = GlobalFunctions.DeserializeString(defaultValue);
            regexSplit = GlobalFunctions.DeserializeString(regexSplit);
            truncatedString = GlobalFunctions.DeserializeString(truncatedString);
        }

        /// <summary>
        /// Restore after deserialize
        /// </summary>
        private void OnDeserialized()
        {
            expression = GlobalFunctions.DeserializeString(expression);
            name = GlobalFunctions.DeserializeString(name);
            defaultValue = GlobalFunctions.DeserializeString(defaultValue);
            regexSplit = GlobalFunctions.DeserializeString(regexSplit);
            truncatedString = GlobalFunctions.DeserializeString(truncatedString);
            // Compiles straight after loading, so the component has a chunk ready before its first
            // evaluation.
            Compile();
        }

        [Browsable(false)]
        [Category(CATEGORY_CONTENT)]
        public List<ExposedLibrary> libraryItems { get; set; }

        /// <summary>
        /// When true, AsyncScript evaluates on the caller's thread and ThreadPoolCallback does
        /// nothing.
        /// </summary>
        [Category(CATEGORY_CONTENT)]
        public bool runSync { get; set; }

        // Identity
        /// <summary>
        /// The friendly name to display in the dynamic text
        /// </summary>

        [Category(CATEGORY_IDENTITY)]
        [Description("The friendly name to display.")]
        public string name { get; set; }

        // Content
        /// <summary>
        /// What to return if String is null or Float is NaN.
        /// </summary>
        [Category(CATEGORY_CONTENT)]
        [Description("The default value to apply when no data is found or a float is NaN (Not a Number).")]
        public string defaultValue { get; set; }

        // Formatting
        /// <summary>
        /// What to split the expression with, using regex expression.
        /// </summary>
        [Category(CATEGORY_FORMATTING)]
        [DisplayName("regex split")]
        [Description("Use a regex expression to split the string after a certain length.")]
        public string regexSplit { get; set; }

        /// <summary>
        /// How many display characters until being truncated.
        /// </summary>
        [Category(CATEGORY_FORMATTING)]
        [DisplayName("max characters")]
        [Description("The maximum number of characters to display. Only valid for string types. 0 is no limit.")]
        public uint maxChars { get; set; }

        /// <summary>
        /// What to replace the truncated string with.
        /// </summary>
        [Category(CATEGORY_FORMATTING)]
        [Description("What to replace truncated characters with.")]
        public string truncatedString { get; set; }

        // CONSTRUCTOR
        public ExpressionComponent()
        {
            // libraryItems starts non-null because Equals, GetHashCode and evaluation iterate it
            // without a null check.
            libraryItems = new List<ExposedLibrary>();
            truncatedString = "...";
        }


        /// <summary>
        /// Equal when both names are non-null and match. Otherwise equal when the library items
        /// match in the same order and the expression text matches, whatever the names.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != typeof(ExpressionComponent))
            {
                return false;
            }

            ExpressionComponent compare = (ExpressionComponent)obj;

            // If our name is set and matches, the expressions are considered equal.

            if (compare.name != null && compare.name == name)
            {
                return true;
            }

            if ( compare.libraryItems.Count != libraryItems.Count )
            {
                return false;
            }

            for (int i = 0; i < compare.libraryItems.Count; i++ )
            {
                if ( !libraryItems[i].Equals(compare.libraryItems[i]) )
                {
                    return false;
                }
            }

            // Now compare our string data
            if (compare.expression == null && expression != null)
            {
                return false;
            }
            if (compare.expression != null && expression == null)
            {
                return false;
            }
            if (compare.expression == null && expression == null)
            {
                return true;
            }

            return compare.expression == expression;


        }


        public override int GetHashCode()
        {
            // Library item hashes are XORed, so their order does not change the hash. With no
            // expression, the starting value is 0.
            int hash = (this.expression != null) ? this.expression.GetHashCode() : 0;

            foreach ( var node in libraryItems)
            {
                hash ^= node.GetHashCode();
            }

            return hash;
        }

        public override string ToString()
        {
            // If the 'user text' value is not empty, return that.
            if (!String.IsNullOrEmpty(name))
            {
                return name;
            }

            // Otherwise, return the dynamic information.
            if (!String.IsNullOrEmpty(expression))
            {
                return expression;
            }

            // Fallback return value if nothing is entered.
            return "No expression.";
        }



        /// <summary>
        /// Re-links each library item to its method, then adds this component to
        /// ComponentManager.expressionsRef once, and only when both expression and name are set.
        /// Contains uses Equals above, so a component whose name matches one already listed is not
        /// added.
        /// </summary>
        public void RestoreReferences(List<MethodGroup> methods, BaseComponents component)
        {
            foreach ( ExposedLibrary item in libraryItems)
            {
                item.RestoreMethodReference(methods, component);
            }

            if ( ComponentManager.expressionsRef != null)
            {
                if ( !ComponentManager.expressionsRef.Contains(this))
                {
                    if ( !String.IsNullOrEmpty(this.expression) && !String.IsNullOrEmpty(this.name) )
                    {
                        ComponentManager.expressionsRef.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by all instances. ShutdownLua disposes it for everyone, after which Compile and
        /// EvaluateExpression skip running because they require it.
        /// </summary>
        static Lua m_lua = new Lua();
        /// <summary>
        /// Serializes the creation and teardown of environments, and access to
        /// GlobalScriptVariables, across instances and threads.
        /// </summary>
        static readonly object staticLock = new object();

        /// <summary>
        /// Returns true only when this call compiled the expression. An existing compiled chunk is
        /// kept unless recompile is set, and that case returns false. An empty expression and a
        /// disposed engine also return false.
        /// </summary>
        public bool Compile(bool recompile = false)
        {
            InitializeLuaInstance();

            if (!String.IsNullOrEmpty(expression) && m_lua != null)
            {
                if (m_compiledScript == null || !m_compiledScript.IsCompiled || recompile)
                {
                    // Compiled without options, so no debug engine is attached.
                    m_compiledScript = m_lua.CompileChunk(expression, "chunk.lua", null);
                    return m_compiledScript.IsCompiled;
                }
            }

            return false;
        }

        [XmlIgnore]
        [Browsable(false)]
        [Category(CATEGORY_CONTENT)]
        LuaChunk m_compiledScript;




        [Browsable(false)]
        ManualResetEvent m_doneEvent;

        [XmlIgnore]
        [Browsable(false)]
        public Evaluation finishedEvaluation;

        [Browsable(false)]
        public ManualResetEvent GetDoneEvent {  get { return m_doneEvent; } }

        [Browsable(false)]
        StatTracker m_statTrackerPtr;

        [Browsable(false)]
        Guinan m_guinanPtr;

        [Browsable(false)]
        object m_callingObjectPtr;

        [Browsable(false)]
        object m_metaData;

        public object GetCallingObject()
        {
            return m_callingObjectPtr;
        }

        /// <summary>
        /// Collects a MenuItem's expression components keyed by owner: the item itself for its
        /// libraryItem, and the dynamicColor or dynamicFont object for theirs when enabled. On
        /// rebuilds each environment, Off tears it down, and NoChange leaves it. A null holder
        /// gives null; any other type gives an empty dictionary.
        /// </summary>
        public static Dictionary<object, ExpressionComponent> ExtractExpressions(object holder, LuaState state = LuaState.NoChange)
        {
            // Be wary with this function as it will shutdown the 
            // lua instance. The calling function needs to accomodate
            // re-initializing them as well.

            if (holder != null)
            {
                Dictionary<object, ExpressionComponent> expressionRef = new Dictionary<object, ExpressionComponent>();

                if (holder.GetType() == typeof(MenuElement.MenuItem))
                {
                    MenuElement.MenuItem mi = (MenuElement.MenuItem)holder;

                    if (mi.libraryItem != null)
                    {
                        expressionRef[holder] = mi.libraryItem;

                        if (state == LuaState.On)
                        {
                            // Shut down first because InitializeLuaInstance does nothing while an
                            // environment exists, so this forces a fresh one.
                            mi.libraryItem.ShutdownLuaInstance();
                            mi.libraryItem.InitializeLuaInstance();
                        }
                        else if (state == LuaState.Off)
                        {
                            mi.libraryItem.ShutdownLuaInstance();
                        }
                    }

                    if (mi.dynamicColor != null && mi.dynamicColor.enable)
                    {
                        expressionRef[mi.dynamicColor] = mi.dynamicColor.expressions;

                        if (state == LuaState.On)
                        {
                            mi.dynamicColor.expressions.ShutdownLuaInstance();
                            mi.dynamicColor.expressions.InitializeLuaInstance();
                        }
                        else if (state == LuaState.Off)
                        {
                            mi.dynamicColor.expressions.ShutdownLuaInstance();
                        }
                    }

                    if (mi.dynamicFont != null && mi.dynamicFont.enable)
                    {
                        expressionRef[mi.dynamicFont] = mi.dynamicFont.expressions;
                        if (state == LuaState.On)
                        {
                            mi.dynamicFont.expressions.ShutdownLuaInstance();
                            mi.dynamicFont.expressions.InitializeLuaInstance();
                        }
                        else if (state == LuaState.Off)
                        {
                            mi.dynamicFont.expressions.ShutdownLuaInstance();
                        }
                    }
                }

                return expressionRef;
            }

            return null;
        }

        // Static method
        public static void InitializeExpressions(ExpressionComponent[] expressions)
        {
            // Null entries are skipped. The array itself must be non-null.
            foreach (ExpressionComponent expression in expressions)
            {
                if (expression != null)
                {
                    expression.InitializeLuaInstance();
                }
            }
        }

        // Static method
        public static void CloseExpressions(ExpressionComponent[] expressions)
        {
            foreach (ExpressionComponent expression in expressions)
            {
                if (expression != null)
                {
                    expression.ShutdownLuaInstance();
                }
            }
        }


        /// <summary>
        /// Evaluates on the calling thread, then signals resetEvent, so anyone waiting on it finds
        /// finishedEvaluation already set. resetEvent must be non-null.
        /// </summary>
        public void SyncScript(StatTracker statTracker, Guinan guinan, ManualResetEvent resetEvent, object callingObject = null, object metaData = null)
        {
            // sync 
            m_statTrackerPtr = statTracker;
            m_guinanPtr = guinan;
            m_callingObjectPtr = callingObject;

            // Although we're running synchronously, we still want to set the event
            m_doneEvent = resetEvent;

            // Sync
            finishedEvaluation = EvaluateExpression(statTracker, guinan, callingObject, false, metaData);

            // Manually set our event queue
            m_doneEvent.Set();
        }

        /// <summary>
        /// Stores the arguments for ThreadPoolCallback. With runSync false nothing runs here and
        /// the caller queues ThreadPoolCallback. With runSync true the evaluation runs now and the
        /// event is signaled here.
        /// </summary>
        public void AsyncScript(StatTracker statTracker, Guinan guinan, ManualResetEvent resetEvent, object callingObject = null, object metaData = null)
        {
            m_statTrackerPtr = statTracker;
            m_guinanPtr = guinan;
            m_callingObjectPtr = callingObject;
            m_metaData = metaData;

            // Now perform our leverage, passing in parameters to EvaluateExpression.

            m_doneEvent = resetEvent;

            if ( runSync )
            {
                // Weapons need to be evaluated synchronously as we want all values
                // updated BEFORE blast calculations even take place.
                // Therefore, we can just run synchronously and not utilize async functionality.

                finishedEvaluation = EvaluateExpression(statTracker, guinan, callingObject, false, metaData);
                m_doneEvent.Set();
            }
        }

        /// <summary>
        /// EvaluateExpression catches script errors itself, so this catch handles failures around
        /// it. The event is signaled there too, so waiters are released.
        /// </summary>
        public void ThreadPoolCallback( Object threadContext )
        {
            try
            {
                // Only perform this evaluation if we are not sync.
                // If we were to run sync it would have already taken place beforehand.

                // This came about as we wanted synchronous evaluation on weapons so we
                // would not need the thread pool creating and destroying overhead.

                if (!runSync)
                {

                    finishedEvaluation = EvaluateExpression(m_statTrackerPtr, m_guinanPtr, m_callingObjectPtr, false, m_metaData);
                    m_doneEvent.Set();
                }
            }
            catch ( Exception ex )
            {
                m_doneEvent.Set();
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Runs on the finalizer thread and takes staticLock to clear this instance's environment.
        /// </summary>
        ~ExpressionComponent()
        {
            ShutdownLuaInstance();
        }

        /// <summary>
        /// Types exposed to every environment as Lua packages under these names.
        /// </summary>
        static readonly Dictionary<string, Type> m_luaPackages = (new Dictionary<string, Type>() {
            { "FileManager", typeof(FileManager) },
        { "GlobalVariables", typeof(GlobalVariables) },
        { "GlobalFunctions", typeof(GlobalFunctions) },
        { "RecursionMain", typeof(RecursionMain) },
        { "Core", typeof(Core) },
        { "InMessageFlags", typeof(InMessageFlags) },
        { "Input", typeof(Input) },
        {  "TextRenderer", typeof(System.Windows.Forms.TextRenderer) }

                            });

        /// <summary>
        /// The first registration of a name wins. Only environments created afterwards see it,
        /// because packages are registered when an environment is built.
        /// </summary>
        public static void RegisterLuaPackage(string name, Type type)
        {
            if (!m_luaPackages.ContainsKey(name))
            {
                m_luaPackages.Add(name, type);
            }
        }

        /// <summary>
        /// Builds this instance's environment once. Does nothing when one already exists or the
        /// engine has been disposed.
        /// </summary>
        public void InitializeLuaInstance()
        {
            // ---------------------------------------------
            // Lua is not thread safe. Variables cannot be initialized
            // pass async boundaries, therefore assigning the values
            // to the expression would not take and cause 'NilValue' errors.
            // lock(staticLock) is prevent this and keep updating of the
            // expression pass the async boundary. I have measured the
            // performance impact and it is very negligible for nearly the
            // expected benefits of functionality.
            // ---------------------------------------------

            lock (staticLock)
            {
                // Only run if we are no already initialized the globals.
                if ( m_luaGlobals == null && m_lua != null )
                {

                    m_luaGlobals = m_lua.CreateEnvironment();

                    foreach (KeyValuePair<string, Type> keypair in m_luaPackages)
                    {
                        m_luaGlobals.RegisterPackage(keypair.Key, keypair.Value);
                    }

                    // Register debug info now.
                    m_luaGlobals["debug"] = m_debugInfo;
                }
            }
        }

        public static void ShutdownLua()
        {
            if ( m_lua != null )
            {
                // Dispose of m_lua
                m_lua.Dispose();
                m_lua = null;
            }
        }

        /// <summary>
        /// Drops the environment and debugger but keeps the compiled chunk. The next evaluation
        /// builds a new environment.
        /// </summary>
        public void ShutdownLuaInstance()
        {
            lock (staticLock)
            {
                m_luaDebugger = null;

                if ( m_luaGlobals != null )
                {
                    m_luaGlobals.Clear();
                    m_luaGlobals = null;
                }
            }
        }


        LuaCompileOptions m_luaCompileOptions = null;

        LuaStackTraceDebugger m_luaDebugger = null;

        LuaGlobal m_luaGlobals = null;

        /// <summary>
        /// Runs the expression in this instance's environment and returns the outcome. Script
        /// errors are caught into exception and logged, not thrown. On return, result always holds
        /// at least one element, and success is true only when the first result is the bool true.
        /// </summary>
        public Evaluation EvaluateExpression(StatTracker statTracker, Guinan guinan, object callingObject = null, bool debugMode = false, object metaData = null)
        {
            // As each expression will be called and instantiated through MainRenderer,
            // We can leverage initialize/shutdown lua instance to properly run on object's
            // behalf.

            InitializeLuaInstance();

            Evaluation evaluation = new Evaluation();
            if ( m_lua != null && expression != null && expression.Length > 0)
            {
                try
                {
                    // debugMode recompiles on every call with a stack trace debugger. Turning it
                    // off does not recompile while a chunk exists, so a chunk built in debug mode
                    // stays in use until Compile(true).
                    if (m_compiledScript == null || debugMode)
                    {
                        if (m_luaDebugger == null && debugMode)
                        {
                            m_luaDebugger = new LuaStackTraceDebugger();
                            m_luaCompileOptions = new LuaCompileOptions() { DebugEngine = m_luaDebugger };
                        }
                        else if (!debugMode && m_luaDebugger != null)
                        {
                            m_luaDebugger = null;
                            m_luaCompileOptions = null;
                        }

                        m_compiledScript = m_lua.CompileChunk(expression, "chunk.lua", m_luaCompileOptions);
                    }

                    // begin timer
                    // ---------------------------------------------

                    stopWatch.Restart();

                    // ---------------------------------------------

                    m_debugInfo.printStr = "";

                    // Pass whatever 'variables' we need so the scripts can 
                    // reference their parent class.

                    m_luaGlobals["this"] = callingObject;

                    // Leverage metaData, if any is in use, this should be set
                    // by the calling object prior. 'nil' is the default behavior.
                    if ( metaData != null)
                    {
                        // Set only when supplied, so metaData from an earlier call stays in the
                        // environment until it is replaced.
                        m_luaGlobals["metaData"] = metaData;
                    }


                    // Each non-null library item is bound under its ToString name. A null item
                    // leaves whatever value that name held before.
                    foreach (ExposedLibrary libraryItem in libraryItems)
                    {
                        object component = RecursionMain.GetCore().GetLibraryItem(libraryItem, statTracker, guinan);

                        //Skip setting this component to nil if invalid, we'll use lua check functions instead
                        if (component != null)
                        {
                            string key = libraryItem.ToString();

                            // If our expression is a global...
                            if (libraryItem.scoping == VariableScope.Global && component.GetType() != typeof(InputTriggers))
                            {
                                // Global-scoped items share one ScriptVariable per name across all
                                // expressions. The first registrant's variable is kept, and its
                                // current value is bound instead of the component.
                                ScriptVariable sv;

                                lock (staticLock)
                                {
                                    sv = GlobalScriptVariables.GetVariable(key);
                                    if (sv == null)
                                    {
                                        sv = libraryItem.scriptVariable;
                                        GlobalScriptVariables.AddVariable(key, sv);
                                    }
                                }

                                // now that we've established the script variable exists, assign our value
                                component = sv.Value;
                            }


                            // Apply our lib item (component) to our pseudo name.
                            m_luaGlobals[key] = component;
                        }
                    }


                    evaluation.result = m_luaGlobals.DoChunk(m_compiledScript).Values;

                    // exception is only set in the catch below, so here isValid reduces to result
                    // being non-null.
                    evaluation.isValid = evaluation.result != null && evaluation.exception == null ? true : false;

                    // If our result 0 value is a bool, set our success value to that.
                    if ( evaluation.result != null  && evaluation.result.Length > 0 )
                    {
                        if ( evaluation.result[0] is bool )
                        {
                            evaluation.success = (bool)evaluation.result[0];
                        }

                        for (int i = 0; i < evaluation.result.Length; i++)
                        {
                            if (evaluation.result[i] != null && evaluation.result[i] is string)
                            {
                                // Only string results are formatted. Numbers, bools and objects
                                // are returned as the script produced them.
                                evaluation.result[i] = ApplyFormatting((string)evaluation.result[i]);
                            }
                        }
                    }

                    // Skipped when the chunk throws, so a failed script does not write back to the
                    // shared globals.
                    ApplyGlobalVariables();

                }
                catch ( Exception ex )
                {
                    evaluation.exception = ex;
                    GlobalLog.Log("Script evaluation lead to error: " + ex.ToString() + Environment.NewLine + "Script: " + expression, false);
                }

                // ---------------------------------------------
                // End timer.
                stopWatch.Stop();
                // Measured in whole milliseconds, so runs under 1 ms report 0.
                evaluation.processingTime = stopWatch.ElapsedMilliseconds;

                // Display our debug console if the check box is not checked.
                // Only plugin components are allowed to read and alter GlobalVariables.scriptConsole
                if (GlobalVariables.scriptConsole && debugConsole.checkBox1.Checked == false)
                {
                    // Reads the console's check box, so this relies on scriptConsole being true
                    // only while the console exists.
                    DisplayDebug(name ?? expression, evaluation, m_debugInfo, Color.Black);
                }

            }

            // Make workable result in event the LUA pcall crashed or failed.
            // Since we always 'fetch' the result[] value in LUASwitchHandler,
            // we need it to not be a null value.

            if (evaluation.result == null || evaluation.result.Length == 0)
            {
                // A single null element keeps result[0] readable by callers after failures or
                // empty returns.
                evaluation.result = new object[] { null };
            }


            return evaluation;
        }

        /// <summary>
        /// Copies the value each global-scoped name holds after the run back to its shared
        /// ScriptVariable, so later expressions see the update.
        /// </summary>
        public void ApplyGlobalVariables()
        {
            foreach (ExposedLibrary item in libraryItems)
            {
                // We can only get the updated script value of our global variables
                // after evaluating the expression on this objects behalf.

                if (item.scoping == VariableScope.Global)
                {
                    string key = item.ToString();

                    lock (staticLock)
                    {
                        ScriptVariable sv = GlobalScriptVariables.GetVariable(key);
                        if (sv != null)
                        {
                            sv.Value = m_luaGlobals[key];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty input takes defaultValue. Truncation applies to the whole string before splitting,
        /// and every line gets a trailing newline. Example: 'a,,b' with regexSplit ',' splits into
        /// 'a', '', 'b', drops the empty part and returns a, newline, b, newline. An empty result
        /// with no default and no regexSplit returns a single newline; with regexSplit it returns
        /// an empty string.
        /// </summary>
        public string ApplyFormatting(string originalString)
        {
            // Check if the string length is null or empty, if so
            // check to see if we have a default value, otherwise
            // don't bother trying because some of our checks are null and
            // need the default value to display. 

            if (String.IsNullOrEmpty(originalString))
            {
                // Try to apply the set default value.
                originalString = defaultValue;

                if (originalString == null)
                {
                    originalString = "";
                }
            }

            string adjustedString = maxChars > 0 ? GlobalFunctions.TruncateString(originalString, (int)maxChars, truncatedString) : originalString;

            // Do we split the string?
            List<string> linesToProcess;

            if (!String.IsNullOrEmpty(regexSplit))
            {
                // Use our regex instead.
                linesToProcess = Regex.Split(adjustedString, regexSplit).Where(x => x.Length > 0).ToList();
            }
            else
            {
                // Just save this string as the sole list item.
                linesToProcess = new List<string>() { adjustedString };
            }

            // Render string here.
            string display = "";
            for (int i = 0; i < linesToProcess.Count; i++)
            {
                display += linesToProcess[i] + "\n";
            }

            return display;
        }

        public ExpressionComponent Clone()
        {
            // Because we utilize pointer references and embedded classes, we'll return
            // a restored copy of the referenced data.

            ExpressionComponent expression = XMLConversion.FromXML<ExpressionComponent>(XMLConversion.ToXML(this));
            // The copy comes from an XML round trip, so only serialized members carry over.
            // References are then re-linked here with no component.
            expression.RestoreReferences(GlobalVariables.gameState.groupManager.methodGroups, null);
            return expression;
        }

        /// <summary>
        /// Outcome of one run. Equals ignores exception and processingTime.
        /// </summary>
        public struct Evaluation
        {
            public object[] result { get; set; }
            public bool success { get; set; }
            public Exception exception { get; set; }
            public bool isValid { get; set; }
            public long processingTime { get; set; }


            public override bool Equals(object obj)
            {
                if ( obj == null || obj.GetType() != typeof(Evaluation))
                {
                    return false;
                }

                Evaluation compare = (Evaluation)obj;

                if ( compare.success != success || compare.isValid != isValid)
                {
                    return false;
                }

                if ( result == null && compare.result != null)
                {
                    return false;
                }

                if (compare.result == null && result != null)
                {
                    return false;
                }

                if ( compare.result == null && result == null)
                {
                    return true;
                }

                // Both arrays are non-null past the checks above.
                if ( compare.result.Length != result.Length)
                {
                    return false;
                }

                if(result != null)
                {
                    for ( int i = 0; i < result.Length; i++ )
                    {
                        if ( !GlobalFunctions.DynamicCompareObjects(result[i], compare.result[i]) )
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

        }


        /// <summary>
        /// Bound as the Lua global 'debug'. Each print call starts a new line when text already
        /// exists, and joins non-null arguments with ', '. Example: with printStr reset to an empty
        /// string, print(1, nil, 'a') gives a newline followed by '1, a'.
        /// </summary>
        public class DebugInfo
        {
            public string printStr { get; set; }

            public void print( params Object[] obj )
            {
                if ( printStr == null )
                {
                    printStr = "";
                }
                else
                {
                    printStr += "\n";
                }

                if ( obj != null )
                {
                    foreach ( var node in obj )
                    {
                        if ( node != null )
                        {
                            printStr += node.ToString() + ", ";
                        }
                    }

                    if ( printStr.EndsWith(", ") )
                    {
                        printStr = printStr.Substring(0, printStr.Length - 2);
                    }
                }
            }
        }


        public const string CATEGORY_IDENTITY = "Identity";
        public const string CATEGORY_CONTENT = "Content";
        public const string CATEGORY_FORMATTING = "Format";
    }
}
