/*
 * Splits text into sentences. ProcessFile feeds each non-blank line of a file to ProcessString.
 * ProcessString normalises apostrophes, splits the line on whitespace and rejoins the tokens with
 * single spaces. It closes a sentence after a token ending in final punctuation when the next
 * token starts with a capital, the token is not a run of single-character initials, and its
 * stripped form is not a known abbreviation. Text left at the end of a line becomes a sentence
 * even without closing punctuation, so sentences never span lines. The collected sentences are
 * written to a file and returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ObtaRel.CoreTech.Interface
{
  public class ConjunctiveSentenciser : ISentenceSeparator
  {
    private bool m_fIsCancelled = false;
    private ILanguageInfo m_languageInfo;

    /// <summary>
    /// Replaces a curly quote or backtick with ' before n, k, s, t or e plus whitespace, when it
    /// starts the text, follows whitespace and an optional word, or follows an opening bracket or
    /// quote.
    /// </summary>
    private string m_normaliseEnclitic = @"(^|\s+(?:\w+)?|[\[{(<\""”“`’])[’`]([nkste]\s+)";
    /// <summary>
    /// Replaces a curly quote or backtick between word characters with ', e.g. "ma`s" becomes
    /// "ma's".
    /// </summary>
    private string m_normaliseDimin = @"(\w+)[’`](\w+)";
    /// <summary>
    /// True when a token ends in ., …, ! or ?, optionally followed by one closing bracket or quote
    /// or by two or more dots.
    /// </summary>
    private string m_testFinalPunct = @"[….!?]([\]}\)>\""”“]|\.{2,})?$";
    /// <summary>
    /// Runs of digits or i/I, each closed by a dot, such as "2." or "iii.".
    /// </summary>
    private string m_testDigit = @"^((\d|i|I)+\.)+$";
    /// <summary>
    /// A sentence may start with a capital after any lowercase prefix, e.g. "uJohn", or with a
    /// closing bracket or quote.
    /// </summary>
    private string m_testInitCap = @"^([a-z]*[A-Z]|[\]}\)>\""”“`’'])";
    /// <summary>
    /// Single letters or digits, each followed by a dot, e.g. "J.R."; such tokens never end a
    /// sentence in mid-line.
    /// </summary>
    private string m_testInitials = @"^([\p{L}\p{N}]\.)+$";
    private string m_replacePunctStart = @"^[…!?,:;{}\[\]()<>\/\""”“'`’]+";
    private string m_replacePunctEnd = @"[…!?,:;{}\[\]()<>\/\""”“'`’]+$";
    private string m_splitTokens = @"[\s]+";

    public ConjunctiveSentenciser(ILanguageInfo langInfo, Languages lang)
    {
      LanguageInfo = lang;
      m_languageInfo = langInfo;
    }

    public string[][] ProcessFiles(FileInfo[] filesToSentenceSep, bool printOutput, bool morphTagger, bool morphDecomposer)
    {
      if(filesToSentenceSep == null || filesToSentenceSep.Length == 0)
      {
        throw new ArgumentException("Must specify one or more files to tokenise");
      }
      string[][] sentences = new string[filesToSentenceSep.Length][];
      for(int i = 0; i < filesToSentenceSep.Length; i++)
      {
        // A cancel after any file discards the results of all files.
        sentences[i] = ProcessFile(filesToSentenceSep[i], printOutput, morphTagger, morphDecomposer);
        if(Cancelled)
        {
          return new string[0][];
        }
      }
      return sentences.ToArray();
    }

    public string[] ProcessFile(FileInfo fileToProcess, bool printOutput, bool morphTagger, bool morphDecomposer)
    {
      if(fileToProcess == null)
      {
        throw new ArgumentException("Must specify one or more files to tokenise");
      }
      // A missing file yields no sentences rather than an exception.
      if(!File.Exists(fileToProcess.FullName))
      {
        return new string[0];
      }

      List<string> sentences = new List<string>();
      if (WriteProgress != null)
      {
        CoreTechEventArgs args = new CoreTechEventArgs(fileToProcess);
        args.Message = "Running sentence separator: " + fileToProcess.FullName + Environment.NewLine;
        WriteProgress(this, args);
      }
      using(StreamReader reader = new StreamReader(fileToProcess.FullName))
      {
        string curr_line;
        while((curr_line = reader.ReadLine()) != null)
        {
          // Blank lines are skipped, so they never add the empty sentence that ProcessString
          // returns for whitespace.
          if(!string.IsNullOrWhiteSpace(curr_line))
          {
            sentences.AddRange(ProcessString(curr_line));
          } 
          if(Cancelled)
          {
            return new string[0];
          }
        }
      }

      if(!Cancelled)
      {
        if (printOutput)
        {
          // With printOutput set, the file goes beside the input as
          // "SentenceSeparator.<language>.<input name>"; otherwise it goes under ./Temp.
          string outPath = Path.Combine(fileToProcess.DirectoryName, CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name);
          SharedUtils.PrintTokensToFile(sentences, new FileInfo(outPath), true);
        }
        else
        {
          string outPath = Path.Combine("./Temp", CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToProcess.Name);
          SharedUtils.PrintTokensToFile(sentences, new FileInfo(outPath), true);
        }
      }

      return sentences.ToArray();
    }

    public string[] ProcessString(string textToSplit)
    {
      if(string.IsNullOrWhiteSpace(textToSplit))
      {
        // Whitespace input gives one empty sentence, not an empty array.
        return new string[] { "" };
      }
      textToSplit = normaliseText(textToSplit);
      if(Cancelled)
      {
        return new string[0];
      }
      string[] tokens = tokeniseText(textToSplit);
      if(Cancelled)
      {
        return new string[0];
      }

      List<string> sentences = new List<string>();
      StringBuilder currSentence = new StringBuilder();
      for (int i = 0; i < tokens.Length; i++)
      {
        if(Cancelled)
        {
          return new string[0];
        }
        string currToken = tokens[i];
        string nextToken = i + 1 < tokens.Length ? tokens[i + 1] : "";
        if (currSentence.Length > 0)
        {
          currSentence.Append(" ");
        }
        currSentence.Append(currToken);
        if (i + 1 == tokens.Length)
        {
          // At the last token, the sentence is closed here only on final punctuation. A lone
          // numbering token such as "1." is skipped here but still flushed by the check after the
          // loop.
          if(SharedUtils.MatchRegex(m_testFinalPunct, currToken).Success && (i != 0 || !SharedUtils.MatchRegex(m_testDigit, currToken).Success))
          {
            sentences.Add(currSentence.ToString().Trim());
            currSentence = new StringBuilder();
          }
        }
        else if (SharedUtils.MatchRegex(m_testFinalPunct, currToken).Success)
        {
          if (nextToken == Environment.NewLine)
          {
            sentences.Add(currSentence.ToString().Trim());
            currSentence = new StringBuilder();
          }
          else if (!SharedUtils.MatchRegex(m_testInitials, currToken).Success && SharedUtils.MatchRegex(m_testInitCap, nextToken).Success)
          {
            // Leading and trailing brackets, quotes, slashes and similar marks are stripped before
            // the abbreviation lookup; dots are kept, so "(Dr." is looked up as "Dr.".
            string strippedToken = SharedUtils.ReplaceRegex(m_replacePunctStart, currToken, string.Empty);
            strippedToken = SharedUtils.ReplaceRegex(m_replacePunctEnd, strippedToken, string.Empty);
            if (!string.IsNullOrWhiteSpace(strippedToken) && !m_languageInfo.isAbbreviation(strippedToken))
            {
              // In "iii. The end." the first token ends in a dot and is followed by a capital.
              // Unless it is listed as an abbreviation, it still does not close a sentence,
              // because it is the first token and matches the numbering pattern.
              if(i != 0 || !SharedUtils.MatchRegex(m_testDigit, currToken).Success)
              {
                sentences.Add(currSentence.ToString().Trim());
                currSentence = new StringBuilder();
              }
            }
          }
        }
      }
      if(currSentence.Length > 0)
      {
        sentences.Add(currSentence.ToString().Trim());
      }
      return sentences.ToArray();
    }

    public bool IsAbbreviation(string token)
    {
      return m_languageInfo.isAbbreviation(token);
    }


    private string normaliseText(string text)
    {
      if(string.IsNullOrWhiteSpace(text))
      {
        return string.Empty;
      }
      string outText = text;
      // Repeated until nothing matches, because one replacement can consume the whitespace that
      // the next match needs as its prefix; each pass removes at least one curly quote or
      // backtick, so the loop ends.
      while(SharedUtils.MatchRegex(m_normaliseEnclitic, outText).Success)
      {
        outText = SharedUtils.ReplaceRegex(m_normaliseEnclitic, outText, "$1'$2");
      }
      // Also repeated: in "a’b’c" the first pass consumes "b", so the second quote is replaced on
      // the next pass.
      while (SharedUtils.MatchRegex(m_normaliseDimin, outText).Success)
      {
        outText = SharedUtils.ReplaceRegex(m_normaliseDimin, outText, "$1'$2");
      }
      return outText;
    }

    private string[] tokeniseText(string text)
    {
      if(string.IsNullOrWhiteSpace(text))
      {
        return new string[0];
      }
      return SharedUtils.SplitRegex(m_splitTokens, text);
    }

    public event RunCoreTechEvent WriteProgress;

    public string CoreTechNameString
    {
      get { return "SentenceSeparator"; }
    }

    public Languages LanguageInfo
    {
      get;
      set;
    }

    public CoreTechs TechType
    {
      get { return CoreTechs.Sentenciser; }
    }

    /// <summary>
    /// While this flag is true, the processing methods return empty results; set it back to false
    /// to reuse the instance.
    /// </summary>
    public bool Cancelled
    {
      get
      {
        return m_fIsCancelled;
      }
      set
      {
        m_fIsCancelled = value;
      }
    }
  }

}
