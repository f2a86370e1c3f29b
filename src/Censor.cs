/*
 * Masks words that match configured slur or swear lists, comparing Porter2 stems so inflected
 * forms also match. An instance's Update fills the shared static stem sets from its lists on first
 * use, or every frame in debug mode, and the static CensorString reads them; until then
 * CensorString returns its input unchanged.
 */
using Porter2Stemmer;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class Censor : MonoBehaviour
{
	/// <summary>
	/// Swear words pass by default; slurs are masked unless allowRacialSlurs is set.
	/// </summary>
	public static bool allowSwearWords = true;
    public static bool allowRacialSlurs = false;
    public List<string> racialSlurs;
    public List<string> swearWords;

    public bool debug;

    /// <summary>
    /// Static, so the sets built by whichever instance initialized them last serve every caller.
    /// </summary>
    static HashSet<string> stemmedRacialSlurs = null;
    static HashSet<string> stemmedSwearWords = null;

    private static IStemmer stemmer = new EnglishPorter2Stemmer();

    private void Initialize()
    {
        stemmedRacialSlurs = new HashSet<string>();
        foreach (string word in racialSlurs)
        {
            stemmedRacialSlurs.Add(stemmer.Stem(word).Value);
        }

        stemmedSwearWords = new HashSet<string>();
        foreach (string word in swearWords)
        {
            stemmedSwearWords.Add(stemmer.Stem(word).Value);
        }
    }

    void Update()
    {
        if (stemmedRacialSlurs == null || debug)
        {
            Initialize();
        }
    }

    public static string CensorString(string input)
    {
        if (input == null || stemmer == null || stemmedRacialSlurs == null || stemmedSwearWords == null)
        {
            return input;
        }

        string censored = string.Empty;

        string[] words = input.Split(' ');

        foreach(string word in words)
        {
            // Each word is normalized before stemming: lowercased, some look-alike characters
            // replaced, then all but letters and digits removed; 'h3llo!' becomes 'helloi'.
            string wordStemmed = word.ToLower();

            wordStemmed = wordStemmed.Replace('!', 'i');
            wordStemmed = wordStemmed.Replace('@', 'a');
            wordStemmed = wordStemmed.Replace('4', 'a');
            wordStemmed = wordStemmed.Replace('3', 'e');

            wordStemmed = Regex.Replace(wordStemmed, "[^a-zA-Z0-9]", string.Empty);

            string wordStemmedAgain = stemmer.Stem(wordStemmed).Value;

            if ((!allowRacialSlurs && stemmedRacialSlurs.Contains(wordStemmedAgain))
               || (!allowSwearWords && stemmedSwearWords.Contains(wordStemmedAgain)))
            {
                // The mask keeps the original word's length and punctuation, turning only letters
                // and digits into '*'.
                string censoredWord = string.Empty;

                foreach (char c in word)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        censoredWord += '*';
                    }
                    else
                    {
                        censoredWord += c;
                    }
                }

                // Every word, masked or not, is followed by a space, so the output ends with a
                // trailing space and runs of spaces are kept.
                censored += censoredWord + " ";
            }
            else
            {
                censored += word + " ";
            }
        }

        return censored;
    }
}
