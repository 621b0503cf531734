// Stand-in for Revit, the host program (see README). It does Revit's part and no more: creates the
// add-in's application, calls OnStartup, lists the ribbon, creates the class named in the chosen
// button's data (the button whose label is the first argument) from its assembly file and calls
// Execute, raises Idling for two seconds and calls OnShutdown.
using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

internal static class Program
{
    private static int Main(string[] args)
    {
        string addIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symeza.Garbelio.Revit.Ribbon.dll");
        IExternalApplication application = (IExternalApplication)Assembly.LoadFrom(addIn).CreateInstance("Symeza.Garbelio.Revit.Ribbon.JalnoVio");
        UIControlledApplication revit = new UIControlledApplication();
        Console.WriteLine("OnStartup: " + application.OnStartup(revit));

        foreach (object item in UIControlledApplication.Created)
        {
            Console.WriteLine("  " + item);
            PushButtonData button = item as PushButtonData;
            if (button != null && args.Length > 0 && button.Text == args[0])
            {
                IExternalCommand command = (IExternalCommand)Assembly.LoadFrom(button.AssemblyName).CreateInstance(button.ClassName);
                string message = null;
                Console.WriteLine("Execute " + button.ClassName + ": " + command.Execute(new ExternalCommandData(), ref message, new ElementSet()));
            }
        }

        // Revit keeps running and raises Idling while it waits: two seconds of that.
        for (int i = 0; i < 20; i++)
        {
            revit.RaiseIdling(new UIApplication());
            System.Threading.Thread.Sleep(100);
        }
        Console.WriteLine("OnShutdown: " + application.OnShutdown(revit));
        return 0;
    }
}
