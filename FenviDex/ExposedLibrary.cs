/*
 * Describes one binding between a script variable and a source of data: a selected type key, a
 * path of member names, a method group tracked by guid, and a script variable with a scope.
 * Property-grid attributes decide what the editor shows and what it can change. The method group
 * itself is not written to XML; only methodGuid is. So after loading, RestoreMethodReference must
 * be called to find the group again and to register global variables in GlobalScriptVariables. The
 * file also holds plain holders for component positions, component options and trigger input
 * state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Dynamic;
using System.Text;
using System.Xml.Serialization;
using Polenter.Serialization;

namespace FenviDex
{
	[Serializable]
	public class ExposedLibrary
	{
		/// <summary>
		/// Maps the names stored in selectedType to the type behind each one; GenerateVariableName
		/// checks selectedType against the "GameState" key.
		/// </summary>
		public static Dictionary<string, Type> exposedData = new Dictionary<string, Type>()
		{
			{"GameState", typeof(KeyValuePair<MethodGroup, MethodStreakGroupTracking>) },
			{"TrackedPlayer", typeof(Player) },
			{"SessionStats", typeof(StatTracker.SessionStats) },
			{"EventLogs", typeof(ExpandoObject) },
			{"CoreClasses", typeof(BindingCoreClasses) }
		};

        //CATEGORIES:
        public const string CATEGORY_IDENTITY = "Identity";
        public const string CATEGORY_CONTENT = "Content";
        public const string CATEGORY_INPUT = "Input";
        public const string CATEGORY_FORMATTING = "Format";

        //Objects:
        [Browsable(false), Category(CATEGORY_IDENTITY), DisplayName("Type"), ReadOnly(true)]
		public string selectedType { get; set; }

		[Browsable(false), Category(CATEGORY_IDENTITY), DisplayName("Property"), ReadOnly(true)]
		public string[] selectedProperties { get; set; }

		[XmlIgnore]
		[Browsable(false)]
		public MethodGroup selectedMethodGroup { get; set; }

		[Browsable(false)]
		public Guid methodGuid { get; set; }

		[Category(CATEGORY_CONTENT), DisplayName("Game State")]
		[Editor(typeof(MethodGroupEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[XmlIgnore]
		[Description("The method to use on Game State type.")]
		public object MethodDisplay
		{
			get
			{ return this.selectedMethodGroup != null ? this.selectedMethodGroup.ToString() : null; }
			set
			{
				// The value is cast directly, so anything that is not a MethodGroup throws. Null
				// clears the group and sets methodGuid to Guid.Empty. Keeping methodGuid in step
				// here is what lets the choice survive saving, because selectedMethodGroup itself
				// is XmlIgnore.
				this.selectedMethodGroup = (MethodGroup)value;
				this.methodGuid = ( this.selectedMethodGroup != null ) ? this.selectedMethodGroup.guid : Guid.Empty;
			}
		}

		[Browsable(false), Category(CATEGORY_CONTENT), DisplayName("Local Variable")]
		public ScriptVariable scriptVariable { get; set; }

		[Browsable(false), Category(CATEGORY_CONTENT), DisplayName("Scoping Type")]
		public VariableScope scoping { get; set; }

		[Category(CATEGORY_IDENTITY), DisplayName("Variable Name"), Description("Used to identify the variable in scripts.")]
		public string variableName { get; set; }

		[Category(CATEGORY_CONTENT), DisplayName("Reset on Each Run"), Description("The program will reload the variable on each execution regardless of scope.")]
		public bool resetOnScriptRun { get; set; } 

		#region Methods

		/// <summary>
		/// Joins the path segments in order. A segment containing "(" is a call and gets ":", and
		/// any other segment gets ".". For example, {"Stats","Count()"} gives ".Stats:Count()". A
		/// null or empty path gives "".
		/// </summary>
		public string GetExecutionTree()
		{
			StringBuilder retLocation = new StringBuilder();
			if(this.selectedProperties != null && this.selectedProperties.Length > 0)
				foreach(string path in this.selectedProperties)
				{
					if(path.Contains("("))
						retLocation.Append(":" + path);
					else
						retLocation.Append("." + path);
				}
			return retLocation.ToString();
		}

		public void GenerateVariableName()
		{
			// In primitive scope the binding names itself. It uses the method group name for
			// "GameState", and otherwise the type key. Then it lowers the first character and
			// strips whitespace. For example, "GameState" becomes "gameState", and a group named
			// "Win Streak" becomes "winStreak". The source text must be non-empty, because
			// indexing [0] throws on "".
			if(this.scoping == VariableScope.Primitive)
			{
				if(this.selectedType == "GameState" && this.selectedMethodGroup != null && !string.IsNullOrEmpty(this.selectedMethodGroup.name))
					this.variableName = this.selectedMethodGroup.name;
				else
					this.variableName = this.selectedType.ToString();
				this.variableName = char.ToLowerInvariant(this.variableName[0]) + ( this.variableName.Length > 1 ? this.variableName.Substring(1) : "" );
				this.variableName = System.Text.RegularExpressions.Regex.Replace(this.variableName, @"\s+", "");
			}
			else if(this.scriptVariable != null)
			{
				// In other scopes only the script variable is renamed, and this.variableName is
				// left untouched. The name comes from the value's runtime type name, or from the
				// scope name when there is no value.
				this.scriptVariable.variableName = ( this.scriptVariable.Value != null ) ? this.scriptVariable.Value.GetType().Name : this.scoping.ToString();
				this.scriptVariable.variableName = char.ToLowerInvariant(this.scriptVariable.variableName[0]) + ( this.scriptVariable.variableName.Length > 1 ? this.scriptVariable.variableName.Substring(1) : "" );
				this.scriptVariable.variableName = System.Text.RegularExpressions.Regex.Replace(this.scriptVariable.variableName, @"\s+", "");
			}
		}

		public void RestoreMethodReference(List<MethodGroup> methods, BaseComponents component)
		{
			if(methods != null)
				this.selectedMethodGroup = methods.Find(o => { return Object.Equals(this.methodGuid, o.guid); });
			// Only global variables with a name join the shared registry, and the name is the
			// registry key.
			if(this.scoping == VariableScope.Global && this.scriptVariable != null && this.scriptVariable.variableName != null)
			{
				if(this.scriptVariable.references.Contains(this) == false)
					this.scriptVariable.references.Add(this);
				if(this.scriptVariable.componentReferences.Contains(component) == false)
					this.scriptVariable.componentReferences.Add(component);
				// If another binding already registered a variable under this name, that shared
				// instance is kept. This binding and its component are then recorded on it too, so
				// every binding with the same global name points at one registry entry.
				ScriptVariable existingScriptVar = GlobalScriptVariables.GetVariable(this.scriptVariable.variableName);
				if(existingScriptVar == null)
				{
					GlobalScriptVariables.AddVariable(this.scriptVariable.variableName, this.scriptVariable);
					existingScriptVar = this.scriptVariable;
				}
				if(existingScriptVar.references.Contains(this) == false)
					existingScriptVar.references.Add(this);
				// A null component is skipped here and is not added to the shared variable's list.
				if(component != null && existingScriptVar.componentReferences.Contains(component) == false)
					existingScriptVar.componentReferences.Add(component);
			}
			return;
		}

		#endregion Methods

		#region Overrides

		public override int GetHashCode()
		{
			// Without a selected type only methodGuid counts. Otherwise the hashes of the type
			// key, each path segment, the script variable (guid-based) and methodGuid are combined
			// with XOR. The order of path segments therefore does not change the result, while
			// Equals does compare them in order.
			if(this.selectedType == null)
			{
				return this.methodGuid.GetHashCode();
			}
			int hCode = selectedType.GetHashCode();
			if(this.selectedProperties != null)
				hCode = this.selectedProperties.Aggregate(hCode, (current, t) => current ^ t.GetHashCode());
			if(this.scriptVariable != null)
				hCode = hCode ^ this.scriptVariable.GetHashCode();
			return hCode ^ this.methodGuid.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Only an exact ExposedLibrary counts, so instances of derived classes are never equal
			// to this one.
			if(obj.GetType() != typeof(ExposedLibrary))
				return false;
			ExposedLibrary exLib = (ExposedLibrary)obj;
			// A null path equals only another null path. When both are null, the remaining fields
			// decide.
			if(this.selectedProperties == null && exLib.selectedProperties != null || this.selectedProperties != null && exLib.selectedProperties == null)
				return false;
			else if(this.selectedProperties != null) //both are NOT NULL; with both null, the other fields decide
			{
				if((exLib.selectedProperties != null && this.selectedProperties.Length != exLib.selectedProperties.Length))
					return false;
				// Segments are compared position by position, so the same names in a different
				// order are not equal.
				if(this.selectedProperties.Where((t, i) => t.Equals(exLib.selectedProperties[i]) == false).Any())
					return false;
			}
			// scriptVariable is compared with ==, which ScriptVariable does not overload. So this
			// is reference identity, not the guid comparison in ScriptVariable.Equals.
			return (exLib.selectedType == this.selectedType && exLib.scriptVariable == this.scriptVariable && Object.Equals(exLib.methodGuid, this.methodGuid) && exLib.variableName == this.variableName);
		}

		public string GetVariableTypeAsString()
		{
			string retValue = null;
			// In primitive scope the result is the type key text, such as "GameState", not a CLR
			// type name. Otherwise it is the runtime type name of the variable's value, or null
			// when there is no value.
			if(this.scoping == VariableScope.Primitive)
				retValue = this.selectedType.ToString();
			else if(this.scriptVariable != null && this.scriptVariable.Value != null)
				retValue = this.scriptVariable.Value.GetType().Name;
			return retValue;
		}

		public override string ToString()
		{
			string retValue = null;
			// Gives the name shown for the binding, falling back to "No Name" when neither name is
			// available.
			if(this.scoping == VariableScope.Primitive)
				retValue = this.variableName;
			else if(this.scriptVariable != null && this.scriptVariable.variableName != null)
				retValue = this.scriptVariable.variableName;
			else
				retValue = "No Name";
			return retValue;
		}
		#endregion Overrides
	}

    /// <summary>
    /// Plain holder for a 2D position and three rotation angles.
    /// </summary>
    public class PositionComponents
    {
        public PositionComponents()
        {}
        public float x { get; set; }
        public float y { get; set; }
        public float xRotate { get; set; }
        public float yRotate { get; set; }
        public float zRotate { get; set; }
    }

    public class ComponentExposedOptions
    {
        /// <summary>
        /// A new options object starts with empty collections and is enabled and installed, so it
        /// is active without further setup.
        /// </summary>
        public ComponentExposedOptions()
        {
            // Positions are keyed by a 16-bit number.
            this.positions = new XmlDictionary<Int16, PositionComponents>();
            this.variables = new List<ScriptVariable>();
            this.enabled = true;
            this.installed = true;
        }
        public XmlDictionary<Int16, PositionComponents> positions { get; set; }
        public List<ScriptVariable> variables { get; set; }
        public bool enabled { get; set; }
        public bool installed { get; set; }
        public string uniquePath { get; set; }
    }

	public class ComponentTriggerInformation
	{
		public List<Guid> guids {get; set;}

		[XmlIgnore]
		public InputTriggers registeredInputKeyRef { get; set; }
		[XmlIgnore]
		public InputTriggers registeredInputComponentInputRef { get; set; }
		[XmlIgnore]
		public TriggerConditionsManager registeredTriggersKeyRef { get; set; }

		/// <summary>
		/// Copies stateChange and isPressed from the trigger registered by key into the component's
		/// own trigger. Nothing happens unless both references are set. Because both are XmlIgnore,
		/// they must be assigned again after loading before this has any effect.
		/// </summary>
		public void SetOriginalComponentValues()
		{
			if(this.registeredInputComponentInputRef != null && this.registeredInputKeyRef != null)
			{
				this.registeredInputComponentInputRef.stateChange = this.registeredInputKeyRef.stateChange;
				this.registeredInputComponentInputRef.isPressed = this.registeredInputKeyRef.isPressed;
			}
		}
    }

}
