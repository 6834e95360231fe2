using System.Windows.Forms;
using RennoTra.VocabularyData;

namespace RennoTra.AddinInterface
{
	/// <summary>
	/// Interface between the application and the Addins
	/// </summary>
	public interface IAddin
	{
		/// <summary>
		/// Gets the addin name. Should be unique.
		/// </summary>
		string Name
		{ 
			// Configuration stores addin settings under this name, so it has to be stable and
			// unique among loaded addins.
			get; 
		}

		/// <summary>
		/// Gets the description of the addin function.
		/// </summary>
		string Description
		{ 
			get; 
		}

		/// <summary>
		/// The collection of elements which should be placed in the application
		/// </summary>
		AddinControls Controls
		{ 
			// The controls the host places for this addin. AddinControls looks them up by
			// RefControl as well as by index.
			get; 
		}

		/// <summary>
		/// Initialization of the addin
		/// </summary>
		void Attach();

		/// <summary>
		/// Deinitialisation of the addin
		/// </summary>
		void Detach();

		/// <summary>
		/// Handler of the addins to process messages
		/// </summary>
		void ProcessMessage(AddinMessage aMessage);

		/// <summary>
		/// Determine if addin is attached
		/// </summary>
		bool IsAttached
		{
			// Reports whether Attach has run and Detach has not yet.
			get;
		}
	}

	/// <summary>
	/// Communication between the application and a addin
	/// </summary>
	public interface IAddinCommunicate
	{
		/// <summary>
		/// Called by an addin when a message should be transfered to the
		/// application
		/// </summary>
		void RaiseMessage(AddinMessage message);

		/// <summary>
		/// Called by a addin to add a control to the host application
		/// </summary>
		void AddControl(AddinControl control);

		/// <summary>
		/// Called by a addin to insert a control to the host application
		/// </summary>
		void InsertControl(int index, AddinControl control);

		/// <summary>
		/// Called by an addin to set the state of the control
		/// </summary>
		void SetControlState(AddinControl control);
		
		/// <summary>
		/// Called by an addin to set the state of the control within the configuration as well
		/// </summary>
		/// <remarks>This is the same as calling SetControlState and SaveControlState</remarks>
		void SetAddinControlState(AddinControl control);

		/// <summary>
		/// Called by a addin to remove a control from the host application
		/// </summary>
		/// <remarks>Also removes this control from the addin!</remarks>
		void RemoveControl(AddinControl control);
		
		/// <summary>
		/// Called by a addin to load the state of a control
		/// </summary>
		void LoadControlState(object control);

		/// <summary>
		/// Called by a addin to load the state of a control of another addin
		/// </summary>
		void LoadControlState(IAddin addin, object control);

		/// <summary>
		/// Called by a addin to save the state of a control
		/// </summary>
		void SaveControlState(object control);

		/// <summary>
		/// Called by a addin to save the state of a control of another addin
		/// </summary>
		void SaveControlState(IAddin addin, object control);

		/// <summary>
		/// Translates the captions of all controls using their I18N
		/// </summary>
		void TranslateControl(object control);
		
		/// <summary>
		/// Translates the captions of all controls using their I18N
		/// </summary>
		void TranslateControl(IAddin addin, object control);

		/// <summary>
		/// Translates string using actual GUI language
		/// </summary>
		string TranslateText(string keyword);

		/// <summary>
		/// Translates string using actual GUI language
		/// </summary>
		string TranslateText(IAddin addin, string keyword);

		/// <summary>
		/// Calls a method to set a specific value thats stored inside the addin class
		/// </summary>
		void SetParameter(string parameter, object Value);

		/// <summary>
		/// Calls a method to get a specific value thats stored inside the addin class
		/// </summary>
		object GetParameter(string parameter, object Default);
		
		/// <summary>
		/// Current Vocabulary from the application. This property could be
		/// used to read and write informations near the application values
		/// </summary>
		Vocabulary ActiveVocabulary 
		{
			// Setting this replaces the vocabulary the application itself works on.
			set;
			get;
		}
		
		/// <summary>
		/// Provides access to the internal used addin language
		/// </summary>
		/// <remarks>Setting of this value does not affect the application language
		/// such as application language or LanguageTab</remarks>
		Language ActiveLanguage 
		{
			// Changing this affects only the addins' translation language, not the application's
			// own UI language.
			set;
			get;
		}
		
		/// <summary>
		/// Access to the configuration of the application
		/// </summary>
		Configuration Config
		{
			// A shared Configuration for the host and all addins. Addin settings are separated by
			// addin Name.
			get;
		}

		/// <summary>
		/// Access to the statistics document which have been 
		/// opened lastly
		/// </summary>
		VocabularyData.Statistics LogStatistics
		{
			// The statistics of the most recently opened document; it may change between calls.
			get;
		}

		/// <summary>
		/// Access to the primary status bar for better communication between
		/// the application and the addins.
		/// </summary>
		StatusBar StatusBar
		{
			// The host's own status bar, shared by all addins.
			get;
		}
	}
}
