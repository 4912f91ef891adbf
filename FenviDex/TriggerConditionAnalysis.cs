using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using FenviDex;

namespace FenviDex
{
    /// <summary>
    /// Used as a foundation library for other components to allow sustainable code. 
    /// Class is used in reference to MethodManger elements such as menu, warnings, UI, etc.
    /// 
    /// Summary: TriggerConditionAnalysis is a work between [TriggerConditionManager] and others. 
    /// TriggerConditionManager stores trigger data inside certain operator classes and maintains
    /// loop timing, etc. TriggerConditionAnalysis uses the threadpool and either provides replies
    /// if the queue is requested, or directly triggers the result based on the method of instantiation.
    /// 
    /// This class was split from [TriggerConditionManager] to allow it to conform to the threadpool
    /// MemberTypes, eliminating the need for additional class wrappers and reducing overhead.
    /// 
    /// Version: 2.00 - Restructured code. Larger adjustments.
    /// </summary>

    public class TriggerConditionAnalysis
    {
        /// <summary>
        /// Work captured by the constructor or by CheckTriggerConditionsAsync, and read when the
        /// pool runs ThreadPoolCallback.
        /// </summary>
        private StatTracker m_statTracker;
        private Guinan m_guinan;
        private TriggerConditionsManager m_triggerConditionsManager;
        private object m_callingObject;
        private ManualResetEvent m_doneEvent;

        /// <summary>
        /// Outcome of the last CheckTriggerConditions, readable once the done event is signaled.
        /// </summary>
        public bool result = false;

        public TriggerConditionAnalysis()
        {
        }

        /// <summary>
        /// Basic initializer
        /// </summary>
        public TriggerConditionAnalysis(TriggerConditionsManager tcm, object callingObject, StatTracker statTracker, Guinan guinan)
        {
            m_triggerConditionsManager = tcm;
            m_callingObject = callingObject;
            m_statTracker = statTracker;
            m_guinan = guinan;
        }

        /// <summary>
        /// Assigns manual reset event, stores variables into local values.
        /// This is used in leverage of assigning to the threadpool.
        /// </summary>
        public void CheckTriggerConditionsAsync(TriggerConditionsManager tcm, object callingObject, StatTracker statTracker, Guinan guinan, ManualResetEvent resetEvent)
        {
            // Only stores state; nothing is evaluated until ThreadPoolCallback runs.
            // ThreadPoolCallback needs the event supplied here.
            m_doneEvent = resetEvent;
            m_triggerConditionsManager = tcm;
            m_callingObject = callingObject;
            m_statTracker = statTracker;
            m_guinan = guinan;
        }

        /// <summary>
        /// Callback when the threadpool invokes the action.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext)
        {
            // The event is signaled on failure as well, so a caller waiting on it is released.
            try
            {
                CheckTriggerConditions();
                m_doneEvent.Set();
            }
            catch (Exception ex )
            {
                m_doneEvent.Set();
                ErrorHandling.HandleException(ex);
            }
        }

        // ---------------------------------------------
        /// <summary>
        /// Process our trigger condition.
        /// </summary>
        /// 
        public bool CheckTriggerConditions()
        {
            // Are our trigger conditions bools?
            bool finalResult = false;

            // False when any link is missing. Only evaluation.success is used, so a script that
            // throws, or whose first result is not a bool, yields false. triggerType is not
            // applied here.
            if (m_triggerConditionsManager != null)
            {
                if (m_triggerConditionsManager.triggerConditions != null)
                {
                    if (m_triggerConditionsManager.triggerConditions != null)
                    {
                        if (m_triggerConditionsManager.triggerConditions.expressions != null)
                        {
                            // Evaluated on the current thread regardless of the expression's
                            // runSync.
                            ExpressionComponent.Evaluation evaluation = m_triggerConditionsManager.triggerConditions.expressions.EvaluateExpression(m_statTracker, m_guinan, m_callingObject);
                            finalResult = evaluation.success;
                        }

                    }
                }
            }

            result = finalResult;
            return finalResult;
        }

    }
}
