/*
 * Stores a display name and a value under an id, and raises change notifications for the name and
 * the value on the synchronization context that was current when the object was created.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace FenviDex
{
    public class EditVariable : INotifyPropertyChanged
    {
        /// <summary>
        /// Captured once at construction, so later notifications go to that thread even when a
        /// setter runs on another thread.
        /// </summary>
        public SynchronizationContext context = SynchronizationContext.Current;
        private string m_displayName { get; set; }
        private object m_value { get; set; }
        public Guid guid { get; set; }
        public string DisplayName 
        { 
            get
            {
                return m_displayName;
            }
            set
            {
                // Assigned before notifying so handlers read the new name.
                m_displayName = value;
                if(PropertyChanged != null)
                    context.Send(o => PropertyChanged(this, new PropertyChangedEventArgs("DisplayName")), null);
            }
        }
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
                // Send is synchronous, so the setter waits until handlers finish on the captured
                // context.
                if(PropertyChanged != null)
                    context.Send(o => PropertyChanged(this, new PropertyChangedEventArgs("Value")), null);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
