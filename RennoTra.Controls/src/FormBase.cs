using System.Windows.Forms;

namespace RennoTra.Controls
{
	/// <summary>
	/// Common base of the program's forms; it adds nothing to Form.
	/// </summary>
	public class FormBase :
		System.Windows.Forms.Form
	{
	}
}
