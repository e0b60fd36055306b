/*
 * Connects the add-in to its Office host and serves its ribbon. On connection the host object goes
 * into whichever of the three Globals application slots its type matches, and the other slots are
 * set to null before Globals.Start runs. Word hosts also get their hotkeys registered. The
 * IRibbonUI from the ribbon's load callback is kept in Globals.UI, and OnAction hands each clicked
 * control to CommonAction.Run.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;

namespace Library
{
    /// <summary>
    /// 加载项入口：Office 创建此类，连接时记录宿主程序并启动插件，提供功能区并把每次点击交给 CommonAction
    /// </summary>
    [ComVisible(true)]
    public class AddIn : IDTExtensibility2, IRibbonExtensibility
    {
        public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            Globals.Addin = AddInInst;
            Globals.XlsApp = Application as Microsoft.Office.Interop.Excel.Application;
            Globals.WordApp = Application as Microsoft.Office.Interop.Word.Application;
            Globals.PPTApp = Application as Microsoft.Office.Interop.PowerPoint.Application;
            Globals.Start();
            if (Globals.WordApp != null) Word.HotKeys.Register();
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            Globals.Shutdown();
        }

        /// <summary>功能区 XML：只保留宿主（Microsoft.Excel.Workbook 中的 Excel 等）的选项卡</summary>
        public string GetCustomUI(string RibbonID)
        {
            XDocument ribbon;
            using (Stream stream = typeof(AddIn).Assembly.GetManifestResourceStream("Library.Ribbon.xml"))
            {
                ribbon = XDocument.Load(stream);
            }
            // The second dot-separated part of the ribbon ID picks the tab to keep, so
            // "Microsoft.Excel.Workbook" keeps only the tab with id "Tab_Excel". An ID without a
            // dot throws IndexOutOfRangeException.
            string tab = "Tab_" + RibbonID.Split('.')[1];
            ribbon.Descendants().Where(e => e.Name.LocalName == "tab" && (string)e.Attribute("id") != tab).Remove();
            return ribbon.ToString();
        }

        public void OnLoad(IRibbonUI ribbonUI)
        {
            Globals.UI = ribbonUI;
        }

        public void OnAction(IRibbonControl control)
        {
            CommonAction.Run(control);
        }
    }
}
