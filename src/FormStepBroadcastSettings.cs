/*
 * Edits the per-market-segment step counts held in InfoDistributor's static
 * StepBroadcastIndexSettings, keyed by int segment id. On load, rows are built from
 * StepBroadcastIndexSettingsOrg, showing each id as a display name and skipping the segments
 * IsNewMarketSegmentId flags unless Enable_New_Segments is set. Each committed edit in the step
 * count column is checked and written straight into the live settings, and Apply writes every row
 * again. Rows find their segment by turning the display name back into an id, so
 * MarketSegmentIdToString and StringToMarketSegmentId must stay exact inverses. Every read and
 * write of the settings holds _MutexStepBroadcast.
 */
#region USING DIRECTIVES

using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using RENBEMEX.Common;
using RENBEMEX.MIS.Distributor;

#endregion


namespace RENBEMEX.MIS.UI
{
	public class FormStepBroadcastSettings : System.Windows.Forms.Form
	{
		#region CONSTANTS

        /// <summary>
        /// Column indexes in the grid: 0 is the segment name and 1 is the step count.
        /// </summary>
        private const int ColumnIndexMarketSegmentId = 0;

		/// <summary>
		/// Both indexes must match the column order given to Columns.AddRange in
		/// InitializeComponent.
		/// </summary>
		private const int ColumnIndexStepCount       = 1;

		#endregion


		#region MEMBERS

		private System.ComponentModel.IContainer components = null;
		
		private System.Windows.Forms.GroupBox grpBStepBroadcastSettings;
		
		private System.Windows.Forms.DataGridView dgvwStepBroadcast;
		
		private System.Windows.Forms.Button btnApply;
		
		private System.Windows.Forms.DataGridViewTextBoxColumn MarketSegmentId;
		
		private System.Windows.Forms.DataGridViewTextBoxColumn StepCount;

		#endregion


		#region CONSTRUCTORS
		
		public FormStepBroadcastSettings()

		{
			 InitializeComponent();
		}

		#endregion

		
		#region FORM METHODS
		
		/// <summary>
		/// Pushes every row's value into the live settings; valid edits are already stored by the
		/// cell handler, so this mostly writes the same numbers again.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// With no live settings the load path adds no rows, so there is nothing to apply.
			if( InfoDistributor.StepBroadcastIndexSettings.Count > 0 )

			{
				// Holding the lock across the loop means other code locking the same object sees
				// all rows written together.
				lock( InfoDistributor._MutexStepBroadcast )
				{
					foreach( DataGridViewRow dgvr in dgvwStepBroadcast.Rows )
					{                                                        
						// Goes from display name to enum to int key; Convert.ToInt16 turns cell
						// text such as "5" into 5, and the cell handler restores any text that
						// fails its parse, so cells normally hold numbers that fit a short.
						InfoDistributor.StepBroadcastIndexSettings[(int)StringToMarketSegmentId( dgvr.Cells[ColumnIndexMarketSegmentId].Value.ToString() )]  
							= Convert.ToInt16( dgvr.Cells[ColumnIndexStepCount].Value );
					}
				}
			}
		}
		
		private void FormStepBroadcastSettings_Load(object sender, System.EventArgs e)
		{
			InitializeDataGridView();
		}

