using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RennoTra.AddinInterface;
using RennoTra.Controls;
using RennoTra.VocabularyData;

namespace RennoTra
{
	/// <summary>
	/// The main window: it holds the vocabulary, the settings and the statistics of the session,
	/// places the controls of the addins and passes the messages between them.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form, IAddinCommunicate
	{
		#region Data

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imgListSmall;
		private System.Windows.Forms.ImageList imgListMidl;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel sbpAddin;
		private System.Windows.Forms.StatusBarPanel sbpLanguage;
		private System.Windows.Forms.StatusBarPanel sbpCards;
		private System.Windows.Forms.StatusBarPanel sbpMemorized;
		private System.Windows.Forms.NotifyIcon notifyIcon;

		private ReBar commandBarManager;
		private CommandBar menuBar;
		private CommandBar toolbarActions;
		private CommandBar toolbarAddins;
		private CommandBar toolbarEdit;
		private CommandBarItem fileMenu;
		private CommandBarItem editMenu;
		private CommandBarItem viewMenu;
		private CommandBarItem toolbarsMenu;
		private CommandBarItem addinsMenu;
		private CommandBarItem toolsMenu;
		private CommandBarItem langSeparator;
		private CommandContextMenu trayMenu;

		/// <summary>
		/// Direct, Inverse and Both check items (GET_DIRECTION_MENU), in the order of m_Directions
		/// </summary>
		private CommandBarItem[] chkDirection;
		private static readonly string[] m_Directions = new string[]{"Direct", "Inverse", "Both"};
		/// <summary>
		/// One check item per language of the vocabulary (GET_LANGUAGE_MENU), null without languages
		/// </summary>
		private CommandBarItem[] chkLangs;

		private Configuration	m_Config;
		private Statistics		m_Stat;
		private Vocabulary		m_Voc;
		private Language		m_Lang;
		private Hashtable		m_Params	= new Hashtable();
		/// <summary>
		/// AddinControl -> the CommandBarItem or Form the host placed for it
		/// </summary>
		private Hashtable		m_Items		= new Hashtable();
		/// <summary>
		/// ShortCut -> the item that got it; the same shortcut comes on an addin's menu and toolbar entry
		/// </summary>
		private Hashtable		m_Shortcuts	= new Hashtable();
		/// <summary>
		/// Embedded Form -> its own FormBorderStyle, given back while it is shown as a single window
		/// </summary>
		private Hashtable		m_Borders	= new Hashtable();
		/// <summary>
		/// Form shown as a single window -> its addin
		/// </summary>
		private Hashtable		m_Singles	= new Hashtable();
		/// <summary>
		/// The addins whose Attach went through, in the order they were attached
		/// </summary>
		private ArrayList		m_Attached	= new ArrayList();

		#endregion //Data

		#region Construction

		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		public frmMain()
		{
			// The addins' constructors call back at once, so everything they read is set up first.
			AddinManager.MainInstance = this;
			m_Config = new Configuration();
			m_Config.LoadSettings(ConfigPlace.Registry);
			m_Stat = new Statistics();
			m_Stat.LoadStatistics(this.FilePlace);

			InitializeComponent();
			InitializeCommandBar();

			string direction = m_Config.GetSettingValue("Direction", "Both");
			SetParameter("DIRECTION", "Both");
			SetParameter("DIRECTION", direction);
			m_Voc = new Vocabulary();
			UpdateLanguagesMenu();
			UpdateVocabularyInfo();

			LoadAddins();

			// The vocabulary editor is the view at start.
			BroadcastMessage(new AddinMessage("HideMainForm"));
			foreach (IAddin addin in m_Attached)
				if (addin.GetType().Namespace == "RennoTra.VocabularyEditor")
					addin.ProcessMessage(new AddinMessage("ShowMainForm"));

			InitializeTraining();
		}

		/// <summary>
		/// Loads every addin found in the program's folder and attaches them one by one; one failing
		/// addin does not stop the others.
		/// </summary>
		private void LoadAddins()
		{
			string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			foreach (string file in Directory.GetFiles(folder, "*.dll"))
			{
				object[] attributes;
				try
				{
					attributes = Assembly.LoadFrom(file).GetCustomAttributes(typeof(RennoTraAddinAttribute), false);
				}
				catch
				{
					// not an assembly this program can read
					continue;
				}
				try
				{
					if (attributes.Length > 0)
						((RennoTraAddinAttribute)attributes[0]).LoadAddin();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Can't load addin " + file + ": " + e.Message);
				}
			}

			foreach (IAddin addin in AddinManager.Addins)
			{
				try
				{
					addin.Attach();
					m_Attached.Add(addin);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Can't attach addin " + addin.GetType().FullName + ": " + e.Message);
				}
			}
		}

		#endregion //Construction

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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
			this.imgListMidl = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.sbpAddin = new System.Windows.Forms.StatusBarPanel();
			this.sbpLanguage = new System.Windows.Forms.StatusBarPanel();
			this.sbpCards = new System.Windows.Forms.StatusBarPanel();
			this.sbpMemorized = new System.Windows.Forms.StatusBarPanel();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			((System.ComponentModel.ISupportInitialize)(this.sbpAddin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpLanguage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpCards)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpMemorized)).BeginInit();
			this.SuspendLayout();
			// 
			// imgListSmall
			// 
			this.imgListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imgListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSmall.ImageStream")));
			this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imgListMidl
			// 
			this.imgListMidl.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imgListMidl.ImageSize = new System.Drawing.Size(24, 24);
			this.imgListMidl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMidl.ImageStream")));
			this.imgListMidl.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 431);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.sbpAddin,
																						 this.sbpLanguage,
																						 this.sbpCards,
																						 this.sbpMemorized});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(632, 22);
			this.statusBar.TabIndex = 1;
			// 
			// sbpAddin
			// 
			this.sbpAddin.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.sbpAddin.Width = 292;
			// 
			// sbpLanguage
			// 
			this.sbpLanguage.Width = 140;
			// 
			// sbpCards
			// 
			this.sbpCards.Text = "Cards: 0";
			// 
			// sbpMemorized
			// 
			this.sbpMemorized.Text = "Memorized: 0";
			// 
			// notifyIcon
			// 
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.notifyIcon.Text = "RennoTra";
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(632, 453);
			this.Controls.Add(this.statusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RennoTra";
			((System.ComponentModel.ISupportInitialize)(this.sbpAddin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpLanguage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpCards)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpMemorized)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion //Windows Forms Designer

		#region Commandbars, Menus definitions

		// Setup commands bars, their items and event handlers
		private void InitializeCommandBar()
		{
			commandBarManager = new ReBar();
			menuBar = new CommandBar(CommandBarStyle.Menu);
			toolbarActions = new CommandBar(CommandBarStyle.ToolBar);
			toolbarAddins = new CommandBar(CommandBarStyle.ToolBar);
			toolbarEdit = new CommandBar(CommandBarStyle.ToolBar);

			//** File menu: the editor inserts its Properties item at 4, after these four
			fileMenu = new CommandBarItem("&File");
			menuBar.Items.Add(fileMenu);
			fileMenu.Items.Add(new CommandBarItem(imgListSmall.Images[0], "&New", new EventHandler(New_Click), Keys.Control | Keys.N));
			fileMenu.Items.Add(new CommandBarItem(imgListSmall.Images[1], "&Open...", new EventHandler(Open_Click), Keys.Control | Keys.O));
			fileMenu.Items.Add(new CommandBarItem(imgListSmall.Images[2], "&Save", new EventHandler(Save_Click), Keys.Control | Keys.S));
			fileMenu.Items.Add(new CommandBarItem("Save &As...", new EventHandler(SaveAs_Click)));
			fileMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
			fileMenu.Items.Add(new CommandBarItem("E&xit", new EventHandler(Exit_Click)));

			//** Edit menu: filled by the editor
			editMenu = new CommandBarItem("&Edit");
			menuBar.Items.Add(editMenu);

			//** View menu: Toolbars at 0, the addins' toggles inserted at 1, directions, languages
			viewMenu = new CommandBarItem("&View");
			menuBar.Items.Add(viewMenu);
			toolbarsMenu = new CommandBarItem("&Toolbars");
			viewMenu.Items.Add(toolbarsMenu);
			toolbarsMenu.Items.Add(new CommandBarItem("Actions", new EventHandler(ToolbarVisible_Click)));
			toolbarsMenu.Items.Add(new CommandBarItem("Addins", new EventHandler(ToolbarVisible_Click)));
			toolbarsMenu.Items.Add(new CommandBarItem("Edit", new EventHandler(ToolbarVisible_Click)));
			for (int i=0; i<3; i++)
				toolbarsMenu.Items[i].Checked = true;
			viewMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
			chkDirection = new CommandBarItem[m_Directions.Length];
			for (int i=0; i<m_Directions.Length; i++)
			{
				chkDirection[i] = new CommandBarItem(m_Directions[i], new EventHandler(Direction_Click));
				viewMenu.Items.Add(chkDirection[i]);
			}
			langSeparator = new CommandBarItem(CommandBarItemStyle.Separator);

			//** Addins menu: filled by the addins
			addinsMenu = new CommandBarItem("&Addins");
			menuBar.Items.Add(addinsMenu);

			//** Tools menu
			toolsMenu = new CommandBarItem("&Tools");
			menuBar.Items.Add(toolsMenu);
			toolsMenu.Items.Add(new CommandBarItem("&Options...", new EventHandler(Options_Click)));
			toolsMenu.Items.Add(new CommandBarItem("Clear &Log...", new EventHandler(ClearLog_Click)));
			toolsMenu.Items.Add(new CommandBarItem("Clear &Statistics", new EventHandler(ClearStatistics_Click)));
			toolsMenu.Items.Add(new CommandBarItem("&Register...", new EventHandler(Register_Click)));

			//** Actions toolbar
			toolbarActions.Items.Add(new CommandBarItem(imgListMidl.Images[0], "New", new EventHandler(New_Click)));
			toolbarActions.Items.Add(new CommandBarItem(imgListMidl.Images[1], "Open", new EventHandler(Open_Click)));
			toolbarActions.Items.Add(new CommandBarItem(imgListMidl.Images[2], "Save", new EventHandler(Save_Click)));

			commandBarManager.Bands.Add(menuBar);
			commandBarManager.Bands.Add(toolbarActions);
			commandBarManager.Bands.Add(toolbarAddins);
			commandBarManager.Bands.Add(toolbarEdit);
			this.Controls.Add(commandBarManager);

			//** Tray menu: the addins insert before the three last items
			trayMenu = new CommandContextMenu();
			trayMenu.Items.Add(new CommandBarItem(CommandBarItemStyle.Separator));
			trayMenu.Items.Add(new CommandBarItem("&Show", new EventHandler(Show_Click)));
			trayMenu.Items.Add(new CommandBarItem("E&xit", new EventHandler(Exit_Click)));
			notifyIcon.ContextMenu = trayMenu;
			notifyIcon.Visible = true;
		}

		/// <summary>
		/// The item list of a place, or null for a place that holds no items
		/// </summary>
		private CommandBarItemCollection PlaceItems(AddinControlPlace place)
		{
			switch (place)
			{
				case AddinControlPlace.MenuFile:			return fileMenu.Items;
				case AddinControlPlace.MenuEdit:			return editMenu.Items;
				case AddinControlPlace.MenuView:			return viewMenu.Items;
				case AddinControlPlace.MenuViewToolbars:	return toolbarsMenu.Items;
				case AddinControlPlace.MenuAddins:			return addinsMenu.Items;
				case AddinControlPlace.MenuTray:			return trayMenu.Items;
				case AddinControlPlace.ToolbarActions:		return toolbarActions.Items;
				case AddinControlPlace.ToolbarAddins:		return toolbarAddins.Items;
				case AddinControlPlace.ToolbarEdit:			return toolbarEdit.Items;
			}
			return null;
		}

		/// <summary>
		/// Builds the host's item for an AddinControl that brings no CommandBarItem of its own
		/// </summary>
		private CommandBarItem CreateItem(AddinControl control)
		{
			if (control.Style == AddinControlStyle.Separator || control.Click == null)
				return new CommandBarItem(CommandBarItemStyle.Separator);

			Keys keys = Keys.None;
			if (control.ShortCut != 0 && !m_Shortcuts.ContainsKey(control.ShortCut))
				keys = (Keys)control.ShortCut;
			CommandBarItem item = new CommandBarItem(control.Image, control.Text, control.Click, keys);
			if (keys != Keys.None)
				m_Shortcuts[control.ShortCut] = item;
			item.Checked = control.Checked;
			item.Enabled = control.Enabled;
			item.Visible = control.Visible;
			return item;
		}

		/// <summary>
		/// Puts an addin Form into the main window, hidden: the addin shows and hides it itself
		/// </summary>
		private void EmbedForm(Form frm)
		{
			frm.TopLevel = false;
			frm.FormBorderStyle = FormBorderStyle.None;
			frm.Dock = DockStyle.Fill;
			frm.Visible = false;
			this.Controls.Add(frm);
			frm.BringToFront();
		}

		#endregion //Commandbars, Menus definitions

		#region Tools, training, tray and exit

		private System.Windows.Forms.Timer tmrTraining;
		private CommandBarItem trayPortion;
		private bool m_MinimizeToTray;
		private FormWindowState m_WindowState;
		/// <summary>
		/// Index in m_Attached of the addin that ran the last training ("InOrder" goes on after it)
		/// </summary>
		private int m_LastTraining = -1;
		private Random m_Random = new Random();

		/// <summary>
		/// Create Portion goes into the tray menu after the addins' entries; then the training timer starts.
		/// </summary>
		private void InitializeTraining()
		{
			AddinMessage icon = new AddinMessage("GET_PORTION_ICON");
			BroadcastMessage(icon);
			trayPortion = new CommandBarItem(icon.ObjectRef as Image, "Create &Portion", new EventHandler(CreatePortion_Click));
			trayMenu.Items.Insert(trayMenu.Items.Count - 3, trayPortion);
			trayMenu.Popup += new EventHandler(trayMenu_Popup);

			tmrTraining = new System.Windows.Forms.Timer(this.components);
			tmrTraining.Tick += new EventHandler(tmrTraining_Tick);
			LoadHostOptions();
		}

		/// <summary>
		/// Reads the host's own settings of the options dialog: MinimizeToTray and the training timer.
		/// </summary>
		private void LoadHostOptions()
		{
			m_MinimizeToTray = (m_Config.GetSettingValue("MinimizeToTray", "No") == "Yes");
			tmrTraining.Enabled = false;
			tmrTraining.Interval = Convert.ToInt32(m_Config.GetSettingValue("TestInterval", "15")) * 60000;
			tmrTraining.Enabled = (m_Config.GetSettingValue("EnableTestingMode", "No") == "Yes");
		}

		private void Options_Click(object sender, System.EventArgs e)
		{
			using (frmOptions frm = new frmOptions())
				frm.ShowDialog(this);
			// closing the dialog with the title bar's X saves too, so read them whatever it returned
			LoadHostOptions();
		}

		private void ClearLog_Click(object sender, System.EventArgs e)
		{
			using (frmClearLogs frm = new frmClearLogs())
				frm.ShowDialog(this);
		}

		private void ClearStatistics_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("Clear the statistics of all cards?", "Clear Statistics",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				m_Stat.Clear();
				BroadcastMessage(new AddinMessage("STATISTICS_CLEARED"));
			}
		}

		private void Register_Click(object sender, System.EventArgs e)
		{
			using (frmRegistration frm = new frmRegistration())
				frm.ShowDialog(this);
		}

		private void CreatePortion_Click(object sender, System.EventArgs e)
		{
			BroadcastMessage(new AddinMessage("SHOW_PORTION_FORM"));
		}

		private void trayMenu_Popup(object sender, System.EventArgs e)
		{
			trayPortion.Enabled = (m_Lang != null);
		}

		private void tmrTraining_Tick(object sender, System.EventArgs e)
		{
			tmrTraining.Enabled = false;
			if (m_Config.GetSettingValue("BeginTestingMode", "ShowMessage") == "ShowMessage")
				using (frmTrainingMessage frm = new frmTrainingMessage(Convert.ToInt32(m_Config.GetSettingValue("MessageCloseDelay", "20"))))
					frm.ShowDialog();
			RunTraining();
			tmrTraining.Enabled = true;
		}

		/// <summary>
		/// Passes one RUN_TEST_MODE through the attached addins, in order after the last one or
		/// shuffled, until one of them takes it (Body "OK") and opens its exercise.
		/// </summary>
		private void RunTraining()
		{
			int[] order = new int[m_Attached.Count];
			for (int i=0; i<order.Length; i++)
				order[i] = (m_LastTraining + 1 + i) % order.Length;
			if (m_Config.GetSettingValue("SequenceLoadingTests", "Random") != "InOrder")
				for (int i=order.Length-1; i>0; i--)
				{
					int j = m_Random.Next(i + 1), k = order[i];
					order[i] = order[j];
					order[j] = k;
				}
			AddinMessage message = new AddinMessage("RUN_TEST_MODE", (string)null);
			foreach (int i in order)
			{
				IAddin addin = (IAddin)m_Attached[i];
				if (!addin.IsAttached)
					continue;
				addin.ProcessMessage(message);
				if (message.Body == "OK")
				{
					m_LastTraining = i;
					break;
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// only as it becomes minimized: Show raises Resize again while it is still minimized
			if (m_MinimizeToTray && this.WindowState == FormWindowState.Minimized && m_WindowState != FormWindowState.Minimized)
				this.Hide();
			m_WindowState = this.WindowState;
		}

		/// <summary>
		/// The session log goes where SaveLogFiles says, and old logs are deleted there; statistics and
		/// portions are saved only by a registered copy.
		/// </summary>
		private void SaveOnExit()
		{
			string log = m_Config.GetSettingValue("SaveLogFiles", "UserProfile");
			if (log != "NotSave")
			{
				m_Stat.SaveLog(log == "ProgramProfile" ? FilePlace.Application : FilePlace.Profile);
				if (m_Config.GetSettingValue("DeleteLogFiles", "Yes") == "Yes")
				{
					// the folder of Statistics.SaveLog (and of frmClearLogs); log names start with yyyyMMdd
					DirectoryInfo dir = new DirectoryInfo(log == "ProgramProfile" ?
						Environment.CurrentDirectory + "\\Profiles\\\\" + Environment.UserDomainName + "." + Environment.UserName :
						Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\RennoTra");
					string older = DateTime.Now.AddDays(-Convert.ToInt32(m_Config.GetSettingValue("LogFilesDaysCount", "15"))).ToString("yyyyMMdd");
					try
					{
						if (dir.Exists)
							foreach (FileInfo file in dir.GetFiles("*.log"))
								if (string.CompareOrdinal(file.Name, older) < 0)
									file.Delete();
					}
					catch (Exception e1)
					{
						Console.Error.WriteLine("Can't delete old log files: " + e1.Message);
					}
				}
			}
			string serialNo = m_Config.GetSettingValue("SerialNo", string.Empty);
			string code = m_Config.GetSettingValue("Code", string.Empty);
			if (serialNo.Length > 0 && code.Length > 0 && AddinManager.IsRegistered(serialNo, code).Length > 0)
			{
				m_Stat.SaveStatistics(this.FilePlace);
				m_Voc.SavePortion(this.FilePlace);
			}
		}

		#endregion //Tools, training, tray and exit

		#region Vocabulary

		/// <summary>
		/// The place of statistics and portions, as the SaveStatistics setting names it
		/// </summary>
		private FilePlace FilePlace
		{
			get
			{
				if (m_Config.GetSettingValue("SaveStatistics", "UserProfile") == "ProgramProfile")
					return FilePlace.Application;
				return FilePlace.Profile;
			}
		}

		/// <summary>
		/// Loads a vocabulary file through frmProgress and makes it the active vocabulary.
		/// </summary>
		/// <returns>false when it could not be loaded; the current vocabulary stays</returns>
		public bool OpenVocabulary(string fileName)
		{
			using (frmProgress frm = new frmProgress(m_Voc, fileName, VocabularyAction.Load))
			{
				// frmProgress returns OK and no new vocabulary when an old format is not converted
				if (frm.ShowDialog(this) != DialogResult.OK || frm.Vocabulary == null || frm.Vocabulary == m_Voc)
					return false;
				SetVocabulary(frm.Vocabulary);
			}
			return true;
		}

		/// <summary>
		/// Saves the active vocabulary to its own file, or asks for one when it has none.
		/// </summary>
		public bool SaveVocabulary()
		{
			if (m_Voc.FileName.Length == 0)
				return SaveVocabularyAs();
			using (frmProgress frm = new frmProgress(m_Voc, string.Empty, VocabularyAction.Save))
			{
				if (frm.ShowDialog(this) != DialogResult.OK)
					return false;
			}
			m_Voc.Modified = false;
			return true;
		}

		/// <summary>
		/// Asks for a file and saves the active vocabulary there.
		/// </summary>
		private bool SaveVocabularyAs()
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "Vocabulary files (*.xml)|*.xml|All files (*.*)|*.*";
				dlg.FileName = m_Voc.FileName.Length > 0 ? m_Voc.FileName : m_Voc.Name + ".xml";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return false;
				return SaveVocabularyAs(dlg.FileName);
			}
		}

		/// <summary>
		/// Saves the active vocabulary to the file given, which becomes its file.
		/// </summary>
		public bool SaveVocabularyAs(string fileName)
		{
			using (frmProgress frm = new frmProgress(m_Voc, fileName, VocabularyAction.Save))
			{
				if (frm.ShowDialog(this) != DialogResult.OK)
					return false;
			}
			m_Voc.FileName = fileName;
			m_Voc.Modified = false;
			return true;
		}

		/// <summary>
		/// Asks to save a modified vocabulary.
		/// </summary>
		/// <returns>false when the user cancels or the save fails</returns>
		private bool AskSaveVocabulary()
		{
			if (!m_Voc.Modified)
				return true;
			switch (MessageBox.Show(this, "Vocabulary \"" + m_Voc.Name + "\" was modified.\nSave changes?", 
				"RennoTra", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.Yes:
					return SaveVocabulary();
				case DialogResult.No:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Makes voc the active vocabulary with its first language and tells the addins.
		/// </summary>
		private void SetVocabulary(Vocabulary voc)
		{
			// the addins redraw from the old vocabulary until LANGUAGE_CHANGED: dispose it after that
			Vocabulary old = m_Voc;
			m_Voc = voc;
			m_Lang = (voc.Languages.Count > 0 ? voc.Languages[0] : null);
			Vocabulary.LoadPortion(voc, this.FilePlace);
			UpdateLanguagesMenu();
			UpdateVocabularyInfo();
			BroadcastMessage(new AddinMessage("LANGUAGE_CHANGED"));
			if (old != voc)
				old.Dispose();
		}

		/// <summary>
		/// Rebuilds the language check items at the end of the View menu.
		/// </summary>
		private void UpdateLanguagesMenu()
		{
			if (chkLangs != null)
			{
				viewMenu.Items.Remove(langSeparator);
				for (int i=0; i<chkLangs.Length; i++)
					viewMenu.Items.Remove(chkLangs[i]);
			}
			chkLangs = null;
			if (m_Voc.Languages.Count == 0)
				return;

			chkLangs = new CommandBarItem[m_Voc.Languages.Count];
			viewMenu.Items.Add(langSeparator);
			for (int i=0; i<chkLangs.Length; i++)
			{
				chkLangs[i] = new CommandBarItem(m_Voc.Languages[i].Name, new EventHandler(Language_Click));
				chkLangs[i].Checked = (m_Voc.Languages[i] == m_Lang);
				viewMenu.Items.Add(chkLangs[i]);
			}
		}

		/// <summary>
		/// Window title and the language/direction panel.
		/// </summary>
		private void UpdateVocabularyInfo()
		{
			this.Text = "RennoTra - " + m_Voc.Name;
			if (m_Lang == null)
				sbpLanguage.Text = "Unavailable";
			else switch ((string)m_Params["DIRECTION"])
			{
				case "Direct":
					sbpLanguage.Text = m_Lang.Name + "-Direct";
					break;
				case "Inverse":
					sbpLanguage.Text = m_Lang.Name + "-Inverse";
					break;
				default:
					sbpLanguage.Text = m_Lang.Name;
					break;
			}
		}

		#endregion //Vocabulary

		#region Event Handlers

		private void New_Click(object sender, System.EventArgs e)
		{
			if (!AskSaveVocabulary())
				return;
			SetVocabulary(new Vocabulary());
			BroadcastMessage(new AddinMessage("SHOW_VOCABULARYPROPERTIES_FORM"));
		}

		private void Open_Click(object sender, System.EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Vocabulary files (*.xml)|*.xml|All files (*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK)
					OpenVocabulary(dlg.FileName);
			}
		}

		private void Save_Click(object sender, System.EventArgs e)
		{
			SaveVocabulary();
		}

		private void SaveAs_Click(object sender, System.EventArgs e)
		{
			SaveVocabularyAs();
		}

		private void Exit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Show_Click(object sender, System.EventArgs e)
		{
			RaiseMessage(new AddinMessage("SELECT_MAIN_WINDOW"));
		}

		private void ToolbarVisible_Click(object sender, System.EventArgs e)
		{
			CommandBarItem item = (CommandBarItem)sender;
			item.Checked = !item.Checked;
			commandBarManager.Bands[toolbarsMenu.Items.IndexOf(item) + 1].Visible = item.Checked;
		}

		private void Direction_Click(object sender, System.EventArgs e)
		{
			SetParameter("DIRECTION", m_Directions[Array.IndexOf(chkDirection, sender)]);
			UpdateVocabularyInfo();
			BroadcastMessage(new AddinMessage("DIRECTION_CHANGED"));
		}

		private void Language_Click(object sender, System.EventArgs e)
		{
			ActiveLanguage = m_Voc.Languages[Array.IndexOf(chkLangs, sender)];
			BroadcastMessage(new AddinMessage("LANGUAGE_CHANGED"));
		}

		/// <summary>
		/// A form shown as a single window was hidden: put it back into the main window, once the
		/// addin's own handlers are done.
		/// </summary>
		private void SingleForm_VisibleChanged(object sender, System.EventArgs e)
		{
			Form frm = (Form)sender;
			if (frm.Visible)
				return;
			frm.VisibleChanged -= new EventHandler(SingleForm_VisibleChanged);
			this.BeginInvoke(new EmbedAgainDelegate(EmbedAgain), new object[]{frm});
		}

		private delegate void EmbedAgainDelegate(Form frm);

		private void EmbedAgain(Form frm)
		{
			IAddin addin = (IAddin)m_Singles[frm];
			m_Singles.Remove(frm);
			frm.WindowState = FormWindowState.Normal;
			EmbedForm(frm);
			// The first Show after embedding raises no VisibleChanged, so the addin's own handlers
			// would miss the next one.
			frm.Show();
			frm.Hide();
			addin.ProcessMessage(new AddinMessage(addin, "SHOW_AS_EMBEDED_FORM", frm));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// after the form has scaled itself, or the kept size would be scaled once more
			LoadControlState(this);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (e.Cancel)
				return;
			if (!AskSaveVocabulary())
			{
				e.Cancel = true;
				return;
			}
			SaveControlState(this);
			for (int i=m_Attached.Count-1; i>=0; i--)
			{
				try
				{
					((IAddin)m_Attached[i]).Detach();
				}
				catch (Exception e1)
				{
					Console.Error.WriteLine("Can't detach addin " + m_Attached[i].GetType().FullName + ": " + e1.Message);
				}
			}
			SaveOnExit();
			m_Config.SaveSettings(ConfigPlace.Registry);
			m_Voc.Dispose();
			// a tray icon left to the finalizer talks to a display that is gone by then
			notifyIcon.Dispose();
		}

		#endregion //Event Handlers

		#region Messages

		/// <summary>
		/// Passes a message to every attached addin; one whose Attach threw is left out, its
		/// half-made state would throw again here.
		/// </summary>
		private void BroadcastMessage(AddinMessage message)
		{
			foreach (IAddin addin in m_Attached)
				if (addin.IsAttached)
					addin.ProcessMessage(message);
		}

		private void ShowAsSingleForm(AddinMessage message)
		{
			Form frm = (Form)message.ObjectRef;
			bool embedded = !frm.TopLevel;
			// The addin clears its embedded flag first: setting TopLevel raises its VisibleChanged.
			message.Addin.ProcessMessage(message);
			frm.WindowState = FormWindowState.Normal;
			if (embedded)
			{
				m_Singles[frm] = message.Addin;
				this.Controls.Remove(frm);
				frm.TopLevel = true;
				frm.Dock = DockStyle.None;
				frm.FormBorderStyle = (FormBorderStyle)m_Borders[frm];
				// Mono keeps the child window a form got while it was shown embedded, and the window
				// manager never shows it: ShowInTaskbar re-creates the handle as a top-level window.
				frm.ShowInTaskbar = !frm.ShowInTaskbar;
				frm.ShowInTaskbar = !frm.ShowInTaskbar;
			}
			frm.Show();
			frm.Activate();
			if (embedded)
				frm.VisibleChanged += new EventHandler(SingleForm_VisibleChanged);
		}

		#endregion //Messages

		#region IAddinCommunicate Members

		public void RaiseMessage(AddinMessage message)
		{
			switch (message.ID)
			{
				case "SHOW_AS_SINGLE_FORM":
					ShowAsSingleForm(message);
					break;
				case "VOCABULARY_CHANGED":
					if (m_Lang != null && !m_Voc.Languages.Contains(m_Lang))
						m_Lang = (m_Voc.Languages.Count > 0 ? m_Voc.Languages[0] : null);
					if (m_Lang == null && m_Voc.Languages.Count > 0)
						m_Lang = m_Voc.Languages[0];
					UpdateLanguagesMenu();
					UpdateVocabularyInfo();
					BroadcastMessage(new AddinMessage("LANGUAGE_CHANGED"));
					break;
				case "GET_TRAYMENU_ITEMSCOUNT":
					message.ObjectRef = trayMenu.Items.Count;
					break;
				case "GET_DIRECTION_MENU":
					message.ObjectRef = chkDirection;
					break;
				case "GET_LANGUAGE_MENU":
					message.ObjectRef = chkLangs;
					break;
				case "GET_MAIN_WINDOWSTATE":
					message.ObjectRef = this.WindowState;
					break;
				case "SELECT_MAIN_WINDOW":
					this.Show();
					if (this.WindowState == FormWindowState.Minimized)
						this.WindowState = FormWindowState.Normal;
					this.Activate();
					break;
				case "SHOW_REGISTRATION_DIALOG":
					Register_Click(this, EventArgs.Empty);
					break;
				default:
					// HideMainForm, UpdateCardsInfo, LOG_CLEAR and the rest
					BroadcastMessage(message);
					break;
			}
		}

		public void AddControl(AddinControl control)
		{
			InsertControl(int.MaxValue, control);
		}

		public void InsertControl(int index, AddinControl control)
		{
			if (control.Place == AddinControlPlace.MainContainer)
			{
				Form frm = (Form)control.RefControl;
				m_Borders[frm] = frm.FormBorderStyle;
				EmbedForm(frm);
				m_Items[control] = frm;
				return;
			}

			CommandBarItemCollection items = PlaceItems(control.Place);
			if (items == null)
				return;
			CommandBarItem item = control.RefControl as CommandBarItem;
			if (item == null)
				item = CreateItem(control);
			index = Math.Max(0, Math.Min(index, items.Count));
			items.Insert(index, item);
			m_Items[control] = item;
		}

		public void SetControlState(AddinControl control)
		{
			CommandBarItem item = m_Items[control] as CommandBarItem;
			if (item == null)
				return;
			item.Checked = control.Checked;
			item.Enabled = control.Enabled;
			item.Visible = control.Visible;
			if (control.Text != null)
				item.Text = control.Text;
			if (control.Image != null)
				item.Image = control.Image;
		}

		public void SetAddinControlState(AddinControl control)
		{
			SetControlState(control);
			SaveControlState(control.RefControl);
		}

		public void RemoveControl(AddinControl control)
		{
			object placed = m_Items[control];
			m_Items.Remove(control);
			if (placed is Form)
			{
				this.Controls.Remove((Form)placed);
				m_Borders.Remove(placed);
			}
			else if (placed != null)
			{
				PlaceItems(control.Place).Remove((CommandBarItem)placed);
				if (m_Shortcuts[control.ShortCut] == placed)
					m_Shortcuts.Remove(control.ShortCut);
			}
		}

		public void LoadControlState(object control)
		{
			LoadControlState(null, control);
		}

		public void LoadControlState(IAddin addin, object control)
		{
			Control ctl = control as Control;
			if (ctl == null)
				return;
			if (ctl is Form)
			{
				Form frm = (Form)ctl;
				if (!frm.TopLevel || frm.WindowState != FormWindowState.Normal || GetState(addin, ctl.Name, "Width", -1) < 0)
					return;
				frm.StartPosition = FormStartPosition.Manual;
				frm.Bounds = new Rectangle(GetState(addin, ctl.Name, "Left", frm.Left), GetState(addin, ctl.Name, "Top", frm.Top),
					GetState(addin, ctl.Name, "Width", frm.Width), GetState(addin, ctl.Name, "Height", frm.Height));
			}
			else if (ctl.Dock == DockStyle.Left || ctl.Dock == DockStyle.Right)
				ctl.Width = GetState(addin, ctl.Name, "Width", ctl.Width);
			else if (ctl.Dock == DockStyle.Top || ctl.Dock == DockStyle.Bottom)
				ctl.Height = GetState(addin, ctl.Name, "Height", ctl.Height);
		}

		public void SaveControlState(object control)
		{
			SaveControlState(null, control);
		}

		public void SaveControlState(IAddin addin, object control)
		{
			Control ctl = control as Control;
			if (ctl == null)
				return;
			if (ctl is Form)
			{
				Form frm = (Form)ctl;
				// an embedded or minimized form has no bounds of its own to keep
				if (!frm.TopLevel || frm.WindowState != FormWindowState.Normal)
					return;
				SetState(addin, ctl.Name, "Left", frm.Left);
				SetState(addin, ctl.Name, "Top", frm.Top);
				SetState(addin, ctl.Name, "Width", frm.Width);
				SetState(addin, ctl.Name, "Height", frm.Height);
			}
			else if (ctl.Dock == DockStyle.Left || ctl.Dock == DockStyle.Right)
				SetState(addin, ctl.Name, "Width", ctl.Width);
			else if (ctl.Dock == DockStyle.Top || ctl.Dock == DockStyle.Bottom)
				SetState(addin, ctl.Name, "Height", ctl.Height);
		}

		private int GetState(IAddin addin, string key, string name, int value)
		{
			if (addin == null)
				return Convert.ToInt32(m_Config.GetSettingValue(key, name, value.ToString()));
			return Convert.ToInt32(m_Config.GetSettingValue(addin, key, name, value.ToString()));
		}

		private void SetState(IAddin addin, string key, string name, int value)
		{
			if (addin == null)
				m_Config.SetSettingValue(key, name, value.ToString());
			else
				m_Config.SetSettingValue(addin, key, name, value.ToString());
		}

		public void TranslateControl(object control)
		{
			// no translation tables exist
		}

		public void TranslateControl(IAddin addin, object control)
		{
			// no translation tables exist
		}

		public string TranslateText(string keyword)
		{
			return keyword;
		}

		public string TranslateText(IAddin addin, string keyword)
		{
			return keyword;
		}

		public void SetParameter(string parameter, object Value)
		{
			if (parameter == "DIRECTION")
			{
				// always one of Direct, Inverse, Both
				int ix = Array.IndexOf(m_Directions, Value);
				if (ix < 0)
					return;
				for (int i=0; i<chkDirection.Length; i++)
					chkDirection[i].Checked = (i == ix);
				m_Config.SetSettingValue("Direction", m_Directions[ix]);
			}
			m_Params[parameter] = Value;
		}

		public object GetParameter(string parameter, object Default)
		{
			if (m_Params.ContainsKey(parameter))
				return m_Params[parameter];
			return Default;
		}

		public Vocabulary ActiveVocabulary
		{
			get { return m_Voc; }
			set { SetVocabulary(value); }
		}

		public Language ActiveLanguage
		{
			get { return m_Lang; }
			set
			{
				m_Lang = value;
				if (chkLangs != null)
					for (int i=0; i<chkLangs.Length; i++)
						chkLangs[i].Checked = (m_Voc.Languages[i] == m_Lang);
				UpdateVocabularyInfo();
			}
		}

		public Configuration Config
		{
			get { return m_Config; }
		}

		public Statistics LogStatistics
		{
			get { return m_Stat; }
		}

		public StatusBar StatusBar
		{
			get { return statusBar; }
		}

		#endregion //IAddinCommunicate Members
	}
}
