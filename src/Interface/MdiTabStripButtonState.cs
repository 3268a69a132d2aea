/*
 * Enumerates four tab button states, numbered 0 to 3, that combine active and hover.
 */
using System.Windows.Forms;

namespace Telsalia.Interface
{
	public enum MdiTabStripButtonState : int
	{
		ActiveHover = 0,
		Active = 1,
		Hover = 2,
		Inactive = 3
	}
}
