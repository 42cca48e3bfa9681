/*
 * Wraps a window's user32 system menu handle so that items can be appended to it. FromForm is the
 * only way to create one, and it turns a missing library, a missing entry point or a zero handle
 * into NoSystemMenuException, so every instance holds a non-zero handle. The Append methods then
 * add a separator, or a string item identified by command id.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PeekFolder
{
	/// <summary>
	/// ウィンドウのシステムメニューに項目を追加するクラス (user32)
	/// </summary>
	public class SystemMenu
	{
		[DllImport("user32.dll")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("user32.dll", EntryPoint="AppendMenu", CharSet=CharSet.Auto)]
		private static extern bool NativeAppendMenu(IntPtr hMenu, ItemFlags uFlags, int uIDNewItem, string lpNewItem);

		private IntPtr m_hMenu;

		private SystemMenu(IntPtr hMenu)
		{
			m_hMenu = hMenu;
		}

		/// <summary>
		/// Throws NoSystemMenuException when the form has no system menu, or there is no user32 to
		/// ask for it.
		/// </summary>
		public static SystemMenu FromForm(Form form)
		{
			IntPtr hMenu;
			try{
				// Passing false returns the window's current menu for changes, rather than
				// resetting it to the default menu.
				hMenu = GetSystemMenu(form.Handle, false);
			}catch(DllNotFoundException){
				throw new NoSystemMenuException();
			}catch(EntryPointNotFoundException){
				throw new NoSystemMenuException();
			}
			if(hMenu == IntPtr.Zero){
				throw new NoSystemMenuException();
			}
			return new SystemMenu(hMenu);
		}

		public void AppendSeparator()
		{
			NativeAppendMenu(m_hMenu, ItemFlags.mfSeparator, 0, null);
		}

		public void AppendMenu(int id, string text)
		{
			NativeAppendMenu(m_hMenu, ItemFlags.mfString | ItemFlags.mfByCommand, id, text);
		}
	}
}
