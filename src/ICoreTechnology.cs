using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    /// <summary>
    ///     Provides an abstraction for core technologies, e.g. PoS taggers and Sentence Boundary detectors
    /// </summary>
    public interface ICoreTechnology
    {
        /// <summary>
        ///     Processes a set of files
        /// </summary>
        /// <param name="filesToProcess">The array of files to process</param>  
        /// <returns>The array of processed text per file</returns>
        string[][] ProcessFiles(FileInfo[] filesToProcess, bool printOutput = false, bool morphTagger = false, bool morphDecomposer=false);

        /// <summary>
        ///     Processes a single file
        /// </summary>
        /// <param name="fileToProcess">The file to process</param>  
        /// <returns>The processed text</returns>
        string[] ProcessFile(FileInfo fileToProcess, bool printOutput = false, bool morphTagger = false, bool morphDecomposer = false);

        /// <summary>
        ///     Processes a certain amount of text
        /// </summary>
        /// <param name="textToProcess">The text to process</param>
        /// <returns>the processed text</returns>
        string[] ProcessString(string textToProcess);

        /// <summary>
        ///     Gets or sets the LanguageInfo
        /// </summary>
        Languages LanguageInfo { get; set; }

        /// <summary>
        ///     Determines if the process should be cancelled after it has advanced
        /// </summary>
        bool Cancelled { get; set; }

        /// <summary>
        ///     The name of the CoreTechnology
        /// </summary>
        string CoreTechNameString { get; }

        /// <summary>
        ///     The write progress event handler
        /// </summary>
        event RunCoreTechEvent WriteProgress;
    }
}
