// Stand-in for the CAD host program (Sylarel): its main window with a command line and a status
// area (active drawing, version, world, loaded base maps, highlighted geometry). It loads the
// modules named in its config and calls their start. Lines typed on standard input are commands too.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sylarel.Interop;
using Sylarel.Workflow;

namespace Sylarel.Host
{
    public class MainWindow : Form
    {
        private readonly TextBox _commandLine = new TextBox { Dock = DockStyle.Bottom, Name = "txtCommand" };
        private readonly TextBox _log = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly Label _status = new Label { Dock = DockStyle.Top, Height = 96, Name = "lblStatus" };

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            var window = new MainWindow();
            window.Shown += (s, e) => new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    string command = line;
                    window.BeginInvoke(new Action(() => window.Execute(command)));
                }
            }) { IsBackground = true }.Start();
            Application.Run(window);
        }

        public MainWindow()
        {
            Text = "Sylarel";
            Size = new System.Drawing.Size(800, 500);
            Controls.Add(_log);
            Controls.Add(_status);
            Controls.Add(_commandLine);
            _commandLine.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Return) return;
                e.SuppressKeyPress = true;
                string command = _commandLine.Text;
                _commandLine.Clear();
                Execute(command);
            };
            SylarelApplication.MainWindow = this;
            SylarelApplication.Current.Regenerated += (s, e) => ShowStatus();
            SylarelApplication.Current.Sylarel.New(Path.GetFullPath("Drawing1.ncz"));
            LoadModules();
            ShowStatus();
        }

        /// <summary>Creates each module's start (an ISylarelModule) and calls it.</summary>
        private static void LoadModules()
        {
            foreach (string name in (ConfigurationManager.AppSettings["Modules"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Assembly module = Assembly.Load(AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)));
                foreach (Type start in module.GetTypes().Where(t => typeof(ISylarelModule).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    ((ISylarelModule)Activator.CreateInstance(start)).Initialize();
                }
            }
        }

        /// <summary>Runs a typed command: the host's own, else a module's; the answer goes to the log and standard output.</summary>
        public string Execute(string text)
        {
            string[] words = text.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : null;
            var drawing = SylarelApplication.Current.Sylarel;
            string answer;
            try
            {
                switch (words[0].ToUpperInvariant())
                {
                    case "NEW":
                        drawing.New(Path.GetFullPath(argument ?? "Drawing1.ncz"));
                        answer = "Success";
                        break;
                    case "OPEN":
                        drawing.Open(Path.GetFullPath(argument));
                        answer = "Success";
                        break;
                    case "SAVE":
                        drawing.Save();
                        answer = "Success";
                        break;
                    case "OPTIONS":
                        answer = new OptionsDialog().ShowDialog(this).ToString();
                        break;
                    case "WORKFLOW":
                        new WorkflowWindow(argument == null ? null : Path.GetFullPath(argument)).Show(this);
                        answer = "Success";
                        break;
                    case "QUIT":
                        Close();
                        answer = "Success";
                        break;
                    default:
                        CommandResult? result = SylarelApplication.Current.ExecuteCommand(text.Trim());
                        answer = result == null ? "Unknown command" : result.ToString();
                        break;
                }
            }
            catch (Exception e)
            {
                answer = e.Message;
            }
            ShowStatus();
            _log.AppendText(text + " -> " + answer + Environment.NewLine);
            Console.WriteLine(text + " -> " + answer);
            return answer;
        }

        private void ShowStatus()
        {
            var drawing = SylarelApplication.Current.Sylarel;
            _status.Text = "Drawing: " + drawing.FileName + Environment.NewLine
                + "Version: " + (drawing.Version.IsEmpty ? "-" : drawing.Version.Name + (drawing.Version.IsCommitted ? " (committed)" : "")) + Environment.NewLine
                + "World: " + drawing.World + Environment.NewLine
                + "Base maps: " + string.Join("; ", drawing.BaseMaps) + Environment.NewLine
                + "Highlighted: " + SylarelApplication.Current.Highlighted;
        }
    }
}
