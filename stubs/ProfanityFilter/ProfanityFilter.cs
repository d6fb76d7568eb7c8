// Stand-in for the profanity filter library (namespace ProfanityFilter, class ProfanityFilter)
// that censors rude words in chat messages. A small replacement with a short list of its own.
using System.Text.RegularExpressions;

namespace ProfanityFilter
{
    public class ProfanityFilter
    {
        private static readonly string[] words = { "fuck", "shit", "bitch", "bastard", "asshole", "cunt", "dick" };

        private static readonly Regex wordsRegex = new Regex(@"\b(" + string.Join("|", words) + @")\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// Replaces each listed word, in any case and only as a whole word, by censorCharacter
        /// once per letter: "Shit happens" gives "**** happens".
        /// </summary>
        public string CensorString(string sentence, char censorCharacter)
        {
            return wordsRegex.Replace(sentence, match => new string(censorCharacter, match.Length));
        }
    }
}
