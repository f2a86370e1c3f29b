// Stands in for the Porter2Stemmer library (IStemmer, EnglishPorter2Stemmer, StemmedWord) that Censor.cs calls: no stemming rules here, the lower-cased word is its own stem.
namespace Porter2Stemmer
{
    public interface IStemmer
    {
        StemmedWord Stem(string word);
    }

    public struct StemmedWord
    {
        public StemmedWord(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    public class EnglishPorter2Stemmer : IStemmer
    {
        public StemmedWord Stem(string word)
        {
            return new StemmedWord(word == null ? string.Empty : word.ToLowerInvariant());
        }
    }
}
