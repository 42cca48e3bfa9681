/*
 * Named integer constants for menu item flags and a window message code.
 */
namespace PeekFolder
{
	#region Enums
	public enum ItemFlags
	{
		mfString   = 0,
		mfGrayed   = 0x1,
		mfDisabled = 0x2,
		mfChecked  = 0x8,
		mfPopup    = 0x10,
		mfBarBreak = 0x20,
		mfBreak    = 0x40,
		mfByPosition = 0x400,
		/// <summary>
		/// Equals 0 like mfString and mfUnchecked, so OR-ing it changes nothing.
		/// </summary>
		mfByCommand = 0,
		mfSeparator = 0x800,
		mfUnchecked = 0
	}

	public enum WindowMessages
	{
		wmSysCommand   = 0x112
	}
	#endregion
}
