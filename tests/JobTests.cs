/*
 * Checks each core technology end to end on small isiZulu texts. Most tests go through Jobs.Run,
 * which writes the text to a fresh folder, runs the wrapper for ZU and reads back the named result
 * file. In that file, lines are joined by "|" and tabs shown as "/", so "||" marks the blank line
 * between sentences. Other tests call the stage classes and the command line directly.
 */
using System;
using System.IO;
using Xunit;

namespace ObtaRel.CoreTech.Interface.Tests
{
    public class JobTests
    {
        [Fact]
        public void SentenceSplitsAtFullStopsBeforeCapitalsButNotAfterAbbreviationsOrInitials()
        {
            // One sentence per line, with no break after "Mnu.", "J." or "e.g." or inside the
            // link; the closing ellipsis character stays as it is.
            Assert.Equal("Mnu. J. Zuma ufike e.g. namhlanje.|Inja enkulu iyagijima.|Umfana uyahamba.|"
                + "Bheka http://www.gov.za.|Ngo-2010 (s)he and/or \"nini\" wami\u2026",
                Jobs.Run(CoreTechs.Sentenciser, "SentenceSeparator", Jobs.IsiZulu));
        }

        [Fact]
        public void SentenceSplitsBeforeAQuoteAndNormalisesEnclitics()
        {
            // The quoted sentence becomes its own line with its curly quotes kept, and the curly
            // apostrophe before "n" becomes a plain one.
            Assert.Equal("Umfana uyahamba.|\u201cInja iyagijima.\u201d|Bheka 'n inja.",
                Jobs.Run(CoreTechs.Sentenciser, "SentenceSeparator", "Umfana uyahamba. \u201cInja iyagijima.\u201d Bheka \u2019n inja."));
        }

        [Fact]
        public void TokenKeepsAbbreviationsInitialsDottedWordsAndEllipsesWhole()
        {
            // The ellipsis character comes out as three dots and "and/or" splits around the slash,
            // while "(s)he", "Ngo-2010" and the link stay single tokens.
            Assert.Equal("Mnu.|J.|Zuma|ufike|e.g.|namhlanje|.||Inja|enkulu|iyagijima|.||Umfana|uyahamba|.||"
                + "Bheka|http://www.gov.za|.||Ngo-2010|(s)he|and|/|or|\"|nini|\"|wami|...|",
                Jobs.Run(CoreTechs.Tokeniser, "Tokeniser", Jobs.IsiZulu));
        }

        [Fact]
        public void UposTagsEachTokenAndUnknownWordsWithTheMostFrequentTag()
        {
            // Every token gets a tag, the full stop included.
            Assert.Equal("Umfana/NOUN|uyahamba/VERB|./PUNCT||Ikati/NOUN|iyagijima/VERB|./PUNCT|",
                Jobs.Run(CoreTechs.UPOS, "SimplifiedPOS", "Umfana uyahamba. Ikati iyagijima."));
        }

        [Fact]
        public void XposTagsEachToken()
        {
            Assert.Equal("Inja/N09|enkulu/ADJ09|iyagijima/V|./PUNC|",
                Jobs.Run(CoreTechs.XPOS, "FullPOS", "Inja enkulu iyagijima."));
        }

        [Fact]
        public void LemLemmatisesEachTokenAndLowerCasesUnknownWords()
        {
            // The capitalised "Ikati" comes back as "ikati", while "Abantwana" gets a lemma of a
            // different form.
            Assert.Equal("Abantwana/umntwana|bafunda/funda|Ikati/ikati|./.|",
                Jobs.Run(CoreTechs.LEM, "Lemmatised", "Abantwana bafunda Ikati."));
        }

        [Fact]
        public void MdSplitsWordsIntoTheirMorphemes()
        {
            // The capital stays in the first morpheme, "Aba".
            Assert.Equal("Abantwana/Aba-ntwana|bafunda/ba-funda|izincwadi/izin-cwadi|./.|",
                Jobs.Run(CoreTechs.MD, "MorphDecomposition", "Abantwana bafunda izincwadi."));
        }

        [Fact]
        public void MtTagsEachMorphemeThroughTheLookupList()
        {
            // Each morpheme carries its tag in brackets, the full stop too.
            Assert.Equal("Umfana/Um[NPre1]-fana[NStem]|uyahamba/u[SC1]-ya[Pres]-hamba[VRoot]|./.[Punc]|",
                Jobs.Run(CoreTechs.MT, "MorphAnalysis", "Umfana uyahamba."));
        }

