// Example host: the graphic design program (GDE) whose popups AutoEqns and DRCGUI are isn't
// available, so this does its part and no more: it loads a setup into the project's
// PropertyAccess (in run mode, as the design program is when a popup writes to the device), loads
// the popup DLL, finds its IPopUp type, calls Register with the component and ShowPopUp.
//   GdeHost.exe <popup dll> <component> <setup .ccdef>
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using CalteZa.Gde;
using ControlConsole;

namespace GdeHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: GdeHost.exe <popup dll> <component> <setup .ccdef>");
                return 2;
            }
            string dll = Path.GetFullPath(args[0]);
            string component = args[1];
            string setup = Path.GetFullPath(args[2]);
            // The design program works in its install folder, where its popups' outside tools sit.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            CCDEFStructure ccdef;
            using (FileStream stream = File.OpenRead(setup))
            {
                ccdef = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(stream);
            }
            // The setup's folder holds DLLs/ with the process-flow controllers its components name.
            PropertyAccess propAccess = new PropertyAccess(Path.GetDirectoryName(setup), ccdef.Components);
            propAccess.RunMode = true;

            Type popupType = Assembly.LoadFrom(dll).GetTypes()
                .First(t => typeof(IPopUp).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            IPopUp popup = (IPopUp)Activator.CreateInstance(popupType);

            Application.EnableVisualStyles();
            Form main = new Form { Text = "GDE - " + Path.GetFileName(setup), Width = 400, Height = 120, StartPosition = FormStartPosition.CenterScreen };
            main.Shown += delegate
            {
                popup.Register(component, propAccess, main);
                popup.ShowPopUp();
                main.Close();
            };
            Application.Run(main);
            return 0;
        }
    }
}
