/*
 * Shows and edits this add-in's interface settings, kept in the shared Configuration under the
 * add-in instance: keyboard switching, auto text, vocabulary versus user fonts, and three chosen
 * fonts. LoadOptions fills the controls when the form loads. Any edit enables the Apply button
 * passed in by the host. SaveOptions writes everything back when the hosting form closes with a
 * result other than Cancel. Font size is stored with en-US formatting and style as an integer, so
 * a saved value reads back the same way.
 */
namespace RennoTra.VocabularyEditor
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using RennoTra.AddinInterface;

	/// <summary>
	/// Defines Options Panel user interface.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		#region " Class variables "

		/// <summary>
		/// Every read and write passes m_Addin along with the key, so these settings are kept apart
		/// from those of other add-ins in the same Configuration.
		/// </summary>
		private Configuration m_Config;
		private IAddin m_Addin;
		/// <summary>
		/// Belongs to the host and is shared with other panels; this form only enables it and
		/// restores its state after loading.
		/// </summary>
		private Button m_btnApply;
		private GroupBox gbInterface;
		private CheckBox chkAutoKeyboard;
		private CheckBox chkAutoText;
		private GroupBox gbFonts;
		private RadioButton rbUseVFonts;
		private RadioButton rbUseUFonts;
		private Label lblCardsFont;
		private Button btnCardsFont;
		private TextBox txtCardsFont;
		private Button btnTranslsFont;
		private TextBox txtTranlsFont;
		private Label lblTranlsFont;
		private Button btnTranscriptionsFont;
		private TextBox txtTranscriptionsFont;
		private Label lblTranscriptionsFont;

		/// <summary>
		/// Set only at the end of LoadOptions, so closing the parent before this form ever loaded
		/// writes nothing and does not overwrite stored settings with the designer defaults.
		/// </summary>
		private bool isLoaded = false;

		#endregion

		#region " Initialization "

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="ApplyButton">Apply button.</param>
		public frmOptions
			(
				object ApplyButton
			)
		{
			InitializeComponent();
			// The controls already exist here because InitializeComponent ran first; the
			// configuration and add-in references are taken once for the form's lifetime.
			m_Config = AddinManager.MainInstance.Config;
			m_Addin = AddinManager.AddinInstance;
			// A non-null argument that is not a Button throws InvalidCastException here.
			m_btnApply = (Button) ApplyButton;
		}
		#endregion

		#region " Destruction "

		/// <summary>
		/// Dispose method.
		/// </summary>
		/// <param name="disposing">True if disposing.</param>
		protected override void Dispose
			(
				bool disposing
			)
		{
			if (disposing)
				if (components != null)
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}
		#endregion

		#region " Windows Form Designer generated code "

		/// <summary>
		/// Never assigned in the code shown, so the null check in Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Define UI using designer.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbInterface = new System.Windows.Forms.GroupBox();
			this.gbFonts = new System.Windows.Forms.GroupBox();
			this.btnTranscriptionsFont = new System.Windows.Forms.Button();
			this.txtTranscriptionsFont = new System.Windows.Forms.TextBox();
			this.lblTranscriptionsFont = new System.Windows.Forms.Label();
			this.btnTranslsFont = new System.Windows.Forms.Button();
			this.txtTranlsFont = new System.Windows.Forms.TextBox();
			this.lblTranlsFont = new System.Windows.Forms.Label();
			this.btnCardsFont = new System.Windows.Forms.Button();
			this.txtCardsFont = new System.Windows.Forms.TextBox();
			this.lblCardsFont = new System.Windows.Forms.Label();
			this.rbUseUFonts = new System.Windows.Forms.RadioButton();
			this.rbUseVFonts = new System.Windows.Forms.RadioButton();
			this.chkAutoText = new System.Windows.Forms.CheckBox();
			this.chkAutoKeyboard = new System.Windows.Forms.CheckBox();
			this.gbInterface.SuspendLayout();
			this.gbFonts.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbInterface
			// 
			this.gbInterface.Controls.Add(this.gbFonts);
			this.gbInterface.Controls.Add(this.chkAutoText);
			this.gbInterface.Controls.Add(this.chkAutoKeyboard);
			this.gbInterface.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbInterface.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbInterface.Location = new System.Drawing.Point(0, 0);
			this.gbInterface.Name = "gbInterface";
			this.gbInterface.Size = new System.Drawing.Size(384, 326);
			this.gbInterface.TabIndex = 0;
			this.gbInterface.TabStop = false;
			this.gbInterface.Text = "Interface Settings";
			// 
			// gbFonts
			// 
			this.gbFonts.Controls.Add(this.btnTranscriptionsFont);
			this.gbFonts.Controls.Add(this.txtTranscriptionsFont);
			this.gbFonts.Controls.Add(this.lblTranscriptionsFont);
			this.gbFonts.Controls.Add(this.btnTranslsFont);
			this.gbFonts.Controls.Add(this.txtTranlsFont);
			this.gbFonts.Controls.Add(this.lblTranlsFont);
			this.gbFonts.Controls.Add(this.btnCardsFont);
			this.gbFonts.Controls.Add(this.txtCardsFont);
			this.gbFonts.Controls.Add(this.lblCardsFont);
			this.gbFonts.Controls.Add(this.rbUseUFonts);
			this.gbFonts.Controls.Add(this.rbUseVFonts);
			this.gbFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbFonts.Location = new System.Drawing.Point(8, 48);
			this.gbFonts.Name = "gbFonts";
			this.gbFonts.Size = new System.Drawing.Size(368, 248);
			this.gbFonts.TabIndex = 1;
			this.gbFonts.TabStop = false;
			this.gbFonts.Text = "Fonts";
			// 
			// btnTranscriptionsFont
			// 
			this.btnTranscriptionsFont.Enabled = false;
			this.btnTranscriptionsFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTranscriptionsFont.Location = new System.Drawing.Point(336, 80);
			this.btnTranscriptionsFont.Name = "btnTranscriptionsFont";
			this.btnTranscriptionsFont.Size = new System.Drawing.Size(24, 32);
			this.btnTranscriptionsFont.TabIndex = 4;
			this.btnTranscriptionsFont.Text = "...";
			this.btnTranscriptionsFont.Click += new System.EventHandler(this.btnTranscriptionsFont_Click);
			// 
			// txtTranscriptionsFont
			// 
			this.txtTranscriptionsFont.AutoSize = false;
			this.txtTranscriptionsFont.Location = new System.Drawing.Point(24, 80);
			this.txtTranscriptionsFont.Name = "txtTranscriptionsFont";
			this.txtTranscriptionsFont.ReadOnly = true;
			this.txtTranscriptionsFont.Size = new System.Drawing.Size(310, 32);
			this.txtTranscriptionsFont.TabIndex = 3;
			this.txtTranscriptionsFont.Text = "";
			// 
			// lblTranscriptionsFont
			// 
			this.lblTranscriptionsFont.Location = new System.Drawing.Point(24, 64);
			this.lblTranscriptionsFont.Name = "lblTranscriptionsFont";
			this.lblTranscriptionsFont.Size = new System.Drawing.Size(304, 16);
			this.lblTranscriptionsFont.TabIndex = 2;
			this.lblTranscriptionsFont.Text = "Transcription Font";
			// 
			// btnTranslsFont
			// 
			this.btnTranslsFont.Enabled = false;
			this.btnTranslsFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTranslsFont.Location = new System.Drawing.Point(336, 200);
			this.btnTranslsFont.Name = "btnTranslsFont";
			this.btnTranslsFont.Size = new System.Drawing.Size(24, 40);
			this.btnTranslsFont.TabIndex = 10;
			this.btnTranslsFont.Text = "...";
			this.btnTranslsFont.Click += new System.EventHandler(this.btnTranslsFont_Click);
			// 
			// txtTranlsFont
			// 
			this.txtTranlsFont.AutoSize = false;
			this.txtTranlsFont.Enabled = false;
			this.txtTranlsFont.Location = new System.Drawing.Point(24, 200);
			this.txtTranlsFont.Name = "txtTranlsFont";
			this.txtTranlsFont.ReadOnly = true;
			this.txtTranlsFont.Size = new System.Drawing.Size(310, 40);
			this.txtTranlsFont.TabIndex = 9;
			this.txtTranlsFont.Text = "";
			// 
			// lblTranlsFont
			// 
			this.lblTranlsFont.Enabled = false;
			this.lblTranlsFont.Location = new System.Drawing.Point(24, 184);
			this.lblTranlsFont.Name = "lblTranlsFont";
			this.lblTranlsFont.Size = new System.Drawing.Size(312, 16);
			this.lblTranlsFont.TabIndex = 8;
			this.lblTranlsFont.Text = "Translations Font";
			// 
			// btnCardsFont
			// 
			this.btnCardsFont.Enabled = false;
			this.btnCardsFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCardsFont.Location = new System.Drawing.Point(336, 136);
			this.btnCardsFont.Name = "btnCardsFont";
			this.btnCardsFont.Size = new System.Drawing.Size(24, 40);
			this.btnCardsFont.TabIndex = 7;
			this.btnCardsFont.Text = "...";
			this.btnCardsFont.Click += new System.EventHandler(this.btnCardsFont_Click);
			// 
			// txtCardsFont
			// 
			this.txtCardsFont.AutoSize = false;
			this.txtCardsFont.Enabled = false;
			this.txtCardsFont.Location = new System.Drawing.Point(24, 136);
			this.txtCardsFont.Name = "txtCardsFont";
			this.txtCardsFont.ReadOnly = true;
			this.txtCardsFont.Size = new System.Drawing.Size(310, 40);
			this.txtCardsFont.TabIndex = 6;
			this.txtCardsFont.Text = "";
			// 
			// lblCardsFont
			// 
			this.lblCardsFont.Enabled = false;
			this.lblCardsFont.Location = new System.Drawing.Point(24, 120);
			this.lblCardsFont.Name = "lblCardsFont";
			this.lblCardsFont.Size = new System.Drawing.Size(304, 16);
			this.lblCardsFont.TabIndex = 5;
			this.lblCardsFont.Text = "Cards Font";
			// 
			// rbUseUFonts
			// 
			this.rbUseUFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseUFonts.Location = new System.Drawing.Point(8, 40);
			this.rbUseUFonts.Name = "rbUseUFonts";
			this.rbUseUFonts.Size = new System.Drawing.Size(328, 16);
			this.rbUseUFonts.TabIndex = 1;
			this.rbUseUFonts.Text = "Use User\'s Fonts";
			// 
			// rbUseVFonts
			// 
			this.rbUseVFonts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUseVFonts.Location = new System.Drawing.Point(8, 16);
			this.rbUseVFonts.Name = "rbUseVFonts";
			this.rbUseVFonts.Size = new System.Drawing.Size(328, 16);
			this.rbUseVFonts.TabIndex = 0;
			this.rbUseVFonts.Text = "Use Vocabulary Fonts";
			this.rbUseVFonts.CheckedChanged += new System.EventHandler(this.rbUseVFonts_CheckedChanged);
			// 
			// chkAutoText
			// 
			this.chkAutoText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoText.Location = new System.Drawing.Point(8, 304);
			this.chkAutoText.Name = "chkAutoText";
			this.chkAutoText.Size = new System.Drawing.Size(280, 16);
			this.chkAutoText.TabIndex = 1;
			this.chkAutoText.Text = "Enable AutoText";
			this.chkAutoText.Visible = false;
			this.chkAutoText.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// chkAutoKeyboard
			// 
			this.chkAutoKeyboard.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoKeyboard.Location = new System.Drawing.Point(8, 24);
			this.chkAutoKeyboard.Name = "chkAutoKeyboard";
			this.chkAutoKeyboard.Size = new System.Drawing.Size(344, 16);
			this.chkAutoKeyboard.TabIndex = 0;
			this.chkAutoKeyboard.Text = "Enable Automatic Keyboard Switching";
			this.chkAutoKeyboard.CheckedChanged += new System.EventHandler(this.Field_Changed);
			// 
			// frmOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(384, 326);
			this.Controls.Add(this.gbInterface);
			this.Name = "frmOptions";
			this.ShowInTaskbar = false;
			this.Text = "frmOptions";
			this.gbInterface.ResumeLayout(false);
			this.gbFonts.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region " Event handlers and procedures "

		/// <summary>
		/// OnLoad event handler.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoad
			(
				System.EventArgs e
			)
		{
			// Base OnLoad raises the Load event first; the controls are then filled from
			// configuration.
			base.OnLoad(e);
			LoadOptions();
		}

		/// <summary>
		/// Load settings.
		/// </summary>
		private void LoadOptions()
		{
			// Setting Checked below raises CheckedChanged, which enables Apply through
			// Field_Changed and rbUseVFonts_CheckedChanged; the saved state is put back at the end
			// so that loading does not count as a user edit.
			bool oldState = this.m_btnApply.Enabled;

			// Auto switch keyboard
			if (m_Config.GetSettingValue(m_Addin, "AutoSwitchKeyboard", "Yes") == "Yes")
				this.chkAutoKeyboard.Checked = true;

			// Auto Text
			if (m_Config.GetSettingValue(m_Addin, "AutoText", "Yes") == "Yes")
				this.chkAutoText.Checked = true;

			// Use Vocabulary Fonts
			if (m_Config.GetSettingValue(m_Addin, "UseVocabularyFonts", "Yes") == "Yes")
				this.rbUseVFonts.Checked = true;
			else
				this.rbUseUFonts.Checked = true;

			// Needed because checking rbUseUFonts does not raise rbUseVFonts.CheckedChanged (that
			// button stays unchecked), so its handler never enables the font controls on this
			// path.
			if (this.rbUseUFonts.Checked)
			{
				this.lblTranscriptionsFont.Enabled = true;
				this.txtTranscriptionsFont.Enabled = true;
				this.btnTranscriptionsFont.Enabled = true;
				this.lblCardsFont.Enabled = true;
				this.txtCardsFont.Enabled = true;
				this.btnCardsFont.Enabled = true;
				this.lblTranlsFont.Enabled = true;
				this.txtTranlsFont.Enabled = true;
				this.btnTranslsFont.Enabled = true;
			}

			// cards font
			try
			{
				// Each missing key falls back to the text box's current family, size or style, so
				// absent settings keep the current font. Commas are replaced before parsing with
				// en-US, so "10,5" and "10.5" both give 10.5. Style is the integer of the
				// FontStyle flags, for example 3 for Bold and Italic. A bad number or font is
				// swallowed and the designer font stays.
				this.txtCardsFont.Font = new Font(this.m_Config.GetSettingValue(this.m_Addin, "CardsFontFamily", this.txtCardsFont.Font.Name), 
				                                  float.Parse(this.m_Config.GetSettingValue(this.m_Addin, "CardsFontSize", this.txtCardsFont.Font.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US")),
				                                  (FontStyle) System.Convert.ToInt32(this.m_Config.GetSettingValue(this.m_Addin, "CardsFontStyle", ((int) this.txtCardsFont.Font.Style).ToString())));
			}
			catch {}

			// The summary shown to the user, for example "Arial; Bold; 10 Point"; the size here
			// uses the current culture, unlike the stored value.
			this.txtCardsFont.Text = this.txtCardsFont.Font.Name + "; " + this.txtCardsFont.Font.Style.ToString() + "; " + this.txtCardsFont.Font.Size.ToString() + " "  + this.txtCardsFont.Font.Unit.ToString();

			// translations font
			try
			{
				// Same fallback, parsing and error swallowing as the cards font, using the
				// Translations keys.
				this.txtTranlsFont.Font = new Font(this.m_Config.GetSettingValue(this.m_Addin, "TranslationsFontFamily", this.txtTranlsFont.Font.Name), 
				                                   float.Parse(this.m_Config.GetSettingValue(this.m_Addin, "TranslationsFontSize", this.txtTranlsFont.Font.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US")),
				                                  (FontStyle) System.Convert.ToInt32(this.m_Config.GetSettingValue(this.m_Addin, "TranslationsFontStyle", ((int) this.txtTranlsFont.Font.Style).ToString())));
			}
			catch {}

			this.txtTranlsFont.Text = this.txtTranlsFont.Font.Name + "; " + this.txtTranlsFont.Font.Style.ToString() + "; " + this.txtTranlsFont.Font.Size.ToString() + " "  + this.txtTranlsFont.Font.Unit.ToString();

			// transcriptions font
			try
			{
				// Same scheme again, using the Transcriptions keys.
				this.txtTranscriptionsFont.Font = new Font(this.m_Config.GetSettingValue(this.m_Addin, "TranscriptionsFontFamily", this.txtTranscriptionsFont.Font.Name),
				                                           float.Parse(this.m_Config.GetSettingValue(this.m_Addin, "TranscriptionsFontSize", this.txtTranscriptionsFont.Font.Size.ToString(new System.Globalization.CultureInfo("en-US"))).Replace(',', '.'), new System.Globalization.CultureInfo("en-US")),
				                                  (FontStyle) System.Convert.ToInt32(this.m_Config.GetSettingValue(this.m_Addin, "TranscriptionsFontStyle", ((int) this.txtTranscriptionsFont.Font.Style).ToString())));
			}
			catch {}

			this.txtTranscriptionsFont.Text = this.txtTranscriptionsFont.Font.Name + "; " + this.txtTranscriptionsFont.Font.Style.ToString() + "; " + this.txtTranscriptionsFont.Font.Size.ToString() + " "  + this.txtTranscriptionsFont.Font.Unit.ToString();

			// Only after this point can SaveOptions write anything.
			m_btnApply.Enabled = oldState;
			this.isLoaded = true;
		}

		/// <summary>
		/// Save settings.
		/// </summary>
		private bool SaveOptions()
		{
			// Without a completed load the controls still hold designer defaults, so nothing is
			// written; the method returns true either way.
			if (this.isLoaded)
			{
				// Auto switch keyboard
				if (chkAutoKeyboard.Checked)
					m_Config.SetSettingValue(m_Addin, "AutoSwitchKeyboard", "Yes");
				else
					m_Config.SetSettingValue(m_Addin, "AutoSwitchKeyboard", "No");

				// Auto Text
				if (chkAutoText.Checked)
					m_Config.SetSettingValue(m_Addin, "AutoText", "Yes");
				else
					m_Config.SetSettingValue(m_Addin, "AutoText", "No");

				// Use Vocabulary Fonts
				if (this.rbUseVFonts.Checked)
					m_Config.SetSettingValue(m_Addin, "UseVocabularyFonts", "Yes");
				else
					m_Config.SetSettingValue(m_Addin, "UseVocabularyFonts", "No");

				// cards font
				m_Config.SetSettingValue(m_Addin, "CardsFontFamily", this.txtCardsFont.Font.Name);
				// Written with en-US formatting so the decimal point matches what LoadOptions
				// parses, and the value reads back unchanged.
				m_Config.SetSettingValue(m_Addin, "CardsFontSize", this.txtCardsFont.Font.Size.ToString(new System.Globalization.CultureInfo("en-US")));
				// Stored as the integer of the flags, which LoadOptions turns back into a
				// FontStyle with Convert.ToInt32.
				m_Config.SetSettingValue(m_Addin, "CardsFontStyle", ((int) this.txtCardsFont.Font.Style).ToString());

				// translations font
				m_Config.SetSettingValue(m_Addin, "TranslationsFontFamily", this.txtTranlsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "TranslationsFontSize", this.txtTranlsFont.Font.Size.ToString(new System.Globalization.CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "TranslationsFontStyle", ((int) this.txtTranlsFont.Font.Style).ToString());

				// transcriptions font
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontFamily", this.txtTranscriptionsFont.Font.Name);
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontSize", this.txtTranscriptionsFont.Font.Size.ToString(new System.Globalization.CultureInfo("en-US")));
				m_Config.SetSettingValue(m_Addin, "TranscriptionsFontStyle", ((int) this.txtTranscriptionsFont.Font.Style).ToString());
			}

			return true;
		}

		/// <summary>
		/// OnParentChanged event handler.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnParentChanged
			(
				System.EventArgs e
			)
		{
			base.OnParentChanged (e);

			// Saving depends on the hosting form: Closing decides whether to save and Closed
			// removes both handlers.
			this.ParentForm.Closing += new System.ComponentModel.CancelEventHandler(ParentForm_Closing);
			this.ParentForm.Closed += new System.EventHandler(ParentForm_Closed);
		}

		/// <summary>
		/// Event handler for ParentForm Closing event.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">Event data</param>
		private void ParentForm_Closing
			(
				object sender, 
				System.ComponentModel.CancelEventArgs e
			)
		{
			// Any result other than Cancel, such as OK or None, saves.
			if (this.ParentForm.DialogResult != DialogResult.Cancel)
				this.SaveOptions();
		}

		/// <summary>
		/// Event handler for ParentForm Closed event.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">Event data</param>
		private void ParentForm_Closed
			(
				object sender, 
				System.EventArgs e
			)
		{
			// Removing works with new delegate instances because delegates compare equal by target
			// and method.
			this.ParentForm.Closing -= new System.ComponentModel.CancelEventHandler(ParentForm_Closing);
			this.ParentForm.Closed -= new System.EventHandler(ParentForm_Closed);
		}

		/// <summary>
		/// Event handler for "CheckedChanged" event of controls.
		/// </summary>
		/// <param name="sender">Source of event.</param>
		/// <param name="e">Event data</param>
		private void Field_Changed
			(
				object sender,
				EventArgs e
			)
		{
			// Wired to both check boxes; font edits and the radio buttons enable Apply in their
			// own handlers.
			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Cards font button click.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void btnCardsFont_Click(object sender, System.EventArgs e)
		{
			// The dialog opens on the current cards font. Cancelling leaves the font as it was,
			// yet Apply is still enabled below.
			FontDialog theDialog = new FontDialog();
			theDialog.Font = this.txtCardsFont.Font;
			if (theDialog.ShowDialog() == DialogResult.OK)
			{
				this.txtCardsFont.Font = theDialog.Font;
				this.txtCardsFont.Text = this.txtCardsFont.Font.Name + "; " + this.txtCardsFont.Font.Style.ToString() + "; " + this.txtCardsFont.Font.Size.ToString() + " "  + this.txtCardsFont.Font.Unit.ToString();
			}

			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Translations font button click.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void btnTranslsFont_Click(object sender, System.EventArgs e)
		{
			// Same flow as the cards font button, for the translations font.
			FontDialog theDialog = new FontDialog();
			theDialog.Font = this.txtTranlsFont.Font;
			if (theDialog.ShowDialog() == DialogResult.OK)
			{
				this.txtTranlsFont.Font = theDialog.Font;
				this.txtTranlsFont.Text = this.txtTranlsFont.Font.Name + "; " + this.txtTranlsFont.Font.Style.ToString() + "; " + this.txtTranlsFont.Font.Size.ToString() + " "  + this.txtTranlsFont.Font.Unit.ToString();
			}
			
			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Use Vocabulary Font radiobutton event
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void rbUseVFonts_CheckedChanged(object sender, System.EventArgs e)
		{
			// Also runs when rbUseUFonts is chosen, because that unchecks rbUseVFonts; one handler
			// therefore switches the font controls both ways.
			if (this.rbUseVFonts.Checked)
			{
				this.lblTranscriptionsFont.Enabled = false;
				this.txtTranscriptionsFont.Enabled = false;
				this.btnTranscriptionsFont.Enabled = false;
				this.lblCardsFont.Enabled = false;
				this.txtCardsFont.Enabled = false;
				this.btnCardsFont.Enabled = false;
				this.lblTranlsFont.Enabled = false;
				this.txtTranlsFont.Enabled = false;
				this.btnTranslsFont.Enabled = false;
			}
			else
			{
				this.lblTranscriptionsFont.Enabled = true;
				this.txtTranscriptionsFont.Enabled = true;
				this.btnTranscriptionsFont.Enabled = true;
				this.lblCardsFont.Enabled = true;
				this.txtCardsFont.Enabled = true;
				this.btnCardsFont.Enabled = true;
				this.lblTranlsFont.Enabled = true;
				this.txtTranlsFont.Enabled = true;
				this.btnTranslsFont.Enabled = true;
			}
			this.m_btnApply.Enabled = true;
		}

		/// <summary>
		/// Transcriptions font button click.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void btnTranscriptionsFont_Click(object sender, System.EventArgs e)
		{
			// Same flow as the other font buttons, for the transcriptions font.
			FontDialog theDialog = new FontDialog();
			theDialog.Font = this.txtTranscriptionsFont.Font;
			if (theDialog.ShowDialog() == DialogResult.OK)
			{
				this.txtTranscriptionsFont.Font = theDialog.Font;
				this.txtTranscriptionsFont.Text = this.txtTranscriptionsFont.Font.Name + "; " + this.txtTranscriptionsFont.Font.Style.ToString() + "; " + this.txtTranscriptionsFont.Font.Size.ToString() + " "  + this.txtTranscriptionsFont.Font.Unit.ToString();
			}
			
			this.m_btnApply.Enabled = true;
		}
		
		#endregion
	}
}