		private void InitializeDataGridView()
		{
			// The live settings' count gates the fill, but the rows and their values come from
			// StepBroadcastIndexSettingsOrg, not from the live values.
			if( InfoDistributor.StepBroadcastIndexSettings.Count > 0 )
			{
				lock( InfoDistributor._MutexStepBroadcast )
				{
					foreach( KeyValuePair<int, Int16> keyPair in InfoDistributor.StepBroadcastIndexSettingsOrg )
					{
						// A segment is shown when new segments are enabled or when the id isn't a
						// new one; e.g. with Enable_New_Segments false, a _DFM_EQ entry is skipped
						// and an _NSE_EQ entry is shown.
						if( Constants.ConstantsObj.Enable_New_Segments
							|| !( IsNewMarketSegmentId( keyPair.Key ) ) )
						{
							// Cells are given as strings in column order: display name, then step
							// count.
							string[] szrow = { MarketSegmentIdToString(keyPair.Key),keyPair.Value.ToString() };

							dgvwStepBroadcast.Rows.Add( szrow );
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Gives the first column's text for an id, and an id not listed gives "". Each string must
		/// match StringToMarketSegmentId exactly, including the trailing space in "NSE EQ FIM ".
		/// </summary>
		public string MarketSegmentIdToString( int nMarketSegmentId )
		{
			switch( (MarketSegmentIds)nMarketSegmentId )
			{
				case MarketSegmentIds._NSE_EQ 			: 	return "NSE EQUITY";

				case MarketSegmentIds._NSE_FO			: 	return "NSE DERIVATIVES";

				case MarketSegmentIds._BSE_FO			: 	return "BSE DERIVATIVES";

				case MarketSegmentIds._BSE_EQ 			: 	return "BSE EQUITY";

				case MarketSegmentIds._MCX_FUT_COM      :   return "MCX FUTURES";

				case MarketSegmentIds._MCX_SPOT_COM	    :	return "MCX SPOT";

				case MarketSegmentIds._NCDEX_FUT_COM    :   return "NCDEX FUTURES";

				case MarketSegmentIds._NCDEX_SPOT_COM   :   return "NCDEX SPOT";

				case MarketSegmentIds._NSEL_SPOT        :   return "NSEL SPOT";

				case MarketSegmentIds._NSEL_FUT         :   return "NSEL FUTURES";

				case MarketSegmentIds._MCXSX_FUT_COM    :   return "MCXSX FUTURES";

				case MarketSegmentIds._MCXSX_SPOT_COM   :   return "MCXSX SPOT";

				case MarketSegmentIds._MSE_SPOT         :   return "MSE SPOT";
	
				case MarketSegmentIds._MCXSX_EQ         :   return "MCXSX EQUITY";

				case MarketSegmentIds._MCXSX_FO         :   return "MCXSX DERIVATIVES";

				case MarketSegmentIds._DSE_SPOT_COM     :   return "DSE SPOT";

				case MarketSegmentIds._DSE_EQ           :   return "DSE EQUITY";

				case MarketSegmentIds._DSE_FO           :   return "DSE DERIVATIVES";

				case MarketSegmentIds._NMCE_FUT_COM     :   return "NMCE FUTURES";

				case MarketSegmentIds._NMCE_SPOT_COM    :   return "NMCE SPOT";

				case MarketSegmentIds._NSECDS_FO        :   return "NSECDS DERIVATIVES";

				case MarketSegmentIds._NSECDS_SPOT      :   return "NSECDS SPOT";
	
				case MarketSegmentIds._UCX_FO           :   return "UCX DERIVATIVES";  // 0x8000

				case MarketSegmentIds._UCX_SPOT         :   return "UCX SPOT";         // 0x8001

				case MarketSegmentIds._DGCX_FO          :   return "DGCX DERIVATIVES"; 

				case MarketSegmentIds._DGCX_SPOT        :   return "DGCX SPOT"; 

				case MarketSegmentIds._SMX_FO           :   return "SMX DERIVATIVES"; 

				case MarketSegmentIds._SMX_SPOT         :   return "SMX SPOT"; 

				case MarketSegmentIds._BFX_FO           :   return "BFX DERIVATIVES";      // 0x0040000

				case MarketSegmentIds._BFX_SPOT         :   return "BFX SPOT";       // 0x0040001
		    
				case MarketSegmentIds._GBOT_FUT         :   return "GBOT FUT";

				case MarketSegmentIds._DFM_EQ           :   return "DFM EQUITY";

				case MarketSegmentIds._ADX_EQ           :   return "ADX EQUITY";

				case MarketSegmentIds._ACE_FUT_COM      :   return "ACE FUTURES";

				case MarketSegmentIds._ACE_SPOT_COM     :   return "ACE SPOT";

				case MarketSegmentIds._OFS              :   return "OFS";

				case MarketSegmentIds._NSE_FIM          :   return "NSE EQ FIM ";

				case MarketSegmentIds._MCXSX_FIM        :   return "MCXSX EQ FIM";

				case MarketSegmentIds._BSE_CURRENCY     :   return "BSE CURRENCY";

				case MarketSegmentIds._BSE_UNDERLYING   :   return "BSE UNDERLYING";

				default :											return "";

			}

		}

		/// <summary>
		/// True for the DGCX, SMX and BFX pairs, _GBOT_FUT, _DFM_EQ and _ADX_EQ, and false for
		/// every other id; InitializeDataGridView uses it to hide these rows.
		/// </summary>
		public bool IsNewMarketSegmentId( int nMarketSegmentId )
		{
			switch( (MarketSegmentIds)nMarketSegmentId )
			{
				case MarketSegmentIds._DGCX_FO        : 
                case MarketSegmentIds._DGCX_SPOT      :
				case MarketSegmentIds._SMX_FO         : 
                case MarketSegmentIds._SMX_SPOT       :
				case MarketSegmentIds._BFX_FO         :
                case MarketSegmentIds._BFX_SPOT		  :
                    return true;
	            case MarketSegmentIds._GBOT_FUT	      :
                    return true;
                // For DFM
                case MarketSegmentIds._DFM_EQ	      :
                    return true;
                // For ADX
                case MarketSegmentIds._ADX_EQ	      :
                    return true;
            }
            return false;
		}
        
		/// <summary>
		/// Case- and space-sensitive inverse of MarketSegmentIdToString; a string with no match
		/// gives default(MarketSegmentIds), the enum's zero value.
		/// </summary>
		public MarketSegmentIds StringToMarketSegmentId( string szMarketSegmentId )
		{
            switch( szMarketSegmentId )
			{
				case "NSE EQUITY"          		:     return MarketSegmentIds._NSE_EQ;

				case "NSE DERIVATIVES"          :     return MarketSegmentIds._NSE_FO;

				case "BSE DERIVATIVES"          :     return MarketSegmentIds._BSE_FO;

				case "BSE EQUITY"          		:     return MarketSegmentIds._BSE_EQ;

				case "MCX FUTURES"      	    :     return MarketSegmentIds._MCX_FUT_COM;

				case "MCX SPOT"	    			:	  return MarketSegmentIds._MCX_SPOT_COM;

				case "NCDEX FUTURES"    		:     return MarketSegmentIds._NCDEX_FUT_COM;

				case "NCDEX SPOT"       		:     return MarketSegmentIds._NCDEX_SPOT_COM;

				case "NSEL FUTURES"       		:     return MarketSegmentIds._NSEL_FUT;

				case "NSEL SPOT"        		:     return MarketSegmentIds._NSEL_SPOT;

				case "MCXSX FUTURES"    		:     return MarketSegmentIds._MCXSX_FUT_COM;

				case "MCXSX SPOT"       		:     return MarketSegmentIds._MCXSX_SPOT_COM;

				case "MSE SPOT"         		:     return MarketSegmentIds._MSE_SPOT;
	
				case "MCXSX EQUITY"     		:     return MarketSegmentIds._MCXSX_EQ;

				case "MCXSX DERIVATIVES"		:     return MarketSegmentIds._MCXSX_FO;

				case "DSE SPOT"         		:     return MarketSegmentIds._DSE_SPOT_COM;

				case "DSE EQUITY"       		:     return MarketSegmentIds._DSE_EQ;

				case "DSE DERIVATIVES"			:     return MarketSegmentIds._DSE_FO;

				case "NMCE FUTURES"     		:     return MarketSegmentIds._NMCE_FUT_COM;

				case "NMCE SPOT"        		:     return MarketSegmentIds._NMCE_SPOT_COM;

				case "NSECDS DERIVATIVES"		:     return MarketSegmentIds._NSECDS_FO;

				case "NSECDS SPOT"      		:     return MarketSegmentIds._NSECDS_SPOT;
	
				case "UCX DERIVATIVES"			:     return MarketSegmentIds._UCX_FO;  // 0x8000

				case "UCX SPOT"         		:     return MarketSegmentIds._UCX_SPOT;         // 0x8001

				case "DGCX DERIVATIVES"         :     return MarketSegmentIds._DGCX_FO; 

				case "DGCX SPOT"         		:     return MarketSegmentIds._DGCX_SPOT; 

				case "SMX DERIVATIVES"			:     return MarketSegmentIds._SMX_FO; 

				case "SMX SPOT"      		    :     return MarketSegmentIds._SMX_SPOT; 

				case "BFX DERIVATIVES"			:     return MarketSegmentIds._BFX_FO;      // 0x0040000

				case "BFX SPOT"        		    :     return MarketSegmentIds._BFX_SPOT;       // 0x0040001
		    
				case "GBOT FUT"        			:     return MarketSegmentIds._GBOT_FUT;

				case "DFM EQUITY"      			:     return MarketSegmentIds._DFM_EQ;

				case "ADX EQUITY"      			:     return MarketSegmentIds._ADX_EQ;

				case "ACE FUTURES"    	        :     return MarketSegmentIds._ACE_FUT_COM;

				case "ACE SPOT"    	            :     return MarketSegmentIds._ACE_SPOT_COM;

				case "OFS"			            :     return MarketSegmentIds._OFS;

				case "NSE EQ FIM "  			:     return MarketSegmentIds._NSE_FIM;
	
				case "MCXSX EQ FIM" 			:     return MarketSegmentIds._MCXSX_FIM;

				case "BSE CURRENCY"             :     return MarketSegmentIds._BSE_CURRENCY;

				case "BSE UNDERLYING"           :     return MarketSegmentIds._BSE_UNDERLYING;

				default :											return default( MarketSegmentIds );

			}
		}
		
		/// <summary>
		/// Runs after each committed cell change and acts only on step count cells in data rows
		/// (RowIndex -1 is the header). Several paths write back into the same cell, which raises
		/// this event again; that nested call sees valid numeric text, so it ends there.
		/// </summary>
		private void dgvwStepBroadcast_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if( e.RowIndex > -1 && e.ColumnIndex == ColumnIndexStepCount )
			{
				lock( InfoDistributor._MutexStepBroadcast )
				{
					ushort nStepCount = 0;

					// A ushort parse rejects negatives, signs and fractions; values over 32767 do
					// not fit the short setting and are refused too.
					if( ushort.TryParse( Convert.ToString( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexStepCount].Value ), out nStepCount ) && nStepCount <= short.MaxValue )

					{
						// When the segment's live value is positive, an entry of 0 becomes 1 and
						// any other valid entry is stored as typed; e.g. live 3 and typed 0 sets
						// the setting and the cell to 1, while typed 7 stores 7.
						if( InfoDistributor.StepBroadcastIndexSettings[(int)StringToMarketSegmentId( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexMarketSegmentId].Value.ToString() )]>0)
						{
							if( nStepCount == 0 )

							{
								short nDefaultStepFactor = 1;																							        
								    
								    InfoDistributor.StepBroadcastIndexSettings[(int)StringToMarketSegmentId( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexMarketSegmentId].Value.ToString() ) ] = nDefaultStepFactor;

								    // This write raises the event again; that pass parses "1",
								    // finds the live value positive and stores 1 once more.
								    dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexStepCount].Value = nDefaultStepFactor.ToString();
							}
							else
							{
								InfoDistributor.StepBroadcastIndexSettings[(int)StringToMarketSegmentId( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexMarketSegmentId].Value.ToString() ) ] = (short)nStepCount;
							}
						}
						else if( InfoDistributor.StepBroadcastIndexSettings[ (int)StringToMarketSegmentId( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexMarketSegmentId].Value.ToString() ) ] == 0)
						{
							 
							// When the live value is 0, any valid entry is replaced by 0, so this
							// grid cannot move a segment off 0; e.g. typing 5 stores 0 and resets
							// the cell to "0". When the live value is negative, neither branch
							// runs and nothing is stored.
							short nSequentialStepFactor = 0;

							InfoDistributor.StepBroadcastIndexSettings[(int)StringToMarketSegmentId( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexMarketSegmentId].Value.ToString() ) ] = nSequentialStepFactor;

							// Written only when it differs: Mono raises CellValueChanged on every write.
							if( !nSequentialStepFactor.ToString().Equals( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexStepCount].Value ) )
								dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexStepCount].Value = nSequentialStepFactor.ToString();
						                                                               
						}
						    
					}
					else
					{

						// Text that fails the parse is replaced by the current live value before
						// the message appears, so the grid never keeps it; the nested event then
						// accepts the restored number.
						dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexStepCount].Value = InfoDistributor.StepBroadcastIndexSettings[(int)StringToMarketSegmentId( dgvwStepBroadcast.Rows[e.RowIndex].Cells[ColumnIndexMarketSegmentId].Value.ToString())].ToString();
                        
						// The caption comes from MdiParent, so this form is expected to be shown
						// as an MDI child.
						MessageBox.Show( "Please enter positive integer values!!!", this.MdiParent.Text  );
					}

				}
			}
		}

		#endregion



		#region COMPONENT-DESIGNER GENERATED CODE

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) 
					components.Dispose();
			}

			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.grpBStepBroadcastSettings = new System.Windows.Forms.GroupBox();
            this.dgvwStepBroadcast = new System.Windows.Forms.DataGridView();
            this.MarketSegmentId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StepCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnApply = new System.Windows.Forms.Button();
            this.grpBStepBroadcastSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvwStepBroadcast)).BeginInit();
            this.SuspendLayout();
            // 
            // grpBStepBroadcastSettings
            // 
            this.grpBStepBroadcastSettings.Controls.Add(this.dgvwStepBroadcast);
            this.grpBStepBroadcastSettings.Location = new System.Drawing.Point(12, 12);
            this.grpBStepBroadcastSettings.Name = "grpBStepBroadcastSettings";
            this.grpBStepBroadcastSettings.Size = new System.Drawing.Size(337, 202);
            this.grpBStepBroadcastSettings.TabIndex = 0;
            this.grpBStepBroadcastSettings.TabStop = false;
            this.grpBStepBroadcastSettings.Text = "Step Broadcast Settings";
            // 
            // dgvwStepBroadcast
            // 
            this.dgvwStepBroadcast.AllowUserToAddRows = false;
            this.dgvwStepBroadcast.AllowUserToDeleteRows = false;
            this.dgvwStepBroadcast.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvwStepBroadcast.ColumnHeadersHeight = 25;
            this.dgvwStepBroadcast.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MarketSegmentId,
            this.StepCount});
            this.dgvwStepBroadcast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvwStepBroadcast.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvwStepBroadcast.Location = new System.Drawing.Point(3, 16);
            this.dgvwStepBroadcast.Name = "dgvwStepBroadcast";
            this.dgvwStepBroadcast.RowHeadersVisible = false;
            this.dgvwStepBroadcast.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvwStepBroadcast.Size = new System.Drawing.Size(331, 183);
            this.dgvwStepBroadcast.TabIndex = 0;
            this.dgvwStepBroadcast.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvwStepBroadcast_CellValueChanged);
            // 
            // MarketSegmentId
            // 
            this.MarketSegmentId.HeaderText = "Market SegmentId";
            this.MarketSegmentId.MaxInputLength = 15;
            this.MarketSegmentId.Name = "MarketSegmentId";
            this.MarketSegmentId.ReadOnly = true;
            // 
            // StepCount
            // 
            this.StepCount.HeaderText = "Step Count";
            this.StepCount.MaxInputLength = 15;
            this.StepCount.Name = "StepCount";
            // 
            // btnApply
            // 
            this.btnApply.Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApply.Location = new System.Drawing.Point(130, 222);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(98, 31);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "A&pply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // FormStepBroadcastSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(361, 260);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.grpBStepBroadcastSettings);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStepBroadcastSettings";
            this.Text = "Step Broadcast Settings";
            this.Load += new System.EventHandler(this.FormStepBroadcastSettings_Load);
            this.grpBStepBroadcastSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvwStepBroadcast)).EndInit();
            this.ResumeLayout(false);

		}
		
		#endregion
	}
}
