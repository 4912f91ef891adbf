using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using FenviDex.Properties;
using WebSocket4Net;

namespace FenviDex
{
	///<summary>
	///Various global functions used across projects
	///</summary>
	public struct GlobalFunctions
	{
		public static bool RunningAsAdministrator()
		{
			WindowsIdentity current = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(current);
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}

		///<summary>
		///Upate program name, window options and executable path in registry
		///</summary>
		public static bool UpdateProgramRegistryStartup()
		{
			try 
			{
				// The "runas" verb asks Windows for elevation. If the user declines, Process.Start
				// throws, which returns false. True only means the helper started.
				Process.Start( new ProcessStartInfo(Application.StartupPath + @"\RTSTElevated.exe",
					RemoveWhiteSpace("FenviDex") + " " + GlobalVariables.windowUserType + " " +
					GlobalVariables.startWithWindows +
					" " + Application.ExecutablePath.ToString())
					{ WindowStyle = ProcessWindowStyle.Hidden , Verb = "runas"}
				); 
			}
			catch(Exception)
			{ return false; }
			return true;
		}

		///<summary>
		///Truncates a string to maxChars length, followed by replacement string if truncation occured.
		///</summary>
		public static string TruncateString(string value, int maxChars, string replacement = "...")
		{
			// A null replacement means nothing is appended. The result can exceed maxChars by the
			// replacement's length, e.g. ("abcdef", 3) gives "abc...".
			if(replacement == null) replacement = "";
			return value.Length <= maxChars ? value : value.Substring(0, maxChars) + replacement;
		}

		/// <summary>
		/// Checks to see if type belongs to a .net core assembly
		/// </summary>
		/// <param name="type">Type to check</param>
		/// <returns></returns>
		public static bool IsTypeSystem(Type type)
		{
			// Any namespace starting with "System" counts, including nested ones such as
			// System.Drawing.
			return type.Namespace.StartsWith("System");
		}

		/// <summary>
		/// Compares two objects of any type and decides which comparison to use
		/// </summary>
		/// <param name="a">First object to compare</param>
		/// <param name="b">Second object to compare</param>
		/// <returns></returns>
		public static bool DynamicCompareObjects(object a, object b)
		{
			if (a == null && b == null)
			{
				return true;
			}

			if (a == null && b != null || a != null && b == null)
			{
				return false;
			}

			// Types must match exactly, so a subclass and its base compare unequal even if Equals
			// would agree.
			Type t = a.GetType();

			//check types first
			if (t != b.GetType())
			{
				return false;
			}

			//special comparisons for types that use custom Equals Method
			if (t == typeof(Bitmap)) //bitmap uses byte compare
			{
				return CompareBitmaps((Bitmap)a, (Bitmap)b);
			}

			if (t == typeof(XmlColor))
			{
				Color x = ((XmlColor)a).ToColor();
				Color y = ((XmlColor)b).ToColor();
				return x.Equals(y) && ((XmlColor)a).Alpha == ((XmlColor)b).Alpha;
			}

			if (t == typeof(XmlFont))
			{
				return ((XmlFont)a).font.Equals(((XmlFont)b).font);
			}

			return a.Equals(b);
		}

		/// <summary>
		/// Compares two image bitmaps byte for byte for differences
		/// </summary>
		/// <param name="a">First bitmap to compare</param>
		/// <param name="b">Second bitmap to compare</param>
		/// <returns>true if bitmaps are identical</returns>
		public static unsafe bool CompareBitmaps(Bitmap a, Bitmap b)
		{
			if (a == null && b == null)
			{
				return true;
			}

			if (a == null || b == null)
			{
				return false;
			}

			if (a.Equals(b))
			{
				return true;
			}

			// Byte counts assume tightly packed pixels, e.g. 10x10 at 32 bpp is 400 bytes.
			int aLength = a.Width * a.Height * (Image.GetPixelFormatSize(a.PixelFormat) / 8);
			int bLength = b.Width * b.Height * (Image.GetPixelFormatSize(b.PixelFormat) / 8);

			if (aLength != bLength)
			{
				return false;
			}

			bool same = true;
			// Each bitmap is locked in its own pixel format, so raw bytes are compared without
			// conversion.
			BitmapData aBmpData = a.LockBits(new Rectangle(0, 0, a.Width, a.Height), ImageLockMode.ReadOnly, a.PixelFormat);
			BitmapData bBmpData = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, b.PixelFormat);
			// Equal byte counts can come from different shapes, e.g. 20x10 and 10x20, so stride
			// and size are checked too.
			if (aBmpData.Stride != bBmpData.Stride)
			{
				same = false;
			}
			if (aBmpData.Width != bBmpData.Width)
			{
				same = false;
			}
			if (aBmpData.Height != bBmpData.Height)
			{
				same = false;
			}

