internal sealed partial class AppUpdater {
    private sealed partial class CallbackScheduler {
        private static System.Threading.Timer timer;

        /// <summary>
        /// Runs the action once, after the delay, on a pool thread.
        /// </summary>
        public static void Schedule(System.Action action, int delay) {
            scheduledAction = action;
            timer = new System.Threading.Timer(Run, null, delay, System.Threading.Timeout.Infinite);
        }

        private static void Run(object state) {
            runningAction = scheduledAction;
            scheduledAction = null;
            runningAction();
        }
    }
}
