using System.IO;

namespace ObtaRel.CoreTech.Interface
{
	/// <summary>
	/// EventArgs for use in the CoreTech* event handlers
	/// </summary>
	public class CoreTechEventArgs : System.EventArgs
	{
		/// <summary>
		/// The name of the file which the event handler is doing something with
		/// </summary>
		public FileInfo CurrentFile;

		/// <summary>
		/// Allows the event recipient to cancel the event should they wish
		/// </summary>
		public bool Cancelled = false;

		/// <summary>
		/// A message sent to the UI
		/// </summary>
		public string Message = string.Empty;

		/// <summary>
		/// Cancelled starts false and Message empty, so a handler that changes neither leaves the
		/// event uncancelled with no text.
		/// </summary>
		public CoreTechEventArgs(FileInfo fi)
		{
			this.CurrentFile = fi;
		}
	}

}
