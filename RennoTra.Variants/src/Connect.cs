/*
 * Connect plugs the Variants form into the host add-in manager. Attach creates the form and
 * registers it as the main container control, then adds menu, toolbar and tray buttons whose icons
 * it gets by sending icon requests to the form. Each registered control is also kept in the
 * add-in's own Controls list, so Detach can remove it from the manager before it closes and
 * disposes the form. ProcessMessage handles show and hide, options, embedding, test runs and
 * visibility queries itself, and passes any other message to the form. Until Attach has run, it
 * ignores every message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using RennoTra.AddinInterface;
using RennoTra.VocabularyData;

namespace RennoTra.Variants
{
   
   public class Connect : IAddin
   {
      /// <summary>
      /// ProcessMessage returns early while this is false, because the form and button fields stay
      /// null until Attach sets them.
      /// </summary>
      private bool                 mIsAttached;
      private AddinControls        mCtls;
      private frmVariants          frmMain;
      /// <summary>
      /// The Checked state of the menu and toolbar buttons is kept in step with the form's
      /// visibility by ProcessMessage and MainForm_Click.
      /// </summary>
      private AddinControl         meMenu;
      private AddinControl         meToolbar;

      public Connect()
      {
         mIsAttached       = false;
         mCtls             = new AddinControls();
         frmMain           = null;
         meMenu            = null;
         meToolbar         = null;
      }

      public void Attach()
      {
         mIsAttached = true;
         // The form must exist before the icon requests below, since they go through its
         // PreProcessMessage.
         frmMain     = new frmVariants(true);

         /*** Add Main Form to Add-In Manager's controls ***/
         RennoTra.AddinInterface.AddinControl aCtl;
         aCtl = new AddinControl(AddinControlPlace.MainContainer,
                                 AddinControlStyle.Form, frmMain);
         AddinManager.MainInstance.AddControl(aCtl);
         // Adding each control to this list is what lets Detach remove it from the manager later.
         this.Controls.Add(aCtl);

         /***** Add menu item "&Variants" to MenuAddins **************/
         Image  aSmlIcon = (Image)
            frmMain.PreProcessMessage(new AddinMessage("GET_SMALL_ICON")).ObjectRef;
         meMenu = new AddinControl(
            AddinControlPlace.MenuAddins,
            AddinControlStyle.Button, "&" + this.Name, 
            aSmlIcon, new EventHandler(MainForm_Click));
         // The menu and toolbar buttons share the Ctrl+4 shortcut and the MainForm_Click handler.
         meMenu.ShortCut = (int)Shortcut.Ctrl4;
         AddinManager.MainInstance.AddControl(meMenu);
         this.Controls.Add(meMenu);

         /***** Add Add-In to Toolbar Add-Ins Menu ***********/
         Image  aMidIcon = (Image)
            frmMain.PreProcessMessage(new AddinMessage("GET_MIDL_ICON")).ObjectRef;
         meToolbar = new AddinControl(AddinControlPlace.ToolbarAddins,
            AddinControlStyle.Button, this.Name, 
            aMidIcon, new EventHandler(MainForm_Click));
         meToolbar.ShortCut = (int)Shortcut.Ctrl4;
         AddinManager.MainInstance.AddControl(meToolbar);
         this.Controls.Add(meToolbar);

         /*** Add menu item with Add-In small icon to Tray.NotifyIcon ***/
         Image  aTrayIcon = (Image)
            frmMain.PreProcessMessage(new AddinMessage("GET_SMALL_ICON")).ObjectRef;
         aCtl = new AddinControl(
            AddinControlPlace.MenuTray, 
            AddinControlStyle.Button, "&" + this.Name, 
            aTrayIcon, new EventHandler(TrayMenu_Click));
         AddinManager.MainInstance.InsertControl(0, aCtl);
         this.Controls.Add(aCtl);
      }

      public void ProcessMessage(AddinMessage aMessage)
      {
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
            // The incoming ObjectRef is passed to the options form, and the form replaces it in
            // the same message, so the sender reads the new form back from that message.
            object aObj = aMessage.ObjectRef;
            aMessage.ObjectRef = new frmOptions(aObj);
            break;
         case "SHOW_AS_EMBEDED_FORM":
            frmMain.PreProcessMessage(aMessage);
            // After the form has processed the message, the menu's checked state decides the
            // outcome: a checked add-in is shown again through MainForm_Click, and otherwise the
            // form stays hidden.
            if (meMenu.Checked)
               this.MainForm_Click(null, null);
            else
               frmMain.Hide();
            break;
         case "RUN_TEST_MODE":
            // A missing setting counts as "Yes". With a null Body the tray action opens the form,
            // and either way "OK" is written back to tell the caller the exercise ran.
            if (AddinManager.MainInstance.Config.GetSettingValue(this, 
                  "RunExercise", "Yes") == "Yes")
            {
               if (aMessage.Body == null)
                  this.TrayMenu_Click(null, null);

               aMessage.Body = "OK";
            }
            break;
         case "GET_VISIBLE_STATE":
            // The answer goes back to the sender through the message Body rather than a return
            // value.
            if (frmMain.Visible)
               aMessage.Body = "VISIBLE";
            else 
               aMessage.Body = "HIDE";
            break;
         default:
            // The form receives any message not handled above, including the icon requests made in
            // Attach.
            frmMain.PreProcessMessage(aMessage);
            break;
         }
      }

      public void Detach()
      {
         if (mIsAttached)
         { 
            // The status bar text is cleared only when the form was showing, because showing the
            // form is what set it to this add-in's name.
            if (frmMain.Visible) 
            { 
               AddinManager.MainInstance.StatusBar.Panels[0].Text = string.Empty;
            }
            frmMain.Close();
            // Every control registered in Attach is removed from the manager before the local list
            // is cleared, and the form is disposed only after it is closed.
            IEnumerator aList = this.Controls.GetEnumerator();
            while (aList.MoveNext())
            {
               AddinControl aCtl = (AddinControl)aList.Current;
               AddinManager.MainInstance.RemoveControl(aCtl);
            }
            this.Controls.Clear();
            frmMain.Dispose();
            meMenu       = null;
            meToolbar    = null;
            // After this, ProcessMessage ignores messages until Attach builds a new form and a new
            // set of controls.
            mIsAttached  = false;
         }
      }//End Detach

      public string Name
      { 
         get { return "Variants"; }
      }

      public string Description
      { 
         get { return "Study words selection right variants of translation"; }
      }
  
      public bool IsAttached
      {
         get { return mIsAttached; }
      }

      public RennoTra.AddinInterface.AddinControls Controls
      {
         get { return mCtls; }
      }

      private void TrayMenu_Click(object sender, EventArgs e)
      {
         IAddinCommunicate am = AddinManager.MainInstance;
         // The form itself travels in the message, so whoever handles SHOW_AS_SINGLE_FORM can
         // display it as a separate window.
         am.RaiseMessage(new AddinMessage(this, "SHOW_AS_SINGLE_FORM", frmMain));
      }

      private void MainForm_Click(object sender, EventArgs e)
      {
         // HideMainForm is raised before the form is shown, and both buttons are then checked and
         // pushed to the manager.
         if (!frmMain.Visible)
         {
            AddinManager.MainInstance.RaiseMessage(
               new AddinMessage("HideMainForm"));
            meMenu.Checked = true;
            AddinManager.MainInstance.SetControlState(meMenu);
            meToolbar.Checked = true;
            AddinManager.MainInstance.SetControlState(meToolbar);
            AddinManager.MainInstance.StatusBar.Panels[0].Text = this.Name;
            frmMain.Show();
         }
         else
         {
            // Clicking while the form is already visible never hides it; it only re-asserts the
            // checked state.
            meMenu.Checked = true;
            AddinManager.MainInstance.SetControlState(meMenu);
            meToolbar.Checked = true;
            AddinManager.MainInstance.SetControlState(meToolbar);
         }
      }
   }
}
