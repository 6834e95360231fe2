/*
 * Implements a translation add-in that hooks into the host application and translates the selected
 * text when the user presses and then releases a configured hotkey combination. Attach registers
 * menu, toolbar and tray entries, each of which opens the form. Attach also creates a global
 * keyboard and mouse hook, whose events feed SetHotKeysState(Keys,bool). That method tracks the
 * configured combination in hKeys. Once every key of the combination has been held and then all
 * are released, the selection is copied through the clipboard and passed to the form as
 * TRANSLATE_WORD. ProcessMessage does nothing until Attach has run, and Detach undoes Attach.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RennoTra.AddinInterface;
using RennoTra.Controls;
using System.Collections;

namespace RennoTra.QuickTranslate
{
	/// <summary>
	/// Connect
	/// Addin that shows quick translations of the selected text.
	/// </summary>
	public class Connect : RennoTra.AddinInterface.IAddin
	{
		/// <summary>
		/// Gates ProcessMessage and Detach, so both do nothing before Attach or after Detach.
		/// </summary>
		private bool mIsAttached;

		/// <summary>
		/// AddinControls that belong to an iAddin module.
		/// </summary>
		private RennoTra.AddinInterface.AddinControls mCtls;

		/// <summary>
		/// It just a normal Form
		/// </summary>
		private frmQuickTranslate frmMain;


		/// <summary>
		/// Add a Menu at will.
		/// </summary>
		private AddinControl meMenu;

		/// <summary>
		/// Add a Toolbar at will.
		/// </summary>
		private AddinControl meToolbar;

		/// <summary>
		/// A control that raises global key and mouse events; it only listens once SetHotKeysState
		/// installs a hook type.
		/// </summary>
		private Hook hHook;

		/// <summary>
		/// Maps each Keys value of the configured combination to whether it is currently held down.
		/// </summary>
		private Hashtable hKeys;

		/// <summary>
		/// Set once every key in hKeys is down at the same moment, and cleared when all of them are
		/// up again, at which point a translation is triggered.
		/// </summary>
		private bool hKeys_Down;

		/// <summary>
		/// Every resource stays null until Attach, so nothing here may be used before Attach runs.
		/// </summary>
		public Connect()
		{
			mIsAttached=false;
			hHook=null;
			hKeys=null;
			mCtls=null;
			frmMain=null;
			meMenu=null;
			meToolbar=null;
		}
		/// <summary>
		/// All controls that belong to an Addin are in the infratructure of the Addin.
		/// An addin should create its controls in the Attach(...) and remove them in
		/// Detach(...).
		/// </summary>
		public void Attach()
		{
			mCtls=new AddinControls();

			// Install a keyboard and mouse hook to handle global input events
			hHook=new RennoTra.Controls.Hook();
			hKeys=new Hashtable();
			hKeys_Down=false;
			hHook.KeyDown+=new KeyEventHandler(hHook_KeyDown);
			hHook.KeyUp+=new KeyEventHandler(hHook_KeyUp);
			hHook.MouseDown+=new MouseEventHandler(hHook_MouseDown);
			hHook.MouseUp+=new MouseEventHandler(hHook_MouseUp);
			mIsAttached=true;

			frmMain=new frmQuickTranslate();
			// The hook is a control and is placed in the form's control collection; Detach
			// unsubscribes and disposes it before closing the form.
			frmMain.Controls.Add(hHook);

			#region Addin menu control
			AddinControl ae=new AddinControl(
				AddinControlPlace.MenuAddins,
				AddinControlStyle.Separator,
				null);
			AddinManager.MainInstance.AddControl(ae);
			// Every control registered with the manager is also kept in mCtls, so that Detach can
			// remove each one again.
			Controls.Add(ae);

			// Add a menu.
			meMenu=new AddinControl(
				AddinControlPlace.MenuAddins,
				AddinControlStyle.Button,
				"Quick &Translate",
				(Image)frmMain.PreProcessMessage(new AddinMessage("GET_SMALL_ICON")).ObjectRef,
				new System.EventHandler(MainForm_Click));
			// The menu item and the toolbar button share Ctrl+T and the same click handler.
			meMenu.ShortCut=(int)Shortcut.CtrlT;
			AddinManager.MainInstance.AddControl(meMenu);
			Controls.Add(meMenu);
			#endregion

			#region Addin toolbar control
			AddinControl te=new AddinControl(
				AddinControlPlace.ToolbarAddins,
				AddinControlStyle.Separator,
				null);
			AddinManager.MainInstance.AddControl(te);
			Controls.Add(te);

			// Add a toolbar button.
			meToolbar=new AddinControl(
				AddinControlPlace.ToolbarAddins,
				AddinControlStyle.Button,
				this.Name,
				(Image)frmMain.PreProcessMessage(new AddinMessage("GET_MIDL_ICON")).ObjectRef,
				new System.EventHandler(MainForm_Click));
			meToolbar.ShortCut=(int)Shortcut.CtrlT;
			AddinManager.MainInstance.AddControl(meToolbar);
			Controls.Add(meToolbar);
			#endregion


			#region Insert the control into tray menu
			AddinMessage tMessage=new AddinMessage("GET_TRAYMENU_ITEMSCOUNT");
			AddinManager.MainInstance.RaiseMessage(tMessage);
			// For example, a tray menu that reports 7 items gives an insert index of 4.
			int ixInsert=(int)tMessage.ObjectRef-3;	// insert before first separator

			AddinControl te2=new AddinControl(
				AddinControlPlace.MenuTray,
				AddinControlStyle.Button,
				"Quick &Translate",
				(Image)frmMain.PreProcessMessage(new AddinMessage("GET_SMALL_ICON")).ObjectRef,
				new System.EventHandler(TrayMenu_Click));
			AddinManager.MainInstance.InsertControl(ixInsert,te2);
			Controls.Add(te2);

			#endregion

			// Runs last because it needs hHook, hKeys and the stored configuration to be in place.
			SetHotKeysState();
		}

		/// <summary>
		/// This method receives events from the Addin manager or from other Addin module.
		/// </summary>
		/// <param name="aMessage"></param>
		public void ProcessMessage(AddinMessage aMessage)
		{
			// Return immediately if the Addin is not attached.
			if(!mIsAttached)
				return;

			switch (aMessage.ID)
			{
					// Show the main form
				case "ShowMainForm":
					if(!frmMain.Visible)
						frmMain.Show();
					if(frmMain.WindowState==FormWindowState.Minimized)
						frmMain.WindowState=FormWindowState.Normal;
					frmMain.Activate();
					break;

					// Hide the main form.
				case "HideMainForm":
					if(frmMain.Visible)
					{
						// The form is minimized before it is hidden, so a later ShowMainForm
						// restores it to Normal through the WindowState check.
						frmMain.WindowState=FormWindowState.Minimized;
						frmMain.Hide();
					}
					break;

					// Create an option page for the RennoTra option form.
				case "CreateOptionForm":
					// The incoming ObjectRef is wrapped in a new options page and sent back to the
					// sender in the same message object.
					aMessage.ObjectRef=new frmOptions(aMessage.ObjectRef);
					break;

				// Handled here without any reply, so this message never reaches the form.
				case "GET_VISIBLE_STATE":
					break;

				case "OPTIONS_CHANGED":
					// Reads the hotkey settings again and rebuilds hKeys and the hook types.
					SetHotKeysState();
					break;

					// Other message will be processed by the contained form.
				default:
					// Other messages, such as TRANSLATE_WORD, go to the form.
					frmMain.PreProcessMessage(aMessage);
					break;
			}
		}

		public void Detach()
		{
			if(!mIsAttached) return;

			// Uninstall keyboard hook
			if(hHook!=null)
			{
				// A new delegate for the same target and method compares equal, so these lines
				// remove the handlers added in Attach.
				hHook.KeyDown-=new KeyEventHandler(hHook_KeyDown);
				hHook.KeyUp-=new KeyEventHandler(hHook_KeyUp);
				hHook.MouseDown-=new MouseEventHandler(hHook_MouseDown);
				hHook.MouseUp-=new MouseEventHandler(hHook_MouseUp);
				hHook.Dispose();
			}

			// Close the form
			frmMain.Close();

			// Each control is removed from the manager before the local collection is emptied.
			foreach(AddinControl ac in Controls)
			{
				AddinManager.MainInstance.RemoveControl(ac);
			}
			Controls.Clear();

			frmMain.Dispose();
			meMenu=null;
			meToolbar=null;

			mIsAttached=false;
		}

		public string Name
		{
			get
			{
				return "Quick Translate";
			}
		}

		public string Description
		{
			get
			{
				return "Show translations of the selected word quickly";
			}
		}

		public bool IsAttached
		{
			get
			{
				return mIsAttached;
			}
		}

		public RennoTra.AddinInterface.AddinControls Controls
		{
			get
			{
				return mCtls;
			}
		}

		#region Control event handlers
		private void TrayMenu_Click(object sender, System.EventArgs e)
		{
			this.ProcessMessage(new AddinMessage("ShowMainForm"));
		}

		private void MainForm_Click(object sender, System.EventArgs e)
		{
			this.ProcessMessage(new AddinMessage("ShowMainForm"));
		}
		#endregion

		/// <summary>
		/// Builds hKeys from the stored settings. Hotkeys are off unless EnableHotKeys is "Yes".
		/// The Mouse device installs both the mouse and the keyboard hook, because a mouse
		/// combination such as "Shift+Left Button" also contains keys. A device value other than
		/// Mouse or Keyboard leaves hKeys empty, so no translation is ever triggered.
		/// </summary>
		private void SetHotKeysState()
		{
			Configuration config=AddinManager.MainInstance.Config;
			if(config.GetSettingValue(this,"EnableHotKeys","No")=="Yes")
			{
				string[] Keys=new string[0];
				int i;

				if(config.GetSettingValue(this,"HotKeysDevice","Mouse")=="Mouse")
				{
					// "Shift+Left Button" splits into "Shift" and "Left Button", giving hKeys
					// {ShiftKey:false, LButton:false}.
					Keys=config.GetSettingValue(this,"MouseKeys","Shift+Left Button").Split(new Char[]{'+'});
					hHook.Install(HookType.WH_MOUSE_LL);
					hHook.Install(HookType.WH_KEYBOARD_LL);
				}
				else if(config.GetSettingValue(this,"HotKeysDevice","Mouse")=="Keyboard")
				{
					Keys=config.GetSettingValue(this,"KeyboardKeys","Ctrl+Shift+A").Split(new Char[]{'+'});
					hHook.Install(HookType.WH_KEYBOARD_LL);
				}

				hKeys.Clear();
				for(i=0;i<Keys.Length;i++)
				{
					switch(Keys[i])
					{
						// Modifiers map to the virtual-key values ControlKey, Menu and ShiftKey
						// because events are matched by e.KeyCode, not by modifier flags.
						case "Ctrl":
							hKeys.Add(System.Windows.Forms.Keys.ControlKey,false);
							break;
						case "Alt":
							hKeys.Add(System.Windows.Forms.Keys.Menu,false);
							break;
						case "Shift":
							hKeys.Add(System.Windows.Forms.Keys.ShiftKey,false);
							break;
						case "Left Button":
							hKeys.Add(System.Windows.Forms.Keys.LButton,false);
							break;
						case "Right Button":
							hKeys.Add(System.Windows.Forms.Keys.RButton,false);
							break;
						case "Middle Button":
							hKeys.Add(System.Windows.Forms.Keys.MButton,false);							
							break;
						default:
							// Any other name is parsed case-insensitively, so "a" gives Keys.A. An
							// unknown name makes Enum.Parse throw, and a repeated key makes
							// Hashtable.Add throw.
							hKeys.Add(System.Enum.Parse(typeof(System.Windows.Forms.Keys),Keys[i],true),false);
							break;
					}
				}
			}
			else
			{
				hKeys.Clear();
				hHook.Uninstall(HookType.WH_MOUSE_LL);
				hHook.Uninstall(HookType.WH_KEYBOARD_LL);
			}
		}

		/// <summary>
		/// Sends Ctrl+Insert to the foreground window and waits, then reads the clipboard text. It
		/// returns an empty string when the clipboard holds no text, and it replaces what the
		/// clipboard held before.
		/// </summary>
		private string GetSelectedText()
		{
			string text=string.Empty;
			System.Windows.Forms.SendKeys.SendWait("^{INS}");
			IDataObject ido=Clipboard.GetDataObject();
			if(ido!=null && ido.GetDataPresent(DataFormats.Text))
			{
				text=(string)ido.GetData(DataFormats.Text);
			}

			return text;
		}

		private void SetHotKeysState(Keys key,bool IsKeyDown)
		{
			if(hKeys.Count==0) return;

			// A key that is not in the combination changes nothing, but the count below is still
			// checked.
			if(hKeys.ContainsKey(key))
				hKeys[key]=IsKeyDown;

			int count=0;
			foreach(DictionaryEntry d in hKeys)
			{
				if((bool)d.Value) count++;
			}

			// Trace for Shift+Left Button: Shift down gives 1 of 2, Left down gives 2 of 2 and
			// sets hKeys_Down, Left up gives 1, and Shift up gives 0, which fires the translation.
			if(count==hKeys.Count && hKeys.Count>0)
			{
				this.hKeys_Down=true;
			}
			else if(count==0 && hKeys.Count>0 && hKeys_Down)
			{
				hKeys_Down=false;

				// OK, get selected text
				string text=GetSelectedText();
				if(text.Length>0)
				{
					// The form is shown first, and the word then reaches it through the default
					// branch of ProcessMessage.
					this.ProcessMessage(new AddinMessage("ShowMainForm"));
					this.ProcessMessage(new AddinMessage("TRANSLATE_WORD",text));
				}

				if(text.Length>0)
					Console.WriteLine("Selected text: {0}",text);
				else
					Console.WriteLine("No text selected.");
			}
		}

		#region Keyboard State
		private void hHook_KeyDown(object sender, KeyEventArgs e)
		{
			SetHotKeysState(e.KeyCode,true);
		}

		private void hHook_KeyUp(object sender, KeyEventArgs e)
		{
			SetHotKeysState(e.KeyCode,false);
		}
		
		/// <summary>
		/// Any other mouse button is ignored.
		/// </summary>
		private void hHook_MouseDown(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
				case MouseButtons.Left:
					SetHotKeysState(Keys.LButton,true);
					break;
				case MouseButtons.Right:
					SetHotKeysState(Keys.RButton,true);
					break;
				case MouseButtons.Middle:
					SetHotKeysState(Keys.MButton,true);
					break;
			}
		}

		private void hHook_MouseUp(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
				case MouseButtons.Left:
					SetHotKeysState(Keys.LButton,false);
					break;
				case MouseButtons.Right:
					SetHotKeysState(Keys.RButton,false);
					break;
				case MouseButtons.Middle:
					SetHotKeysState(Keys.MButton,false);
					break;
			}
		}
		#endregion
	}
}
