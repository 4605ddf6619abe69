// Stand-in for WPF's dispatcher (System.Windows.Threading), for the Linux build of Service only.
// One dispatcher a thread; queued work runs only inside RunFor, the message loop that WPF's
// application would run, on the thread that owns the dispatcher.
namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        /// <summary>
        /// WPF's DispatcherPriority has many more levels; this stub declares only Send.
        /// </summary>
        Send
    }

    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher? _current;

        private readonly Queue<Action> _queue = new();
        private readonly SemaphoreSlim _signal = new(0);
        internal readonly List<DispatcherTimer> Timers = new();

        public static Dispatcher CurrentDispatcher => _current ??= new Dispatcher();

        public void BeginInvoke(Action action) => BeginInvoke(DispatcherPriority.Send, action);

        /// <summary>
        /// The priority is ignored here: queued work runs in the order it was posted, while WPF
        /// runs higher priorities first.
        /// </summary>
        public void BeginInvoke(DispatcherPriority priority, Action action)
        {
            lock (_queue)
                _queue.Enqueue(action);
            _signal.Release();
        }

        /// <summary>
        /// Runs the calling thread's queue and its started timers for the given time.
        /// </summary>
        public static void RunFor(TimeSpan duration)
        {
            Dispatcher dispatcher = CurrentDispatcher;
            DateTime end = DateTime.Now + duration;
            while (true)
            {
                DateTime now = DateTime.Now;
                foreach (DispatcherTimer timer in dispatcher.Timers.ToList())
                    timer.QueueTickIfDue(now);

                while (true)
                {
                    Action? action;
                    lock (dispatcher._queue)
                        if (!dispatcher._queue.TryDequeue(out action))
                            break;
                    action();
                }

                TimeSpan left = end - DateTime.Now;
                if (left <= TimeSpan.Zero)
                    return;
                dispatcher._signal.Wait(left < TimeSpan.FromMilliseconds(5) ? left : TimeSpan.FromMilliseconds(5));
            }
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private DateTime _due;

        public TimeSpan Interval { get; set; }

        public event EventHandler? Tick;

        public void Start()
        {
            _due = DateTime.Now + Interval;
            if (!_dispatcher.Timers.Contains(this))
                _dispatcher.Timers.Add(this);
        }

        public void Stop() => _dispatcher.Timers.Remove(this);

        internal void QueueTickIfDue(DateTime now)
        {
            if (now < _due)
                return;
            _due = now + Interval;
            _dispatcher.BeginInvoke(() =>
            {
                if (_dispatcher.Timers.Contains(this))
                    Tick?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
