/*
 * Parses a JSON result string and appends its "text" value to the party turn prompt, each fragment
 * followed by a space.
 */
using Microsoft.Xna.Framework;
using Newtonsoft.Json.Linq;

namespace Lightrealm
{
    public partial class Game1: Game{

        private void DisplayResult(string result)
        {
            // A missing or null "text" gives an empty string, which leaves the prompt unchanged;
            // invalid JSON makes Parse throw.
            var spokenText = JObject.Parse(result)["text"]?.ToString() ?? string.Empty;

            if (string.IsNullOrEmpty(MostRecentPartyTurnArchitect.Prompt))
            {
                if (spokenText.StartsWith("I ") || spokenText.StartsWith("i "))
                {
                    spokenText = spokenText.Substring(2);
                }
            }

            if (spokenText != "")
            {
                // The trailing space separates this fragment from the next one appended.
                MostRecentPartyTurnArchitect.Prompt = MostRecentPartyTurnArchitect.Prompt + spokenText + " ";
            }
        }
    }       // class Game1
}     // namespace Lightrealm
