/*
 * Defines script variables: named values with a guid identity, a string form for the property
 * grid, and an object payload in objectValue. Primitive and numeric values are wrapped in a
 * PrimitiveType, and Value unwraps them. Typed subclasses carry colors, fonts, input triggers,
 * image paths and sound paths. ChooseDynamicFromType picks the subclass for a type and asks the
 * plugin manager about any type it does not know. GlobalScriptVariables is a lock-guarded registry
 * keyed by variable name, which ExposedLibrary.RestoreMethodReference fills for global bindings.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using FenviDex;

namespace FenviDex
{
	public static class GlobalScriptVariables
	{
		/// <summary>
		/// Keyed by variable name, so at most one variable exists per name.
		/// </summary>
		private static readonly ObservableDictionary<string, ScriptVariable> m_variables = new ObservableDictionary<string, ScriptVariable>();
		private static readonly object m_syncLock = new object();

		public static ObservableDictionary<string, ScriptVariable> variables
		{
			get
			{ return m_variables; }
		}

		/// <summary>
		/// This is the same object the methods below lock on. Callers that enumerate variables
		/// directly can lock it to keep out concurrent adds and removes.
		/// </summary>
		public static object Lock
		{
			get
			{ return m_syncLock; }
		}

		public static bool RemoveVariable(string key)
		{
			lock(m_syncLock)
				return m_variables.Remove(key);
		}

		public static bool AddVariable(string key, ScriptVariable value)
		{
			lock(m_syncLock)
			{
				// When the name is taken the existing entry is kept and false is returned, so a
				// duplicate never replaces the original.
				if(m_variables.ContainsKey(key) == true) //Variable already exists! DO NOT Allow it to be created more than once!
				{ return false;
				}
				m_variables.Add(key, value);
				return true;
			}
		}

		public static ScriptVariable GetVariable(string key)
		{
			ScriptVariable retValue = null;
			lock(m_syncLock)
				m_variables.TryGetValue(key, out retValue);
			return retValue;
		}
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable]
	public class ColorVariable : ScriptVariable
	{
		public ColorVariable()
		{ }

		/// <summary>
		/// Each typed subclass follows the same pattern. It copies the base fields, including the
		/// guid, then puts a fresh default value in place when the copied value is missing or of
		/// another type.
		/// </summary>
		public ColorVariable(ScriptVariable baseVar)
		{
			this.SetBaseValues(baseVar);
			if(this.Value == null || this.Value.GetType() != typeof(XmlColor))
				this.Value = new XmlColor();
		}

		[XmlElement(Type = typeof(XmlColor)), XmlIgnore]
		public System.Drawing.Color color
		{
			// Casts objectValue straight to XmlColor. The setter stores a new XmlColor built from
			// the Color rather than the Color itself.
			get
			{ return ((XmlColor)this.objectValue).ToColor(); }
			set
			{ this.objectValue = new XmlColor(value); }
		}

        /// <summary>
        /// Hidden from the grid, because the value is edited through the typed property instead.
        /// </summary>
        [Browsable(false)]
        public override string stringValue { get => base.stringValue; set => base.stringValue = value; }
    }

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable]
	[XmlInclude(typeof(XmlFont))]
	public class FontVariable : ScriptVariable
	{
		public FontVariable()
		{ }

		public FontVariable(ScriptVariable baseVar)
		{
			this.SetBaseValues(baseVar);
			if(this.Value == null || this.Value.GetType() != typeof(XmlFont))
				this.Value = new XmlFont();
		}

		[XmlIgnore]
		public System.Drawing.Font font
		{
			// Reads the Font held by the stored XmlFont. The setter wraps the given Font in a new
			// XmlFont.
			get
			{ return ((XmlFont)this.objectValue).font; }
			set
			{ this.objectValue = new XmlFont(value); }
		}

        [Browsable(false)]
        public override string stringValue { get => base.stringValue; set => base.stringValue = value; }
    }

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable]
	public class InputTriggerVariable : ScriptVariable
	{

		public InputTriggerVariable()
		{ }

		public InputTriggerVariable(ScriptVariable baseVar)
		{
			this.SetBaseValues(baseVar);
			if(this.Value == null || this.Value.GetType() != typeof(InputTriggers))
				this.Value = new InputTriggers();
		}

		public InputTriggers inputTrigger
		{
			// Goes through Value rather than objectValue. For a non-primitive object both hold the
			// same reference.
			get
			{ return (InputTriggers)this.Value; }
			set
			{ this.Value = value; }
		}

        [Browsable(false)]
        public override string stringValue { get => base.stringValue; set => base.stringValue = value; }
    }

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable]
	public class ImagePathVariable : ScriptVariable
	{
		public ImagePathVariable()
		{ }

		public ImagePathVariable(ScriptVariable baseVar)
		{
			this.SetBaseValues(baseVar);
			if(this.Value == null || this.Value.GetType() != typeof(ImagePath))
				this.Value = new ImagePath();
		}

		public ImagePath imagePath
		{
			get
			{ return (ImagePath)this.Value; }
			set
			{ this.Value = value; }
		}

        [Browsable(false)]
        public override string stringValue { get => base.stringValue; set => base.stringValue = value; }
    }

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable]
	public class SoundPathVariable : ScriptVariable
	{
		public SoundPathVariable()
		{ }

		public SoundPathVariable(ScriptVariable baseVar)
		{
			this.SetBaseValues(baseVar);
			if(this.Value == null || this.Value.GetType() != typeof(SoundPath))
				this.Value = new SoundPath();
		}

		public SoundPath soundPath
		{
			get
			{ return (SoundPath)this.Value; }
			set
			{ this.Value = value; }
		}

        [Browsable(false)]
        public override string stringValue { get => base.stringValue; set => base.stringValue = value; }
    }

	/// <summary>
	/// Wraps one primitive value together with a tag naming its type. The typed fields are
	/// XmlIgnore, so what gets saved is objectValue and objType.
	/// </summary>
	[Serializable]
	public class PrimitiveType : ScriptVariable
	{
		[XmlIgnore]
		public char objChar { get; set; }
		[XmlIgnore]
		public bool objBool { get; set; }
		[XmlIgnore]
		public Int32 objInt32 { get; set; }
		[XmlIgnore]
		public UInt32 objUint32 { get; set; }
		[XmlIgnore]
		public Int64 objInt64 { get; set; }
		[XmlIgnore]
		public UInt64 objUint64 { get; set; }
		[XmlIgnore]
		public Single objSingle { get; set; }
		[XmlIgnore]
		public Double objDouble { get; set; }
		public PrimitiveTypes objType { get; set; }

		public Type GetObjectType()
		{
			// Maps the tag to its CLR type, and returns null for any tag not listed.
			switch(this.objType)
			{
				case PrimitiveTypes.Bool:
					return typeof(bool);
				case PrimitiveTypes.Char:
					return typeof(char);
				case PrimitiveTypes.Int32:
					return typeof(Int32);
				case PrimitiveTypes.Uint32:
					return typeof(UInt32);
				case PrimitiveTypes.Int64:
					return typeof(Int64);
				case PrimitiveTypes.UInt64:
					return typeof(UInt64);
				case PrimitiveTypes.Single:
					return typeof(Single);
				case PrimitiveTypes.Double:
					return typeof(Double);
			}
			return null;
		}

		public object GetObject()
		{
			// A stored objectValue wins. Only when it is null does the typed field matching the
			// tag supply the value. SetObject never writes those fields, so they keep whatever was
			// set on them directly.
			if(this.objectValue != null)
				return this.objectValue;
			switch(this.objType)
			{
				case PrimitiveTypes.Bool:
					return this.objBool;
				case PrimitiveTypes.Char:
					return this.objChar;
				case PrimitiveTypes.Int32:
					return this.objInt32;
				case PrimitiveTypes.Uint32:
					return this.objUint32;
				case PrimitiveTypes.Int64:
					return this.objInt64;
				case PrimitiveTypes.UInt64:
					return this.objUint64;
				case PrimitiveTypes.Single:
					return this.objSingle;
				case PrimitiveTypes.Double:
					return this.objDouble;
			}
			return null;
		}

		public void SetObject(object obj, Type tOverride=null)		
		{
			// The value is converted to the override type when one is given, otherwise to its own
			// type. For example, SetObject(5L, typeof(int)) stores int 5 and sets the tag to
			// Int32. A value that does not fit the target type throws during conversion. Types
			// outside the list leave the tag unchanged.
			Type objType = tOverride ?? obj.GetType();
			this.objectValue = Convert.ChangeType(obj, objType);
			if(objType == typeof(bool))
				this.objType = PrimitiveTypes.Bool;
			else if(objType == typeof(char))
				this.objType = PrimitiveTypes.Char;
			else if(objType == typeof(Int32))
				this.objType = PrimitiveTypes.Int32;
			else if(objType == typeof(UInt32))
				this.objType = PrimitiveTypes.Uint32;
			else if(objType == typeof(Int64))
				this.objType = PrimitiveTypes.Int64;
			else if(objType == typeof(UInt64))
				this.objType = PrimitiveTypes.UInt64;
			else if(objType == typeof(Single))
				this.objType = PrimitiveTypes.Single;
			else if(objType == typeof(Double))
				this.objType = PrimitiveTypes.Double;
		}
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Serializable]
	[XmlInclude(typeof(PrimitiveType))]
	[XmlInclude(typeof(ColorVariable))]
	[XmlInclude(typeof(FontVariable))]
	[XmlInclude(typeof(InputTriggerVariable))]
	public class ScriptVariable
	{
		/// <summary>
		/// Bindings that use this variable. These are not saved, and are rebuilt by
		/// ExposedLibrary.RestoreMethodReference after loading.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public List<ExposedLibrary> references = new List<ExposedLibrary>();
		[XmlIgnore, Browsable(false)]
		public List<BaseComponents> componentReferences = new List<BaseComponents>();

		public ScriptVariable()
		{
			// Every new variable gets its own identity, which Equals and GetHashCode rely on.
			this.guid = Guid.NewGuid();
		}

		public ScriptVariable(ScriptVariable baseVar)
		{
			this.SetBaseValues(baseVar);
			// The source's guid is kept, so the copy equals its source. A new guid is made only
			// when none was copied, for example when baseVar is null.
			if(this.guid == Guid.Empty)
				this.guid = Guid.NewGuid();
		}

		/// <summary>
		/// Holds either a PrimitiveType wrapper or the object itself.
		/// </summary>
		[Browsable(false)]
		public object objectValue { get; set; }


		/// <summary>
		/// DO NOT USE THIS TO CHECK TYPE OF VARIABLE FROM PLUGINS!
		/// </summary>
		public Type GetValueType()
		{
			// Reports the wrapped primitive's tagged type instead of PrimitiveType, or null when
			// there is no value.
			if(this.objectValue != null && this.objectValue.GetType() == typeof(PrimitiveType))
				return ((PrimitiveType)this.objectValue).GetObjectType();
			else
				return this.objectValue?.GetType();
		}

		[Browsable(false)]
		[XmlIgnore]
		public object Value
		{
			get
			{
				// Unwraps a PrimitiveType. If the wrapper's own objectValue is still null, the
				// value came from its typed fields. It is written back through SetObjectValue so
				// that objectValue and stringValue are filled before the variable is saved.
				if(this.objectValue != null && this.objectValue.GetType() == typeof(PrimitiveType))
				{
					object internalObj = ((PrimitiveType)this.objectValue).GetObject();
					if(((PrimitiveType)this.objectValue).objectValue == null)
						this.SetObjectValue(internalObj); //Save information for generation of XML presets!
					return internalObj;
				}
				else
				{ return this.objectValue; }
			}
			set
			{ this.SetObjectValue(value); }
		}

		private void SetObjectValue(object value)
		{
			// Primitive and numeric values are stored in a PrimitiveType, and every other value,
			// including null, is stored as is.
			if(value != null && ( value.GetType().IsPrimitive || value.GetType().IsNumeric() ))
			{
				PrimitiveType castedObj = this.objectValue as PrimitiveType;
				if(castedObj != null)
				{
					Type objType = null;
					// An existing wrapper keeps its type. For example, assigning int 3 to a
					// variable holding a Double stores 3.0, and the variable stays Double. The tag
					// is the fallback when the wrapper has no value to read a type from.
					if(castedObj.GetObject() == null)
						objType = ((PrimitiveType)this.objectValue).GetObjectType();
					else
						objType = castedObj.GetObject().GetType();
					castedObj.SetObject(value, objType);
				}
				else
				{
					// With no wrapper yet, the value's own type decides the tag.
					this.objectValue = new PrimitiveType();
					((PrimitiveType)this.objectValue).SetObject(value);
				}
				// The text shown in the grid is refreshed only on the primitive path. Other values
				// leave stringValue as it was.
				if(this.objectValue != null)
					this.stringValue = this.Value?.ToString();
			}
			else
			{ this.objectValue = value; }
		}

		[DisplayName("Variable Name")]
		public string variableName { get; set; }

		[DisplayName("Value")]
		public virtual string stringValue { get; set; }

		[Browsable(false)]
		public Guid guid { get; set; }
		
		[Browsable(false)]
		public string displayName { get; set; }

		[Browsable(false)]
		public bool exposeToUser { get; set; }
		[Browsable(false)]
		public string toolTip { get; set; }
		[DisplayName("Remove on Shutdown")]
		public virtual bool removeOnShutdown { get; set; }

		public void SetBaseValues(ScriptVariable script)
		{
			// A null source changes nothing. Only the display name, name, guid, string form and
			// value are copied. The value goes through SetObjectValue, so a primitive gets a new
			// wrapper of this instance's own rather than sharing the source's.
			if(script != null)
			{
				this.displayName = script.displayName;
				this.variableName = script.variableName;
				this.guid = script.guid;
				this.stringValue = script.stringValue;
				this.Value = script.Value;
			}
		}

		public override string ToString()
		{
			// Falls back to the type name when the variable has no name.
			if(this.variableName != null && !string.IsNullOrEmpty(this.variableName))
				return this.variableName;
			return base.ToString();
		}

		public ScriptVariable Clone(bool keepGuid=false, bool clearReferences=true)
		{
			// The copy is made by writing to XML and reading it back, so only saved members
			// survive. The reference lists are XmlIgnore, so they come back empty.
			ScriptVariable templateVar = XMLConversion.FromXML<ScriptVariable>(XMLConversion.ToXML<ScriptVariable>(this));
			// A fresh guid is used unless keepGuid is set, so by default the clone is not equal to
			// its source.
			if(!keepGuid)
				templateVar.guid = Guid.NewGuid();
			if(clearReferences)
				templateVar.references.Clear();
			return templateVar;
		}

		public bool CompareTypes(ScriptVariable otherVar)
		{
			// Anything that is not a ScriptVariable or a subclass of it is rejected.
			if(otherVar == null || ( otherVar.GetType().IsSubclassOf(typeof(ScriptVariable)) == false && otherVar.GetType() != typeof(ScriptVariable) ))
				return false;
			if(this.variableName == otherVar.variableName && this.displayName == otherVar.displayName && Object.Equals(this.guid, otherVar.guid))
				return ( this.Value?.GetType() == otherVar.Value?.GetType() ) ? true : false;
			else
				return false;
		}

		public override bool Equals(object obj)
		{
			if(obj == null || ( obj.GetType().IsSubclassOf(typeof(ScriptVariable)) == false && obj.GetType() != typeof(ScriptVariable) ))
				return false;
			ScriptVariable castedObj = (ScriptVariable)obj;
			// Equality is by guid alone, so two variables with different values but the same guid
			// are equal. GetHashCode uses the same guid to match.
			return Object.Equals(this.guid, castedObj.guid);
		}

		public override int GetHashCode()
		{
			return this.guid.GetHashCode();
		}


		#region STATIC METHODS

		public static ScriptVariable ChooseDynamicFromType(Type dynamicTypeCheck, ScriptVariable scriptVariable)
		{
			if(dynamicTypeCheck != null)
			{
				// Known wrapper types get their typed subclass, built from the given variable with
				// its guid and values kept.
				if(dynamicTypeCheck == typeof(InputTriggers))
					scriptVariable = new InputTriggerVariable(scriptVariable);
				else if(dynamicTypeCheck == typeof(XmlColor))
					scriptVariable = new ColorVariable(scriptVariable);
				else if(dynamicTypeCheck == typeof(XmlFont))
					scriptVariable = new FontVariable(scriptVariable);
				else if(dynamicTypeCheck == typeof(ImagePath))
					scriptVariable = new ImagePathVariable(scriptVariable);

				else
				{
					//PLUGINS NEW USAGE
					ScriptVariable oldScriptVar = scriptVariable;
					// Any other type is offered to the plugin manager. A null result, or the same
					// instance handed back, falls back to a plain ScriptVariable copy.
					scriptVariable = GlobalVariables.pluginManager.ChooseDynamicScriptVariableFromType(dynamicTypeCheck, scriptVariable);
					//DOUBLE CHECK TO MAKE SURE NO ISSUES OCCURED
					if(scriptVariable == null || object.ReferenceEquals(scriptVariable, oldScriptVar))
						scriptVariable = new ScriptVariable(oldScriptVar);
				}
			}
			else if(scriptVariable == null || scriptVariable.GetType() != typeof(ScriptVariable))
			{
				scriptVariable = new ScriptVariable(scriptVariable);
			}

			return scriptVariable;
		}

		#endregion

	}
}
