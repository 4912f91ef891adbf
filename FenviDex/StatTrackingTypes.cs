/*
 * Holds the counters behind streak tracking: StatTrackType keeps three int counts, TimeTrackType a
 * seconds value, and StreakTrackGroup pairs current copies of both with snapshots so its Validate
 * methods can tell whether the consecutive count changed since the last snapshot. A negative
 * counter is shown as not tracked by the ToString methods. CustomTrackingManager maps attribute
 * names to CustomTracking objects, each of which maps arbitrary keys to a StreakTrackGroup, so a
 * lookup goes name, then key, then group, and returns null at any missing step. AssignAttributes
 * binds each CustomTrackingExpressions set to the given trackers and registers its attribute name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace FenviDex
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class StatTrackType : ICloneable
    {
        /// <summary>
        /// Category name shared by the property-grid attributes on the three counters below.
        /// </summary>
        public const string CATEGORY_STATS = "Stats";
        public StatTrackType()
        {

        }
        [DisplayName("Count Consecutive")]
        [Description("Total count in a row without a reset.")]
        [Category(CATEGORY_STATS)]
        public int consecutive { get; set; }

        [DisplayName("Count Total")]
        [Description("Total count for the session.")]
        [Category(CATEGORY_STATS)]
        public int total { get; set; }

        [DisplayName("Count Best")]
        [Description("The highest humber before a reset.")]
        [Category(CATEGORY_STATS)]
        public int best { get; set; }

        /// <summary>
        /// The order consecutive, total, best matters because IsMatch lines up three such arrays
        /// position by position.
        /// </summary>
        public int[] GetMemberVariables()
        {
            return new int[] { consecutive, total, best };
        }

        public object[] GetMemberVariablesAsObjects()
        {
            return new object[] { consecutive, total, best };
        }

        /// <summary>
        /// Only the running streak is reset; total and best keep their values.
        /// </summary>
        public void ResetStandard(int val = 0)
        {
            consecutive = val;
        }

        public void ResetAll(int val = 0)
        {
            consecutive = total = best = val;
        }

        /// <summary>
        /// Each tracked counter is compared with its target itself (a negative mod), so a target
        /// of 0 is a count of 0, not a divisor.
        /// </summary>
        public StatCompareResult IsMatch(StatTrackType targetTrack, StatTrackType compareTrack, bool exactMatchRequired)
        {
            // Arguments are passed as the target's values, this track's values, then
            // compareTrack's values, each in consecutive, total, best order.
            return GlobalFunctions.IsMatch(targetTrack.GetMemberVariables(),
                    GetMemberVariables(),
                    compareTrack.GetMemberVariables(),
                    exactMatchRequired,
                    -1,
                    Conditions.Equal);
        }

        public object Clone()
        {
            // All members are ints, so the memberwise copy is fully independent of the original.
            return this.MemberwiseClone();
        }
        
        public override string ToString()
        {
            string strResult = "Not tracking.";
            string values = "";

            // Every public property is cast to int, so a property of another type added to this
            // class would throw here. Example: consecutive 3, total -1, best 0 gives "Tracking
            // consecutive, best".
            foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
            {
                if ((int)p.GetValue(this) >= 0)
                {
                    values += p.Name + ", ";
                }
            }

            // A non-empty list always ends in ", ", which these two characters remove.
            if (values.Length > 1)
            {
                values = values.Remove(values.Length - 2, 2);
                strResult = "Tracking " + values;
            }

            return strResult;
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ResetConditions
    {
        public const string CATEGORY_CONDITIONS = "Conditions";
        public ResetConditions()
        {
            // resetToDefaultOnFirstLoad is left at its default of false.
            this.countDefault = 0;
            this.timeToReset = 0;
        }

        [Category(CATEGORY_CONDITIONS)]
        [Description("What to reset the count to.")]
        public int countDefault { get; set; }

        [Category(CATEGORY_CONDITIONS)]
        [Description("Time in seconds before a reset occurs. This is real-time. Reset Type must be on custom.")]
        public long timeToReset { get; set; }

        [Category(CATEGORY_CONDITIONS)]
        [Description("If this should reset to the default value on first load. Otherwise it will reset to 0.")]
        public bool resetToDefaultOnFirstLoad { get; set; }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TimeTrackType : ICloneable
    {
        /// <summary>
        /// A negative value marks time as not tracked, as ToString below shows.
        /// </summary>
        public long secSinceUpdate { get; set; }

        public long[] GetMemberVariables()
        {
            return new long[] { secSinceUpdate };
        }

        public object[] GetMemberVariablesAsObjects()
        {
            return new object[] { secSinceUpdate };
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            string strResult = "Not tracking.";

            if (secSinceUpdate >= 0)
            {
                strResult = "Tracking " + secSinceUpdate.ToString() + " seconds since an update.";
            }

            return strResult;
        }
    }

    public class MethodStreakGroupTracking
    {
        public MethodStreakGroupTracking()
        {
            primaryCount = new StreakTrackGroup();
            customTracking = new CustomTrackingManager();
        }

        public StreakTrackGroup primaryCount { get; set; }

        public CustomTrackingManager customTracking { get; set; }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class StreakTrackGroup : ICloneable
    {
        public const string CATEGORY_CONDITIONS = "Conditions";

        public StreakTrackGroup()
        {
            count = new StatTrackType();
            time = new TimeTrackType();
            lastCount = new StatTrackType();
            lastTime = new TimeTrackType();
        }

        /// <summary>
        /// Every property of count and time whose name is not listed is set by reflection, so
        /// ResetToValue(0, "total", "best") resets consecutive and the time value; the snapshots
        /// and isResetting are left alone.
        /// </summary>
        public void ResetToValue(int value, params string[] skipProperty)
        {
            foreach (System.Reflection.PropertyInfo p in count.GetType().GetProperties())
            {
                if (!skipProperty.Contains(p.Name))
                {
                    p.SetValue(count, value);
                }
            }

            foreach (System.Reflection.PropertyInfo p in time.GetType().GetProperties())
            {
                if (!skipProperty.Contains(p.Name))
                {
                    p.SetValue(time, value);
                }
            }
        }

        [Description("Kill stats to track")]
        [Category(CATEGORY_CONDITIONS)]
        public StatTrackType count { get; set; }
        [Description("Time stats to track")]
        [Category(CATEGORY_CONDITIONS)]
        public TimeTrackType time { get; set; }

        /// <summary>
        /// The snapshot and reset flag are kept out of XML and hidden from the property grid, so
        /// only count and time persist.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public StatTrackType lastCount { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public TimeTrackType lastTime { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public bool isResetting { get; set; }

        /// <summary>
        /// Clones are taken so later changes to count and time do not alter the snapshot that the
        /// Validate methods compare against.
        /// </summary>
        public void SaveLastStats()
        {
            lastCount = (StatTrackType)count.Clone();
            lastTime = (TimeTrackType)time.Clone();
        }

        public void ResetStandard(int val = 0)
        {
            count.ResetStandard(val);
            // The flag is set here but nothing in this class clears it.
            isResetting = true;
        }

        public void ResetAll(int val = 0)
        {
            count.ResetAll(val);
            isResetting = true;
        }

        public bool Validate(int value)
        {
            // True only when the streak equals value and differs from the snapshot; with value 5,
            // reaching 5 fires once, and after SaveLastStats a streak still at 5 no longer fires.
            return count.consecutive == value && count.consecutive != lastCount.consecutive;
        }

        public bool ValidateMod(int value, int mod)
        {
            // A zero divisor or zero streak skips the modulo, avoiding division by zero, and also
            // skips the snapshot check; value 0 with mod 0 returns true whatever the streak.
            if (value == 0 || count.consecutive == 0)
            {
                return value == mod;
            }

            // Example: value 3, mod 1 fires at streaks 4 and 7 when the snapshot holds a different
            // streak.
            return count.consecutive % value == mod && count.consecutive != lastCount.consecutive;
        }

        public bool ValidateMod(int value)
        {
            // Value 0 returns true even for a zero streak; a zero streak with a nonzero value
            // returns false.
            if (value == 0 || count.consecutive == 0)
            {
                return value == 0;
            }

            // Example: value 5 fires at streaks 5, 10 and 15, each time only once the snapshot
            // differs.
            return count.consecutive % value == 0 && count.consecutive != lastCount.consecutive;
        }

        public object Clone()
        {
            // count and time are copied anew, while lastCount and lastTime stay shared with the
            // original through the memberwise copy.
            StreakTrackGroup clone = (StreakTrackGroup)this.MemberwiseClone();
            clone.count = (StatTrackType)count.Clone();
            clone.time = (TimeTrackType)time.Clone();
            return clone;
        }

        public override string ToString()
        {
            string strResult = "Not tracking.";
            string values = "";

            // Same listing as StatTrackType.ToString but over both counters, with time values cast
            // to long and no "Tracking" prefix on the result.
            foreach (System.Reflection.PropertyInfo p in count.GetType().GetProperties())
            {
                if ((int)p.GetValue(count) >= 0)
                {
                    values += p.Name + ", ";
                }
            }

            foreach (System.Reflection.PropertyInfo p in time.GetType().GetProperties())
            {
                if ((long)p.GetValue(time) >= 0)
                {
                    values += p.Name + ", ";
                }
            }

            if (values.Length > 1)
            {
                values = values.Remove(values.Length - 2, 2);
                strResult = values;
            }

            return strResult;
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CustomTrackingExpressions
    {
        /// <summary>
        /// Excluded from XML and filled by CustomTrackingManager.AssignAttributes with the trackers
        /// the expressions run against.
        /// </summary>
        [XmlIgnore]
        public BindingCoreClasses boundClasses = new BindingCoreClasses();

        public CustomTrackingExpressions()
        {
            attributeValue = new ExpressionComponent();
            rules = new ExpressionComponent();
            resetOn = new ExpressionComponent();
        }

        public string attributeName { get; set; }

        [Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionComponent attributeValue { get; set; }

        [Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionComponent rules { get; set; }

        [Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionComponent resetOn { get; set; }

        public long timeToReset { get; set; }

        public bool removeKeyOnTimeReset { get; set; }
        public bool removeKeyOnReset { get; set; }
        public bool resetAllOnMasterMethod { get; set; }

        public override string ToString()
        {
            // Without a name, object.ToString returns the type's full name.
            return (!string.IsNullOrEmpty(attributeName)) ? attributeName : base.ToString();
        }
    }

    public class CustomTracking
    {
        public CustomTracking()
        {
            // Keys are matched through their own Equals and GetHashCode, so any key type works if
            // those are consistent.
            trackedValues = new Dictionary<object, StreakTrackGroup>();
        }

        [XmlIgnore]
        public Dictionary<object, StreakTrackGroup> trackedValues { get; set; }

        public StreakTrackGroup GetTrackedValue(object key)
        {
            StreakTrackGroup value = null;
            // The null check avoids the ArgumentNullException a Dictionary throws for a null key.
            return (key != null && trackedValues.TryGetValue(key, out value)) ? value : null;
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CustomTrackingManager
    {
        public CustomTrackingManager()
        {
            trackedAttributes = new Dictionary<string, CustomTracking>();
        }

        [XmlIgnore]
        [Browsable(false)]
        public Dictionary<string, CustomTracking> trackedAttributes { get; set; }

        /// <summary>
        /// Nothing happens when either collection is null; otherwise every expression gets the
        /// bindings, but only named ones are registered, and a repeated name is registered once.
        /// </summary>
        public void AssignAttributes(StatTracker statTracker, Guinan guinan, CustomTrackingExpressions[] expressions)
        {
            if (trackedAttributes != null && expressions != null)
            {
                foreach (CustomTrackingExpressions e in expressions)
                {
                    e.boundClasses.guinan = guinan;
                    e.boundClasses.statTracker = statTracker;

                    if (!string.IsNullOrEmpty(e.attributeName))
                    {
                        TrackAttribute(e.attributeName);
                    }
                }
            }
        }

        public CustomTracking GetAttribute(string name)
        {
            CustomTracking value = null;
            // Same null guard as GetTrackedValue, so unknown or null names return null.
            return (name != null && trackedAttributes.TryGetValue(name, out value)) ? value : null;
        }

        public StreakTrackGroup GetAttributeValue(string attribute, object key)
        {
            CustomTracking dict = GetAttribute(attribute);

            return (dict != null) ? dict.GetTrackedValue(key) : null;
        }

        public void TrackAttribute(string title)
        {
            // Registering an existing title keeps its current CustomTracking and values instead of
            // replacing them.
            if (!trackedAttributes.ContainsKey(title))
            {
                trackedAttributes.Add(title, new CustomTracking());
            }
        }


    }
}
