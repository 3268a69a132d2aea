/*
 * Names three style choices as an enumeration: Default, Hidden and Custom.
 */
using System.Windows.Forms;
using Telsalia.Interface.Conversations;

namespace Telsalia.IO
{
	public enum FCSStyle
	{
		Default,
		Hidden,
		Custom
	}
}
