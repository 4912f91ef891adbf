using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FenviDex
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs an async method to its end on the calling thread. The continuations it posts to
        /// its captured context are run here by a context of its own, so awaiting on the captured
        /// context does not deadlock as a plain Wait() would (for example after Application.Run
        /// has ended). Exceptions of the task are thrown here.
        /// </summary>
        public static void RunSync(Func<Task> task)
        {
            SynchronizationContext oldContext = SynchronizationContext.Current;
            OwnThreadContext context = new OwnThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                Task running = task();
                running.ContinueWith(t => context.Complete(), TaskScheduler.Default);
                context.RunUntilComplete();
                running.GetAwaiter().GetResult();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }
        }

        /// <summary>
        /// Queues posted callbacks and runs them on the thread that calls RunUntilComplete.
        /// Callbacks posted after Complete go to the thread pool.
        /// </summary>
        private sealed class OwnThreadContext : SynchronizationContext
        {
            private readonly Queue<KeyValuePair<SendOrPostCallback, object>> m_queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
            private bool m_completed;

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_queue)
                {
                    if (!m_completed)
                    {
                        m_queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                        Monitor.Pulse(m_queue);
                        return;
                    }
                }
                base.Post(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void Complete()
            {
                lock (m_queue)
                {
                    m_completed = true;
                    Monitor.Pulse(m_queue);
                }
            }

            public void RunUntilComplete()
            {
                while (true)
                {
                    KeyValuePair<SendOrPostCallback, object> work;
                    lock (m_queue)
                    {
                        while (m_queue.Count == 0 && !m_completed)
                            Monitor.Wait(m_queue);

                        if (m_queue.Count == 0)
                            return;

                        work = m_queue.Dequeue();
                    }
                    work.Key(work.Value);
                }
            }
        }
    }
}
