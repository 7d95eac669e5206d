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
            coroutineList.Add(coroutine);
        }

        public void Update()
        {
            for (int i = 0; i < coroutineList.Count(); i++)
            {
                var coroutine = coroutineList[i];
                coroutine.MoveNext();

                if (coroutine.Current == null) continue;

                if (coroutine.Current is TimeSpan)
                {
                    var dueTime = (TimeSpan)coroutine.Current;
                    coroutineList.RemoveAt(i);
                    // Step back so the element that moved into slot i is not skipped.
                    i--;
                    // A period of -1 ms makes the timer fire once. The callback re-adds the
                    // coroutine on a thread-pool thread.
                    new Timer(x => Add((IEnumerator)x), coroutine, dueTime, TimeSpan.FromMilliseconds(-1));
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
