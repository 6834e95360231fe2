namespace RennoTra.AddinInterface
{
	/// <summary>
	/// Determines where a control should be placed
	/// </summary>
	public enum AddinControlPlace
	{
		/// <summary>
		/// Container control of main window.
		/// </summary>
		MainContainer 		= 0,
		
		/// <summary>
		/// Main menu of the application
		/// </summary>
		Menu				= 1,

		/// <summary>
		/// An addin toolbar
		/// </summary>
		Toolbar				= 2,
		
		/// <summary>
		/// StatusBar
		/// </summary>
		StatusBar			= 3,

		/// <summary>
		/// Menu of the tray icon
		/// </summary>
		MenuTray			= 4,
		
		/// <summary>
		/// Menu of the application: File
		/// </summary>
		MenuFile			= 5,

		/// <summary>
		/// Menu of the application: Edit
		/// </summary>
		MenuEdit			= 6,
		
		/// <summary>
		/// Menu of the application: View
		/// </summary>
		MenuView			= 7,
		
		/// <summary>
		/// Menu of the application: View > Toolbars
		/// </summary>
		MenuViewToolbars	= 8,
		
		/// <summary>
		/// Menu of the application: Addins
		/// </summary>
		MenuAddins			= 9,
		
		/// <summary>
		/// Toolbar of the application: Actions
		/// </summary>
		ToolbarActions		= 10,
		
		/// <summary>
		/// Toolbar of the application: Addins
		/// </summary>
		ToolbarAddins		= 11,
		
		/// <summary>
		/// Toolbar of the application: Edit
		/// </summary>
		ToolbarEdit			= 12
	}

	/// <summary>
	/// Defines the style for an AddinControl
	/// </summary>
	public enum AddinControlStyle
	{
		/// <summary>
		/// A form
		/// </summary>
		Form			= 0,
		
		/// <summary>
		/// A toolbar
		/// </summary>
		Toolbar			= 1,
		
		/// <summary>
		/// A menu
		/// </summary>
		Menu			= 2,
		
		/// <summary>
		/// A button
		/// </summary>
		Button			= 3,
		
		/// <summary>
		/// A separator for a menu
		/// </summary>
		Separator		= 4,
		
		/// <summary>
		/// A checkbox
		/// </summary>
		Checkbox		= 5,
		
		/// <summary>
		/// A combobox
		/// </summary>
		Combobox		= 6
	}

	/// <summary>
	/// Configuration can be stored in different places. The application
	/// could specify that using the configuration addin
	/// </summary>
	public enum ConfigPlace
	{
		/// <summary>
		/// Registry
		/// </summary>
		Registry	= 0,

		/// <summary>
		/// Profile
		/// </summary>
		Profile		= 1,

		/// <summary>
		/// Application
		/// </summary>
		Application	= 2
	}
}
