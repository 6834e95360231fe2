using System;
using System.Drawing;

namespace RennoTra.AddinInterface
{
	/// <summary>
	/// Class which is used for exchanging controls between addins and main application
	/// </summary>
	public class AddinControl
	{
		/// <summary>
		/// A new control starts in the main container with form style, visible, enabled and
		/// unchecked, with no shortcut and position 0. Constructors overwrite only the fields they
		/// receive.
		/// </summary>
		private string mID = null;
		private EventHandler mClick = null;
		private string mText = null;
		private string mToolTipText = null;
		private AddinControlPlace mPlace = AddinControlPlace.MainContainer;
		private AddinControlStyle mStyle = AddinControlStyle.Form;
		private object mRefControl = null;
		private Image mImage = null;
		private bool mVisible = true;
		private bool mEnabled = true;
		private bool mChecked = false;
		private int mShortCut = 0;
		private int mIndexInContainer = 0;

		/// <summary>
		/// Constructor for AddinControl class
		/// </summary>
		public AddinControl()
		{
		}

		/// <summary>
		/// Constructor for AddinControl class
		/// </summary>
		public AddinControl(AddinControlPlace Place, AddinControlStyle Style, object aRefControl)
		{
			this.Place = Place;
			this.Style = Style;
			// Use this constructor when the UI object lives in the addin. AddinControls looks
			// controls up by this reference, so set it before the control is added to a
			// collection.
			this.RefControl = aRefControl;
		}

		/// <summary>
		/// Constructor for AddinControl class
		/// </summary>
		public AddinControl(AddinControlPlace Place, AddinControlStyle Style, EventHandler Click)
		{
			this.Place = Place;
			this.Style = Style;
			// Text, Image and RefControl stay null here. The host decides how a control without a
			// caption or image is drawn.
			this.Click = Click;
		}

		/// <summary>
		/// Constructor for AddinControl class
		/// </summary>
		public AddinControl(AddinControlPlace Place, AddinControlStyle Style, string Text, EventHandler Click)
		{
			this.Place = Place;
			this.Style = Style;
			this.Text = Text;
			this.Click = Click;
		}

		/// <summary>
		/// Constructor for AddinControl class
		/// </summary>
		public AddinControl(AddinControlPlace Place, AddinControlStyle Style, Image Image, EventHandler Click)
		{
			this.Place = Place;
			this.Style = Style;
			this.Image = Image;
			this.Click = Click;
		}

		/// <summary>
		/// Constructor for AddinControl class
		/// </summary>
		public AddinControl(AddinControlPlace Place, AddinControlStyle Style, string Text, Image Image, EventHandler Click)
		{
			this.Place = Place;
			this.Style = Style;
			this.Text = Text;
			this.Image = Image;
			this.Click = Click;
		}

		/// <summary>
		/// Identifier (unique name) for the control
		/// </summary>
		public string ID
		{ 
			get { return mID; }
			// ID is only stored. No collection shown here checks that it is unique.
			set { mID = value; }
		}

		/// <summary>
		/// Where the control should be located
		/// </summary>
		public AddinControlPlace Place
		{ 
			get { return mPlace; }
			set { mPlace = value; }
		}

		/// <summary>
		/// The kind which control should have.
		/// </summary>
		public AddinControlStyle Style
		{ 
			get { return mStyle; }
			set { mStyle = value; }
		}
		
		/// <summary>
		/// Event which is called when the user pressed on the control.
		/// </summary>
		public EventHandler Click
		{ 
			get { return mClick; }
			// Holds one delegate, not an event. Assigning a new handler replaces the old one
			// instead of adding to it.
			set { mClick = value; }
		}

		/// <summary>
		/// The Text of control
		/// </summary>
		public string Text
		{ 
			get { return mText; }
			set { mText = value; }
		}

		/// <summary>
		/// Optional text for tooltip.
		/// </summary>
		public string ToolTipText
		{ 
			get { return mToolTipText; }
			set { mToolTipText = value; }
		}

		/// <summary>
		/// Optional image for the control
		/// </summary>
		public Image Image
		{ 
			get { return mImage; }
			set { mImage = value; }
		}

		/// <summary>
		/// Determines if the control is visible
		/// </summary>
		public bool Visible
		{ 
			get { return mVisible; }
			set { mVisible = value; }
		}

		/// <summary>
		/// Determines if the control is grayed or otherthink disabled
		/// </summary>
		public bool Enabled
		{ 
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		/// <summary>
		/// Determines if a Control or MenuItem is checked
		/// </summary>
		public bool Checked
		{ 
			get { return mChecked; }
			set { mChecked = value; }
		}

		/// <summary>
		/// Determines if a Control has a ShortCut assigned
		/// </summary>
		public int ShortCut
		{ 
			get { return mShortCut; }
			// A plain int, so any value is accepted. 0, the default, means no shortcut is
			// assigned.
			set { mShortCut = value; }
		}

		/// <summary>
		/// Determines at which position the addin control should be located in the main container
		/// </summary>
		public int IndexInContainer
		{ 
			get { return mIndexInContainer; }
			// A position within the main container, 0 by default. Nothing here checks it against
			// the container's size.
			set { mIndexInContainer = value; }
		}

		/// <summary>
		/// Reference to the control in the addin wich should be placed
		/// </summary>
		public object RefControl
		{ 
			get { return mRefControl; }
			// Changing this after the control was added to an AddinControls does not update that
			// collection's lookup. The old reference keeps pointing to this control.
			set { mRefControl = value; }
		}

	}

}
