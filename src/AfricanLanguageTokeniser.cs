/*
 * Turns text into a flat token array. Each file or string is first split into sentence lines by
 * the injected sentence separator. Each line is then cleaned of typographic variants and split on
 * whitespace, and leading and trailing punctuation is peeled off into separate tokens. An
 * Environment.NewLine token follows every line. A second pass, finaliseTokenisation, decides for
 * each token still ending in a dot whether the dot stays attached or becomes its own token, using
 * the separator's abbreviation lookup and the newline markers. Cancellation is shared with the
 * separator and checked between lines and tokens; once set, the methods return empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ObtaRel.CoreTech.Interface
{

  public class AfricanLanguageTokeniser : ICoreTechnology
  {
    /// <summary>
    /// Local cancel flag; Cancelled also reports the separator's flag, so a cancel on either side
    /// stops a run.
    /// </summary>
    private bool m_fIsCancelled = false;
    /// <summary>
    /// Set once in the constructor, which rejects null; supplies sentence splitting and the
    /// abbreviation lookup.
    /// </summary>
    private ISentenceSeparator m_sentenceSeparator;

    /// <summary>
    /// Matches a whole token made of one or more runs of letters or digits, each followed by a dot,
    /// e.g. "U.S." or "etc."; a string without a trailing dot never matches.
    /// </summary>
    private Regex m_testInitials = new Regex(@"^([\p{L}\p{N}]+\.)+$");
    private Regex m_splitSpace = new Regex(@"\s+");
    /// <summary>
    /// Applied in order to every line before splitting: curly quotes and backticks become ', curly
    /// double quotes become ", the ellipsis character becomes three dots, en and em dashes and soft
    /// hyphens become -, and ŉ becomes 'n.
    /// </summary>
    private KeyValuePair<Regex, string>[] m_replaceRegexes = new KeyValuePair<Regex, string>[] {
      new KeyValuePair<Regex, string>(new Regex(@"[’‘`]"), "'"),
      new KeyValuePair<Regex, string>(new Regex(@"[”“]"), "\""),
      new KeyValuePair<Regex, string>(new Regex(@"…"), "..."),
      new KeyValuePair<Regex, string>(new Regex("[–—\u00AD]"), "-"),
      new KeyValuePair<Regex, string>(new Regex(@"ŉ"), "'n") };

    public AfricanLanguageTokeniser(ISentenceSeparator sentenceSeparator)
    {
      if(sentenceSeparator == null)
      {
        throw new ArgumentNullException();
      }
      this.m_sentenceSeparator = sentenceSeparator;
      // Progress messages raised by the separator are re-raised through this object's
      // WriteProgress, so a caller needs only one subscription.
      m_sentenceSeparator.WriteProgress += new RunCoreTechEvent(m_sentenceSeparator_WriteProgress);
      // The tokeniser takes the separator's language, which also goes into its output file names.
      this.LanguageInfo = sentenceSeparator.LanguageInfo;
    }

    /// <summary>
    /// Characters treated as punctuation when peeling tokens; the brackets are escaped because this
    /// string is pasted inside regex character classes below.
    /// </summary>
    private const string c_punctChars = "…!?,:;'.{}\\[\\]()<>\"";
    private const string c_isPunct = @"[" + c_punctChars + @"]";
    private const string c_not_punct = @"[^" + c_punctChars + @"]";
    /// <summary>
    /// Captures one leading punctuation character and a non-empty rest, so a token made of a single
    /// punctuation character never matches.
    /// </summary>
    private const string c_punctStart = @"^([" + c_punctChars + @"])(.+)$";
    private const string c_punctEnd = @"^(.+)([" + c_punctChars + @"])$";
    /// <summary>
    /// Matches slash-joined alternatives with two or three parts, each of which may contain one
    /// inner dot, e.g. "and/or" or "a/b/c".
    /// </summary>
    private const string c_and_or = @"[^" + c_punctChars + @"]+(\.[^" + c_punctChars + @"]+)?\.?\/[^" + c_punctChars + @"]+(\.[^" + c_punctChars + @"]+)?\.?(\/[^" + c_punctChars + @"]+(\.[^" + c_punctChars + @"]+)?)?\.?$";
    private const string c_fsStart = @"^[.]";
    private const string c_fsEnd = @"[.]$";

    /// <summary>
    /// Processes all the files that are given as parameter
    /// </summary>
    /// <param name="filesToTokenise">Array of files to tokenise</param>
    /// <param name="printOutput">True: Generate tokenised files</param>
    public string[][] ProcessFiles(FileInfo[] filesToTokenise, bool printOutput, bool morphTagger, bool morphDecomposer)
    {
      if(filesToTokenise == null || filesToTokenise.Length == 0)
      {
        throw new ArgumentException("Must specify one or more files to tokenise");
      }
      // A file that does not exist is skipped and leaves a null entry, which finaliseTokenisation
      // turns into an empty array.
      string[][] tokens = new string[filesToTokenise.Length][];
      for(int i = 0; i < filesToTokenise.Length; i++)
      {
        Console.WriteLine("Tokenising: {0}", filesToTokenise[i].FullName);
        if(File.Exists(filesToTokenise[i].FullName))
        {
          tokens[i] = ProcessFile(filesToTokenise[i], printOutput, morphTagger, morphDecomposer);
          if(Cancelled)
          {
            return new string[0][];
          }
        }
      }
      // Runs the finalising pass again over every file's tokens, which ProcessFile has already
      // finalised once.
      for(int i = 0; i < tokens.Length; i++)
      {
        tokens[i] = finaliseTokenisation(tokens[i]);
        if(Cancelled)
        {
          return new string[0][];
        }
      }
      return tokens;
    }

    /// <summary>
    /// Processes the file that is given as parameter
    /// </summary>
    /// <param name="fileToTokenise">File to tokenise</param>
    /// <param name="printOutput">True: Generate tokenised files</param>
    public string[] ProcessFile(FileInfo fileToTokenise, bool printOutput, bool morphTagger, bool morphDecomposer)
    {
      // A missing file raises the same exception as a null one.
      if(fileToTokenise == null || !fileToTokenise.Exists)
      {
        throw new ArgumentException("Must specify one or more files to tokenise");
      }
      if (WriteProgress != null)
      {
        CoreTechEventArgs args = new CoreTechEventArgs(fileToTokenise);
        args.Message = "Running tokeniser: " + fileToTokenise.FullName + Environment.NewLine;
        WriteProgress(this, args);
      }
      List<string> tokenisedWords = new List<string>();
      if(m_sentenceSeparator != null)
      {
        // Each element the separator returns is treated as one sentence line; the separator writes
        // its own output file during this call.
        string[] annotSoure = m_sentenceSeparator.ProcessFile(fileToTokenise, printOutput, false, false);

        foreach(string currLineToTokenise in annotSoure)
        {
          if(!string.IsNullOrWhiteSpace(currLineToTokenise))
            tokenisedWords.AddRange(processInitialTokenisation(currLineToTokenise));
          // A newline token is added after every line, even a blank one, and marks a sentence end
          // for the dot rules in the finalising pass.
          tokenisedWords.Add(Environment.NewLine);
          if(Cancelled)
          {
            // Cancelling mid-file drops everything gathered so far, and no output file is written.
            return new string[0];
          }
        }
      }
      else
      {
        using(StreamReader reader = new StreamReader(fileToTokenise.FullName))
        {
          string currLineToTokenise;
          while((currLineToTokenise = reader.ReadLine()) != null)
          {
            if(!string.IsNullOrWhiteSpace(currLineToTokenise))
              tokenisedWords.AddRange(processInitialTokenisation(currLineToTokenise));
            tokenisedWords.Add(Environment.NewLine);
            if(Cancelled)
            {
              return new string[0];
            }
          }
        }
      }
      string[] tokens = finaliseTokenisation(tokenisedWords.ToArray());
      if(!Cancelled)
      {
        if (printOutput)
        {
          // With printOutput set, the output goes beside the input as "Tokeniser.<language>.<input
          // name>"; otherwise it goes under ./Temp, relative to the working directory.
          string outPath = Path.Combine(fileToTokenise.DirectoryName, CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToTokenise.Name);
          SharedUtils.PrintTokensToFile(tokens, new FileInfo(outPath), true);
        }
        else
        {
          string outPath = Path.Combine("./Temp", CoreTechNameString + "." + LanguageInfo.ToString() + "." + fileToTokenise.Name);
          SharedUtils.PrintTokensToFile(tokens, new FileInfo(outPath), true);
        }
      }
      return tokens;
    }

    /// <summary>
    /// Processes a specified string
    /// </summary>
    public string[] ProcessString(string textToTokenise)
    {
      // Null, empty or whitespace input gives an empty array without calling the separator.
      if(string.IsNullOrWhiteSpace(textToTokenise))
      {
        return new string[0];
      }
      List<string> tokenisedWords = new List<string>();
      foreach (string currLineToTokenise in m_sentenceSeparator.ProcessString(textToTokenise))
      {
        tokenisedWords.AddRange(processInitialTokenisation(currLineToTokenise));
        tokenisedWords.Add(Environment.NewLine);
      }
      return finaliseTokenisation(tokenisedWords.ToArray());
    }

    public string CoreTechNameString
    {
      get { return "Tokeniser"; }
    }

    public Languages LanguageInfo
    {
      get;
      set;
    }

    public bool Cancelled
    {
      get
      {
        // True if either this tokeniser or its separator has been cancelled.
        return (m_sentenceSeparator != null) ? m_fIsCancelled || m_sentenceSeparator.Cancelled : m_fIsCancelled;
      }
      set
      {
        // Setting the flag pushes the same value to the separator, so clearing it here also clears
        // the separator's flag.
        m_fIsCancelled = value;
        if (m_sentenceSeparator != null)
          m_sentenceSeparator.Cancelled = m_fIsCancelled;
      }
    }

    public event RunCoreTechEvent WriteProgress;
    private void m_sentenceSeparator_WriteProgress(object sender, CoreTechEventArgs e)
    {
      if (WriteProgress != null) WriteProgress(sender, e);
    }

    /// <summary>
    /// Tokenises one line. After the replacement regexes and a whitespace split, each piece has its
    /// leading punctuation emitted as tokens before it and its trailing punctuation collected in
    /// postAppend after it, so "(hello)" yields "(", "hello", ")".
    /// </summary>
    private string[] processInitialTokenisation(string textToTokenise)
    {
      List<String> result = new List<string>();
      // Clean string from unwanted characters and search and replace patterns where desired
      foreach (KeyValuePair<Regex, string> pair in m_replaceRegexes)
      {
        if (pair.Key.Match(textToTokenise).Success)
        {
          textToTokenise = pair.Key.Replace(textToTokenise, pair.Value);
        }
      }

      // Split string by whitespace;
      string[] split = m_splitSpace.Split(textToTokenise);

      // Process every split
      for (int i = 0; i < split.Length; i++)
      {
        string s = split[i];
        // A cancel discards the whole line, not only the pieces still to come.
        if (Cancelled)
        {
          return new string[0];
        }
        if (string.IsNullOrWhiteSpace(s))
        {
          continue;
        }

        //process next word
        string word = s;
        // Trailing punctuation is peeled from the outside in, so each piece is inserted at index 0
        // to keep the original order: "hi)." peels "." and then ")", and the line gets "hi", ")",
        // ".".
        List<String> postAppend = new List<string>(16);
        
        if (word.Equals("..."))
        {
          result.Add(word);
          continue;
        }

        // A word before "..." splits into that word then "...", e.g. "a..." to "a", "...".
        Match m = SharedUtils.MatchRegex(@"^([^…!?,:;'.{}\[\]()<>""]+)([.]{3})$", word);
        if (m.Success)
        {
          postAppend.Insert(0, m.Groups[2].Value);
          word = m.Groups[1].Value;
        }
        //clean left side
        m = SharedUtils.MatchRegex(c_punctStart, word);
        while (m.Success)
        {
          string p = m.Groups[1].Value, s2 = m.Groups[2].Value;
          // Picks the closing partner for the leading character: ( pairs with ), while " and '
          // pair with themselves. Any other character gets a space, which no whitespace-split
          // piece can contain, so the look-ahead below fails.
          char close = SharedUtils.MatchRegex(@"[(]", p).Success ? ')' : SharedUtils.MatchRegex("[\"]", p).Success ? '"' : SharedUtils.MatchRegex(@"[']", p).Success ? '\'' : ' ';
          // Looks ahead for the closing partner followed by more text. For "(a)b" the tail after
          // ")" is "b", which holds a non-punctuation character, so the loop stops and "(a)b"
          // stays whole.
          m = SharedUtils.MatchRegex(@"^[^" + p + @"]*[^…!?,:;'.{}\[\]()<>""][^" + p + @"]*[" + close + @"](.+)$", s2);
          if (m.Success)//look ahead for closing chars
          {
            if (SharedUtils.MatchRegex(c_not_punct, m.Groups[1].Value).Success)//if closing pair found switch role from word open to part close
            {
              break;
            }
          }
          else// no closing pair found
          {
            // When no partner is found, a leading ' before a lone n, k, t or s stays attached, so
            // "'n" remains one token; a leading dot stays when any non-punctuation character
            // follows it.
            if ((string.CompareOrdinal(p, @"'") == 0 && SharedUtils.MatchRegex(@"^[nkts]$", s2).Success) ||
              (string.CompareOrdinal(p, ".") == 0 && SharedUtils.MatchRegex(c_not_punct, s2).Success))// exceptions  for "'" and "."
            {
              break; //exception to ignore "'n", "'k", "'t" and "'s"
            }
          }
          // Otherwise the leading character becomes its own token, and peeling continues on the
          // rest.
          result.Add(p);
          word = s2;
          m = SharedUtils.MatchRegex(c_punctStart, word);
        }
        //clean right side
        m = SharedUtils.MatchRegex(c_punctEnd, word);
        while (m.Success)
        {
          string p = m.Groups[1].Value, s2 = m.Groups[2].Value;
          // Mirror of the left side: picks the opening partner for the trailing character, or a
          // space when it has none.
          char open = SharedUtils.MatchRegex(@"[)]", s2).Success ? '(' : SharedUtils.MatchRegex("[\"]", s2).Success ? '"' : SharedUtils.MatchRegex(@"[']", s2).Success ? '\'' : ' ';
          m = SharedUtils.MatchRegex(@"^(.+)[" + open + @"][^" + s2 + @"]*[^…!?,:;'.{}\[\]()<>""][^" + s2 + @"]*$", p); //look backward for opening chars
          // If the opening partner appears earlier with a non-punctuation character before it, the
          // trailing character belongs inside the word, and peeling stops.
          if (m.Success && SharedUtils.MatchRegex(c_not_punct, m.Groups[1].Value).Success)
          {
            break;
          }
          if (string.CompareOrdinal(s2, @".") == 0 && SharedUtils.MatchRegex(@"[^…!?,:;'.{}\[\]()<>""]$", p).Success)//word ends with "." (but no opening chars)
          {
            // A final dot stays attached when the remainder is "..", when the whole piece is a
            // known abbreviation, or when only one character precedes the dot.
            if (string.CompareOrdinal(p, @"..") == 0 || m_sentenceSeparator.IsAbbreviation(word) || p.Length == 1)
            {
              break;// avoid adding the "." to the token p processing of abbr. and ENUM-chars 
            }
            if (m_testInitials.IsMatch(p))//the word is a series of initials preceding the final "."
            {
              break;
            }
            if ((i + 1 == split.Length) || (((i + 1) < split.Length) && (split[i + 1] == Environment.NewLine)))//if word of end of string or next is end of line
            {
              word = p;
              postAppend.Insert(0, s2);
              break;
            }
            if (p.Length == 1 && Char.IsUpper(p[0]))//word is just a single initial with a "."
            {
              break;
            }
            if (SharedUtils.MatchRegex("\\p{L}\\.\\p{L}", p).Success)
            {
              if (!SharedUtils.MatchRegex(@"^[\w]+:\/\/[\w._-]+$", p).Success &&
                !SharedUtils.MatchRegex(@"^[\w._-]+@[\w._-]+$", p).Success)
              {
                break;
              }
              else
              {
                word = p;
                postAppend.Insert(0, s2);
                break;
              }
            }
            else if (p == Environment.NewLine)
            {
              word = @"";
              break;
            }
            else
            {
              // Any other word loses its final dot, e.g. "house." in mid-line becomes "house"
              // followed by ".".
              word = p;
              postAppend.Insert(0, s2);
              break;
            }
          }
          // Trailing punctuation other than a dot, or a dot that follows another punctuation
          // character, is always split off, and peeling repeats.
          postAppend.Insert(0, s2);
          word = p;
          m = SharedUtils.MatchRegex(c_punctEnd, word);
        }
        // The remaining core goes through the slash split, and the peeled trailing pieces follow
        // it.
        result.AddRange(tokensToAdd(word));
        result.AddRange(postAppend);
      }
      return result.ToArray();
    }

    /// <summary>
    /// Second pass over a token stream that includes newline markers. Each token ending in "." is
    /// either kept whole or split into the word and "."; every other token, including the markers,
    /// is copied unchanged.
    /// </summary>
    private string[] finaliseTokenisation(string[] tokens)
    {
      if(tokens == null || tokens.Length < 1)
      {
        return new string[0];
      }
      List<String> tokens_out = new List<string>(tokens.Length);
      for(int i = 0; i < tokens.Length; i++)
      {
        if(Cancelled)
        {
          return new string[0];
        }

        string tok_out = tokens[i];
        if(tok_out.EndsWith("."))
        {
          string word = tok_out.Remove(tok_out.Length - 1);


          // Kept whole: a token whose part before the final dot is "..", a known abbreviation
          // (looked up with its dot), or a lone "." token.
          if(string.CompareOrdinal(word, @"..") == 0 || m_sentenceSeparator.IsAbbreviation(tok_out) || tok_out.Length == 1)
          {
            tokens_out.Add(tok_out);
          }
          else if(m_testInitials.IsMatch(tok_out))//the word is a series of initials preceding the final "."
          {
            tokens_out.Add(tok_out);
          }
          else if((i + 1 == tokens.Length) || (((i + 1) < tokens.Length) && (tokens[i + 1] == Environment.NewLine)))//if word of end of string or next is end of line
          {
            tokens_out.Add(word);
            tokens_out.Add(@".");
          }
          else if(word.Length == 1 && Char.IsUpper(word[0]))//word is just a single initial with a "."
          {
            tokens_out.Add(tok_out);
          }
          else if(SharedUtils.MatchRegex(@"\p{L}\.\p{L}", word).Success)
          {
            if(!SharedUtils.MatchRegex(@"^[\w]+:\/\/[\w._-]+$", word).Success &&
                !SharedUtils.MatchRegex(@"^[\w._-]+@[\w._-]+$", word).Success)
            {
              tokens_out.Add(tok_out);
            }
            else
            {
              tokens_out.Add(word);
              tokens_out.Add(@".");
            }
          }
          else if(tok_out == Environment.NewLine)
          {
            tokens_out.Add(string.Empty);
            continue;
          }
          else
          {
            // All remaining cases split off the dot, e.g. "5%." becomes "5%" and ".".
            tokens_out.Add(word);
            tokens_out.Add(@".");
          }
        }
        else
        {
          tokens_out.Add(tok_out);
        }
      }
      return tokens_out.ToArray();
    }

    /// <summary>
    /// Perform internal punctuation split (recursive search for word splits)
    /// </summary>
    private string[] tokensToAdd(string wordStringToAdd)
    {
      List<string> tkns = new List<string>(16);
      if (!string.IsNullOrWhiteSpace(wordStringToAdd))
      {
        // Slash-joined alternatives are split into their parts with "/" tokens between them, e.g.
        // "and/or" becomes "and", "/", "or"; "t/a" in any letter case is kept whole.
        if (SharedUtils.MatchRegex("^(" + c_and_or + ")+\\.?$", wordStringToAdd).Success &&
          string.CompareOrdinal(wordStringToAdd.ToLowerInvariant(), @"t/a") != 0)
        {
          // RemoveEmptyEntries drops the empty part a doubled slash would produce, so no empty
          // token is added.
          string[] words = wordStringToAdd.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
          for (int i = 0; i < words.Length; i++)
          {
            tkns.Add(words[i]);
            if (i + 1 < words.Length)
            {
              tkns.Add(@"/");
            }
          }
        }
        else
        {
          tkns.Add(wordStringToAdd);
        }
      }
      return tkns.ToArray();
    }

    private string lcFirst(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        return text;
      }
      StringBuilder sb = new StringBuilder();
      sb.Append(char.ToLowerInvariant(text[0]));
      sb.Append(text.Substring(1));
      return sb.ToString();
    }

  }

}
