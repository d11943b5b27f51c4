using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Hirez.Patcher;
using Xunit;

namespace MiviTra.Tests
{
    /// <summary>
    /// The launcher form as Program.Main makes it, shown, with its message boxes answered.
    /// </summary>
    sealed class RunningLauncher : IDisposable
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly LauncherV7.LauncherV7 Form;
        public readonly MessageBoxAnswerer Boxes = new MessageBoxAnswerer("OK");

        public RunningLauncher(params string[] args)
        {
            Form = new LauncherV7.LauncherV7(args);
            Form.Show();
        }

        public PatcherEngine Engine
        {
            get { return Form.GetEngine(); }
        }

        public T Get<T>(string field)
        {
            return (T)typeof(LauncherV7.LauncherV7).GetField(field, Private | BindingFlags.Static).GetValue(Form);
        }

        /// <summary>
        /// Runs the form's messages until the condition holds; false when it did not within the time.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        public bool Started()
        {
            return WaitFor(() => Get<bool>("InitComplete"));
        }

        public bool Playable()
        {
            return WaitFor(() => Engine != null && Engine.IsPlayable);
        }

        /// <summary>
        /// Raises one of the control's events (OnClick, OnMouseDown, ...) as a user's action would.
        /// </summary>
        public void Raise(string control, string onEvent, EventArgs e = null)
        {
            object target = Get<object>(control);
            target.GetType().GetMethod(onEvent, Private).Invoke(target, new object[] { e ?? EventArgs.Empty });
        }

        public void Click(string control)
        {
            Raise(control, "OnClick");
        }

        /// <summary>
        /// Stops the form's timers too, which outlive it (the program ends with its form).
        /// </summary>
        public void Dispose()
        {
            Get<System.Windows.Forms.Timer>("TimerForEngine").Dispose();
            Get<System.Windows.Forms.Timer>("AutoLaunchTimer").Dispose();
            Boxes.Dispose();
            Mutex mutex = Get<Mutex>("SingleLauncherMutex");
            if (mutex != null && Get<bool>("WeOwnMutex"))
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
            }
            Form.Dispose();
            // Takes the quit that an Application.Exit of the launcher left for this thread, which
            // would end the next modal loop at once.
            Application.DoEvents();
        }
    }
}
