using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FenviDex
{
    /// <summary>
    /// Used as a foundation library for other components to allow sustainable code. 
    /// Class is used in reference to MethodManger elements such as menu, warnings, UI, etc.
    /// 
    /// Summary: TriggerConditionsManager is a library containing various triggering conditions available
    /// for other classes to utilize. Originaly designed for use in [MethodManager], it is now used
    /// for broader functions into more general classes where possible to reduce repetition of code.
    /// 
    /// Version: 2.00 - Restructured code. Larger adjustments.
    /// </summary>

    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TriggerConditionsManager
    {
        public const string CATEGORY_BEHAVIOR = "Behavior";

        public TriggerConditionsManager()
        {
            this.triggerConditions = new TriggerConditions();
        }

        // Behavior Catergory
        /// <summary>
        /// The trigger conditions the component must qualify against.
        /// </summary>

        [Category(CATEGORY_BEHAVIOR)]
        [DisplayName("Conditions")]
        [Description("Set trigger conditions the component must qualify against.")]
        public TriggerConditions triggerConditions { get; set; }


        /// <summary>
        /// Checks if the trigger condition activates upon true or false.
        /// </summary>
        [Category(CATEGORY_BEHAVIOR)]
        [DisplayName("Activate Type")]
        [Description("Whether the trigger conditions should be considered activation or de-activation.")]
        public TriggerType triggerType { get; set; }

        [Category(CATEGORY_BEHAVIOR)]
        [DisplayName("Trigger Variables")]
        [Description("Trigger wide variables.")]
        public int[] variables { get; set; }

        /// <summary>
        /// How long to wait in ms before the trigger conditions are proceed through.
        /// </summary>
        [Category(CATEGORY_BEHAVIOR)]
        [DisplayName("Refresh Time")]
        [Description("Interval in ms to run the script. 1 or higher to activate. Uses main program loop to increment.")]
        public int refreshTimeMs { get; set; }

        /// <summary>
        /// Runtime timing state is excluded from XML and the property grid, so a loaded manager
        /// starts its interval count at zero.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public double currentTimeMs { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public double frameTimeMs { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public double lastProcessTimeMs { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public bool isRefreshTimeReady { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public object parent { get; set; }

        /// <summary>
        /// Called once per frame with that frame's duration. Returns true on the call where the
        /// accumulated time reaches refreshTimeMs, then restarts the count at zero and drops any
        /// overshoot. Example: refreshTimeMs 100 with 40 ms frames gives 40, 80, 120, so the third
        /// call returns true and the count becomes 0, not 20.
        /// </summary>
        public bool TimeIntervalHit(double frameTime)
        {
            // Stores time of the running frame so it can
            // be referenced inside the Lua script.

            frameTimeMs = frameTime;

            // A refreshTimeMs of 0 or less never fires. frameTimeMs is still recorded above.
            if (refreshTimeMs > 0)
            {
                // Increment our time counter and store the floating point
                // for the most up to date time to process the frame.

                currentTimeMs += frameTime;
                // Captured before the reset below, so on the firing frame it keeps the full total
                // (120 in the example) rather than 0.
                lastProcessTimeMs = currentTimeMs;


                if (currentTimeMs >= refreshTimeMs)
                {
                    // If our current iteration time exceeds that of the refresh
                    // rate, we can reset the frame counter, set the interval ready
                    // bool and return that it is ready.

                    currentTimeMs = 0;
                    isRefreshTimeReady = true;
                    return true;
                }
            }

            // isRefreshTimeReady always matches the return value of the latest call.
            isRefreshTimeReady = false;
            return false;
        }

        // Comparing
        /// <summary>
        /// Determines whether the specified... is equal to the current.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The type must match exactly, so an instance of a derived type never equals this one.
            if (obj == null || obj.GetType() != typeof(TriggerConditionsManager))
            {
                return false;
            }

            // Only triggerConditions and triggerType take part. variables and the refresh timing
            // fields do not.
            TriggerConditionsManager compare = (TriggerConditionsManager)obj;

            // triggerConditions
            if (compare.triggerConditions != this.triggerConditions)
            {
                return false;
            }

            // triggerType
            if (this.triggerType != compare.triggerType)
            {
                return false;
            }

            // Done. Must be equal.
            return true;

        }

        /// <summary>
        /// Built from the same two fields as Equals. A null triggerConditions adds nothing to the
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR our enums
            int hash = this.triggerType.GetHashCode();

            if (this.triggerConditions != null)
            {
                hash ^= this.triggerConditions.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Displays the type of component needed for trigger.
        /// </summary>
        public override string ToString()
        {
            if (this.triggerConditions != null)
            {
                return "Using trigger conditions.";
            }
            else
            {
                return "No conditions.";
            }
        }
    }
}
