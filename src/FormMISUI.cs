/*
 * Runs the Windows Forms shell of a market information server: an MDI window with menus, a status
 * bar and a tray icon, which builds a MISServer from Config.xml and starts it. Startup runs once,
 * from the first VisibleChanged event. It reads the configuration, guards MIS mode with a named
 * mutex, creates the child forms and starts the server on its own thread. In MIS mode it also
 * starts two helper threads, which wait on a shared signal before launching companion programs. A
 * one-second timer then copies the server's counters into the status bar, and closing the window
 * only hides it.
 */
namespace RENBEMEX.MIS.UI
{
    using RENBEMEX.Common;
    using static RENBEMEX.Common.Constants;
    using RENBEMEX.Common.Events;
    using RENBEMEX.MIS.DeliveryAgent;
    using RENBEMEX.MIS.InteropsHandler;
    using RENBEMEX.ODIN.MISServer.Left;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    public class FormMISUI : Form
    {
        private FormConfiguration formConfiguration;
        private FormConnections formConnections;
        private FormNotifierLogs formNotifierLogs;
        private FormRoundRobin formRoundRobin;
        private FormStatistics formStatistics;
        private FormStoreContents formStoreContents;
        /// <summary>
        /// Filled from MISDlls\Config.xml by InitializeApp and handed to the configuration form and
        /// the server; ExitApp reads its Mode.
        /// </summary>
        private AppConfig m_Config;
        /// <summary>
        /// Stays null until InitializeApp gets past the TCPIPToNotifyOMS check, and InitializeApp
        /// builds the server only while it is null.
        /// </summary>
        private MISServer misServer;
        private IContainer components;
        private ContextMenu StatusBarContextMenu;
        private MenuItem menuItemSystem;
        private MenuItem menuItemExit;
        private MenuItem menuItemReports;
        private MenuItem menuItemReceiverDetails;
        private MenuItem menuItemWindow;
        private MenuItem menuItemTrayExit;
        private MenuItem menuItemConfiguration;
        private MenuItem menuItemConnections;
        private MenuItem menuItemLog;
        private MenuItem menuItemTraySeparator;
        private MenuItem menuItemShowHide;
        private MenuItem menuItemShowStatistics;
        private MenuItem menuItemStoreContents;
        private MenuItem menuItemUtil;
        private MenuItem menuItemUtilPassworProtect;
        private MenuItem menuItemUtilRoundRobin;
        private MainMenu mainMenuMISUI;
        private NotifyIcon StatusBarNotification;
        private StatusBar statusBarMISUI;
        private StatusBarPanel statusBarMessage;
        private StatusBarPanel statusBarPacketRecv;
        private StatusBarPanel statusBarPacketSend;
        private StatusBarPanel statusBarPanelConnection;
        private Thread startMISThread;
        /// <summary>
        /// Ticks every 1000 ms on the UI thread; its handler uses misServer, so it is enabled only
        /// in the same startup path that creates the server.
        /// </summary>
        private System.Windows.Forms.Timer timerStatistic;
        /// <summary>
        /// Created and owned only in MIS startup mode; FormMISUI_Closed closes it.
        /// </summary>
        private Mutex SingleInstance;
        private MenuItem menuItemSystemSeparator;
        private MenuItem menuItemReportsSeparator;
        private MenuItem mnuItmStepBCastSettings;
        private MenuItem mnuItmResponseOnRequest;
        private MenuItem mnuItmResponseMBOMBP;
        private MenuItem mnuItmResponseTouchline;
        private MenuItem mnuItmNoResponse;
        private MenuItem MenuItemEnableLogs;
        private MenuItem menuItemConnectionDetails;

        [DllImport("ObfuscateUtilityDll.dll", EntryPoint = "?fnResolveAssembly@@YG_NPADPAEAAH2@Z", CharSet = CharSet.Ansi)]
        public static extern bool fnResolveAssembly(string cBinFileName, ref byte arrData, ref int narrDataLen, ref int nErrNumber);

        /// <summary>
        /// The resolve handler is hooked before the designer code runs, so binding failures in this
        /// application domain from then on reach FormMISUI_AssemblyResolve.
        /// </summary>
        public FormMISUI()
        {
            Thread.GetDomain().AssemblyResolve += new
            ResolveEventHandler(FormMISUI_AssemblyResolve);
            InitializeComponent();
        }

        // This handler is called only when the common language
        // runtime tries to bind to the assembly and fails.
        // args.Name contains the failed assembly name
        private Assembly FormMISUI_AssemblyResolve(
             object sender, ResolveEventArgs args)
        {
            // MIS.bin in the working folder is passed to the ResolveAssembly call together with
            // the bytes read from disk.
            string sFileName = Environment.CurrentDirectory + "\\MIS.bin";
            try
            {
                AppDomain curDomain = (AppDomain)sender;

                Byte[] bData = loadFile(Environment.CurrentDirectory + "\\MISDlls\\" + args.Name);
                int nLength = bData.Length;

                if (bData != null && bData.Length > 0)
                {
                    // The call starts with -2; only a returned -1 is treated as a missing bin
                    // file, and any other value goes on to the load.
                    int nError = -2;

                    // nLength goes in as the number of bytes read and may come back changed;
                    // nError carries the outcome back.
                    DeclarationFactory.Instance.GetDeclaration().ResolveAssembly(sFileName, bData, ref nLength, ref nError);
                    if (nError == -1)
                    {
                        MessageBox.Show("ResolveHandler : Bin File Not Found", "", MessageBoxButtons.OK);
                        return null;
                    }

                    Byte[] decodedData = new Byte[nLength];
                    Buffer.BlockCopy(bData, 0, decodedData, 0, nLength);
                    Assembly AssemblyInstance = curDomain.Load(bData);
                    return AssemblyInstance;
                }


            }
            catch (Exception)
            {
                // Any exception makes the resolver return null, and the runtime then reports its
                // normal load failure for that assembly.
                return null;
            }
            return null;
        }


        /// <summary>
        /// Builds a .dll path from an assembly name and returns the whole file as bytes, or null
        /// when opening or reading throws.
        /// </summary>
        static byte[] loadFile(string filename)
        {
            try
            {
                // IndexOf greater than 0 means a comma after the first character; a name with no
                // comma, or one at index 0, keeps its full text and just gets .dll appended.
                if (filename.IndexOf(",", 0) > 0) {
                    filename = filename.Substring(0, filename.IndexOf(",", 0)) + ".dll";
                }
                else
                {
                    filename = filename + ".dll";
                }
               
                FileStream fs = new FileStream(filename, FileMode.Open);
                // The buffer is sized to the full file length, and a single Read call is made for
                // that length.
                byte[] buffer = new byte[(int)fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                return buffer;
            }
            catch (Exception)
            {
            }
            return null;
        }



        /// <summary>
        /// The container disposed here owns the main menu, the statistics timer and the tray icon,
        /// because all three were created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the four status panels, the System, Reports, Util and Window menus, and
        /// the tray context menu. It also wires the form's Load, Closing, Closed and VisibleChanged
        /// events, and it leaves the statistics timer disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMISUI));
            this.statusBarMISUI = new System.Windows.Forms.StatusBar();
            this.statusBarMessage = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPacketRecv = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPacketSend = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelConnection = new System.Windows.Forms.StatusBarPanel();
            this.mainMenuMISUI = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemSystem = new System.Windows.Forms.MenuItem();
            this.menuItemConfiguration = new System.Windows.Forms.MenuItem();
            this.menuItemLog = new System.Windows.Forms.MenuItem();
            this.menuItemSystemSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemReports = new System.Windows.Forms.MenuItem();
            this.menuItemConnections = new System.Windows.Forms.MenuItem();
            this.menuItemReportsSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemShowStatistics = new System.Windows.Forms.MenuItem();
            this.menuItemStoreContents = new System.Windows.Forms.MenuItem();
            this.menuItemUtil = new System.Windows.Forms.MenuItem();
            this.menuItemUtilRoundRobin = new System.Windows.Forms.MenuItem();
            this.menuItemUtilPassworProtect = new System.Windows.Forms.MenuItem();
            this.mnuItmStepBCastSettings = new System.Windows.Forms.MenuItem();
            this.mnuItmResponseOnRequest = new System.Windows.Forms.MenuItem();
            this.mnuItmResponseMBOMBP = new System.Windows.Forms.MenuItem();
            this.mnuItmResponseTouchline = new System.Windows.Forms.MenuItem();
            this.mnuItmNoResponse = new System.Windows.Forms.MenuItem();
            this.MenuItemEnableLogs = new System.Windows.Forms.MenuItem();
            this.menuItemConnectionDetails = new System.Windows.Forms.MenuItem();
            this.menuItemReceiverDetails = new System.Windows.Forms.MenuItem();
            this.menuItemWindow = new System.Windows.Forms.MenuItem();
            this.timerStatistic = new System.Windows.Forms.Timer(this.components);
            this.StatusBarContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemShowHide = new System.Windows.Forms.MenuItem();
            this.menuItemTraySeparator = new System.Windows.Forms.MenuItem();
            this.menuItemTrayExit = new System.Windows.Forms.MenuItem();
            this.StatusBarNotification = new System.Windows.Forms.NotifyIcon(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPacketRecv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPacketSend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelConnection)).BeginInit();
            this.SuspendLayout();
            // 
            // statusBarMISUI
            // 
            this.statusBarMISUI.Location = new System.Drawing.Point(0, 401);
            this.statusBarMISUI.Name = "statusBarMISUI";
            this.statusBarMISUI.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarMessage,
            this.statusBarPacketRecv,
            this.statusBarPacketSend,
            this.statusBarPanelConnection});
            this.statusBarMISUI.ShowPanels = true;
            this.statusBarMISUI.Size = new System.Drawing.Size(644, 20);
            this.statusBarMISUI.TabIndex = 1;
            this.statusBarMISUI.Text = "Ready...";
            // 
            // statusBarMessage
            // 
            this.statusBarMessage.Name = "statusBarMessage";
            this.statusBarMessage.Text = "Ready...";
            this.statusBarMessage.Width = 300;
            // 
            // statusBarPacketRecv
            // 
            this.statusBarPacketRecv.Name = "statusBarPacketRecv";
            // 
            // statusBarPacketSend
            // 
            this.statusBarPacketSend.Name = "statusBarPacketSend";
            // 
            // statusBarPanelConnection
            // 
            this.statusBarPanelConnection.Name = "statusBarPanelConnection";
            // 
            // mainMenuMISUI
            // 
            this.mainMenuMISUI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSystem,
            this.menuItemReports,
            this.menuItemUtil,
            this.menuItemWindow});
            // 
            // menuItemSystem
            // 
            this.menuItemSystem.Index = 0;
            this.menuItemSystem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemConfiguration,
            this.menuItemLog,
            this.menuItemSystemSeparator,
            this.menuItemExit});
            this.menuItemSystem.Text = "&System";
            // 
            // menuItemConfiguration
            // 
            this.menuItemConfiguration.Index = 0;
            this.menuItemConfiguration.Text = "&Configuration";
            this.menuItemConfiguration.Click += new System.EventHandler(this.menuItemConfiguration_Click);
            // 
            // menuItemLog
            // 
            this.menuItemLog.Index = 1;
            this.menuItemLog.Text = "&Log";
            this.menuItemLog.Click += new System.EventHandler(this.menuItemLog_Click);
            // 
            // menuItemSystemSeparator
            // 
            this.menuItemSystemSeparator.Index = 2;
            this.menuItemSystemSeparator.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Index = 3;
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemReports
            // 
            this.menuItemReports.Index = 1;
            this.menuItemReports.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemConnections,
            this.menuItemReportsSeparator,
            this.menuItemShowStatistics,
            this.menuItemStoreContents});
            this.menuItemReports.Text = "&Reports";
            // 
            // menuItemConnections
            // 
            this.menuItemConnections.Index = 0;
            this.menuItemConnections.Text = "Connectio&ns";
            this.menuItemConnections.Click += new System.EventHandler(this.menuItemConnections_Click);
            // 
            // menuItemReportsSeparator
            // 
            this.menuItemReportsSeparator.Index = 1;
            this.menuItemReportsSeparator.Text = "-";
            // 
            // menuItemShowStatistics
            // 
            this.menuItemShowStatistics.Index = 2;
            this.menuItemShowStatistics.Text = "Show &Statistics";
            this.menuItemShowStatistics.Click += new System.EventHandler(this.menuItemShowStatistics_Click);
            // 
            // menuItemStoreContents
            // 
            this.menuItemStoreContents.Index = 3;
            this.menuItemStoreContents.Text = "Store &Contents";
            this.menuItemStoreContents.Click += new System.EventHandler(this.menuItemShowStoreContents_Click);
            // 
            // menuItemUtil
            // 
            this.menuItemUtil.Index = 2;
            this.menuItemUtil.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemUtilRoundRobin,
            this.menuItemUtilPassworProtect,
            this.mnuItmStepBCastSettings,
            this.mnuItmResponseOnRequest,
            this.MenuItemEnableLogs});
            this.menuItemUtil.Text = "&Util";
            // 
            // menuItemUtilRoundRobin
            // 
            this.menuItemUtilRoundRobin.Index = 0;
            this.menuItemUtilRoundRobin.Text = "Round Robin";
            this.menuItemUtilRoundRobin.Click += new System.EventHandler(this.menuItemUtilRoundRobin_Click);
            // 
            // menuItemUtilPassworProtect
            // 
            this.menuItemUtilPassworProtect.Index = 1;
            this.menuItemUtilPassworProtect.Text = "&Password Protection";
            this.menuItemUtilPassworProtect.Click += new System.EventHandler(this.menuItemUtilPassworProtect_Click);
            // 
            // mnuItmStepBCastSettings
            // 
            this.mnuItmStepBCastSettings.Index = 2;
            this.mnuItmStepBCastSettings.Text = "Step Broadcast Settings";
            this.mnuItmStepBCastSettings.Click += new System.EventHandler(this.mnuItmStepBCastSettings_Click);
            // 
            // mnuItmResponseOnRequest
            // 
            this.mnuItmResponseOnRequest.Index = 3;
            this.mnuItmResponseOnRequest.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuItmResponseMBOMBP,
            this.mnuItmResponseTouchline,
            this.mnuItmNoResponse});
            this.mnuItmResponseOnRequest.Text = "ResponseOnSubscription";
            // 
            // mnuItmResponseMBOMBP
            // 
            this.mnuItmResponseMBOMBP.Checked = true;
            this.mnuItmResponseMBOMBP.Index = 0;
            this.mnuItmResponseMBOMBP.Text = "MBOMBP";
            this.mnuItmResponseMBOMBP.Click += new System.EventHandler(this.mnuItmResponseMBOMBP_Click);
            // 
            // mnuItmResponseTouchline
            // 
            this.mnuItmResponseTouchline.Index = 1;
            this.mnuItmResponseTouchline.Text = "Touchline";
            this.mnuItmResponseTouchline.Click += new System.EventHandler(this.mnuItmResponseTouchline_Click);
            // 
            // mnuItmNoResponse
            // 
            this.mnuItmNoResponse.Index = 2;
            this.mnuItmNoResponse.Text = "No";
            this.mnuItmNoResponse.Click += new System.EventHandler(this.mnuItmNoResponse_Click);
            // 
            // MenuItemEnableLogs
            // 
            this.MenuItemEnableLogs.Index = 4;
            this.MenuItemEnableLogs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemConnectionDetails,
            this.menuItemReceiverDetails});
            this.MenuItemEnableLogs.Text = "Enable Logs";
            this.MenuItemEnableLogs.Click += new System.EventHandler(this.MenuItemEnableLogs_Click);
            // 
            // menuItemConnectionDetails
            // 
            this.menuItemConnectionDetails.Index = 0;
            this.menuItemConnectionDetails.Text = "Connection Details";
            this.menuItemConnectionDetails.Click += new System.EventHandler(this.menuItemConnectionDetails_Click);
            // 
            // menuItemReceiverDetails
            // 
            this.menuItemReceiverDetails.Index = 1;
            this.menuItemReceiverDetails.Text = "Receiver Details";
            this.menuItemReceiverDetails.Click += new System.EventHandler(this.menuItemReceiverDetails_Click);
            // 
            // menuItemWindow
            // 
            this.menuItemWindow.Index = 3;
            this.menuItemWindow.MdiList = true;
            this.menuItemWindow.Text = "&Window";
            // 
            // timerStatistic
            // 
            this.timerStatistic.Interval = 1000;
            this.timerStatistic.Tick += new System.EventHandler(this.timerStatistic_Tick);
            // 
            // StatusBarContextMenu
            // 
            this.StatusBarContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemShowHide,
            this.menuItemTraySeparator,
            this.menuItemTrayExit});
            // 
            // menuItemShowHide
            // 
            this.menuItemShowHide.Index = 0;
            this.menuItemShowHide.Text = "Show/Hide";
            this.menuItemShowHide.Click += new System.EventHandler(this.menuItemShowHide_Click);
            // 
            // menuItemTraySeparator
            // 
            this.menuItemTraySeparator.Index = 1;
            this.menuItemTraySeparator.Text = "-";
            // 
            // menuItemTrayExit
            // 
            this.menuItemTrayExit.Index = 2;
            this.menuItemTrayExit.Text = "Exit";
            this.menuItemTrayExit.Click += new System.EventHandler(this.menuItemTrayExit_Click);
            // 
            // StatusBarNotification
            // 
            this.StatusBarNotification.ContextMenu = this.StatusBarContextMenu;
            this.StatusBarNotification.Icon = ((System.Drawing.Icon)(resources.GetObject("StatusBarNotification.Icon")));
            this.StatusBarNotification.Text = "MIS/SBS";
            this.StatusBarNotification.Visible = true;
            // 
            // FormMISUI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(644, 421);
            this.Controls.Add(this.statusBarMISUI);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.Menu = this.mainMenuMISUI;
            this.Name = "FormMISUI";
            this.Text = "Market Information Server (HPC+)";
            this.Load += new System.EventHandler(this.FormMISUI_Load);
            this.Closed += new System.EventHandler(this.FormMISUI_Closed);
            this.VisibleChanged += new System.EventHandler(this.FormMISUI_VisibleChanged);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMISUI_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPacketRecv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPacketSend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelConnection)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the current thread's name beside the exception message, in the shape of a
        /// ThreadException handler.
        /// </summary>
        private void PlsHandle(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(Thread.CurrentThread.Name + "  " + e.Exception.Message);
        }

        /// <summary>
        /// The timer is stopped before the server reference is dropped, because a later tick would
        /// dereference misServer; the process then exits with code 0.
        /// </summary>
        private void FormMISUI_Closed(object sender, EventArgs e)
        {
            timerStatistic.Enabled = false;
            misServer = null;
            SingleInstance.Close();

            Environment.Exit(0);

        }

        /// <summary>
        /// Performs one-time startup. The order matters: the log window comes first, then the
        /// configuration, the mode guard, the title, the OMS address check, the server, the report
        /// forms and the helper threads.
        /// </summary>
        private void InitializeApp()
        {
            if (misServer == null)
            {

                // The log window is created and shown ahead of every Notify call below.
                formNotifierLogs = new FormNotifierLogs();
                formNotifierLogs.MdiParent = this;
                formNotifierLogs.Show();

                m_Config = new AppConfig();
                m_Config.ReadXML(Environment.CurrentDirectory + "\\MISDlls\\Config.xml");
               
                #region Check "ROUND ROBIN" Enabled or Not
                if (Constants.ConstantsObj.ROUNDROBIN_Enabled)
                {
                    this.menuItemUtilRoundRobin.Enabled = true;
                }
                else
                {
                    this.menuItemUtilRoundRobin.Enabled = false;
                }
                #endregion

                // In MIS mode a named mutex is requested with initial ownership; isNew false means
                // another process already holds that name, so this one exits at once.
                if (AppConfig.ApplicationStartupMode == StartUpMode.MIS)
                {
                    bool isNew;
                    SingleInstance =
                          new Mutex(true, "Market Information Server: MIS Mode", out isNew);
                    if (!isNew) // if from other instance
                    {
                        MessageBox.Show(
                           "Market Information Server is already running in MIS Mode!",
                                "Primary Market Information Server", MessageBoxButtons.OK);
                        Environment.Exit(0);
                    }

                }

                formConfiguration = new FormConfiguration(m_Config);
                formConfiguration.MdiParent = this;
                // The tray tooltip shows the configured mode.
                StatusBarNotification.Text = m_Config.Mode.ToString();

                if (AppConfig.ApplicationStartupMode == StartUpMode.SBS)
                {
                    this.Text = "Secondary Broadcast Server ID: " + m_Config.ID + " ( INTEGRATED - " + (ConstantsObj.Enable_Receive_HPC_Bcast ? "H" : "I") + "/" + (ConstantsObj.Version_Integrated ? "I" : "H") + ") " + "Ver ";
                }
                else
                {
                    this.Text = "Market Information Server :  ( INTEGRATED - " + (ConstantsObj.Enable_Receive_HPC_Bcast ? "H" : "I") + "/" + (ConstantsObj.Version_Integrated ? "I" : "H") + ") " + "Ver ";
                }

                // If TCPIPToNotifyOMS is empty, setup stops here. The timer, the server, the
                // helper programs and the Connections, Statistics and Store report forms are never
                // created, and those menu items then do nothing.
                if (Methods.IsStringEmpty(m_Config.DistributionConfig.TCPIPToNotifyOMS))
                {
                    Notifier.Notify("Pls specify TCPIPToNotifyOMS in Config.xml, and restart the Application");
                    return;
                }
                else
                {
                    // A port of zero or less only logs a warning; startup carries on.
                    if (m_Config.DistributionConfig.TCPPortToNotifyOMS <= 0)
                        Notifier.Notify(m_Config.DistributionConfig.TCPPortToNotifyOMS + " Not a valid TCPPortToNotifyOMS in Config.xml.System would continue anyway this info is been sent to OMS");
                }

                if (Constants.ConstantsObj.Optimized_Dynamic_Structures == true)
                {
                    Notifier.Notify("Incremental (S): ON");
                }
                else
                {
                    Notifier.Notify("Incremental (S): OFF");
                }
                
                // Enabling the timer before misServer is assigned does no harm, because a Forms
                // timer fires on the UI thread, which stays inside this method until the server
                // exists.
                timerStatistic.Enabled = true;


                misServer = new MISServer(m_Config);
                // Matches the three mutually exclusive checkmarks to the stored response mode: 1
                // is MBOMBP, 2 is Touchline and 3 is none. Any other value leaves the designer
                // default, with MBOMBP checked.
                switch (Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP)
                {
                    case 1:
                        mnuItmNoResponse.Checked = false;
                        mnuItmResponseTouchline.Checked = false;
                        mnuItmResponseMBOMBP.Checked = true;
                        break;
                    case 2:
                        mnuItmNoResponse.Checked = false;
                        mnuItmResponseTouchline.Checked = true;
                        mnuItmResponseMBOMBP.Checked = false;
                        break;
                    case 3:
                        mnuItmNoResponse.Checked = true;
                        mnuItmResponseTouchline.Checked = false;
                        mnuItmResponseMBOMBP.Checked = false;
                        break;
                }
                // The server starts on the MISUI thread, while the report forms below are built on
                // the UI thread from the server's feed handlers and store.
                StartMISThread();

                formConnections = new FormConnections(misServer.InfoDistributor.InteractiveFeedHandler, misServer.InfoDistributor.BroadcastFeedHandler);
                formConnections.MdiParent = this;

                formStatistics = new FormStatistics(misServer);
                formStatistics.MdiParent = this;

                formStoreContents = new FormStoreContents(misServer.Store);
                formStoreContents.MdiParent = this;

                // In MIS mode only, the helper programs are started; both threads block until the
                // delivery server signals startMarketToday.
                if (m_Config.Mode == StartUpMode.MIS)
                {
                    if (ConstantsObj.Enable_IPC_Channel)
                    {
                        StartIPCSharedMemThread();
                    }

                    StartMarketTodayThread();
                }
            }

        }

        /// <summary>
        /// The thread name "MISUI" is what StartMIS prints in its log line.
        /// </summary>
        private void StartMISThread()
        {
            startMISThread = new Thread(new ThreadStart(StartMIS));
            startMISThread.Name = "MISUI";
            startMISThread.Start();
        }

        /// <summary>
        /// Runs on the MISUI worker thread. It logs the thread's managed id, calls misServer.Start,
        /// and starts the statistics timer once that call returns.
        /// </summary>
        private void StartMIS()
        {
            Notifier.Notify(Thread.CurrentThread.Name + " ThreadId : " + this.startMISThread.ManagedThreadId.ToString());

            misServer.Start();
            timerStatistic.Start();
        }

        private void StartMarketTodayThread()
        {
            Thread marketTodayThread = new Thread(new ThreadStart(StartMarketToday));
            marketTodayThread.Name = "MarketToday";
            marketTodayThread.Start();

        }

        /// <summary>
        /// Blocks until TCPDeliveryServer.startMarketToday is signalled. It then launches
        /// MarketToday.UI.exe only if the file exists and no process of that name is running. The
        /// &amp;&amp; chain stops at the first false, so ExecuteApp is never called in the other
        /// cases.
        /// </summary>
        private void StartMarketToday()
        {
            TCPDeliveryServer.startMarketToday.WaitOne();
            if (
                ExecuteApplication.bAppExeExists(Environment.CurrentDirectory + @"\MISDlls\MarketToday\MarketToday.UI.exe")
                && !ExecuteApplication.IsAppRunning("MarketToday.UI")
                && ExecuteApplication.ExecuteApp(Environment.CurrentDirectory + @"\MISDlls\MarketToday\MarketToday.UI.exe")
              )
            {
                Notifier.Notify("Market Today exe Started Successfuly");
            }
            // The thread ends itself with Abort whether or not the program was launched.
            Thread.CurrentThread.Abort();
        }

        private void StartIPCSharedMemThread()
        {
            Thread ipcSharedMemThread = new Thread(new ThreadStart(StartIPCSharedMemApp));
            ipcSharedMemThread.Name = "ReservedFeedHandler";
            ipcSharedMemThread.Start();
        }

        /// <summary>
        /// Uses the same wait and the same three-step check as StartMarketToday, but for
        /// ReservedFeedHandler.exe, launched through ExecuteIPCApp.
        /// </summary>
        private void StartIPCSharedMemApp()
        {
            TCPDeliveryServer.startMarketToday.WaitOne();
            if (
                ExecuteApplication.bAppExeExists(Environment.CurrentDirectory + @"\MISDlls\ReservedFeedHandler\ReservedFeedHandler.exe")
                && !ExecuteApplication.IsAppRunning("ReservedFeedHandler")
                && ExecuteApplication.ExecuteIPCApp(Environment.CurrentDirectory + @"\MISDlls\ReservedFeedHandler\ReservedFeedHandler.exe")
              )
            {
                Notifier.Notify("ReservedFeedHandler.exe Started Successfuly");
            }
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for dialogs and other COM-based
        /// features.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new FormMISUI());
        }

        #region MenuItems

        /// <summary>
        /// formConfiguration is created before the TCPIPToNotifyOMS check, so it exists as soon as
        /// InitializeApp has run.
        /// </summary>
        private void menuItemConfiguration_Click(object sender, EventArgs e)
        {
            formConfiguration.Show();
        }

        private void menuItemConnections_Click(object sender, EventArgs e)
        {
            formConnections?.Show();
        }

        private void menuItemLog_Click(object sender, EventArgs e)
        {
            formNotifierLogs.MdiParent = this;
            formNotifierLogs.Show();
        }

        private void menuItemStop_Click(object sender, EventArgs e)
        {

        }

        #endregion

        #region MenuItems 2

        private void menuItemShowStatistics_Click(object sender, EventArgs e)
        {
            formStatistics?.Show();
            formStatistics?.Activate();
        }

        private void menuItemShowStoreContents_Click(object sender, EventArgs e)
        {
            this.formStoreContents?.Show();
            this.formStoreContents?.Activate();
        }
        #endregion

        /// <summary>
        /// Copies three persisted flags into the menu checkmarks, then logs the protection state.
        /// The &amp; is stripped from the menu text and the status is padded to seven characters,
        /// so the log reads "*** Password Protection Enable  ***".
        /// </summary>
        private void FormMISUI_Load(object sender, EventArgs e)
        {
            if (Constants.ConstantsObj.MIS_PASSWORD_PROTECTION)
                menuItemUtilPassworProtect.Checked = true;
            else
                menuItemUtilPassworProtect.Checked = false;

            if (Constants.ConstantsObj.EnableLogConectionDetails)
                menuItemConnectionDetails.Checked = true;
            else
                menuItemConnectionDetails.Checked = false;

            if (Constants.ConstantsObj.EnableReceivingDetails)
                menuItemReceiverDetails.Checked = true;
            else
                menuItemReceiverDetails.Checked = false;
            //Display Log
            Notifier.Notify(string.Format("*** {0} {1} ***", menuItemUtilPassworProtect.Text.Trim(new char[] { '&' }), GetPasswordProtectionStatus(menuItemUtilPassworProtect.Checked).PadRight(7)));
        }




        #region Timer

        /// <summary>
        /// Copies the server counters into the status panels. The Sent and Connections panels
        /// update only while their feed handler is not null; otherwise they keep their last text.
        /// </summary>
        private void timerStatistic_Tick(object sender, EventArgs e)
        {
            statusBarMessage.Text = "Mode : " + misServer.Config.Mode;
            if (misServer.InfoDistributor.BroadcastFeedHandler != null)
            {
                statusBarPacketSend.Text = "Sent :" + misServer.InfoDistributor.BroadcastFeedHandler.DeliveryServer.PacketSendCount.ToString();
            }
            statusBarPacketRecv.Text = "Recv :" + misServer.Store.PacketsRecd.ToString();
            if (misServer.InfoDistributor.InteractiveFeedHandler != null)
            {
                statusBarPanelConnection.Text = "Connections : " + misServer.InfoDistributor.InteractiveFeedHandler.DeliveryServer.CurrentConnections.ToString();
            }
            // ProductVersionReceived is a one-shot flag. The title is rebuilt with the received
            // version, and then the flag is cleared so it updates only once per notice. The
            // rebuilt title keeps the wording of the mode, as the start picks it.
            if (Constants.ConstantsObj.ProductVersionReceived == true)
            {
                this.Text = (AppConfig.ApplicationStartupMode == StartUpMode.SBS ? "Secondary Broadcast Server ID: " + m_Config.ID : "Market Information Server : ") + " ( INTEGRATED - " + (ConstantsObj.Enable_Receive_HPC_Bcast ? "H" : "I") + "/" + (ConstantsObj.Version_Integrated ? "I" : "H") + ") " + "Ver " + RENBEMEX.Common.Constants.ConstantsObj.ProductVersion;

                Constants.ConstantsObj.ProductVersionReceived = false;
            }

            // The receive panel's tooltip shows Store.Packets.
            statusBarPacketRecv.ToolTipText = misServer.Store.Packets.ToString();
        }

        #endregion

        /// <summary>
        /// FormMessageBox raises RegisterEvent with the state of its dump checkbox.
        /// GenerateDumpFile handles that event and always ends in ExitApp.
        /// </summary>
        private void menuItemExit_Click(object sender, EventArgs e)
        {
            FormMessageBox f = new FormMessageBox("Exit", "Do You Want To Exit ?", "Create Dump File");
            f.RegisterEvent += GenerateDumpFile;
            f.ShowDialog();
        }

        /// <summary>
        /// In MIS mode this kills both helper programs, stops the server if one was built, disposes
        /// the tray icon and ends the process.
        /// </summary>
        private void ExitApp()
        {
            if (m_Config.Mode == StartUpMode.MIS)
            {
                ExecuteApplication.KillOtherApp("MarketToday.UI");
                ExecuteApplication.KillOtherApp("ReservedFeedHandler");
            }
            // misServer is still null when startup stopped at the TCPIPToNotifyOMS check.
            if (misServer != null)
                misServer.Stop();
            // Under Mono a tray icon left to the finalizer at exit hangs or crashes in X11.
            StatusBarNotification.Dispose();

            Environment.Exit(0);
        }

        /// <summary>
        /// When the box is ticked, a dump is written to MISLogs before exit. Its name follows the
        /// pattern ddMMMyyyyHHmmss, so each dump is named after the second it was made. Either way
        /// the method ends in ExitApp.
        /// </summary>
        private void GenerateDumpFile(bool Ischecked)
        {
            if (Ischecked)
            {
                string strFilepath = Environment.CurrentDirectory + "\\MISLogs\\" + DateTime.Now.ToString("ddMMMyyyyHHmmss") + ".dmp";
                Notifier.Notify("Please wait while system generates a dump file. This can take few minutes...");

                ProcessDumpGenerator.GenerateDumpFile(strFilepath);
            }

            ExitApp();
        }

        /// <summary>
        /// The handler unsubscribes itself before calling InitializeApp, so startup runs only on
        /// the first visibility change and later Show/Hide toggles never rerun it.
        /// </summary>
        private void FormMISUI_VisibleChanged(object sender, EventArgs e)
        {
            this.VisibleChanged -= new System.EventHandler(this.FormMISUI_VisibleChanged);
            InitializeApp();
        }

        /// <summary>
        /// Switches the window between shown and hidden; a hidden window stays reachable through
        /// the tray icon.
        /// </summary>
        private void menuItemShowHide_Click(object sender, EventArgs e)
        {
            this.Visible = !this.Visible;
        }

        private void menuItemTrayExit_Click(object sender, EventArgs e)
        {
            ExitApp();
        }

        /// <summary>
        /// Every close request is cancelled and the window is hidden, so the close button sends the
        /// app to the tray; the Exit menus go through ExitApp instead.
        /// </summary>
        private void FormMISUI_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// Needs a built server. The round robin form is created once on the server's
        /// InfoDistributor and then reused on later clicks.
        /// </summary>
        private void menuItemUtilRoundRobin_Click(object sender, EventArgs e)
        {
            if (this.misServer != null && this.misServer.InfoDistributor != null)
            {
                if (this.formRoundRobin == null)
                {
                    this.formRoundRobin = new FormRoundRobin(this.misServer.InfoDistributor);
                }
                formRoundRobin.Show();
            }
        }

        /// <summary>
        /// Asks the user to confirm the opposite of the current state. Turning protection off needs
        /// only Yes. Turning it on also needs the password dialog to return OK. A No or a cancelled
        /// dialog returns before anything is saved.
        /// </summary>
        private void menuItemUtilPassworProtect_Click(object sender, EventArgs e)
        {

            DialogResult Result = MessageBox.Show(string.Format("{0} Password Protection ?", GetPasswordProtectionStatus(!menuItemUtilPassworProtect.Checked)), this.Text, MessageBoxButtons.YesNo);

            if (Result == DialogResult.No)
                return;
            else
            {
                if (menuItemUtilPassworProtect.Checked)
                    Constants.ConstantsObj.MIS_PASSWORD_PROTECTION = menuItemUtilPassworProtect.Checked = false;
                else
                {
                    FormPasswordProtection f = new FormPasswordProtection();
                    Result = f.ShowDialog();
                    if (Result != DialogResult.OK)
                        return;

                    Constants.ConstantsObj.MIS_PASSWORD_PROTECTION = menuItemUtilPassworProtect.Checked = true;
                }
            }

            // Constants.xml is deleted and then written again by ConstantsObj.Save from the values
            // held in memory.
            string sConstantsFilePath = System.Environment.CurrentDirectory + "\\MISDlls\\Constants.xml";
            System.IO.File.Delete(sConstantsFilePath);
            Constants.ConstantsObj.Save(sConstantsFilePath);



            //Display Log
            Notifier.Notify(string.Format("*** {0} {1} ***", menuItemUtilPassworProtect.Text.Trim(new char[] { '&' }), GetPasswordProtectionStatus(menuItemUtilPassworProtect.Checked).PadRight(7)));
        }


        #region Other Methods

        /// <summary>
        /// Maps the flag to the word used in the prompt and the log line: false gives Disable, true
        /// gives Enable.
        /// </summary>
        private string GetPasswordProtectionStatus(bool Flag)
        {
            if (!Flag)
                return "Disable";
            else
                return "Enable";
        }


        #endregion

        /// <summary>
        /// Each click opens a new settings form as an MDI child in normal window state.
        /// </summary>
        private void mnuItmStepBCastSettings_Click(object sender, EventArgs e)
        {
            FormStepBroadcastSettings frmStepBroadcastSettings = new FormStepBroadcastSettings();
            frmStepBroadcastSettings.MdiParent = this;
            frmStepBroadcastSettings.WindowState = FormWindowState.Normal;
            frmStepBroadcastSettings.Show();
        }

        /// <summary>
        /// The three response items act as one choice: the clicked item is checked, the other two
        /// are cleared, and its code (1 MBOMBP, 2 Touchline, 3 none) is stored in ConstantsObj.
        /// </summary>
        private void mnuItmResponseMBOMBP_Click(object sender, EventArgs e)
        {
            mnuItmNoResponse.Checked =
            mnuItmResponseTouchline.Checked = false;
            mnuItmResponseMBOMBP.Checked = true;
            Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 1;
        }

        private void mnuItmResponseTouchline_Click(object sender, EventArgs e)
        {
            mnuItmNoResponse.Checked = false;
            mnuItmResponseTouchline.Checked = true;
            mnuItmResponseMBOMBP.Checked = false;
            Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 2;
        }

        private void mnuItmNoResponse_Click(object sender, EventArgs e)
        {
            mnuItmNoResponse.Checked = true;
            mnuItmResponseTouchline.Checked = false;
            mnuItmResponseMBOMBP.Checked = false;
            Constants.ConstantsObj.SEND_RESPONSE_DATA_TCP = 3;
        }

        private void MenuItemEnableLogs_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The current checkmark decides the new value, and one chained assignment sets both the
        /// flag and the checkmark, so the two cannot drift apart.
        /// </summary>
        private void menuItemConnectionDetails_Click(object sender, EventArgs e)
        {
            if (menuItemConnectionDetails.Checked)
                Constants.ConstantsObj.EnableLogConectionDetails = menuItemConnectionDetails.Checked = false;
            else
                Constants.ConstantsObj.EnableLogConectionDetails = menuItemConnectionDetails.Checked = true;
        }

        /// <summary>
        /// Flips the receiving-details logging flag and keeps the checkmark in step with it.
        /// </summary>
        private void menuItemReceiverDetails_Click(object sender, EventArgs e)
        {
            if (menuItemReceiverDetails.Checked)
                Constants.ConstantsObj.EnableReceivingDetails = menuItemReceiverDetails.Checked = false;
            else
                Constants.ConstantsObj.EnableReceivingDetails = menuItemReceiverDetails.Checked = true;
        }
    }//eoc
}
