using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ServerEngine {
	/// <summary>
	/// Steps coroutines by hand, once per Update call. A yielded TimeSpan parks the coroutine on a
	/// timer for that long, an IEnumerator is queued as a separate coroutine, and true ends it.
	/// Null or any other value leaves it to be stepped again next Update.
	/// </summary>
	public sealed class CoroutineScheduler {

        private readonly List<IEnumerator> listBackend;
        private readonly object objLock = new object();
        // Parked coroutines' timers, held until they fire so that none is collected before.
        private readonly Dictionary<IEnumerator, Timer> timers = new Dictionary<IEnumerator, Timer>();

		public CoroutineScheduler()
		{
            lock (objLock) {
                listBackend = new List<IEnumerator>();
            }

		}

        private List<IEnumerator> coroutineList
        {
            get { lock (objLock) { return listBackend; } }
        }

        // Adds new coroutine to the list
        public void Add(IEnumerator coroutine)
        {
            lock (objLock) { coroutineList.Add(coroutine); }
        }

        public void Update()
        {
            lock (objLock)
            for (int i = 0; i < coroutineList.Count(); i++)
            {
                var coroutine = coroutineList[i];
                // A coroutine that has run to its end is removed as if it had yielded true.
                if (!coroutine.MoveNext())
                {
                    coroutineList.RemoveAt(i);
                    i--;
                    continue;
                }

                if (coroutine.Current == null) continue;

                if (coroutine.Current is TimeSpan)
                {
                    var dueTime = (TimeSpan)coroutine.Current;
                    coroutineList.RemoveAt(i);
                    // Step back so the element that moved into slot i is not skipped.
                    i--;
                    // A period of -1 ms makes the timer fire once. The callback re-adds the
                    // coroutine on a thread-pool thread, once this Update has let go of the list.
                    timers[coroutine] = new Timer(x => { lock (objLock) { timers.Remove((IEnumerator)x); } Add((IEnumerator)x); }, coroutine, dueTime, TimeSpan.FromMilliseconds(-1));
                }

                if (coroutine.Current is IEnumerator)
                {
                    Add((IEnumerator)coroutine.Current);
                }

                if (coroutine.Current is bool && (bool)coroutine.Current)
                {
                    coroutineList.RemoveAt(i);
                    i--;
                }
            }
        }
	}
}
