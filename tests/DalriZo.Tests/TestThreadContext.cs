/*
 * Test support: runs a form's await continuations on the test thread. Mono's WinForms context posts
 * them to the thread that first created a control, which may be an earlier test's thread.
 */
namespace DalriZo.Tests
{
    public sealed class TestThreadContext : SynchronizationContext
    {
        private readonly System.Collections.Concurrent.BlockingCollection<Action> _work = new();

        private int _running;

        /// <summary>True while an async void handler started under this context has not finished.</summary>
        public bool Running => _running > 0;

        /// <summary>Counts an async void handler starting.</summary>
        public override void OperationStarted() => _running++;

        /// <summary>Counts an async void handler finishing.</summary>
        public override void OperationCompleted() => _running--;

        /// <summary>Queues the continuation for RunUntil.</summary>
        public override void Post(SendOrPostCallback d, object? state) => _work.Add(() => d(state));

        /// <summary>Installs a context on the test thread, runs the action with it, and puts the old one back.</summary>
        public static void Use(Action<TestThreadContext> action)
        {
            var previous = Current;
            var context = new TestThreadContext();
            SetSynchronizationContext(context);

            try
            {
                action(context);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs posted work and window messages until done is true or thirty seconds pass.</summary>
        public void RunUntil(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(30); !done() && DateTime.Now < end;)
            {
                Application.DoEvents();

                if (_work.TryTake(out var work, 20))
                    work();
            }
        }
    }
}
