// Stand-in for the SmartThreadPool library (outside code, namespace Amib.Threading) that the program's MainFrame
// (scan work items) and plug-in 009 (background OCR) use; no package that NuGet serves holds it. Only the members
// they call are here. It is a pool over the framework's own threads: work items wait in a queue, between
// MinWorkerThreads and MaxWorkerThreads threads (of the priority asked) run them, a thread above the minimum ends
// after IdleTimeout ms without work, each thread raises OnThreadInitialization when it starts and
// OnThreadTermination when it ends, and a work item's result (or its exception) is handed back by GetResult.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    public delegate object WorkItemCallback(object state);
    public delegate void ThreadInitializationHandler();
    public delegate void ThreadTerminationHandler();

    /// <summary>How a pool is started.</summary>
    public class STPStartInfo
    {
        public STPStartInfo()
        {
            IdleTimeout = 60 * 1000;
            MinWorkerThreads = 0;
            MaxWorkerThreads = 25;
            ThreadPriority = ThreadPriority.Normal;
        }

        public int IdleTimeout { get; set; }
        public int MinWorkerThreads { get; set; }
        public int MaxWorkerThreads { get; set; }
        public ThreadPriority ThreadPriority { get; set; }
        /// <summary>No thread starts until Start is called.</summary>
        public bool StartSuspended { get; set; }
        /// <summary>A work item's state object is disposed after the item ran, when it is IDisposable.</summary>
        public bool DisposeOfStateObjects { get; set; }
    }

    /// <summary>The result of a work item.</summary>
    public interface IWorkItemResult
    {
        /// <summary>Waits until the work item has run and returns its result; throws WorkItemResultException
        /// when it threw, WorkItemCancelException when the pool was shut down before it ran.</summary>
        object GetResult();
    }

    public class WorkItemResultException : Exception
    {
        public WorkItemResultException(string message, Exception inner) : base(message, inner) { }
    }

    public class WorkItemCancelException : Exception
    {
        public WorkItemCancelException(string message) : base(message) { }
    }

    public class SmartThreadPool : IDisposable
    {
        private class WorkItem : IWorkItemResult
        {
            internal WorkItemCallback Callback;
            internal object State;
            internal object Result;
            internal Exception Error;
            internal bool Cancelled;
            internal readonly ManualResetEvent Done = new ManualResetEvent(false);

            public object GetResult()
            {
                Done.WaitOne();
                if (Cancelled) throw new WorkItemCancelException("The work item was cancelled when the pool shut down");
                if (Error != null) throw new WorkItemResultException("The work item threw an exception", Error);
                return Result;
            }
        }

        private readonly STPStartInfo startInfo;
        private readonly Queue<WorkItem> queue = new Queue<WorkItem>();
        private readonly List<Thread> threads = new List<Thread>();
        private readonly object sync = new object();
        private int idleThreads;
        private bool started, shuttingDown;

        public event ThreadInitializationHandler OnThreadInitialization;
        public event ThreadTerminationHandler OnThreadTermination;

        public SmartThreadPool(STPStartInfo stpStartInfo)
        {
            startInfo = stpStartInfo;
            if (!startInfo.StartSuspended) Start();
        }

        public SmartThreadPool(int idleTimeout, int maxWorkerThreads)
            : this(new STPStartInfo { IdleTimeout = idleTimeout, MaxWorkerThreads = maxWorkerThreads })
        {
        }

        /// <summary>Starts the minimum number of threads (and more for work already queued).</summary>
        public void Start()
        {
            lock (sync)
            {
                if (started) return;
                started = true;
                while (threads.Count < startInfo.MinWorkerThreads) StartThread();
                GrowIfNeeded();
            }
        }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback)
        {
            return Enqueue(callback, null);
        }

        public IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg)
        {
            return Enqueue(s => { action((T)s); return null; }, arg);
        }

        private IWorkItemResult Enqueue(WorkItemCallback callback, object state)
        {
            var item = new WorkItem { Callback = callback, State = state };
            lock (sync)
            {
                if (shuttingDown) throw new InvalidOperationException("The thread pool has been shut down");
                queue.Enqueue(item);
                GrowIfNeeded();
                Monitor.PulseAll(sync);
            }
            return item;
        }

        /// <summary>Starts one more thread when work waits, none is idle and the maximum allows.</summary>
        private void GrowIfNeeded()
        {
            if (started && !shuttingDown && queue.Count > idleThreads && threads.Count < Math.Max(1, startInfo.MaxWorkerThreads))
                StartThread();
        }

        private void StartThread()
        {
            var thread = new Thread(Work) { IsBackground = true, Priority = startInfo.ThreadPriority, Name = "SmartThreadPool worker" };
            threads.Add(thread);
            thread.Start();
        }

        private void Work()
        {
            var init = OnThreadInitialization;
            if (init != null) init();
            try
            {
                while (true)
                {
                    WorkItem item;
                    lock (sync)
                    {
                        idleThreads++;
                        DateTime idleSince = DateTime.UtcNow;
                        while (queue.Count == 0 && !shuttingDown)
                        {
                            int left = startInfo.IdleTimeout - (int)(DateTime.UtcNow - idleSince).TotalMilliseconds;
                            if (threads.Count > startInfo.MinWorkerThreads && left <= 0) break;
                            Monitor.Wait(sync, threads.Count > startInfo.MinWorkerThreads ? Math.Max(1, left) : Timeout.Infinite);
                        }
                        idleThreads--;
                        if (queue.Count == 0 || shuttingDown)
                        {
                            threads.Remove(Thread.CurrentThread);
                            Monitor.PulseAll(sync);
                            return;
                        }
                        item = queue.Dequeue();
                    }
                    try
                    {
                        item.Result = item.Callback(item.State);
                    }
                    catch (Exception ex)
                    {
                        item.Error = ex;
                    }
                    if (startInfo.DisposeOfStateObjects && item.State is IDisposable) ((IDisposable)item.State).Dispose();
                    item.Done.Set();
                }
            }
            finally
            {
                var term = OnThreadTermination;
                if (term != null) term();
            }
        }

        /// <summary>Cancels the work items not yet started and waits for the threads to end their current one.</summary>
        public void Shutdown()
        {
            List<Thread> running;
            lock (sync)
            {
                shuttingDown = true;
                while (queue.Count > 0)
                {
                    WorkItem item = queue.Dequeue();
                    item.Cancelled = true;
                    item.Done.Set();
                }
                Monitor.PulseAll(sync);
                running = new List<Thread>(threads);
            }
            foreach (Thread t in running)
                if (t != Thread.CurrentThread) t.Join();
        }

        /// <summary>Waits until every one of the work items has run.</summary>
        public static bool WaitAll(IWorkItemResult[] workItemResults)
        {
            foreach (IWorkItemResult r in workItemResults)
                ((WorkItem)r).Done.WaitOne();
            return true;
        }

        public void Dispose()
        {
            if (!shuttingDown) Shutdown();
        }
    }
}
