/*
 * Gathers helpers used across the program: reflection helpers that list properties and search
 * object graphs, WinForms helpers that wire mouse handlers, suspend layout or turn on double
 * buffering down a control tree, wrappers that run UI work through Control.Invoke, and
 * FileManager, which resolves assemblies and loads objects from memory, disk or embedded
 * resources. FileManager.binarySettings is built once during static initialization, and every
 * SharpSerializer created here uses it, so files are written and read with the same Burst mode and
 * string hooks. InitializeFileManager registers the assembly-resolve handler, and only its first
 * call has any effect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Data;
using System.Drawing;
using MetroFramework.Controls;
using MetroFramework;
using System.Reflection;
using Polenter.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using System.Globalization;

namespace FenviDex
{
	public static class ObjectExtensions
	{
		/// <summary>
		/// Depth budget given to recursion into dictionary keys and values and list items in
		/// GetObjectsOfType; it replaces the caller's remaining budget rather than continuing it.
		/// </summary>
		private static int defaultStackCheck = 3;

		/// <summary>
		/// Returns the public instance properties of the runtime type that carry no
		/// BrowsableAttribute at all, so a property marked with Browsable(true) or Browsable(false)
		/// is left out. A null receiver returns null, not an empty list.
		/// </summary>
		public static List<PropertyInfo> GetProperties(this Object self)
		{
			if (self == null)
			{
				return null;
			}

			List<PropertyInfo> piList = new List<PropertyInfo>();
			piList.AddRange(
				self.GetType()
				.GetProperties(BindingFlags.Instance | BindingFlags.Public)
				.Where(pi => !Attribute.IsDefined(pi, typeof(BrowsableAttribute))).ToList()
			);
			return piList;
		}

		public static string GetDisplayName(this PropertyInfo info)
		{
			if (info == null)
			{
				return null;
			}
			object[] objs = info.GetCustomAttributes(typeof(DisplayNameAttribute), true);
			// Uses the first DisplayNameAttribute found, inherited ones included, and falls back
			// to the property name when there is none.
			return (objs != null && objs.Length > 0) ? (objs[0] as DisplayNameAttribute)?.DisplayName : info.Name;
		}

		/// <summary>
		/// Walks an object graph through readable, non-indexed properties and collects each reached
		/// object whose runtime type equals type exactly, so subclasses don't match. checkedObjects
		/// is shared by the whole walk and, through List.Contains, stops cycles and repeat visits.
		/// An exception at one level, such as a throwing getter, ends that level and returns what
		/// it has collected so far.
		/// </summary>
		public static List<object> GetObjectsOfType(this object self, Type type, int stackCheck = 3, List<object> checkedObjects = null)
		{
			List<object> objects = new List<object>();
			// Post-decrement: with the default 3, the root runs with 2 left, a child with 1 and a
			// grandchild with 0, so its own property children get 0 and return empty, giving three
			// levels of plain property recursion.
			if (stackCheck-- <= 0)
			{
				return objects;
			}
			try
			{
				if (checkedObjects == null)
				{
					checkedObjects = new List<object>();
				}
				if (self != null)
				{
					Type currType = self.GetType();
					// The walk is skipped when the searched type is Assembly or derives from it,
					// when self is itself a runtime Type object, or when
					// GlobalFunctions.IsTypeSystem reports the current type.
					if (!typeof(Assembly).IsAssignableFrom(type) && currType != typeof(Type).GetType() && !GlobalFunctions.IsTypeSystem(currType))
					{
						if (checkedObjects.Contains(self))
						{
							return objects;
						}
						checkedObjects.Add(self);
						// A match is still scanned further, so matches nested under it are
						// collected as well.
						if (currType == type)
						{
							objects.Add(self);
						}
						else if (currType.IsPrimitive)
						{
							return objects;
						}
						List<PropertyInfo> propInfos = new List<PropertyInfo>(self.GetType().GetProperties());
						foreach (PropertyInfo propInfo in propInfos)
						{
							// Skips write-only, indexed, primitive and string-typed properties,
							// and any property named LoadedBitmap.
							if (!propInfo.CanRead || propInfo.GetIndexParameters().Length > 0 || propInfo.PropertyType.IsPrimitive || typeof(string).IsAssignableFrom(propInfo.PropertyType) || propInfo.Name == "LoadedBitmap")
							{
								continue;
							}
							object val = propInfo.GetValue(self, null);
							System.Collections.IDictionary idic = val as System.Collections.IDictionary;
							if (idic != null)
							{
								// Keys and values each recurse with a fresh defaultStackCheck
								// budget. In the key loop, the first non-null primitive key of
								// another type ends the loop; in the value loop, the first null
								// value or such a primitive value ends it.
								foreach (object k in idic.Keys)
								{
									if (k != null && k.GetType() != type && k.GetType().IsPrimitive)
									{
										break;
									}
									objects.AddRange(GetObjectsOfType(k, type, defaultStackCheck, checkedObjects));
								}
								foreach (object v in idic.Values)
								{
									if (v == null || (v.GetType() != type && v.GetType().IsPrimitive))
									{
										break;
									}
									objects.AddRange(GetObjectsOfType(v, type, defaultStackCheck, checkedObjects));
								}
								continue;
							}
							System.Collections.IList ilist = val as System.Collections.IList;
							if (ilist != null)
							{
								// As with dictionary values, the first null item or primitive item
								// of another type ends the loop.
								foreach (object x in ilist)
								{
									if (x == null || (x.GetType() != type && x.GetType().IsPrimitive))
									{
										break;
									}
									objects.AddRange(GetObjectsOfType(x, type, defaultStackCheck, checkedObjects));
								}
								continue;
							}
							// Only plain property values recurse with the decremented budget, so
							// only property chains use up depth.
							objects.AddRange(GetObjectsOfType(val, type, stackCheck, checkedObjects));
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return objects;
		}

		/// <summary>
		/// Calls ToString on each element in enumeration order, which flattens a multidimensional
		/// array row by row; a null element throws NullReferenceException.
		/// </summary>
		public static List<string> ToStringList(this Array array)
		{
			if (array == null)
			{
				return null;
			}
			List<string> strList = new List<string>();

			foreach (object o in array)
			{
				strList.Add(o.ToString());
			}
			return strList;
		}
	}

	public static class NumericUpDownExtension
	{
		/// <summary>
		/// Clamps into Minimum to Maximum, so setting Value can't throw
		/// ArgumentOutOfRangeException. Example: Minimum 0, Maximum 10 and desired 15 give 10.
		/// </summary>
		public static void SetToRange(this NumericUpDown num, decimal desiredValue)
		{
			if (desiredValue < num.Minimum)
			{
				num.Value = num.Minimum;
			}
			else if (desiredValue > num.Maximum)
			{
				num.Value = num.Maximum;
			}
			else
			{
				num.Value = desiredValue;
			}
		}
	}

	public static class FormExtensions
	{
		/// <summary>
		/// Has the same signature as TSAddControlToPanel, so that method can invoke itself again on
		/// the UI thread.
		/// </summary>
		delegate void AddControlToPanelCallback(Form form, Panel panel, GUIModCompactView progress);

		public static void RemoveEvent(this Control control, string eventType)
		{
			// eventType must name a non-public static event-key field on Control, or keyField is null
			// and this throws. All handlers stored under that key are removed at once.
			var keyField = typeof(Control).GetField(eventType, BindingFlags.Static | BindingFlags.NonPublic);
			var key = keyField.GetValue(control);
			// Events is a protected Component property, so it is read through reflection on the
			// runtime type.
			var events = control.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control, null);
			var handlers = (EventHandlerList)events;
			handlers.RemoveHandler(key, handlers[key]);
		}

		/// <summary>
		/// Returns null for a null item and for any item whose Owner is not a ContextMenuStrip, for
		/// example an item owned by a drop-down submenu.
		/// </summary>
		public static Control GetSourceControl(this ToolStripItem menuItem)
		{
			if (menuItem != null)
			{
				ContextMenuStrip cm = menuItem.Owner as ContextMenuStrip;
				if (cm != null)
				{
					return cm.SourceControl;
				}
			}
			return null;
		}

		/// <summary>
		/// Subscribes handler on the control and, depth first, on every descendant; an ignored
		/// control is skipped along with its whole subtree. Calling twice subscribes twice, so the
		/// handler then runs twice per click.
		/// </summary>
		public static void AddMouseClickAllControls(this Control control, MouseEventHandler handler, List<Control> controlsToIgnore = null)
		{
			if (controlsToIgnore != null && controlsToIgnore.Contains(control))
			{
				return;
			}
			control.MouseClick += handler;
			foreach (Control c in control.Controls)
			{
				AddMouseClickAllControls(c, handler, controlsToIgnore);
			}
		}

		/// <summary>
		/// Same tree walk and ignore rule as AddMouseClickAllControls, for MouseDown.
		/// </summary>
		public static void AddMouseDownAllControls(this Control control, MouseEventHandler handler, List<Control> controlsToIgnore = null)
		{
			if (controlsToIgnore != null && controlsToIgnore.Contains(control))
			{
				return;
			}
			control.MouseDown += handler;
			foreach (Control c in control.Controls)
			{
				AddMouseDownAllControls(c, handler, controlsToIgnore);
			}
		}

		/// <summary>
		/// Same tree walk and ignore rule, for MouseUp.
		/// </summary>
		public static void AddMouseUpAllControls(this Control control, MouseEventHandler handler, List<Control> controlsToIgnore = null)
		{
			if (controlsToIgnore != null && controlsToIgnore.Contains(control))
			{
				return;
			}
			control.MouseUp += handler;
			foreach (Control c in control.Controls)
			{
				AddMouseUpAllControls(c, handler, controlsToIgnore);
			}
		}

		/// <summary>
		/// Same tree walk and ignore rule, for MouseEnter.
		/// </summary>
		public static void AddMouseEnterAllControls(this Control control, EventHandler handler, List<Control> controlsToIgnore = null)
		{
			if (controlsToIgnore != null && controlsToIgnore.Contains(control))
			{
				return;
			}
			control.MouseEnter += handler;
			foreach (Control c in control.Controls)
			{
				AddMouseEnterAllControls(c, handler, controlsToIgnore);
			}
		}

		/// <summary>
		/// Same tree walk and ignore rule, for MouseLeave.
		/// </summary>
		public static void AddMouseLeaveAllControls(this Control control, EventHandler handler, List<Control> controlsToIgnore = null)
		{
			if (controlsToIgnore != null && controlsToIgnore.Contains(control))
			{
				return;
			}
			control.MouseLeave += handler;
			foreach (Control c in control.Controls)
			{
				AddMouseLeaveAllControls(c, handler, controlsToIgnore);
			}
		}

		/// <summary>
		/// Same tree walk and ignore rule, for MouseMove.
		/// </summary>
		public static void AddMouseMoveAllControls(this Control control, MouseEventHandler handler, List<Control> controlsToIgnore = null)
		{
			if (controlsToIgnore != null && controlsToIgnore.Contains(control))
			{
				return;
			}
			control.MouseMove += handler;
			foreach (Control c in control.Controls)
			{
				AddMouseMoveAllControls(c, handler, controlsToIgnore);
			}
		}

		// for an explanation about why I hardcoded these types, see:
		// https://stackoverflow.com/questions/11647008/difference-between-isassignablefrom-and-isinstanceoftype
		public static bool IsInteractive(this Control control)
		{
			Type controlType = control.GetType();
			// True when the control is one of these types or a subclass of one.
			return typeof(System.Windows.Forms.Button).IsAssignableFrom(controlType)
				|| typeof(MetroButton).IsAssignableFrom(controlType)
				|| typeof(System.Windows.Forms.CheckBox).IsAssignableFrom(controlType)
				|| typeof(MetroCheckBox).IsAssignableFrom(controlType)
				|| typeof(System.Windows.Forms.TabControl).IsAssignableFrom(controlType)
				|| typeof(MetroTabControl).IsAssignableFrom(controlType)
				|| typeof(System.Windows.Forms.TextBox).IsAssignableFrom(controlType)
				|| typeof(MetroTextBox).IsAssignableFrom(controlType);
		}

		/// <summary>
		/// Yields lazily and depth first, in post-order: a submenu's descendants come before the
		/// submenu item itself. Only items whose exact type is ToolStripMenuItem are yielded or
		/// entered, so separators and subclasses are skipped.
		/// </summary>
		public static IEnumerable<ToolStripMenuItem> GetMenuStripItems(this ToolStripMenuItem item)
		{
			foreach (var i in item.DropDownItems)
			{
				if (i.GetType() == typeof(ToolStripMenuItem))
				{
					ToolStripMenuItem dropDownMenuItem = (ToolStripMenuItem)i;
					if (dropDownMenuItem.HasDropDownItems)
					{
						foreach (var subMenuItem in GetMenuStripItems(dropDownMenuItem))
						{
							yield return subMenuItem;
						}
					}
					yield return dropDownMenuItem;
				}
			}
			yield break;
		}

		/// <summary>
		/// Looks only at direct children and picks the one whose top Y is the largest value not
		/// above point.Y; X is ignored. Because the comparison is strict, a tie keeps the first
		/// child in Controls order. Example: children at Y 10, 40 and 70 with point Y 50 give the
		/// child at 40. Returns null when no child qualifies.
		/// </summary>
		public static Control FindNearestControlAbovePoint(this Control control, Point point, params Control[] ignoreControls)
		{
			int curClosestY = int.MinValue;
			Control closest = null;
			foreach (Control c in control.Controls)
			{
				if (ignoreControls != null && ignoreControls.Contains(c))
				{
					continue;
				}
				if (c.Location.Y > curClosestY && c.Location.Y <= point.Y)
				{
					curClosestY = c.Location.Y;
					closest = c;
				}
			}
			return closest;
		}

		/// <summary>
		/// Mirror of the search above: picks the smallest top Y at or below point.Y. Example:
		/// children at Y 10, 40 and 70 with point Y 50 give the child at 70.
		/// </summary>
		public static Control FindNearestControlBelowPoint(this Control control, Point point, params Control[] ignoreControls)
		{
			int curClosestY = int.MaxValue;
			Control closest = null;
			foreach (Control c in control.Controls)
			{
				if (ignoreControls != null && ignoreControls.Contains(c))
				{
					continue;
				}
				if (c.Location.Y < curClosestY && c.Location.Y >= point.Y)
				{
					curClosestY = c.Location.Y;
					closest = c;
				}
			}
			return closest;
		}

		/// <summary>
		/// Climbs through parents until it reaches a control whose exact type is type, a control
		/// with no parent, or a control whose type is in typesToIgnore. Reaching an ignored type
		/// ends the climb with null. A root that doesn't match also gives null.
		/// </summary>
		public static Control FindFirstControlOrParentType(this Control c, Type type, params Type[] typesToIgnore)
		{
			while (c != null && c.GetType() != type && c.Parent != null)
			{
				if (typesToIgnore != null && typesToIgnore.Contains(c.GetType()))
				{
					break;
				}
				c = c.Parent;
			}
			if (c != null && c.GetType() == type)
			{
				return c;
			}
			return null;
		}

		/// <summary>
		/// Pair this with ResumeLayoutAllControls on the same tree; each control's SuspendLayout
		/// calls nest, so an unpaired call leaves layout suspended.
		/// </summary>
		public static void SuspendLayoutAllControls(this Control c)
		{
			c.SuspendLayout();
			foreach (Control cChild in c.Controls)
			{
				SuspendLayoutAllControls(cChild);
			}
		}

		public static void ResumeLayoutAllControls(this Control c)
		{
			// The parameterless ResumeLayout also runs any pending layout for each control.
			c.ResumeLayout();
			foreach (Control cChild in c.Controls)
			{
				ResumeLayoutAllControls(cChild);
			}
		}

		public static void ReduceFlickering(this Control c, bool recursive = true)
		{
			// DoubleBuffered is protected on Control, so it is set to true through reflection, on
			// this control and, when recursive is true, on every descendant.
			typeof(Control).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, c, new object[] { true });
			if (recursive)
			{
				foreach (Control cChild in c.Controls)
				{
					ReduceFlickering(cChild, recursive);
				}
			}
		}

		/// <summary>
		/// When called from another thread, Invoke runs del on the control's UI thread and blocks
		/// until it returns; otherwise DynamicInvoke runs it here. A null, disposed or disposing
		/// control makes this do nothing.
		/// </summary>
		public static void TSExecuteMethod(this Control c, Delegate del, params object[] args)
		{
			if (c.IsNotNullOrDisposed() && c.InvokeRequired)
			{
				c.Invoke(del, args);
			}
			else if (c.IsNotNullOrDisposed())
			{
				del.DynamicInvoke(args);
			}
		}

		public static bool IsNotNullOrDisposed(this Control control)
		{
			return control != null && !control.IsDisposed && !control.Disposing;
		}

		/// <summary>
		/// When the panel needs marshalling, the call goes through form.Invoke into this same
		/// method on the UI thread, where InvokeRequired is false, so that pass adds progress.
		/// </summary>
		public static void TSAddControlToPanel(this Form form, Panel panel, GUIModCompactView progress)
		{
			if (form.IsNotNullOrDisposed() && panel.InvokeRequired)
			{
				AddControlToPanelCallback d = new AddControlToPanelCallback(TSAddControlToPanel);
				form.Invoke(d, new object[] { form, panel, progress });
			}
			else if (form.IsNotNullOrDisposed())
			{
				panel.Controls.Add(progress);
			}
		}

		delegate void ClearControlCallback(Form form, Control control);

		/// <summary>
		/// Uses the same marshalling pattern as TSAddControlToPanel, then removes all child
		/// controls of control on the UI thread.
		/// </summary>
		public static void TSClearControls(this Form form, Control control)
		{
			if (form.IsNotNullOrDisposed() && control.InvokeRequired)
			{
				ClearControlCallback d = new ClearControlCallback(TSClearControls);
				form.Invoke(d, new object[] { form, control });
			}
			else if (form.IsNotNullOrDisposed())
			{
				control.Controls.Clear();
			}
		}

		delegate void ShowControlCallback(Form form, Control control);

		/// <summary>
		/// Uses the same marshalling pattern, then calls Show on control on the UI thread.
		/// </summary>
		public static void TSShowControl(this Form form, Control control)
		{
			if (form.IsNotNullOrDisposed() && control.InvokeRequired)
			{
				ShowControlCallback d = new ShowControlCallback(TSShowControl);
				form.Invoke(d, new object[] { form, control });
			}
			else if (form.IsNotNullOrDisposed())
			{
				control.Show();
			}
		}
	}

	/// <summary>
	/// A serializable holder for one file name. In a PropertyGrid it can be expanded, and fileName
	/// is edited through a file-open dialog.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FileData
	{
		public FileData() { }

		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
		public string fileName { get; set; }

		/// <summary>
		/// Supplies the collapsed text shown in the grid; a null or empty name shows the
		/// placeholder.
		/// </summary>
		public override string ToString()
		{
			if (!String.IsNullOrEmpty(fileName))
			{
				return fileName;
			}
			return "No file selected.";
		}
	}

	public static class FileManager
	{
		private static bool m_initialized = false;
		/// <summary>
		/// A static field initializer, so it is built before FileManager is first used; the
		/// serialize and deserialize methods here all share it.
		/// </summary>
		public static SharpSerializerBinarySettings binarySettings = InitializeBinarySerializer();

		/// <summary>
		/// Returns true only on the call that registers AssemblyLoad; later calls return false and
		/// change nothing.
		/// </summary>
		public static bool InitializeFileManager()
		{
			if (!m_initialized)
			{
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyLoad);
				m_initialized = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a file-dialog Filter string from extensions given without a dot. Example: png,
		/// jpg, png gives "(*.png, *.jpg)|*.png; *.jpg". Duplicates are removed in first-seen
		/// order; an empty list gives "()|" and a null list throws.
		/// </summary>
		public static string BuildFiltersFromList(List<string> filters)
		{
			filters = filters.Distinct().ToList();
			string typeChoices = "(";
			string tsFilters = "|";
			for (int i = 0; i < filters.Count; i++)
			{
				if (i > 0)
				{
					typeChoices += ", ";
					tsFilters += "; ";
				}
				typeChoices += "*." + filters[i].ToString();
				tsFilters += "*." + filters[i].ToString();
			}
			typeChoices += ")";
			return typeChoices + tsFilters;
		}

		/// <summary>
		/// Resolves by simple name only, ignoring version, culture and key: first name.dll beside
		/// the executing assembly, then the first name.dll found in any subdirectory of MODS_PATH.
		/// Returning null lets the runtime go on without a result.
		/// </summary>
		private static System.Reflection.Assembly AssemblyLoad(Object sender, ResolveEventArgs args)
		{
			string assemblyPath = new System.Reflection.AssemblyName(args.Name).Name;
			// The ".resources" check is case-sensitive, while the ".xmlserializers" check ignores
			// case.
			if (assemblyPath.EndsWith(".resources") || assemblyPath.ToLower().EndsWith(".xmlserializers"))
			{
				return null;
			}
			assemblyPath += ".dll";
			string binPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), assemblyPath);
			bool found = true;
			if (!File.Exists(binPath))
			{
				found = false;
				// Only subdirectories of MODS_PATH are searched, not MODS_PATH itself. The first
				// match in enumeration order wins.
				// Mono asks this handler for a plugin loaded from a file before it
				// uses the file's own path, also while no mod has made the Mods folder yet.
				string[] modFilePaths = Directory.Exists(GlobalVariables.MODS_PATH) ? Directory.EnumerateDirectories(GlobalVariables.MODS_PATH, "*.*", SearchOption.AllDirectories).ToArray() : new string[0];
				foreach (string modFilePath in modFilePaths)
				{
					string potentialAssemblyPath = modFilePath + "\\" + assemblyPath;
					if (File.Exists(potentialAssemblyPath))
					{
						binPath = potentialAssemblyPath;
						found = true;
						break;
					}
				}
			}
			if (!found)
			{
				return null;
			}
			return System.Reflection.Assembly.LoadFrom(binPath);
		}

		/// <summary>
		/// Tries sources in this order: the memory dictionary keyed by path, then the file on disk
		/// when checkFile is true, then an embedded resource named after the file when
		/// checkEmbedded is true. A cached entry with null data falls through to the later sources,
		/// and a null path returns null.
		/// </summary>
		public static object LoadObject(string path, XmlDictionary<string, ComponentData> memory = null, bool checkFile = false, bool checkEmbedded = false, Type typeToLoad = null)
		{
			if (path != null)
			{
				ComponentData d;
				if (memory != null && memory.TryGetValue(path, out d) && d.data != null)
				{
					// Raw cached data is returned unconverted only when the entry's dataType is
					// Byte and the caller asked for no type or for Byte; otherwise it is converted
					// with typeToLoad, falling back to the entry's dataType.
					if (d.dataType == typeof(Byte) && (typeToLoad == null || typeToLoad == typeof(Byte)))
					{
						return d.data;
					}
					return ConvertByteToObject(d.data, typeToLoad ?? d.dataType);
				}
				if (checkFile)
				{
					string workingDirPath = ConvertToWorkingDirectoryPath(path);
					if (workingDirPath != null)
					{
						// A file that is found returns at once, so checkEmbedded is not consulted;
						// a missing file falls through to the embedded lookup.
						return ConvertByteToObject(System.IO.File.ReadAllBytes(workingDirPath), typeToLoad);
					}
				}
				if (checkEmbedded)
				{
					return GetResourceFromFilePath(path);
				}
			}
			return null;
		}

		/// <summary>
		/// Tries path as given, absolute or relative to the current directory, then StartupPath
		/// plus a backslash plus path. Example: "data\x.bin" is next tried under StartupPath.
		/// Returns null when neither exists.
		/// </summary>
		public static string ConvertToWorkingDirectoryPath(string path)
		{
			string potential = path;
			if (!File.Exists(path))
			{
				potential = Application.StartupPath + "\\" + path;
				if (!File.Exists(potential))
				{
					return null;
				}
			}
			return potential;
		}

		/// <summary>
		/// byte[] is returned unchanged; any other type goes through its TypeDescriptor converter,
		/// for example ImageConverter for Image, and a converter that can't read a byte array
		/// throws NotSupportedException.
		/// </summary>
		public static object ConvertByteToObject(byte[] bytes, Type type)
		{
			if (type == typeof(byte[]))
			{
				return bytes;
			}
			return TypeDescriptor.GetConverter(type).ConvertFrom(bytes);
		}

		public static SharpSerializerBinarySettings InitializeBinarySerializer()
		{
			SharpSerializerBinarySettings settings = new SharpSerializerBinarySettings(BinarySerializationMode.Burst);

			// Strings pass through these two functions on write and on read, so files written with
			// these settings must be read back with them.
			settings.AdvancedSettings.StringEncryptionFunction = GlobalFunctions.Base64Encode;
			settings.AdvancedSettings.StringDecryptionFunction = GlobalFunctions.Base64Decode;

			return settings;
		}

		/// <summary>
		/// OpenOrCreate keeps the bytes already in the file, so SetLength to the final Position
		/// cuts off the leftover tail of an earlier, longer file.
		/// </summary>
		public static void SerializeObjectToBinaryFile(object obj, string filePath)
		{
			using (FileStream stream = new FileStream(filePath, FileMode.OpenOrCreate))
			{
				SharpSerializer serializer = new SharpSerializer(binarySettings);
				serializer.Serialize(obj, stream);
				stream.SetLength(stream.Position);
			}
		}

		/// <summary>
		/// A null path or a missing file returns default(T); content that is not a T throws
		/// InvalidCastException at the cast.
		/// </summary>
		public static T DeserializeObjectFromBinaryFile<T>(string filePath)
		{
			if (filePath != null && File.Exists(filePath))
			{
				SharpSerializer deserializer = new SharpSerializer(binarySettings);
				return (T)deserializer.Deserialize(filePath);
			}
			return default(T);
		}

		/// <summary>
		/// Null bytes return default(T); otherwise the bytes are read in the same format as the
		/// binary files.
		/// </summary>
		public static T DeserializeObjectFromBytes<T>(byte[] bytes)
		{
			if (bytes != null)
			{
				using (MemoryStream ms = new MemoryStream(bytes))
				{
					SharpSerializer deserializer = new SharpSerializer(binarySettings);
					return (T)deserializer.Deserialize(ms);
				}
			}
			return default(T);
		}

		/// <summary>
		/// Only the file name, without directory or extension, is used. Example: "img\logo.png"
		/// looks up the resource "logo".
		/// </summary>
		public static object GetResourceFromFilePath(string filePath)
		{
			string resourceName = filePath;
			if (resourceName != null)
			{
				resourceName = Path.GetFileNameWithoutExtension(resourceName);
				return GetObjectFromResource(resourceName);
			}
			return null;
		}

		public static object GetObjectFromResource(string name, ResourceManager otherResourceManager = null)
		{
			if (name == null)
			{
				return null;
			}
			// Reads the en-US resource set, creating it if needed and falling back to parent
			// cultures; an unknown name returns null.
			return (otherResourceManager ?? Properties.Resources.ResourceManager).GetResourceSet(new CultureInfo("en-US"), true, true).GetObject(name);
		}

		/// <summary>
		/// An existing file directly in StartupPath becomes its bare name, and one further down
		/// becomes a path starting with a dot, so StartupPath\data\x.bin gives .\data\x.bin. Any
		/// other existing file keeps pathIn, with an optional warning. A missing file or null input
		/// gives null, or pathIn when returnPathInOnNull is true.
		/// </summary>
		public static string GetRelativeFilePath(string pathIn, bool warnOnAbsolute = false, bool returnPathInOnNull = false)
		{
			string rel = returnPathInOnNull ? pathIn : null;
			if (pathIn != null && File.Exists(pathIn))
			{
				FileInfo info = new FileInfo(pathIn);
				if (info.DirectoryName == Application.StartupPath)
				{
					rel = info.Name;
				}
				else if (info.DirectoryName != null && info.DirectoryName.StartsWith(Application.StartupPath + Path.DirectorySeparatorChar))
				{
					rel = info.FullName.Replace(Application.StartupPath, ".");
				}
				else
				{
					rel = pathIn;
					if (warnOnAbsolute)
					{
						System.Windows.Forms.MessageBox.Show("Warning, the file path is outside of the relative application directory. This is not a portable solution.", "FenviDex");
					}
				}
			}
			return rel;
		}
	}
}
