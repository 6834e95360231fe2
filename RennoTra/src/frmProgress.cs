/*
 * Shows a small modal progress box while a vocabulary is loaded from or saved to an XML file. The
 * constructor records the vocabulary, the path and the action. On first activation, DoAction is
 * posted through the message queue; it subscribes to the static Vocabulary.ProgressChanged event,
 * runs LoadXml or SaveXml, then calls DoClose with null or the caught exception. Progress events
 * reach ShowProgress, which moves the bar and pumps messages so the box repaints. Afterwards the
 * caller reads DialogResult (OK or Cancel) and, for a load, the Vocabulary property.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RennoTra.VocabularyData;

namespace RennoTra
{
	public class frmProgress : System.Windows.Forms.Form
	{
		#region User32
	
		[System.Runtime.InteropServices.DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)] 
		private static extern bool LockWindowUpdate(IntPtr hWndLock);

		#endregion //User32

		#region Data

		private System.Windows.Forms.ProgressBar pbProgress;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.Label lblPercent;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private VocabularyData.Vocabulary	m_Voc;
		/// <summary>
		/// Path passed to LoadXml or SaveXml and named in the error message.
		/// </summary>
		private string						m_Filename;
		/// <summary>
		/// The action that should be done by this dialog (load or save)
		/// </summary>
		private VocabularyAction			m_Action;

		#endregion //Data

		#region Construction

		public frmProgress(VocabularyData.Vocabulary vc, string filename, VocabularyAction action)
		{
			InitializeComponent();
			m_Voc		= vc;
			m_Filename	= filename;
			m_Action	= action;

			switch (m_Action)
			{
				case VocabularyAction.Load:
					this.Text = "Load Vocabulary";
					break;

				case VocabularyAction.Save:
					// A save with an empty path falls back to the vocabulary's own FileName, so a
					// plain "save" needs no path from the caller.
					if (filename.Length == 0) m_Filename = vc.FileName;
					this.Text = "Save Vocabulary";
					break;
			}
		}

		#endregion //Construction

		#region Properties

		/// <summary>
		/// After a successful load this returns the newly loaded vocabulary, because DoAction
		/// replaces m_Voc.
		/// </summary>
		public VocabularyData.Vocabulary Vocabulary 
		{
			get 
			{ 
				return m_Voc; 
			}
			set
			{
				m_Voc = value;
			}
		}

		#endregion //Properties

		#region Event Handlers

		private void frmProgress_Activated(object sender, System.EventArgs e)
		{
			// Decouple events
			this.Activated -= new EventHandler(frmProgress_Activated);
			// BeginInvoke queues the work on the UI thread, so it starts only after activation has
			// finished and the form is on screen.
			this.BeginInvoke(new DoActionDelegate(DoAction), new object[]{m_Voc, m_Filename, m_Action});
		}


		private delegate void DoCloseDelegate(Exception e);

		/// <summary>
		/// A null exception means success and gives OK; any exception gives Cancel plus a message
		/// box naming the file and the error for the current action.
		/// </summary>
		private void DoClose(Exception e)
		{
			this.Close();
			if (e == null)
				this.DialogResult = DialogResult.OK;
			else
			{
				this.DialogResult = DialogResult.Cancel;
				switch (m_Action)
				{
					case VocabularyAction.Load:
						MessageBox.Show("Can't open selected Vocabualry " + m_Filename + ".\nError: " + e.Message, 
							"Vocabulary Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						break;
					
					case VocabularyAction.Save:
						MessageBox.Show("Can't save Vocabualry " + m_Filename + ".\nError: " + e.Message, 
							"Vocabulary Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						break;
				}
			}
		}




		private delegate void DoActionDelegate(VocabularyData.Vocabulary voc, string filename, VocabularyAction action);

		private void DoAction(VocabularyData.Vocabulary voc, string filename, VocabularyAction action)
		{
			// ProgressChanged is static, so every exit path below removes this handler again;
			// otherwise the closed form would keep receiving progress calls.
			VocabularyData.Vocabulary.ProgressChanged += new ProgressEventHandler(Vocabulary_ProgressChanged);
			switch (action)
			{
				case VocabularyAction.Load:
					try
					{
						m_Voc = VocabularyData.Vocabulary.LoadXml(filename);
					}
					catch(InvalidFileVersionException ie)
					{
						AddinInterface.IAddinCommunicate comm = AddinInterface.AddinManager.MainInstance;
						
						// Counts as registered only when both Code and SerialNo settings are
						// non-empty and IsRegistered returns a non-empty string for them.
						if (!(comm.Config.GetSettingValue("Code", string.Empty).Length > 0 && 
							comm.Config.GetSettingValue("SerialNo", string.Empty).Length > 0 && 
							AddinInterface.AddinManager.IsRegistered(comm.Config.GetSettingValue("SerialNo", string.Empty),  
							comm.Config.GetSettingValue("Code", string.Empty)).Length > 0))
						{
							if (MessageBox.Show("Vocabulary has old version format.\nOnly REGISTERED users can convert old vocabulary format to current.\nRegister Your copy of the MemoPump program now?", 
								"Open Vocabulary", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								// Asks the host to show its registration dialog, then the same
								// check is repeated.
								comm.RaiseMessage(new AddinInterface.AddinMessage("SHOW_REGISTRATION_DIALOG"));

								// check if registration success
								if (comm.Config.GetSettingValue("Code", string.Empty).Length > 0 && comm.Config.GetSettingValue("SerialNo", string.Empty).Length > 0 && 
									AddinInterface.AddinManager.IsRegistered(comm.Config.GetSettingValue("SerialNo", string.Empty), comm.Config.GetSettingValue("Code", string.Empty)).Length > 0)
								{
									try
									{
										m_Voc = VocabularyData.Vocabulary.LoadXml(filename, ie.Version);
									}
									catch(Exception e1)
									{
										m_Voc = null;
										VocabularyData.Vocabulary.ProgressChanged -= new ProgressEventHandler(Vocabulary_ProgressChanged);
										this.Invoke(new DoCloseDelegate(DoClose), new object[]{e1});
										return;
									}
								}
							}
						}
						else
						{
							try
							{
								m_Voc = VocabularyData.Vocabulary.LoadXml(filename, ie.Version);
							}
							catch(Exception e1)
							{
								m_Voc = null;
								VocabularyData.Vocabulary.ProgressChanged -= new ProgressEventHandler(Vocabulary_ProgressChanged);
								this.Invoke(new DoCloseDelegate(DoClose), new object[]{e1});
								return;
							}
						}
					}
					catch(Exception e1)
					{
						m_Voc = null;
						VocabularyData.Vocabulary.ProgressChanged -= new ProgressEventHandler(Vocabulary_ProgressChanged);
						this.Invoke(new DoCloseDelegate(DoClose), new object[]{e1});
						return;
					}

					break;
					
				case VocabularyAction.Save:
					// A save leaves m_Voc unchanged; only the file is written.
					try{VocabularyData.Vocabulary.SaveXml(voc, filename);}
					catch(Exception e1)
					{
						VocabularyData.Vocabulary.ProgressChanged -= new ProgressEventHandler(Vocabulary_ProgressChanged);
						this.Invoke(new DoCloseDelegate(DoClose), new object[]{e1});
						return;
					}

					break;
			}
			
			VocabularyData.Vocabulary.ProgressChanged -= new ProgressEventHandler(Vocabulary_ProgressChanged);
			// Normal completion passes null, so DoClose reports success.
			this.Invoke(new DoCloseDelegate(DoClose), new object[]{null});
		}

		#endregion //Event Handlers


		#region Windows Forms Designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.lblText = new System.Windows.Forms.Label();
			this.lblPercent = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pbProgress
			// 
			this.pbProgress.Location = new System.Drawing.Point(8, 24);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(272, 16);
			this.pbProgress.TabIndex = 0;
			// 
			// lblText
			// 
			this.lblText.BackColor = System.Drawing.SystemColors.Control;
			this.lblText.Location = new System.Drawing.Point(8, 8);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(216, 16);
			this.lblText.TabIndex = 2;
			this.lblText.Text = "Loading ...";
			// 
			// lblPercent
			// 
			this.lblPercent.Location = new System.Drawing.Point(224, 8);
			this.lblPercent.Name = "lblPercent";
			this.lblPercent.Size = new System.Drawing.Size(56, 16);
			this.lblPercent.TabIndex = 3;
			this.lblPercent.Text = "100%";
			this.lblPercent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// frmProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(290, 48);
			this.ControlBox = false;
			this.Controls.Add(this.lblPercent);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.pbProgress);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmProgress";
			this.Activated += new System.EventHandler(this.frmProgress_Activated);
			this.ResumeLayout(false);
		}

		#endregion
		#endregion //Windows Forms Designer

		private delegate void ShowProgressDelegate(string Title, int Maximum, int value);

		private void ShowProgress(string Title, int Maximum, int Value)
		{
			lblText.Text = Title + "...";
			// Maximum is set before Value so that the new value fits the new range.
			pbProgress.Maximum	= Maximum;
			pbProgress.Value	= Value;
			// Example: Value 50 with Maximum 200 and Minimum 0 gives 0.25, shown as a percentage
			// such as 25.00 %.
			lblPercent.Text = string.Format("{0:p}", (double)pbProgress.Value / (pbProgress.Maximum- pbProgress.Minimum));
			// The load or save runs on the UI thread, so this pumping is what lets the label and
			// bar repaint during the work.
			System.Windows.Forms.Application.DoEvents();
		}

		private void Vocabulary_ProgressChanged(ProgressEventArgs e)
		{
			// Passes the event's title, maximum and value to ShowProgress through Invoke on the
			// form's thread.
			this.Invoke(new ShowProgressDelegate(ShowProgress), new object[]{e.Title, e.Maximum, e.Value});
		}




	}
}
