using System.ComponentModel;
using System.Runtime.InteropServices;
using AddinExpress.MSO;

namespace WelreRio.Sas.Excel
{
    /// <summary>
    /// The add-in module that Excel loads: it holds the ribbon buttons and menu items, and hands
    /// them to <see cref="Main"/> once Excel has started the add-in.
    /// </summary>
    [GuidAttribute("0E4E3F6B-6C77-4D8A-9F63-5A2B0F1C7D21"), ProgId("WelreRio.Sas.Excel.AddinModule")]
    public class AddinModule : ADXAddinModule
    {
        private readonly IContainer components = new Container();
        private readonly Main main = new Main();

        public ADXRibbonButton btnLoad, btnSave, btnQuery, btnOptions, btnAbout, btnHelp, btnServerInfo, btnReportIssues;
        public ADXCommandBarButton menuLoad, menuSave, menuQuery, menuOptions, menuAbout, menuHelp, menuReportIssues;

        public AddinModule()
        {
            AddinName = "WelreRio SAS Excel Add-In";
            btnLoad = Button("btnLoad", "Load");
            btnSave = Button("btnSave", "Save");
            btnQuery = Button("btnQuery", "Query");
            btnOptions = Button("btnOptions", "Options");
            btnAbout = Button("btnAbout", "About");
            btnHelp = Button("btnHelp", "Help");
            btnServerInfo = Button("btnServerInfo", "Server");
            btnReportIssues = Button("btnReportIssues", "Report Issues");
            menuLoad = MenuItem("&Load...");
            menuSave = MenuItem("&Save...");
            menuQuery = MenuItem("&Query...");
            menuOptions = MenuItem("&Options...");
            menuAbout = MenuItem("&About");
            menuHelp = MenuItem("&Help");
            menuReportIssues = MenuItem("&Report Issues");
            AddinStartupComplete += (sender, e) => main.Process(this);
        }

        /// <summary>
        /// The Excel application that hosts the add-in.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Application ExcelApp
        {
            get { return HostApplication as Microsoft.Office.Interop.Excel.Application; }
        }

        private ADXRibbonButton Button(string id, string caption)
        {
            return new ADXRibbonButton(components) { Id = id, Caption = caption };
        }

        private ADXCommandBarButton MenuItem(string caption)
        {
            return new ADXCommandBarButton(components) { Caption = caption };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
