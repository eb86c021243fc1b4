/*
 * Shows live feed counters in a read-only two-column grid. The counters are received packets per
 * exchange segment, received counts per packet kind, items currently held in each store, and UDP
 * packets sent. The constructor takes the stores, packet counters and distributor from the
 * MISServer and creates every row with "0". A one-second timer then calls UpdateValues, which
 * overwrites each row by its label. Because rows are added and set by label text, a label must be
 * spelled the same in both places.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RENBEMEX.ODIN.MISServer.Left.Storage;
using RENBEMEX.ODIN.MISServer.Left;
using RENBEMEX.MIS.Distributor;
using static RENBEMEX.Common.Constants;
using RENBEMEX.Common;

namespace RENBEMEX.MIS.UI
{
    /// <summary>
    /// Summary description for FormStatistics.
    /// </summary>
    public class FormStatistics : System.Windows.Forms.Form
    {
        private System.Windows.Forms.DataGrid datagridStats;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Store references are fetched once by name in the constructor, and their Count is read on
        /// every tick.
        /// </summary>
        private Store m_MBOMBPStore;
        private Store m_DPRStore;
        private Store m_NewsStore;
        private Store m_Bhavcopy;
        private InfoDistributor m_Distributor;
        /// <summary>
        /// These counters are read on every tick; the form only reads them and never resets them.
        /// </summary>
        private PacketsInfo m_RecdPackets;
        private System.Windows.Forms.Timer timerRefresh;
        /// <summary>
        /// Wraps datagridStats; its rows are addressed by their label string.
        /// </summary>
        private HashDataGrid hashDataGrid;
        public FormStatistics(MISServer misServer)
        {
            InitializeComponent();

            // These names must match the stores registered in the MISServer store collection.
            m_MBOMBPStore = misServer.Store.GetStore("MBOMBPStore");
            m_DPRStore    = misServer.Store.GetStore("DPRStore");
            m_NewsStore   = misServer.Store.GetStore("NewsStore");
            m_Bhavcopy    = misServer.Store.GetStore("BhavCopyStore");
            m_RecdPackets = misServer.Store.Packets;
            m_Distributor = misServer.InfoDistributor;
            hashDataGrid = new HashDataGrid(this.datagridStats);
            // The first row serves as a column caption with the value "MSMQ Count", and
            // UpdateValues writes the same text back.
            hashDataGrid.Add("Exchange", "MSMQ Count");
            hashDataGrid.Add("BSE EQUITY", "0");
            hashDataGrid.Add("BSE DERIVATIVE", "0");
            hashDataGrid.Add("BSE CURRENCY", "0");
            hashDataGrid.Add("NSE EQUITY", "0");
            hashDataGrid.Add("NSE DERIVATIVE", "0");
            hashDataGrid.Add("MCX COMMODITY", "0");
            hashDataGrid.Add("NCDEX", "0");
            hashDataGrid.Add("NSEL SPOT", "0");
            hashDataGrid.Add("MCXSX CURRENCY", "0");
            hashDataGrid.Add("NSECDS", "0");
            hashDataGrid.Add("MCXSX EQUITY" , "0");
            hashDataGrid.Add("MCXSX DERIVATIVE", "0");
            hashDataGrid.Add("DSE EQUITY", "0");
            hashDataGrid.Add("NMCE FUTURE", "0");
            hashDataGrid.Add("UCX", "0");
            // Rows for these segments exist only when this flag is set. UpdateValues checks the
            // same flag, so both places must see the same value for the rows to line up.
            if (ConstantsObj.Enable_New_Segments)
            {
                hashDataGrid.Add("BFX", "0");
                hashDataGrid.Add("DGCX", "0");
                hashDataGrid.Add("SMX", "0");
                hashDataGrid.Add("BA", "0");
                hashDataGrid.Add("DFM EQ", "0");        //CountDFM_EQ
                hashDataGrid.Add("ADX EQ", "0");        //CountADX_EQ
            }
            hashDataGrid.Add("ACE FUT", "0");
            hashDataGrid.Add("ACE SPOT", "0");
            hashDataGrid.Add("OFS", "0");
            hashDataGrid.Add("NSE FIM", "0");
            hashDataGrid.Add("MCXSX FIM", "0");

            // Separator rows split the grid into the per-exchange section, the received-by-kind
            // section and the in-store section.
            hashDataGrid.Add("########", "########");
            hashDataGrid.Add("MBOMBP Recd", "0");
            hashDataGrid.Add("DPR Recd", "0");
            hashDataGrid.Add("BhavCopy Recd", "0");
            hashDataGrid.Add("News Recd", "0");
            hashDataGrid.Add("Others Recd", "0");
            hashDataGrid.Add("Unknown Recd", "0");

            hashDataGrid.Add("#########", "#########");
            hashDataGrid.Add("MBOMBP In Store", "0");
            hashDataGrid.Add("DPR In Store", "0");
            hashDataGrid.Add("BhavCopy In Store", "0");
            hashDataGrid.Add("News In Store", "0");

            // This row stays "0" unless the distributor is a reserved or shared feed handler,
            // because only then does UpdateValues write it.
            hashDataGrid.Add("UDP Packet Sent", "0");
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormStatistics));
            this.datagridStats = new System.Windows.Forms.DataGrid();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.datagridStats)).BeginInit();
            this.SuspendLayout();
            // 
            // datagridStats
            // 
            this.datagridStats.DataMember = "";
            this.datagridStats.Dock = System.Windows.Forms.DockStyle.Fill;
            this.datagridStats.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.datagridStats.Name = "datagridStats";
            this.datagridStats.ReadOnly = true;
            this.datagridStats.Size = new System.Drawing.Size(296, 271);
            this.datagridStats.TabIndex = 0;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // FormStatistics
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(296, 271);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.datagridStats});
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormStatistics";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Statistics";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormStatistics_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.datagridStats)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// timerRefresh is enabled with a 1000 ms interval, so the counters refresh every second on the
        /// UI thread, even while the form is hidden.
        /// </summary>
        private void timerRefresh_Tick(object sender, System.EventArgs e)
        {
            UpdateValues();
        }
        /// <summary>
        /// Reads every counter fresh from the shared objects on each call and shows the running
        /// totals as they are, not the change since the last tick.
        /// </summary>
        private void UpdateValues()
        {
            hashDataGrid.Set("Exchange", "MSMQ Count");
            hashDataGrid.Set("BSE EQUITY", m_RecdPackets.CountBSEEQ.ToString());
            hashDataGrid.Set("BSE DERIVATIVE", m_RecdPackets.CountBSEDerv.ToString());
            hashDataGrid.Set("BSE CURRENCY", m_RecdPackets.CountBSECurrency.ToString());
            hashDataGrid.Set("NSE EQUITY", m_RecdPackets.CountNSEEQ.ToString());
            hashDataGrid.Set("NSE DERIVATIVE", m_RecdPackets.CountNSEDerv.ToString());
            hashDataGrid.Set("MCX COMMODITY", m_RecdPackets.CountMCXCom.ToString());
            hashDataGrid.Set("NCDEX", m_RecdPackets.CountNCDEX.ToString());
            hashDataGrid.Set("NSEL SPOT", m_RecdPackets.CountNSELSpot.ToString());
            hashDataGrid.Set("MCXSX CURRENCY", m_RecdPackets.CountMCXSX.ToString());
            // Several labels read counters with other names: NSECDS shows CountNSX, BA shows
            // CountGBOT, OFS shows CountMISC_MARKET, NSE FIM shows CountNSE_EQ_DEBT and MCXSX FIM
            // shows CountMCXSX_EQ_FIM.
            hashDataGrid.Set("NSECDS", m_RecdPackets.CountNSX.ToString());
            hashDataGrid.Set("MCXSX EQUITY" , m_RecdPackets.CountMSEEQ.ToString());
            hashDataGrid.Set("MCXSX DERIVATIVE", m_RecdPackets.CountMSEDerv.ToString());
            hashDataGrid.Set("DSE EQUITY", m_RecdPackets.CountDSEEq.ToString());
            hashDataGrid.Set("NMCE FUTURE", m_RecdPackets.CountNMCEFUT.ToString());
            hashDataGrid.Set("UCX", m_RecdPackets.CountUCX.ToString());
            if (ConstantsObj.Enable_New_Segments)
            {
                hashDataGrid.Set("BFX", m_RecdPackets.CountBFX.ToString());
                hashDataGrid.Set("DGCX", m_RecdPackets.CountDGCX.ToString());
                hashDataGrid.Set("SMX", m_RecdPackets.CountSMX.ToString());
                hashDataGrid.Set("BA", m_RecdPackets.CountGBOT.ToString());
                hashDataGrid.Set("DFM EQ", m_RecdPackets.CountDFM_EQ.ToString());
                hashDataGrid.Set("ADX EQ", m_RecdPackets.CountADX_EQ.ToString());
            }
            hashDataGrid.Set("ACE FUT", m_RecdPackets.CountACE_FUT.ToString());
            hashDataGrid.Set("ACE SPOT", m_RecdPackets.CountACE_SPOT.ToString());
            hashDataGrid.Set("OFS", m_RecdPackets.CountMISC_MARKET.ToString());
            hashDataGrid.Set("NSE FIM", m_RecdPackets.CountNSE_EQ_DEBT.ToString());
            hashDataGrid.Set("MCXSX FIM", m_RecdPackets.CountMCXSX_EQ_FIM.ToString());

            hashDataGrid.Set("#########", "#########");
            // The MBOMBP row reads the counter spelled MBOBMP.
            hashDataGrid.Set("MBOMBP Recd", m_RecdPackets.MBOBMP.ToString());
            hashDataGrid.Set("DPR Recd", m_RecdPackets.DPR.ToString());
            hashDataGrid.Set("BhavCopy Recd", m_RecdPackets.BhavCopy.ToString());
            hashDataGrid.Set("News Recd", m_RecdPackets.News.ToString());
            hashDataGrid.Set("Others Recd", m_RecdPackets.Others.ToString());
            hashDataGrid.Set("Unknown Recd", m_RecdPackets.UnKnown.ToString());

            hashDataGrid.Set("#########", "#########");
            hashDataGrid.Set("MBOMBP In Store", m_MBOMBPStore.Count.ToString());
            hashDataGrid.Set("DPR In Store", m_DPRStore.Count.ToString());
            hashDataGrid.Set("BhavCopy In Store", m_Bhavcopy.Count.ToString());
            hashDataGrid.Set("News In Store", m_NewsStore.Count.ToString());
            // Only these two feed handler types are read through
            // BroadcastFeedHandler.DeliveryServer; other types never touch that chain.
            if ((m_Distributor.Config.DistributorType == FeedHandlerType.ReservedFeedHandler) ||
                (m_Distributor.Config.DistributorType == FeedHandlerType.SharedFeedHandler))
            {
                hashDataGrid.Set("UDP Packet Sent", m_Distributor.BroadcastFeedHandler.DeliveryServer.PacketSendCount.ToString());
            }
        }
        /// <summary>
        /// Cancelling the close and hiding the window keeps this instance, its grid and its
        /// references for the next time it is shown.
        /// </summary>
        private void FormStatistics_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        private void datagridStats_Resize(object sender, System.EventArgs e)
        {
            // Puts the outer window width and height, separated by a space, into the title.
            this.Text = this.Size.Width.ToString() + " " + this.Size.Height.ToString(); 
        }
    }
}
