using Microsoft.Xna.Framework;
using System;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// What hears the player's voice; the file it listens to is named by the
        /// LIGHTREALM_SPEECH_INPUT setting of the environment, which turns SpeechToText on.
        /// </summary>
        private SpeechRecognizer Recognizer;

        partial void RegisterVoice()
        {
            string speechInput = Environment.GetEnvironmentVariable("LIGHTREALM_SPEECH_INPUT");
            SpeechToText = !string.IsNullOrEmpty(speechInput);
            Recognizer = SpeechToText ? new SpeechRecognizer(speechInput) : null;
            EveryFrameUpdates.Add(HearSpeech);
        }

        /// <summary>
        /// On the party's turn, each result the recogniser hears goes into the acting architect's
        /// prompt, and a prompt that holds words runs as a typed command would.
        /// </summary>
        private void HearSpeech()
        {
            if (!SpeechToText || GameState != "partyturn" || StateToSwitchTo != "" || !Recognizer.TryGetResult(out string result))
            {
                return;
            }
            Architect me = MostRecentPartyTurnArchitect;
            DisplayResult(result);
            if (!string.IsNullOrWhiteSpace(me.Prompt))
            {
                string heard = me.Prompt;
                me.Prompt = "";
                RunTypedCommand(me, heard);
            }
        }
    }
}
