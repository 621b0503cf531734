// Stand-in for the Revit API (Revit is the host program and is not rebuilt): the namespaces and
// members the add-in calls. Ribbon calls record what they create in UIControlledApplication.Created,
// TaskDialog.Show prints, and the host example raises Idling.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption { Manual }
    public enum JournalingMode { NoCommandData, UsingCommandData }
    public enum TransactionMode { Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; private set; }
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet { }
    public class CategorySet { }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { English_USA }

    public class ControlledApplication
    {
        public string VersionNumber { get; set; } = "2020";
        public LanguageType Language { get; set; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Events;

    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class UIApplication { }

    public class ExternalCommandData { }

    public static class TaskDialog
    {
        public static Result Show(string title, string mainInstruction)
        {
            Console.WriteLine("[TaskDialog] " + title + ": " + mainInstruction);
            return Result.Succeeded;
        }
    }

    public class UIControlledApplication
    {
        /// <summary>What the ribbon calls created, in order, with the button data.</summary>
        public static readonly List<object> Created = new List<object>();

        public ControlledApplication ControlledApplication { get; } = new ControlledApplication();

        public event EventHandler<IdlingEventArgs> Idling;

        public void CreateRibbonTab(string tabName)
        {
            Created.Add("Tab " + tabName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            Created.Add("Panel " + tabName + "/" + panelName);
            return new RibbonPanel();
        }

        public void RaiseIdling(UIApplication application)
        {
            if (Idling != null)
                Idling(application, new IdlingEventArgs());
        }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text) { Name = name; Text = text; }
        public string Name { get; private set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public override string ToString() { return GetType().Name + " " + Name + " \"" + Text + "\""; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        // Kept as object so that the class loads where WPF does not (see README).
        private object image, largeImage, toolTipImage;
        protected ButtonData(string name, string text) : base(name, text) { }
        public ImageSource Image { get { return (ImageSource)image; } set { image = value; } }
        public ImageSource LargeImage { get { return (ImageSource)largeImage; } set { largeImage = value; } }
        public ImageSource ToolTipImage { get { return (ImageSource)toolTipImage; } set { toolTipImage = value; } }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        public override string ToString() { return base.ToString() + " " + ClassName + " in " + AssemblyName + (AvailabilityClassName == null ? "" : " availability " + AvailabilityClassName); }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public class RibbonItem
    {
        internal RibbonItem(RibbonItemData data) { UIControlledApplication.Created.Add(data); }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data) { }
    }

    public class PulldownButton : RibbonItem
    {
        internal PulldownButton(PulldownButtonData data) : base(data) { }
        public PushButton AddPushButton(PushButtonData data) { return new PushButton(data); }
        public void AddSeparator() { UIControlledApplication.Created.Add("Separator"); }
    }

    public class RibbonPanel
    {
        public string Title { get; set; }

        public RibbonItem AddItem(RibbonItemData data)
        {
            PulldownButtonData pulldown = data as PulldownButtonData;
            if (pulldown != null)
                return new PulldownButton(pulldown);
            return new PushButton((PushButtonData)data);
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData first, RibbonItemData second)
        {
            UIControlledApplication.Created.Add("Stacked");
            return new List<RibbonItem> { AddItem(first), AddItem(second) };
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData first, RibbonItemData second, RibbonItemData third)
        {
            UIControlledApplication.Created.Add("Stacked");
            return new List<RibbonItem> { AddItem(first), AddItem(second), AddItem(third) };
        }

        public void AddSlideOut() { UIControlledApplication.Created.Add("SlideOut"); }

        public void AddSeparator() { UIControlledApplication.Created.Add("Separator"); }
    }
}
