using System;

namespace RennoTra.Mosaic
{
    /// <summary>
    /// Add-in that puts the word/translation mosaic into the host; built like the Puzzle add-in:
    /// Attach builds every UI entry and Detach removes them, both guarded by the attached flag.
    /// </summary>
    public class Connect : AddinInterface.IAddin
    {
        #region Constructor/Deconstructor

        public Connect()
        {
            mIsAttached = false;
            mCtls = new RennoTra.AddinInterface.AddinControls();
            frmMain = null;
            meMenu = null;
            meToolbar = null;
        }

        #endregion

        #region IAddin Members

        bool mIsAttached;
        public bool IsAttached
        {
            get { return mIsAttached; }
        }

        RennoTra.AddinInterface.AddinControls mCtls;
        frmMosaic frmMain;
        RennoTra.AddinInterface.AddinControl meMenu;
        RennoTra.AddinInterface.AddinControl meToolbar;

        public void Attach()
        {
            mIsAttached = true;

            frmMain = new frmMosaic(true);

            //Create main control
            AddinInterface.AddinControl aeMainUI =
                new RennoTra.AddinInterface.AddinControl(
                RennoTra.AddinInterface.AddinControlPlace.MainContainer,
                RennoTra.AddinInterface.AddinControlStyle.Form,
                (object)frmMain);
            AddinInterface.AddinManager.MainInstance.AddControl(aeMainUI);
            Controls.Add(aeMainUI);

            //Create menu item
            meMenu =
                new AddinInterface.AddinControl(
                AddinInterface.AddinControlPlace.MenuAddins,
                AddinInterface.AddinControlStyle.Button,
                "&" + Name,
                frmMain.PreProcessMessage(new AddinInterface.AddinMessage("GET_SMALL_ICON")).ObjectRef as System.Drawing.Image,
                new EventHandler(MainForm_Click));
            // Menu and toolbar share the Ctrl+1 shortcut and the click handler, so either one
            // toggles the same form.
            meMenu.ShortCut = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D1);
            AddinInterface.AddinManager.MainInstance.AddControl(meMenu);
            Controls.Add(meMenu);

            //Create toolbar item
            meToolbar =
                new AddinInterface.AddinControl(
                AddinInterface.AddinControlPlace.ToolbarAddins,
                AddinInterface.AddinControlStyle.Button,
                Name,
                frmMain.PreProcessMessage(new AddinInterface.AddinMessage("GET_MIDL_ICON")).ObjectRef as System.Drawing.Image,
                new EventHandler(MainForm_Click));
            meToolbar.ShortCut = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D1);
            AddinInterface.AddinManager.MainInstance.AddControl(meToolbar);
            Controls.Add(meToolbar);

