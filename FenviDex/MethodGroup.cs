/*
 * Holds a named group of tracking expressions and reset conditions, laid out for editing in a
 * PropertyGrid. Equality and hashing depend only on the Guid assigned at construction, so renaming
 * or editing a group never changes its identity.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenviDex
{
    [Serializable,TypeConverter(typeof(ExpandableObjectConverter))]
    public class MethodGroup : IEquatable<MethodGroup>
    {
        /// <summary>
        /// The leading tab sorts this category ahead of the others, since PropertyGrid orders
        /// categories alphabetically.
        /// </summary>
        public const string CATEGORY_IDENTITY = "\tIdentity";
        public const string CATEGORY_TRACKING = "Event Qualification";

        public MethodGroup()
        {
            guid = Guid.NewGuid();
            name = "New Method Group";
            // customTracking is left null here, so readers of that array must handle null.
            resetConditions = new ResetConditions();
        }

        [ReadOnly(true), Browsable(false)]
        public Guid guid { get; set; }

        [Description("Friendly name to identify the method group.")]
        [Category(CATEGORY_IDENTITY)]
        public string name { get; set; }
        [Description("Internal comments.")]
        [Category(CATEGORY_IDENTITY)]
        [EditorAttribute(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string comment { get; set; }

        [Description("Use expressions to determine what to track and how to reset it.")]
        [Category(CATEGORY_TRACKING)]
        public CustomTrackingExpressions[] customTracking { get; set; }

        [Description("Conditions for the tracked stats to be reset.")]
        [Category(CATEGORY_TRACKING)]
        public ResetConditions resetConditions { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as MethodGroup);
        }

        public bool Equals(MethodGroup obj)
        {
            // Groups with different names or contents but the same guid are equal; a null argument
            // gives false.
            return obj != null && obj.guid == this.guid;
        }

        public override int GetHashCode()
        {
            // Changing guid while the group sits in a hashed collection would strand it under its
            // old hash.
            return guid.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
