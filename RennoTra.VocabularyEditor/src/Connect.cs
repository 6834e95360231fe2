/*
 * Puts the vocabulary editor's list form into the host and keeps the host in step with it. Attach
 * builds the form, embeds it in the main container and adds Addins menu and toolbar buttons, using
 * icons the form returns for GET_SMALL_ICON and GET_MIDL_ICON. Each control placed in the host is
 * also recorded in Controls, which is how Detach finds everything it must remove. ProcessMessage
 * handles showing, hiding, the options form, card counts and visibility queries, and passes every
 * other message on to the form. Attach must come first: until then, and after Detach,
 * ProcessMessage ignores messages and Detach does nothing.
 */
using System;
using System.Drawing;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;

[assembly: RennoTra.AddinInterface.RennoTraAddin(typeof(RennoTra.VocabularyEditor.Connect))]

namespace RennoTra.VocabularyEditor
{
	/// <summary>
	/// Add-in that puts the vocabulary editor (card list) into the host. The list form inserts its
	/// own Edit-menu, File-menu, Edit-toolbar and View items while it is built in Attach.
	/// </summary>
	public class Connect : IAddin
	{
		private bool          mIsAttached;
		private AddinControls mCtls;
		private frmWordsList  frmMain;
		private AddinControl  meMenu;
		private AddinControl  meToolbar;

		public Connect()
		{
			mIsAttached = false;
			// Created here: frmWordsList adds its items to Controls from its own constructor.
			mCtls       = new AddinControls();
			frmMain     = null;
			meMenu      = null;
			meToolbar   = null;
		}

		public bool IsAttached
		{
			get { return mIsAttached; }
		}

		public void Attach()
		{
			mIsAttached = true;
			frmMain     = new frmWordsList(true);

			// Main form
			AddinControl aCtl = new AddinControl(AddinControlPlace.MainContainer,
				AddinControlStyle.Form, frmMain);
			AddinManager.MainInstance.AddControl(aCtl);
			// Detach removes from the host only what is listed in Controls, so every control
			// placed with AddControl is added here as well.
			this.Controls.Add(aCtl);

			// Addins menu entry
			Image aSmlIcon = (Image)frmMain.PreProcessMessage(new AddinMessage("GET_SMALL_ICON")).ObjectRef;
			meMenu = new AddinControl(AddinControlPlace.MenuAddins, AddinControlStyle.Button,
				"&" + this.Name, aSmlIcon, new EventHandler(MainForm_Click));
			AddinManager.MainInstance.AddControl(meMenu);
			this.Controls.Add(meMenu);

			// Addins toolbar entry
			Image aMidIcon = (Image)frmMain.PreProcessMessage(new AddinMessage("GET_MIDL_ICON")).ObjectRef;
			meToolbar = new AddinControl(AddinControlPlace.ToolbarAddins, AddinControlStyle.Button,
				this.Name, aMidIcon, new EventHandler(MainForm_Click));
			AddinManager.MainInstance.AddControl(meToolbar);
			this.Controls.Add(meToolbar);
		}

		public AddinControls Controls
		{
			get { return mCtls; }
		}

		public void ProcessMessage(AddinMessage aMessage)
		{
			// Before Attach and after Detach the form and both buttons are null, so messages are
			// dropped here.
			if (!mIsAttached) return;

			switch (aMessage.ID)
			{
				case "ShowMainForm":
					AddinManager.MainInstance.StatusBar.Panels[0].Text = this.Name;
					meMenu.Checked = true;
					AddinManager.MainInstance.SetControlState(meMenu);
					meToolbar.Checked = true;
					AddinManager.MainInstance.SetControlState(meToolbar);
					frmMain.Show();
					break;
				case "HideMainForm":
					meMenu.Checked = false;
					AddinManager.MainInstance.SetControlState(meMenu);
					meToolbar.Checked = false;
					AddinManager.MainInstance.SetControlState(meToolbar);
					AddinManager.MainInstance.StatusBar.Panels[0].Text = String.Empty;
					frmMain.Hide();
					break;
				case "CreateOptionForm":
					// The message carries the dialog's argument in ObjectRef and returns the new
					// options form in the same field.
					aMessage.ObjectRef = new frmOptions(aMessage.ObjectRef);
					break;
				case "UpdateCardsInfo":
					// The memorized count reads the statistics of the active language.
					if (AddinManager.MainInstance.ActiveLanguage != null)
						frmMain.UpdateCardsInfo(aMessage.ObjectRef as Cards);
					break;
				case "GET_VISIBLE_STATE":
					// The answer goes back in Body as "VISIBLE" or "HIDE".
					if (frmMain.Visible)
						aMessage.Body = "VISIBLE";
					else
						aMessage.Body = "HIDE";
					break;
				default:
					// This is the same PreProcessMessage call Attach uses to fetch the icons.
					frmMain.PreProcessMessage(aMessage);
					break;
			}
		}

		public void Detach()
		{
			if (mIsAttached)
			{
				if (frmMain.Visible)
					AddinManager.MainInstance.StatusBar.Panels[0].Text = String.Empty;
				frmMain.Close();

				// Removes the list form's own menu and toolbar items as well.
				foreach (AddinControl addinControl in Controls)
					AddinManager.MainInstance.RemoveControl(addinControl);
				// Controls is created once, in the constructor, so it is emptied here to let a
				// later Attach start from an empty list.
				Controls.Clear();

				frmMain.Dispose();
				frmMain   = null;
				meMenu    = null;
				meToolbar = null;

				mIsAttached = false;
			}
		}

		public string Description
		{
			get { return "Edit the cards and properties of the vocabulary"; }
		}

		public string Name
		{
			get { return "Vocabulary Editor"; }
		}

		private void MainForm_Click(object sender, EventArgs e)
		{
			// A click shows the form only when it is hidden. When it is already visible, the click
			// re-checks both buttons and leaves the form shown.
			if (!frmMain.Visible)
			{
				// Every add-in hides its form first, so only this one stays visible.
				AddinManager.MainInstance.RaiseMessage(new AddinMessage("HideMainForm"));
				meMenu.Checked = true;
				AddinManager.MainInstance.SetControlState(meMenu);
				meToolbar.Checked = true;
				AddinManager.MainInstance.SetControlState(meToolbar);
				AddinManager.MainInstance.StatusBar.Panels[0].Text = this.Name;
				frmMain.Show();
			}
			else
			{
				meMenu.Checked = true;
				AddinManager.MainInstance.SetControlState(meMenu);
				meToolbar.Checked = true;
				AddinManager.MainInstance.SetControlState(meToolbar);
			}
		}
	}
}
