using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Enterprise.Server;
using Sylarel.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The host program's main window, on a UI thread of its own for the whole run, and the data
    /// server on a copy of its sample data.
    /// </summary>
    public static class Host
    {
        private static MainWindow _window;
        private static DataServer _server;
        public static string DataFolder { get; private set; }

        public static MainWindow Window
        {
            get
            {
                if (_window == null)
                {
                    var ready = new ManualResetEventSlim();
                    var thread = new Thread(() =>
                    {
                        _window = new MainWindow();
                        _window.Show();
                        ready.Set();
                        Application.Run(_window);
                    }) { IsBackground = true };
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    ready.Wait();
                }
                return _window;
            }
        }

        /// <summary>Starts the data server once, on a fresh copy of the sample data.</summary>
        public static void StartServer()
        {
            if (_server != null) return;
            DataFolder = Path.Combine(Path.GetTempPath(), "entcl-data-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(DataFolder, file.Substring(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            _server = new DataServer(DataFolder, 18765);
            _server.Start();
        }

        /// <summary>The task's result, waiting at most a minute.</summary>
        public static T WaitResult<T>(this Task<T> task)
        {
            if (!task.Wait(60000)) throw new TimeoutException("The work on the UI thread did not end.");
            return task.Result;
        }

        /// <summary>Starts the server, signs in, and makes a new drawing active in a fresh folder, which it gives.</summary>
        public static string SignedInWithNewDrawing()
        {
            StartServer();
            Login.Authentication.Logining.Login("demo", "demo");
            string folder = Path.Combine(Path.GetTempPath(), "entcl-in-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Ui(() => Sylarel.Interop.SylarelApplication.Current.Sylarel.New(Path.Combine(folder, "start.ncz")));
            return folder;
        }

        public static T Ui<T>(Func<T> f) { return (T)Window.Invoke(f); }
        public static void Ui(Action a) { Window.Invoke(a); }

        /// <summary>Starts work on the UI thread without waiting, for work that opens a modal dialog.</summary>
        public static Task<T> Begin<T>(Func<T> f)
        {
            var done = new TaskCompletionSource<T>();
            Window.BeginInvoke(new Action(() =>
            {
                try { done.SetResult(f()); }
                catch (Exception e) { done.SetException(e); }
            }));
            return done.Task;
        }

        /// <summary>Waits for an open form of the type (by name) and hands it back.</summary>
        public static Form WaitForm(string typeName, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                Form form = Ui(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == typeName && f.Visible));
                if (form != null) return form;
                Thread.Sleep(100);
            }
            throw new TimeoutException(typeName + " did not open");
        }

        public static T Control<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }
    }
}
