using Microsoft.Xna.Framework;
using Newtonsoft.Json.Linq;

namespace Lightrealm
{
    public partial class Game1: Game{

        private void DisplayResult(string result)
        {
            var shrekResult = JObject.Parse(result)["text"]?.ToString() ?? string.Empty;

            if (string.IsNullOrEmpty(MostRecentPartyTurnArchitect.Prompt))
            {
                if (shrekResult.StartsWith("I ") || shrekResult.StartsWith("i "))
                {
                    shrekResult = shrekResult.Substring(2);
                }
            }

            if (shrekResult != "")
            {
                // Each addition ends with a space, so successive replies stay separated.
                MostRecentPartyTurnArchitect.Prompt = MostRecentPartyTurnArchitect.Prompt + shrekResult + " ";
            }
        }
    }       // class Game1
}     // namespace Lightrealm
