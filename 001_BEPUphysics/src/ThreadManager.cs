using System;
using System.Collections.Generic;
using System.Threading;

namespace BEPUphysics
{
    /// <summary>
    /// Worker threads that share the space's per-body work with the thread calling Update.
    /// </summary>
    public class ThreadManager
    {
        readonly List<Worker> workers = new List<Worker>();

        class Worker
        {
            public readonly AutoResetEvent Go = new AutoResetEvent(false);
            public Action Job;
            public CountdownEvent Done;
        }

        /// <summary>
        /// Starts a worker that runs the initializer once on its own thread, then waits for work.
        /// </summary>
        public void AddThread(Action<object> initializer, object initializationInformation)
        {
            Worker worker = new Worker();
            Thread thread = new Thread(() =>
            {
                initializer(initializationInformation);
                while (true)
                {
                    worker.Go.WaitOne();
                    try { worker.Job(); }
                    finally { worker.Done.Signal(); }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            lock (workers)
                workers.Add(worker);
        }

        /// <summary>
        /// Runs body for 0..count-1, split into one slice per worker plus one for the caller.
        /// </summary>
        public void ForLoop(int count, Action<int> body)
        {
            Worker[] helpers;
            lock (workers)
                helpers = workers.ToArray();
            int slices = Math.Min(helpers.Length + 1, count);
            if (slices <= 1)
            {
                for (int i = 0; i < count; i++)
                    body(i);
                return;
            }
            using (CountdownEvent done = new CountdownEvent(slices - 1))
            {
                for (int w = 1; w < slices; w++)
                {
                    int start = count * w / slices, end = count * (w + 1) / slices;
                    helpers[w - 1].Done = done;
                    helpers[w - 1].Job = () => { for (int i = start; i < end; i++) body(i); };
                    helpers[w - 1].Go.Set();
                }
                for (int i = 0; i < count / slices; i++)
                    body(i);
                done.Wait();
            }
        }
    }
}