        [Fact]
        public void EachStageReturnsItsResultLinesForAFileNameWithASpace()
        {
            // A file name with a space is part of what is checked.
            FileInfo input = new FileInfo(Jobs.NewInput("Inja iyagijima.", "my input.txt"));

            // ProcessFile returns the result lines, joined here the same way as a result file.
            Assert.Equal("Inja/NOUN|iyagijima/VERB|./PUNCT|", Jobs.Join(new UPOSTagger(Languages.ZU).ProcessFile(input, false, false, false)));
            Assert.Equal("Inja/N09|iyagijima/V|./PUNC|", Jobs.Join(new XPOSTagger(Languages.ZU).ProcessFile(input, false, false, false)));
            Assert.Equal("Inja/inja|iyagijima/gijima|./.|", Jobs.Join(new Lemmatizer(Languages.ZU).ProcessFile(input, false, false, false)));
            Assert.Equal("Inja/In-ja|iyagijima/i-ya-gijima|./.|", Jobs.Join(new MorphDecomposer(Languages.ZU).ProcessFile(input, false, false, false)));
            Assert.Equal("Inja/In[NPre9]-ja[NStem]|iyagijima/i[SC9]-ya[Pres]-gijima[VRoot]|./.[Punc]|", Jobs.Join(new MorphTagging(Languages.ZU).ProcessFile(input, false, false, false)));
            // No stage may leave files in the program's Temp folder.
            Assert.Empty(Directory.GetFiles("./Temp"));
        }

        [Theory]
        [InlineData(CoreTechs.UPOS, "SimplifiedPOS", "Inja/NOUN|iyagijima/VERB|./PUNCT|")]
        [InlineData(CoreTechs.XPOS, "FullPOS", "Inja/N09|iyagijima/V|./PUNC|")]
        [InlineData(CoreTechs.MT, "MorphAnalysis", "Inja/In[NPre9]-ja[NStem]|iyagijima/i[SC9]-ya[Pres]-gijima[VRoot]|./.[Punc]|")]
        public void OutputAllFilesReadsTheStagesFilesBesideTheInput(CoreTechs coreTech, string resultName, string expected)
        {
            // With OutputAllFiles set, the result file matches that of a plain run.
            Assert.Equal(expected, Jobs.Run(coreTech, resultName, "Inja iyagijima.", true));
        }

        [Fact]
        public void CommandLineRunsEachOfSeveralFiles()
        {
            // The relative names below, and the result files, resolve against the working
            // directory.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText("a.txt", "Inja enkulu iyagijima. Umfana uyahamba.");
            File.WriteAllText("b.txt", "Abantwana bafunda izincwadi namhlanje.");

            // Several inputs go in one -i value separated by ";", and each gets its own result
            // file named after the job, the language and the input.
            new RunCMDCore(new[] { "-i", "a.txt;b.txt", "-l", "ZU", "-c", "upos" }).Run();

            Assert.Equal("Inja/NOUN|enkulu/ADJ|iyagijima/VERB|./PUNCT||Umfana/NOUN|uyahamba/VERB|./PUNCT|", Jobs.Read("SimplifiedPOS.ZU.a.txt"));
            Assert.Equal("Abantwana/NOUN|bafunda/VERB|izincwadi/NOUN|namhlanje/ADV|./PUNCT|", Jobs.Read("SimplifiedPOS.ZU.b.txt"));
            // These files are removed only when the asserts pass.
            foreach (string file in new[] { "a.txt", "b.txt", "SimplifiedPOS.ZU.a.txt", "SimplifiedPOS.ZU.b.txt" })
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CommandLineReportsUnknownAndMissingArguments()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured so the messages can be read, and it is restored in the
            // finally block even if Run throws.
            Console.SetOut(output);
            try
            {
                new RunCMDCore(new[] { "-x", "foo" }).Run();
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("\tLanguage", output.ToString());
            Assert.Contains("\tCore Technology", output.ToString());
            Assert.Contains("\tFile(s) to process", output.ToString());
            // The unknown option is reported without its dash.
            Assert.Contains("Unknown argument(s):" + Environment.NewLine + "x", output.ToString());
        }
    }
}
