/*
 * Declares a managed binding to one function in the native PS4Native library.
 */
using System.Runtime.InteropServices;

public class PS4Native
{
	#region Imports

	/// <summary>
	/// The native library loads on first call, not when the class loads.
	/// </summary>
	[DllImport("PS4Native")]
	public static extern void SetSharePlayProhibitionModeControlOnly ();

	#endregion
}
