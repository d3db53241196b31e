/*
 * Runs the game's frame loop. Initialize loads the saved options, sizes the window, builds the key
 * and colour tables, and then calls each Register method to fill the static tables of button
 * actions and per-state update and draw callbacks. Each Update reads input and maps the mouse into
 * the 2560x1440 layout. It then advances any pending state switch, runs a clicked button's action,
 * runs the current state's update and the every-frame updates, plays the queued sounds and fades
 * the music. Draw renders the state, the overlays, the active buttons, the switch cover and the
 * cursor in one sprite batch scaled by scaleMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// What a click on each button does, and the work and drawing of each game state. Each
        /// part of the game fills these when the game starts (Initialize).
        /// </summary>
        public static Dictionary<Button, Action> ButtonActions = new();
        /// <summary>
        /// Keyed by GameState; a state with no entry runs no work of its own and draws only the
        /// overlays and buttons.
        /// </summary>
        public static Dictionary<string, Action> StateUpdates = new();
        public static Dictionary<string, Action> StateDraws = new();

        /// <summary>
        /// Work done every frame whatever the state, and what is drawn over every state's screen
        /// (before the buttons).
        /// </summary>
        public static List<Action> EveryFrameUpdates = new();
        public static List<Action> OverlayDraws = new();

        /// <summary>
        /// The 2560x1440 layout the screens are drawn for, scaled to the back buffer, and the mouse
        /// position in that layout.
        /// </summary>
        public static Matrix scaleMatrix = Matrix.Identity;
        /// <summary>
        /// Refreshed at the start of every Update; for example, on a 1280x720 viewport the mouse at
        /// (640, 360) becomes (1280, 720).
        /// </summary>
        public static Point ScaledMouse;
        /// <summary>
        /// Created in Initialize; Update copies the scale matrix and scaled mouse into it every
        /// frame.
        /// </summary>
        private ScreenDrawer Drawer;

        // The music slider's track, and the sound slider's track 90 pixels below it.
        private const int SliderMinX = 896, SliderMaxX = 1664, MusicSliderY = 704, SoundSliderY = 794;
        /// <summary>
        /// MaxAutosaveAgeButton steps through these in order and wraps; a loaded value not in the
        /// list gives IndexOf -1, so the next click picks 1.
        /// </summary>
        private static readonly List<int> AutosaveAges = new() { 1, 5, 15, 30, 60, 120, 200 };

        /// <summary>
        /// The options file lives under the user's Documents folder, in a LightrealmData subfolder.
        /// </summary>
        private static string OptionsPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LightrealmData", "options.txt");

        protected override void Initialize()
        {
            ContentPath = Path.Combine(AppContext.BaseDirectory, Content.RootDirectory);
            // LoadSettings must come first because it picks the resolution and window-mode indices
            // that ApplyResolution reads.
            LoadSettings();
            ApplyResolution();
            IsMouseVisible = false;

            TileSize = 12;
            TileXDistance = 12;
            TileZDistance = 10;

            // Maps the lower-cased name of each static Color property to its value, so
            // "cornflowerblue" finds Color.CornflowerBlue.
            foreach (PropertyInfo colour in typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(Color)))
            {
                ColorConverter[colour.Name.ToLower()] = (Color)colour.GetValue(null);
            }

            for (Keys k = Keys.A; k <= Keys.Z; k++)
            {
                KeyAtlas[k] = k.ToString().ToLower();
                UpperKeyAtlas[k] = k.ToString();
            }
            // Holds the shifted character of each digit key at that digit's position, so Shift+1
            // types "!"; Keys.D0 + i relies on D0 to D9 being consecutive.
            string shiftedDigits = ")!@#$%^&*(";
            for (int i = 0; i < 10; i++)
            {
                KeyAtlas[Keys.D0 + i] = i.ToString();
                UpperKeyAtlas[Keys.D0 + i] = shiftedDigits[i].ToString();
            }
            foreach (var (key, lower, upper) in new[] { (Keys.Space, " ", " "), (Keys.OemComma, ",", "<"), (Keys.OemPeriod, ".", ">"), (Keys.OemQuestion, "/", "?"), (Keys.OemMinus, "-", "_"), (Keys.OemQuotes, "'", "\""), (Keys.OemSemicolon, ";", ":") })
            {
                KeyAtlas[key] = lower;
                UpperKeyAtlas[key] = upper;
            }

            // The sliders start at X 0; UpdateOptions moves them to their volume's position on
            // every frame in the options menu.
            MusicSlider = new Button("", 0, MusicSliderY, 32, new List<string>() { "optionsmenu" });
            SoundSlider = new Button("", 0, SoundSliderY, 32, new List<string>() { "optionsmenu" });
            UpdateStatButtons();
            Drawer = new ScreenDrawer(this);

            // Each call below writes into the shared tables; a later registration of the same
            // button or state replaces the earlier one.
            CommandProcessor.RegisterAll();
            RegisterMenus();
            RegisterNewGame();
            RegisterCharacter();
            RegisterTravel();
            RegisterPlay();
            RegisterItems();
            RegisterCombat();
            RegisterConversation();
            RegisterCharacterMenu();
            RegisterCraftingAndTrade();
            RegisterQuests();
            RegisterSaving();
            RegisterAscendant();
            RegisterTutorial();
            RegisterVoice();

            // In MonoGame base.Initialize goes on to LoadContent, so the textures and fonts the
            // registered draws use are read when those draws run, not here.
            base.Initialize();
        }

        // Each part of the game registers its buttons, states and per-frame work here.
        partial void RegisterNewGame();
        partial void RegisterCharacter();
        partial void RegisterTravel();
        partial void RegisterPlay();
        partial void RegisterItems();
        partial void RegisterCombat();
        partial void RegisterConversation();
        partial void RegisterCharacterMenu();
        partial void RegisterCraftingAndTrade();
        partial void RegisterQuests();
        partial void RegisterSaving();
        partial void RegisterAscendant();
        partial void RegisterTutorial();
        partial void RegisterVoice();

        /// <summary>
        /// Reads the settings that SaveSettings writes, when they exist.
        /// </summary>
        private static void LoadSettings()
        {
            // With no options file, the first resolution that fits the current display is chosen,
            // or the last one if none fits.
            if (!File.Exists(OptionsPath))
            {
                var display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                int fitting = CommonResolutions.FindIndex(res => res.width <= display.Width && res.height <= display.Height);
                CurrentResolutionIndex = fitting < 0 ? CommonResolutions.Count - 1 : fitting;
                return;
            }
            // Each line is "Name:value"; a line that doesn't split into exactly two parts, or has
            // an unknown name, is skipped. A failed int.TryParse writes 0, so "MusicVolume:abc"
            // sets the volume to 0.
            foreach (string line in File.ReadAllLines(OptionsPath))
            {
                string[] parts = line.Split(':');
                if (parts.Length != 2) continue;
                switch (parts[0])
                {
                    case "MusicVolume": int.TryParse(parts[1], out MusicVolume); break;
                    case "SoundVolume": int.TryParse(parts[1], out SoundVolume); break;
                    case "WindowMode": int.TryParse(parts[1], out CurrentWindowModeIndex); break;
                    case "AutosvOnLocationLeave": int.TryParse(parts[1], out MaxAutosaveAge); break;
                    case "Resolution":
                        // The resolution is stored as width and height, such as "1920x1080"; a
                        // value not in CommonResolutions leaves the index as it was.
                        int index = CommonResolutions.FindIndex(res => $"{res.width}x{res.height}" == parts[1]);
                        if (index >= 0) CurrentResolutionIndex = index;
                        break;
                }
            }
        }

        /// <summary>
        /// Sizes the back buffer and the window from the chosen resolution and window mode.
        /// </summary>
        private void ApplyResolution()
        {
            PreferredBackBufferWidth = CommonResolutions[CurrentResolutionIndex].width;
            PreferredBackBufferHeight = CommonResolutions[CurrentResolutionIndex].height;
            _graphics.PreferredBackBufferWidth = PreferredBackBufferWidth;
            _graphics.PreferredBackBufferHeight = PreferredBackBufferHeight;
            // The window mode is matched by its exact name; any other name gives a normal bordered
            // window.
            _graphics.IsFullScreen = WindowTypes[CurrentWindowModeIndex] == "Fullscreen";
            Window.IsBorderless = WindowTypes[CurrentWindowModeIndex] == "Borderless Window";
            // The preferred sizes and the full-screen flag only take effect once ApplyChanges
            // runs.
            _graphics.ApplyChanges();
        }

        /// <summary>
        /// The title, credits and options screens.
        /// </summary>
        private void RegisterMenus()
        {
            ButtonActions[NewGameButton] = () => SwitchState("worldgenscreen");
            // Remembers the screen the options were opened from, so ConfirmSettings can return to
            // it.
            ButtonActions[SettingsButton] = () => { LastStoredGameStateForMenu = GameState; SwitchState("optionsmenu"); };
            ButtonActions[Credits] = () => SwitchState("credits");
            ButtonActions[ReturnFromCredits] = () => SwitchState("mainscreen");
            ButtonActions[ExitGameButton] = Exit;
            // Only cycles the choice, wrapping at the end; the window changes only when
            // ApplyResolutionChanges is clicked.
            ButtonActions[ResolutionButton] = () => CurrentResolutionIndex = (CurrentResolutionIndex + 1) % CommonResolutions.Count;
            ButtonActions[WindowModeButton] = () => CurrentWindowModeIndex = (CurrentWindowModeIndex + 1) % WindowTypes.Count;
            ButtonActions[ApplyResolutionChanges] = ApplyResolution;
            // For example, 15 is at index 2, so the next value is 30; after 200 the value wraps to
            // 1.
            ButtonActions[MaxAutosaveAgeButton] = () => MaxAutosaveAge = AutosaveAges[(AutosaveAges.IndexOf(MaxAutosaveAge) + 1) % AutosaveAges.Count];
            // Writes the settings before leaving; an empty stored state falls back to the main
            // screen.
            ButtonActions[ConfirmSettings] = () => { SaveSettings(); SwitchState(LastStoredGameStateForMenu == "" ? "mainscreen" : LastStoredGameStateForMenu); };

            StateUpdates["optionsmenu"] = UpdateOptions;
            StateDraws["mainscreen"] = () =>
            {
                _spriteBatch.Draw(TitleScreenT, new Rectangle(0, 0, 2560, 1440), Color.White);
                _spriteBatch.Draw(Title, new Vector2(128, 128), Color.White);
                _spriteBatch.DrawString(BabyShibafont, Version, new Vector2(128, 1380), Color.Gray);
            };
            StateDraws["credits"] = () =>
            {
                DrawCenteredText(_spriteBatch, "Credits", 200, Shibafont, Color.White);
                DrawCenteredText(_spriteBatch, "Made with MonoGame. Text set in DejaVu Sans.", 400, BabyShibafont, Color.White);
            };
            StateDraws["optionsmenu"] = () =>
            {
                DrawCenteredText(_spriteBatch, "Settings", 200, Shibafont, Color.White);
                _spriteBatch.DrawString(BabyShibafont, $"Music Volume: {MusicVolume}", new Vector2(SliderMinX, MusicSliderY - 30), Color.White);
                _spriteBatch.DrawString(BabyShibafont, $"Sound Volume: {SoundVolume}", new Vector2(SliderMinX, SoundSliderY - 30), Color.White);
                // The 4-pixel track starts half a button's height below the slider's Y, so it runs
                // through the slider's middle; it is 768 pixels long.
                _spriteBatch.Draw(whiteRect, new Rectangle(SliderMinX, MusicSliderY + Button.Height / 2, SliderMaxX - SliderMinX, 4), Color.Gray);
                _spriteBatch.Draw(whiteRect, new Rectangle(SliderMinX, SoundSliderY + Button.Height / 2, SliderMaxX - SliderMinX, 4), Color.Gray);
            };
        }

        /// <summary>
        /// Keeps the option labels and the sliders in step with the settings, and drags a slider
        /// while the mouse holds it.
        /// </summary>
        private void UpdateOptions()
        {
            // The labels are rebuilt every frame, so a cycling click shows its new value at once.
            ResolutionButton.Text = $"Change Resolution (Current: {CommonResolutions[CurrentResolutionIndex].displayName})";
            WindowModeButton.Text = $"Toggle Window Mode (Current: {WindowTypes[CurrentWindowModeIndex]})";
            MaxAutosaveAgeButton.Text = $"Maximum Autosave Age: {MaxAutosaveAge}";
            SaveAndExitInMenu.InvisibleLock = GameWorld == null || LastStoredGameStateForMenu == "mainscreen";

            // Checks the held button rather than Clicked, so a drag keeps updating the volume on
            // every frame.
            if (MouseState.LeftButton == ButtonState.Pressed)
            {
                foreach (Button slider in new[] { MusicSlider, SoundSlider })
                {
                    // Widens the track by one slider width on each side, so a press a little past
                    // either end still counts. The clamp below then holds the volume at 0 to 100.
                    Rectangle track = new Rectangle(SliderMinX - slider.Hitbox.Width, slider.Hitbox.Y, SliderMaxX - SliderMinX + slider.Hitbox.Width * 2, slider.Hitbox.Height);
                    if (track.Contains(ScaledMouse))
                    {
                        int volume = Math.Clamp(VolumeFromSliderPositionX(ScaledMouse.X, SliderMinX, SliderMaxX), 0, 100);
                        if (slider == MusicSlider) MusicVolume = volume; else SoundVolume = volume;
                    }
                }
            }
            // Runs after the drag, so the slider follows the new volume in the same frame.
            MusicSlider.Hitbox.X = GetSliderPositionX(MusicVolume, SliderMinX, SliderMaxX);
            SoundSlider.Hitbox.X = GetSliderPositionX(SoundVolume, SliderMinX, SliderMaxX);
        }

        protected override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            // The previous mouse state must be saved before the new one is read; Clicked compares
            // the two.
            previousMouseState = MouseState;
            MouseState = Mouse.GetState();
            // Compares against last frame's keyboard state, which is stored at the end of Update.
            KeysNewlyPressed = keyboard.GetPressedKeys().Where(k => !previousState.IsKeyDown(k)).ToList();
            // Maps the 2560x1440 layout onto the viewport; a 1920x1080 viewport gives a scale of
            // 0.75 on both axes.
            scaleMatrix = Matrix.CreateScale(GraphicsDevice.Viewport.Width / 2560f, GraphicsDevice.Viewport.Height / 1440f, 1f);
            // Does the reverse mapping with integer division: on a 1920-wide viewport, mouse X 960
            // becomes 960*2560/1920 = 1280. Math.Max keeps a zero-size viewport from dividing by
            // zero.
            ScaledMouse = new Point(MouseState.X * 2560 / Math.Max(1, GraphicsDevice.Viewport.Width), MouseState.Y * 1440 / Math.Max(1, GraphicsDevice.Viewport.Height));
            Drawer.scaleMatrix = scaleMatrix;
            Drawer.scaledMousePosition = ScaledMouse;
            // Each 40 units of wheel movement is one step, so a delta of 120 moves the log by 3.
            // The value never goes below 0.
            AnnouncementScrollValue = Math.Max(0, AnnouncementScrollValue + (MouseState.ScrollWheelValue - previousMouseState.ScrollWheelValue) / 40);

            // Advances the switch first, so a state that changes this frame is the one whose click
            // handling and update run.
            ApplyStateSwitch();

            // Clicks are ignored while a switch is pending, so a second click cannot queue another
            // state during the fade.
            if (StateToSwitchTo == "" && Clicked())
            {
                // Takes the first active button under the mouse that has an action, in Buttons
                // order; a button with no action does not block one beneath it.
                Button clicked = Buttons.ToList().FirstOrDefault(b => b.IsActive(GameState) && b.Hitbox.Contains(ScaledMouse) && ButtonActions.ContainsKey(b));
                if (clicked != null)
                {
                    SFX.Add(MenuSelect);
                    ButtonActions[clicked]();
                }
            }
            // Runs after the click action, so the state's update already sees what the click
            // changed.
            if (StateUpdates.TryGetValue(GameState, out Action stateUpdate))
            {
                stateUpdate();
            }
            foreach (Action update in EveryFrameUpdates)
            {
                update();
            }

            // Queued sounds play at the sound volume scaled to 0 to 1, and null entries are
            // skipped. The list is cleared so each sound plays only once.
            foreach (var sound in SFX)
            {
                sound?.Play(SoundVolume / 100f, 0f, 0f);
            }
            SFX.Clear();
            UpdateMusic(gameTime);

            previousState = keyboard;
            base.Update(gameTime);
        }

        /// <summary>
        /// Whether the left mouse button went down this frame.
        /// </summary>
        public static bool Clicked()
        {
            // True only on the first frame of a press, so holding the button does not click again.
            return MouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton == ButtonState.Released;
        }

        /// <summary>
        /// Applies the switch that SwitchState requested: the ticks climb from -250, the state
        /// changes when they reach 0 (the screen is then fully covered) and the cover fades out as
        /// they go on to 250.
        /// </summary>
        public static void ApplyStateSwitch()
        {
            // The ticks rise 25 a frame up to 250, so a switch from -250 takes 10 frames to cover
            // the screen and 10 more to clear it.
            if (GameStateSwitchTicks < 250)
            {
                GameStateSwitchTicks = Math.Min(250, GameStateSwitchTicks + 25);
            }
            // If the ticks are already at 0 or more, the pending state is applied at once.
            if (StateToSwitchTo != "" && GameStateSwitchTicks >= 0)
            {
                GameState = StateToSwitchTo;
                StateToSwitchTo = "";
            }
        }

        /// <summary>
        /// Adds the typed keys of this frame to a prompt; Back removes the last character.
        /// </summary>
        public string TypeInto(string prompt)
        {
            // Shift is read once and applies to every key typed this frame.
            bool shift = Keyboard.GetState().IsKeyDown(Keys.LeftShift) || Keyboard.GetState().IsKeyDown(Keys.RightShift);
            foreach (Keys key in KeysNewlyPressed)
            {
                // Back on an empty prompt falls to the next check; Back is not in KeyAtlas, so
                // nothing happens.
                if (key == Keys.Back && prompt.Length > 0)
                {
                    prompt = prompt.Substring(0, prompt.Length - 1);
                }
                else if (KeyAtlas.ContainsKey(key))
                {
                    // Keys not in the atlas, such as arrows or Enter, are ignored.
                    prompt += shift ? UpperKeyAtlas[key] : KeyAtlas[key];
                }
            }
            return prompt;
        }

        /// <summary>
        /// The title music on the menus and a round of the other songs in the world; a change of
        /// song fades the old one out and the new one in.
        /// </summary>
        private void UpdateMusic(GameTime gameTime)
        {
            // Menus and a missing world want the title theme; null means any world song will do.
            Song wanted = GameWorld == null || new[] { "mainscreen", "credits", "optionsmenu", "worldgenscreen", "tutorialask" }.Contains(GameState) ? LightrealmMainTheme : null;
            // A paused or stopped player counts as playing nothing.
            Song playing = MediaPlayer.State == MediaState.Playing ? MediaPlayer.Queue.ActiveSong : null;
            SongPlayTimer += gameTime.ElapsedGameTime;
            // A song counts as over once less than FadeOutThreshold of its duration remains, or
            // when nothing is playing.
            bool songOver = playing == null || SongDuration - SongPlayTimer < FadeOutThreshold;
            // A new song is chosen only when none is queued and either the song is ending, the
            // menus lack the title theme, or the title theme is still playing in the world. A
            // world song may be picked again.
            if (NextSong == null && (songOver || (wanted != null ? playing != wanted : playing == LightrealmMainTheme)))
            {
                Song[] worldSongs = { Introspection, SeaGlass, SlateBlueGlass, OrangeGlass, WhiteGlass };
                NextSong = wanted ?? worldSongs[r.Next(worldSongs.Length)];
                // With nothing playing there is nothing to fade out, so the next song starts this
                // frame.
                IsFadingOut = playing != null;
            }

            if (IsFadingOut)
            {
                // Fades out four times as fast as it fades in.
                CurrentFadeVolume = Math.Max(0f, CurrentFadeVolume - FadeSpeed * 4);
                IsFadingOut = CurrentFadeVolume > 0f;
            }
            // The queued song starts only once the fade-out has reached 0.
            if (!IsFadingOut && NextSong != null)
            {
                MediaPlayer.Play(NextSong);
                SongDuration = NextSong.Duration;
                SongPlayTimer = TimeSpan.Zero;
                AutoFadeOutTriggered = false;
                NextSong = null;
                IsFadingIn = true;
            }
            if (IsFadingIn)
            {
                CurrentFadeVolume = Math.Min(1f, CurrentFadeVolume + FadeSpeed);
                IsFadingIn = CurrentFadeVolume < 1f;
            }
            // Combines the fade with the music setting: a fade of 0.5 at volume 80 plays at 0.4.
            MediaPlayer.Volume = CurrentFadeVolume * MusicVolume / 100f;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // Cleared so that only the entries added by this frame's drawing remain.
            EntityHitboxes.Clear();
            RectToString.Clear();
            // Deferred sorting draws in call order, so later draws sit on top. PointClamp keeps
            // scaled pixel art sharp.
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, scaleMatrix);

            if (StateDraws.TryGetValue(GameState, out Action stateDraw))
            {
                stateDraw();
            }
            foreach (Action overlay in OverlayDraws)
            {
                overlay();
            }

            // Buttons are drawn after the state and overlays, so they stay on top of both.
            foreach (Button button in Buttons.Where(b => b.IsActive(GameState)))
            {
                _spriteBatch.Draw(ButtonT, button.Hitbox, Color.White);
                DrawCenteredTextAtPosition(_spriteBatch, button.Text, button.Hitbox.Center.X, button.Hitbox.Center.Y, BabyShibafont, Color.White);
            }

            // The cover is opaque when the switch happens (ticks at 0) and clear at -250 and 250.
            Fade = 255 - Math.Abs(GameStateSwitchTicks) * 255 / 250;
            // For example, ticks at -125 give 255 - 125*255/250 = 128, a half-opaque cover; at 0
            // nothing is drawn.
            if (Fade > 0)
            {
                _spriteBatch.Draw(GameStateSwitcherT, new Rectangle(0, 0, 2560, 1440), new Color(0, 0, 0, Fade));
            }
            // Drawn last so it sits above everything; the system cursor is hidden in Initialize.
            _spriteBatch.Draw(BetterCursorT, ScaledMouse.ToVector2(), Color.White);
            _spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
