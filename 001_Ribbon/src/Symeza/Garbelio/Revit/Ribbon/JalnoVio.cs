/*
 * Runs as a Revit external application. At startup it sets registry and update options, then looks
 * for a ribbon package in the Plugin_Ribbon folder beside its assembly. With a package, it builds
 * the ribbon and a command assembly of Cmd types, then starts an action queue driven by the Idling
 * event. Other code hands work to EnqueueAction, and each Idling event runs at most one queued
 * action with the UIApplication. Startup fails with a dialog when no package is found or any step
 * throws.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;


#endregion

namespace Symeza.Garbelio.Revit.Ribbon
{
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [Transaction(TransactionMode.ReadOnly)]

    //*************************************************************

    public class JalnoVio : IExternalApplication
    {
        #region Application management

        /// <summary>
        /// This is assigned in OnStartup before LoadRibbonPlugin, which passes it to CreateRibbon,
        /// so that order must hold.
        /// </summary>
        private static AppDataPaths _paths = null;
        private static string _assemblyLocation = typeof(JalnoVio).Assembly.Location;

        public Result OnStartup(UIControlledApplication revit)
        {
            try
            {
                GeneralUpdate();
                _paths = new AppDataPaths(revit, "jalnoVio");
                RibbonBuilder.ResetAssemblyFile(_paths.GetCmdDirectory(), _paths.GetCmdAssemblyName());
                if (LoadRibbonPlugin(revit) == true)
                {
                    //載入 jalnoVio 指行動作
                    RibbonBuilder.BuildCommandAssembly<Cmd>(CommandInfo.Instances, _paths.GetCmdDirectory(), _paths.GetCmdAssemblyName());

                    Dockable(revit);
                    return Result.Succeeded;
                }

                string message = "[HH雲端資料]不存在。";
                TaskDialog.Show("HH雲端資料", message);

                return Result.Failed;
            }
            catch (Exception exception)
            {
                // Any exception during startup is shown in full, and returning Failed tells Revit
                // the application did not start.
                TaskDialog.Show("HH雲端資料", exception.ToString());
                return Result.Failed;
            }
        }

        //**********************************************************************

        private static void GeneralUpdate()
        {

            //jalnoVio 平台名稱
            RegistrySettings.SetRegistryKeyPath("jalnoVio");

            NetworkDiagnostics.EnableTls12();

            System.Drawing.Icon formIcon = GetIcon();
            // The version passed is this assembly's version. formIcon is null when the icon
            // resource is missing.
            UpdateState.ConfigureUpdateInfo("hhLink", "jalnoVio", Assembly.GetExecutingAssembly().GetName().Version.ToString(), null, formIcon);          //如果不需要可以透過參數設為null
            UpdateState.ShowUpdatePrompt("hhLink", false);
        }

        //*************************************************************************

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        #endregion

        /// <summary>
        /// The queue is static and is created in Dockable. Calling EnqueueAction before that locks
        /// on null and throws ArgumentNullException.
        /// </summary>
        private static Queue<Action<UIApplication>> applicationOperationQueue;


        private void Dockable(UIControlledApplication application)
        {
            applicationOperationQueue = new Queue<Action<UIApplication>>();
            application.Idling += new EventHandler<IdlingEventArgs>(this.Queuing);
        }

        //*********************************************************************

        private void Queuing(object sender, IdlingEventArgs e)
        {
            // The action runs while the lock is held, so enqueuers on other threads wait until it
            // returns. An action may enqueue more work on this same thread because the lock is
            // reentrant.
            lock (applicationOperationQueue)
            {
                if (applicationOperationQueue.Count > 0)
                {
                    // Revit passes the UIApplication as the Idling sender. With one dequeue per
                    // event, a backlog of n actions needs n idle events.
                    applicationOperationQueue.Dequeue().Invoke((UIApplication)sender);
                }
            }
        }

        //******************************************************************

        internal static void EnqueueAction(Action<UIApplication> action)
        {
            lock (applicationOperationQueue)
                applicationOperationQueue.Enqueue(action);
        }

        //*********************************************************************

        private bool LoadRibbonPlugin(UIControlledApplication application)
        {
            var folder = Path.Combine(Path.GetDirectoryName(_assemblyLocation), @"Plugin_Ribbon");
            var target = "jalnovio";
            // A null package means nothing was found to load, and the caller then fails startup.
            var package = PackageLoader.CheckForUpdate("hhLink", folder, target);

            if (package != null)
            {
                RibbonBuilder.CreateRibbon(application, _paths, package, "hhLink");
                return true;
            }

            return false;
        }

        //*********************************************************************

        private static System.Drawing.Icon GetIcon()
        {
            System.Drawing.Icon icon = null;
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The resource name comes from StringDecoder. A missing resource gives a null stream
            // and so a null icon.
            Stream stream = assembly.GetManifestResourceStream(StringDecoder.DecodeString(-1368687932));
            if (stream != null)
            {
                icon = new System.Drawing.Icon(stream);
            }
            return icon;
        }
    }
}
