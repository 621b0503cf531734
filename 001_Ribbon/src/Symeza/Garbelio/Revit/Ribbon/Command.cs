/*
 * Provides the Revit ribbon commands. Each concrete Cmd receives a string at construction and
 * splits it into a command type and an argument. When Revit calls Execute, the command acts on
 * that type: it launches a helper executable, opens the argument through the shell, shows the
 * about form, or opens a document. CmdAvailability answers false for every command that uses it.
 */
#region Namespaces

using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Reflection;
using Autodesk.Revit.DB;
using System.Diagnostics;

#endregion

namespace Symeza.Garbelio.Revit.Ribbon
{
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [Transaction(TransactionMode.ReadOnly)]
    public abstract class Cmd : IExternalCommand
    {
        protected string _parameter = string.Empty;
        protected string _commandType = string.Empty;
        /// <summary>
        /// The constructor splits the string on '|'. Exactly two tokens give the type and then the
        /// argument, so "OpenURL|x" yields type OpenURL and argument x. Any other count keeps the
        /// first token as the argument with type Print, so "Rev_Log" stays Print and "a|b|c" gives
        /// argument a. A null parameter throws here.
        /// </summary>
        public Cmd(string parameter)
        {
            var tokens = parameter.Split(new char[] { '|' });
            _parameter = tokens.Length == 2 ? tokens[1] : tokens[0];
            _commandType = tokens.Length == 2 ? tokens[0] : "Print"; //指令種類。   
        }

        /// <summary>
        /// Execute reports success every time. It leaves message and elements untouched, and any
        /// exception from Run goes on to Revit.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Run();
            return Result.Succeeded;
        }

        /// <summary>
        /// 執行指令
        /// </summary>
        private void Run()
        {
            switch (_commandType)
            {
                case "Print":
                   
                    #region 上傳AS Revit LOG

                    // For Rev_Log, the helper starts only when a process named Revit is found.
                    // With none, a message is shown and nothing is launched.
                    if (_parameter == "Rev_Log")
                    {
                        Process[] garbelioRevit = Process.GetProcessesByName("Revit");

                        if (garbelioRevit.Length == 0)
                        {
                            MessageBox.Show("[HH云端資料]暫不存在。", UpdateState.GetProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }

                    #endregion 上傳AS Revit LOG

                    // The helper executable is looked up in this assembly's directory. The
                    // trailing "." segment names that same directory.
                    var parent = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\.\";
                    Process.Start(parent + @"Support Tools.exe", "-l " + _parameter);                               //支援各項事件處理
                    break;

                case "OpenURL":                                                                                     //開啟網址
                    Process.Start(_parameter);
                    break;

                case "Custom":                                                                                      //自訂功能
                    AboutForm.ShowAbout();
                    break;                   
                case "Action":                                                                                      //開啟指定文件
                    // Only arguments with the leading µ marker reach ExecuteFunction. Other
                    // arguments, and command types not listed here, do nothing.
                    if (_parameter.StartsWith("µ"))
                    {
                        ExecuteFunction(_parameter);
                    }
                    break;
            }
        }

        /// <summary>
        /// 開啟指定文件
        /// </summary>
        /// <param name="function"></param>
        private void ExecuteFunction(string function)
        {
            // Substring(1) drops the µ marker, so the viewer receives the name that follows it.
            DocumentViewer.ShowDocument(function.Substring(1), null);
        }
    }

    public abstract class CmdAvailability : IExternalCommandAvailability
    {
        /// <summary>
        /// CmdAvailability
        /// </summary>
        protected CmdAvailability()
        {
        }

        /// <summary>
        /// Returning false makes Revit show the command as disabled, whatever the application state
        /// or selection.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return false;
        }
    }
}
