/*
 * Values follow declaration order from 0, so ReturnsObject is the default, and inserting a member
 * renumbers every member after it.
 */
namespace Telsalia.Scripting
{
	public enum ScriptFunctionReturnType : int
	{
		ReturnsObject,
		ReturnsVoid,
		DoesNotExist,
		ExecutionException,
	}
}