			// Rows are compared one by one, from the start of each row (Stride apart), so the
			// padding at a row's end is skipped.
			for (int row = 0; same && row < aBmpData.Height; row++)
			{
				byte* aPointer = (byte*)aBmpData.Scan0 + row * aBmpData.Stride;
				byte* bPointer = (byte*)bBmpData.Scan0 + row * bBmpData.Stride;
				for (int i = 0; i < aLength / aBmpData.Height; i++)
				{
					if (*aPointer != *bPointer)
					{
						same = false;
						break;
					}
					aPointer++;
					bPointer++;
				}
			}

			a.UnlockBits(aBmpData);
			b.UnlockBits(bBmpData);

			return same;
		}

		///<summary>
		///Example:<para/>
		/// NextPowerOfTwo(8) = 8
		/// NextPowerOfTwo(9) = 16
		/// NextPowerOfTwo(20) = 32
		///</summary>
		public static int NextPowerOfTwo(int num)
		{
			// Decrementing first makes exact powers return themselves. The shifts copy the top bit
			// into every lower bit, e.g. 20 becomes 19 (10011), then 31 (11111), then 32. 0
			// returns 0. Inputs above 2^30 overflow to int.MinValue.
			num--;
			num |= num >> 1;
			num |= num >> 2;
			num |= num >> 4;
			num |= num >> 8;
			num |= num >> 16;
			num++;
			return num;
		}
		public static bool IsTypeOrSubType(Type inType, Type compareType)
		{
			// IsSubclassOf excludes the type itself, hence the equality test. Interfaces a type
			// implements do not count.
			return inType.IsSubclassOf(compareType) || (inType == compareType);
		}
		public static bool IsInterface<T>(object o)
		{
			return (o is T);
		}
		///<summary>
		///Strings are a special case that cannot be made as Activator<para/>
		///So they are handled in this special function
		///</summary>
		public static object CreateInstance(Type type, params object[] args)
		{
			// String has no parameterless constructor, so Activator cannot build it. Any args are
			// ignored for string.
			if(type == typeof(string))
			{
				return "";
			}
			return Activator.CreateInstance(type, args);
		}
		public static bool IsDictionaryType(Type type)
		{
			// True only for KeyValuePair<,> types, the entry type of a dictionary.
			return (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>));
		}
		public static KeyValuePair<object, object> GetKeyValuePair(object obj)
		{
			var type = obj.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
			{
				// Reflection reads Key and Value so a pair with any generic arguments becomes a
				// pair of objects.
				PropertyInfo keyPropertyInfo = type.GetProperty("Key");
				PropertyInfo valPropertyInfo = type.GetProperty("Value");
				object key = keyPropertyInfo.GetValue(obj, null);
				object val = valPropertyInfo.GetValue(obj, null);
				return new KeyValuePair<object, object>(key, val);
			}
			throw new ArgumentException(@" ### -> public static KeyValuePair<object , object > CastFrom(Object obj) : Error : obj argument must be KeyValuePair<,>");
		}

		public static Type GetContainerItemType(Type containerType)
		{
			Type[] genericArguments = containerType.GetGenericArguments();
			if(genericArguments.Length == 0)
			{
				//could be an array
				return containerType;
			}
			// The last generic argument is the item type: V for Dictionary<K,V>, T for List<T>.
			// Non-generic types, arrays included, come back unchanged, so int[] returns int[].
			return genericArguments[genericArguments.Length - 1];
		}

		public static bool CompareValuesToCondition(float val1, Conditions condition, float val2)
		{
			switch (condition)
			{
				case Conditions.Equal:
					return val1 == val2;
				case Conditions.GreaterThan:
					return val1 > val2;
				case Conditions.GreaterThanEqual:
					return val1 >= val2;
				case Conditions.LessThan:
					return val1 < val2;
				case Conditions.LessThanEqual:
					return val1 <= val2;
				case Conditions.NotEqual:
					return val1 != val2;
			}
			// Unlisted condition values never match.
			return false;
		}

		private static StatCompareResult CompareValues(int targetVal, int newVal, int compareVal, int mod, Conditions condition)
		{
			//if target is -1 or a negative value (could be -2, that means ignore)
			//then return result as NotTracked
			if (targetVal < 0)
			{
				return StatCompareResult.NotTracked;
			}

			// if mod is less than 0 then we need to use the targetVal instead of the mod
			if (mod < 0)
			{
				if (CompareValuesToCondition(newVal, condition, targetVal ))
				{
					// MatchNoChange means the stat matched and equals compareVal.
					return newVal == compareVal ? StatCompareResult.MatchNoChange : StatCompareResult.Match;
				}
				return StatCompareResult.NoMatch;
			}
			else
			{
				// newVal is reduced modulo targetVal and compared with mod, e.g. target 5, mod 0,
				// Equal matches 0, 5, 10 and so on. A target of 0 here throws
				// DivideByZeroException.
				if (CompareValuesToCondition(newVal % targetVal, condition, mod))
				{
					return newVal == compareVal ? StatCompareResult.MatchNoChange : StatCompareResult.Match;
				}
				return StatCompareResult.NoMatch;
			}
		}

		///<summary>
		///Compares data to determine whether there was a match for component to run.<para/>
		/// Stats with a negative target value are not tracked.
		///</summary>
		///<returns>StatCompareResult enum</returns>
		public static StatCompareResult IsMatch(int[] targetVariables, int[] currentVariables, int[] ctVariables, bool exactMatchRequired, int mod=0, Conditions conditions=Conditions.Equal)
		{
			// currentVariables and ctVariables must be at least as long as targetVariables. When
			// exact matching is off, the first matching stat decides. When it is on, the first
			// failing stat decides. Empty arrays give NotTracked.
			bool allStatsNotTracked = true;
			List<StatCompareResult> results = new List<StatCompareResult>();
			for (int i = 0; i < targetVariables.Length; i++)
			{
				StatCompareResult result = CompareValues(targetVariables[i], currentVariables[i], ctVariables[i], mod, conditions);
				results.Add(result);

				if (result == StatCompareResult.Match || result == StatCompareResult.MatchNoChange)
				{
					allStatsNotTracked = false;
					if (!exactMatchRequired)   //if matches isn't required then these values are returned
					{
						return result;
					}
				}
				else if (result == StatCompareResult.NoMatch)
				{
					if (exactMatchRequired) //when exactmatchrequired is true any stat that doesn't match
					{						 //means there is no match
						return result;
					}
				}
			}

			//nothing matched and no stat failed to match, so no stats are tracked
			if (allStatsNotTracked && !results.Contains(StatCompareResult.NoMatch))
				return StatCompareResult.NotTracked;

			//if we've made it this far then everything so far matches, but we want exact matches
			//so we come back to determine whether stats have changed at all or nothing has changed
			if (exactMatchRequired)
			{
				// One unchanged stat is enough to report MatchNoChange for the whole set.
				if (results.Contains(StatCompareResult.MatchNoChange))
					return StatCompareResult.MatchNoChange;

				//no MatchNoChanges = Match
				return StatCompareResult.Match;
			}

			// Reached only without exact matching when no stat matched, since any match returns
			// earlier.
			return StatCompareResult.NoMatch;
		}

		public static string RemoveWhiteSpace(string input)
		{
			return input.Replace(" ", string.Empty).Replace("\t", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty);
		}

		private const string _chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		public static string RandomString(int size)
		{
			// 256 byte values over 26 letters: 256 = 9*26 + 22, so A to V each get 10 chances and
			// W to Z get 9.
			var random = RandomNumberGenerator.Create();
			var chars = new char[size];
			var bytes = new byte[size];
			random.GetBytes(bytes);

			for (int i = 0; i < size; i++)
				chars[i] = _chars[bytes[i] % _chars.Length];

			return new string(chars);
		}

		public static string RECURSION_FORUMS = "https://forums.example/forumdisplay.php?13-Stat-Tracker-Forums-Public";
		public static string RECURSION_WIKI = "https://wiki.example/wiki";

		// used to serialize strings
		public static string Base64Encode(string str)
		{
			try 
			{
				if(str != null)
				{
					// A null input is returned as null.
					byte[] bytes = Encoding.UTF8.GetBytes(str);  
					return Convert.ToBase64String(bytes);
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return str;
		}
		// used to read base64 encoded serialized string data
		public static string Base64Decode(string encodedStr)
		{
			try 
			{
				if(encodedStr != null)
				{
					// Invalid Base64 input throws FormatException to the caller.
					byte[] bytes = Convert.FromBase64String(encodedStr);
					return Encoding.UTF8.GetString(bytes);
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return encodedStr;
		}

		public static string SerializeString(string str)
		{
			try 
			{
				if(str != null)
				{
					// On any exception the error is logged and the input is returned unchanged.
					return StringC._Set(str, GlobalVariables.PROGRAM_TITLE_LONG);
				}
			}
			catch(Exception e)
			{
				GlobalLog.Log("Failed serialize string " + e.ToString());
			}
			return str;
		}

		public static string DeserializeString(string str)
		{
			try 
			{
				if(str != null)
				{
					return StringC._Get(str, GlobalVariables.PROGRAM_TITLE_LONG);
				}
			}
			catch(Exception e)
			{
				GlobalLog.Log("Failed deserialize string " + e.ToString());
			}
			return str;
		}

		public static byte[] HexStringToByteArray(string hex) {
			// Each pair of characters becomes one byte, e.g. "0AFF" gives {0x0A, 0xFF}. An odd
			// length throws on the last Substring.
			return Enumerable.Range(0, hex.Length)
							 .Where(x => x % 2 == 0)
							 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
							 .ToArray();
		}

		public static void SaveConfig()
		{
			// Saves run in this order, and the first exception skips the remaining ones.
			// HandleException still runs after a restart is chosen.
			try
			{
				GlobalVariables.componentSettings.SaveToFile(GlobalVariables.COMPONENT_SETTINGS_PATH);
				GlobalVariables.componentManager.SaveComponentsToDisk();
				Core.SaveConfig();
				FenviDex.Properties.Settings.Default.Save();
				GlobalVariables.pluginManager.SaveConfigs();
			}
			catch (Exception e)
			{
				if (MessageBox.Show( "An error occurred saving the config file. It is either in use or has become corrupted.\nRestart the program?", 
					"FenviDex", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					Process.Start(Application.StartupPath + @"\RTST.exe");
					Application.ExitThread();
				}
				ErrorHandling.HandleException(e);
			}
		}

		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// Unix timestamp is seconds past epoch
			DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// The epoch has Unspecified kind, which ToLocalTime treats as UTC, so the result is in
			// local time.
			dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
			return dateTime;
		}
		public static double DateTimeToUnixTimestamp(DateTime dateTime)
		{
			// dateTime is taken as local time, because the epoch is converted to local before
			// subtracting.
			return (dateTime - (new DateTime(1970, 1, 1)).ToLocalTime()).TotalSeconds;
		}

		public static string GetMD5(string str)
		{
			// ASCII encoding turns non-ASCII characters into '?' before hashing. The output is 32
			// lowercase hex characters.
			byte[] strBytes = MD5.Create().ComputeHash(System.Text.Encoding.ASCII.GetBytes(str));
			var sb = new StringBuilder();
			for (int i = 0; i < strBytes.Length; i++)
			    sb.Append(strBytes[i].ToString("X2").ToLower());
			return sb.ToString();
		}

		public static string GetSha256(string str)
		{
			SHA256 sha256 = SHA256.Create();
            sha256.ComputeHash(Encoding.UTF8.GetBytes(str));
            // Hashes UTF-8 bytes, unlike GetMD5, and returns 64 lowercase hex characters with no
            // dashes.
            return BitConverter.ToString(sha256.Hash).Replace("-", string.Empty).ToLower();
		}

		public static string GetSha256FromFile(string filePath)
		{

            try
            {
                SHA256 sha256 = SHA256.Create();
                // FileShare.Read lets other readers open the file meanwhile. On failure the error
                // is handled and an empty string is returned.
                using (var f = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read) { Position = 0 })
                {
                    return BitConverter.ToString(sha256.ComputeHash(f)).Replace("-", string.Empty).ToLower();
                }
            }
            catch (Exception e)
            {
                ErrorHandling.HandleException(e, "Sha for file: " + filePath, true);
            }
            return string.Empty;
			
		}
	}
}