            //Create tray menu item
            AddinInterface.AddinControl Q2TrayMenu = new AddinInterface.AddinControl(
            AddinInterface.AddinControlPlace.MenuTray,
            AddinInterface.AddinControlStyle.Button,
            "&" + Name,
            frmMain.PreProcessMessage(new AddinInterface.AddinMessage("GET_SMALL_ICON")).ObjectRef as System.Drawing.Image,
            new EventHandler(TrayMenu_Click));
            // Inserted at position 0 instead of appended, so the tray entry is placed first in the
            // host's tray menu.
            AddinInterface.AddinManager.MainInstance.InsertControl(0, Q2TrayMenu);
            Controls.Add(Q2TrayMenu);
        }

        public AddinInterface.AddinControls Controls
        {
            get { return mCtls; }
        }

        public void ProcessMessage(AddinInterface.AddinMessage aMessage)
        {
            // Messages arriving before Attach or after Detach are ignored, because frmMain, meMenu
            // and meToolbar are null then.
            if (mIsAttached)
            {
                switch (aMessage.ID)
                {
                    case "ShowMainForm":
                        {
                            AddinInterface.AddinManager.MainInstance.StatusBar.Panels[0].Text = Name;
                            meMenu.Checked = true;
                            AddinInterface.AddinManager.MainInstance.SetControlState(meMenu);
                            meToolbar.Checked = true;
                            AddinInterface.AddinManager.MainInstance.SetControlState(meToolbar);
                            frmMain.Show();
                            return;
                        }
                    case "HideMainForm":
                        {
                            meMenu.Checked = false;
                            AddinInterface.AddinManager.MainInstance.SetControlState(meMenu);
                            meToolbar.Checked = false;
                            AddinInterface.AddinManager.MainInstance.SetControlState(meToolbar);
                            AddinInterface.AddinManager.MainInstance.StatusBar.Panels[0].Text = string.Empty;
                            frmMain.Hide();
                            return;
                        }
                    case "CreateOptionForm":
                        {
                            // Mosaic has no options page: ObjectRef stays as it came, so the host
                            // adds no page for it.
                            return;
                        }
                    case "SHOW_AS_EMBEDED_FORM":
                        {
                            frmMain.PreProcessMessage(aMessage);
                            // Once the form has taken the display mode, re-show it through
                            // MainForm_Click only if it was the active add-in, so the check marks
                            // and status text stay in step.
                            if (meMenu.Checked)
                                MainForm_Click(null, null);
                            else
                                frmMain.Hide();
                            return;
                        }
                    case "RUN_TEST_MODE":
                        {
                            // Test runs happen only when the RunExercise setting is "Yes", which
                            // is also the default when it is unset; otherwise the message is left
                            // unanswered.
                            if (AddinInterface.AddinManager.MainInstance.Config.GetSettingValue(this, "RunExercise", "Yes") != "Yes")
                                break;
                            // A null body asks this add-in to open itself as a separate form; a
                            // non-null body is only acknowledged. Either way "OK" tells the sender
                            // the test was accepted.
                            if (aMessage.Body == null)
                                TrayMenu_Click(null, null);
                            aMessage.Body = "OK";
                            break;
                        }
                    case "GET_VISIBLE_STATE":
                        {
                            if (frmMain.Visible)
                                aMessage.Body = "VISIBLE";
                            else
                                aMessage.Body = "HIDE";
                            break;
                        }
                    default:
                        {
                            // Every other message goes to the form, which also answers icon
                            // queries such as GET_SMALL_ICON.
                            frmMain.PreProcessMessage(aMessage);
                            break;
                        }
                }
            }
        }

        public void Detach()
        {
            if (mIsAttached)
            {
                // The status bar shows this add-in's name only while its form is visible, so it is
                // cleared only in that case.
                if (frmMain.Visible)
                    AddinInterface.AddinManager.MainInstance.StatusBar.Panels[0].Text = string.Empty;
                frmMain.Close();

                // Every control added in Attach went into Controls as well, so this loop removes
                // them all from the host before the list is cleared.
                foreach (AddinInterface.AddinControl addinControl in Controls)
                    AddinInterface.AddinManager.MainInstance.RemoveControl(addinControl);
                Controls.Clear();

                // Dispose comes after the host has dropped its controls, because the main display
                // control wraps frmMain.
                frmMain.Dispose();

                meMenu = null;
                meToolbar = null;

                mIsAttached = false;
            }
        }

        public string Description
        {
            get { return "Match words with their translations"; }
        }

        public string Name
        {
            get { return "Mosaic"; }
        }

        #endregion

        void TrayMenu_Click(object sender, EventArgs e)
        {
            AddinInterface.IAddinCommunicate cAddinManager = AddinInterface.AddinManager.MainInstance;
            cAddinManager.RaiseMessage(new RennoTra.AddinInterface.AddinMessage(this, "SHOW_AS_SINGLE_FORM", frmMain));
        }

        void MainForm_Click(object sender, EventArgs e)
        {
            if (!frmMain.Visible)
            {
                // Broadcast HideMainForm first so every add-in, this one included, hides its form
                // and clears its check state, then this one re-checks its own entries and shows
                // itself, leaving exactly one form visible.
                AddinInterface.AddinManager.MainInstance.RaiseMessage(new AddinInterface.AddinMessage("HideMainForm"));
                meMenu.Checked = true;
                AddinInterface.AddinManager.MainInstance.SetControlState(meMenu);
                meToolbar.Checked = true;
                AddinInterface.AddinManager.MainInstance.SetControlState(meToolbar);
                AddinInterface.AddinManager.MainInstance.StatusBar.Panels[0].Text = Name;
                frmMain.Show();
            }
            else
            {
                // Already visible: only restore the check marks, since the host may have toggled
                // them on the click.
                meMenu.Checked = true;
                AddinInterface.AddinManager.MainInstance.SetControlState(meMenu);
                meToolbar.Checked = true;
                AddinInterface.AddinManager.MainInstance.SetControlState(meToolbar);
            }
        }
    }
}
