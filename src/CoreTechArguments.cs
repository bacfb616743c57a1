using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObtaRel.CoreTech.Interface
{
	/// <summary>
	/// Value type, so copies made by assignment or passing are independent; setting a field on a
	/// copy leaves the original unchanged.
	/// </summary>
	public struct CoreTechArguments
	{
		/// <summary>
		/// Holds everything that a CoreTech client has passed in that this interface does not recognise
		/// </summary>
		public string UnknownArguments;
		/// <summary>
		/// If set (E.G. --help, /?), then the CoreTech client has requested to display its usage.
		/// </summary>
		public bool Usage;

		public bool OutputAllFiles;
		/// <summary>
		/// Holds the Language enum for the currently set language
		/// </summary>
		public Languages Language;
		/// <summary>
		/// Holds the CoreTechs enum for the currently set core technology
		/// </summary>
		public CoreTechs CoreTechType;

		/// <summary>
		/// Holds the files that the CoreTech client has passed in via command line arguments
		/// </summary>
		public IEnumerable<string> FilesToProcess;

		/// <summary>
		/// Returns an empty string only when language, technology and at least one file are all set
		/// and no unknown input remains, so callers can test for empty to decide whether to
		/// proceed.
		/// </summary>
		public string MissingArguments()
		{
			StringBuilder missing = new StringBuilder();
			if (this.Language == Languages.NONE)
			{
				missing.AppendLine("\tLanguage");
			}
			if (this.CoreTechType == CoreTechs.NONE)
			{
				missing.AppendLine("\tCore Technology");
			}
			// A null file list counts as missing, the same as an empty one.
			if (FilesToProcess == null || FilesToProcess.Count() == 0)
			{
				missing.AppendLine("\tFile(s) to process");
			}
			// Whitespace-only unknown input is ignored rather than reported.
			if (!string.IsNullOrWhiteSpace(UnknownArguments))
			{
				missing.AppendLine("Unknown argument(s):");
				missing.AppendLine(UnknownArguments);
			}
			return missing.ToString();
		}
	}
}
