/*
 * Runs a vertical jumping game on the Microsoft.Xna.Framework Game loop. LoadContent loads
 * textures, sounds and the config file. Each frame, Update sends control to one UpdateState_
 * method chosen by GameState, and Draw calls the matching DrawState_ methods inside a single
 * sprite batch. All states share this class's fields: player, platform list, score, camera height,
 * particles, flash message and settings. World Y grows downward, so climbing makes Y more
 * negative, and the score, platform generation and camera all come from the player's Y. Reset must
 * run before entering Play, settings persist in config.cfg as four lines, and scores travel over
 * HTTP through the system proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Net;
using System.IO;
namespace NeonJumper
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class JumpingGame : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        
        /// <summary>
        /// Single player instance reused across runs; Reset moves it back to (400, -500) and zeroes
        /// its velocity rather than creating a new one.
        /// </summary>
        Player thePlayer;
        float oldPlayerHeight;
        /// <summary>
        /// Best height reached in the current run, computed as -Y - 499 from the player's Y. It
        /// only rises during play, so it records the peak, not the current height. Example: a peak
        /// at Y = -1500 gives 1001.
        /// </summary>
        int CurrentScore;
        /// <summary>
        /// Name typed on the high-score screen, lowercase letters and spaces only, capped at 15
        /// characters. It is only cleared in LoadContent, so the previous name stays filled in on
        /// later runs.
        /// </summary>
        string HighScoreName;
        /// <summary>
        /// Live platforms in world coordinates. Reset replaces the list, GenerateNewPlatforms
        /// appends 1000-unit bands to it, and the play update removes entries that fall far below
        /// the player or set EraseMe.
        /// </summary>
        List<Platform> Platforms;
        /// <summary>
        /// World Y of the top edge of the generated area. It starts at 0 and each
        /// GenerateNewPlatforms call moves it 1000 units up (more negative), so it stays a multiple
        /// of -1000.
        /// </summary>
        float UpperBound;

        SpriteFont FontDebug;
        SpriteFont FontScore;
        SpriteFont FontEncMsg;
        /// <summary>
        /// Font of the current flash message. It is null until the first FlashMessage call, and
        /// DrawMessage draws nothing while it is null. Comparing it with FontCountdown also picks
        /// the message's vertical position.
        /// </summary>
        SpriteFont MessageFont;
        SpriteFont FontCountdown;

        /// <summary>
        /// Platform the player last bounced on. Only its runtime type is used, for combo detection.
        /// Reset clears it, so the first bounce of a run cannot extend a combo.
        /// </summary>
        Platform LastPlatform;
        /// <summary>
        /// Number of consecutive same-type bounces after the first one. It sets the ding pitch, the
        /// extra upward boost and the number drawn over the combo sprite.
        /// </summary>
        int ComboCount;
        Sprite ComboSprite;
        /// <summary>
        /// Draw scale of the combo sprite. FlashCombo sets it to 1, and each live play update grows
        /// it by 0.02 up to 2.
        /// </summary>
        float ComboSpriteScale;

        Texture2D Background;


        /// <summary>
        /// Rows shown on the high-score screen: either the top list or the entries around the
        /// submitted score. It is filled by a fetch before that screen is first entered.
        /// </summary>
        List<ScoreEntry> HighScores;
        /// <summary>
        /// World Y that maps to the top of the screen. Both play branches set it to the player's Y
        /// minus 300, which keeps the player at screen Y 300, the middle of the 600-pixel view.
        /// </summary>
        float CameraHeight;

        /// <summary>
        /// Menu leads to Play, HowTo, Options or Credits; those three return to Menu. Play goes to
        /// Menu, Paused or SelectPostgame; Paused returns to Play; SelectPostgame goes to Play or
        /// HighScores; HighScores goes to Play or Menu. Paused, SelectPostgame and HighScores still
        /// draw the play scene underneath, so the run's fields must stay intact while in them.
        /// </summary>
        enum GameStates { Menu, Options, HowTo, Credits, Play, Paused, SelectPostgame, HighScores };
        

        /// <summary>
        /// Set once SendScore succeeds and cleared whenever the score screen is opened from the
        /// post-game prompt. While it is true, Enter only shows a warning and the last listed row
        /// is highlighted.
        /// </summary>
        bool DidSubmitScore;
        GameStates GameState;

        /// <summary>
        /// Selected main menu row, 0 to 4: start, how to play, options, exit, credits.
        /// </summary>
        int MenuOptionIndex;

        Texture2D MenuTexture;
        /// <summary>
        /// Highlight sprite shared by the main menu and the options screen; each screen sets its
        /// position on every update.
        /// </summary>
        Sprite MenuPicker;

        string MessageText;
        Color MessageColor;
        /// <summary>
        /// Seconds since the current message was flashed. Together with MessageTimeLength it sets
        /// the message's alpha in UpdateMessage.
        /// </summary>
        float MessageTimer;
        float MessageTimeLength;

        /// <summary>
        /// Alpha of the flashing score copies. Each bounce resets it to 1, and each live play
        /// update fades it by 0.02 down to a floor of 0.01.
        /// </summary>
        float ScoreFontFlashAlpha;
        /// <summary>
        /// Scale of the flashing score copy. Each bounce resets it to 1, and each live play update
        /// grows it by 0.08 with no upper limit.
        /// </summary>
        float ScoreFontFlashScale;

        /// <summary>
        /// Seconds left in the countdown at the start of a run; Reset sets it to 1. While it is
        /// above 0, the player does not update and the run cannot be paused or left.
        /// </summary>
        float CountdownTimer;

        /// <summary>
        /// Particles shared by every state. DrawState_Menu and DrawState_Options draw them at their
        /// raw positions, while DrawState_Play offsets them by the camera.
        /// </summary>
        List<Sprite> Particles;
        Texture2D ParticleTexture;
        Texture2D VisualizationBar;

        Texture2D OptionsBackground;
        /// <summary>
        /// Selected options row, 0 to 3: music volume, sound volume, proxy name, proxy password.
        /// </summary>
        int OptionsIndex;
        string proxyName;
        string proxyPassword;
        /// <summary>
        /// Volumes as steps from 0 to 10. They are divided by 10 to give the 0 to 1 range that
        /// MediaPlayer and SoundEffect take.
        /// </summary>
        int volumeMusic;
        int volumeSoundFX;


        SoundEffect SmallClick;
        SoundEffect BigClick;
        SoundEffect SmallClick2;
        SoundEffect Bounce;
        SoundEffect Pop;
        SoundEffect Zing;
        SoundEffect Ding;
        SoundEffect Beep;


        Song SongMidnightSun;
        Song SongHandsHigh;

        /// <summary>
        /// Three how-to pages; HowToIndex selects one and stays within 0 to 2.
        /// </summary>
        Texture2D[] HowToTextures;
        int HowToIndex;

        Texture2D Credits;

        /// <summary>
        /// Every content path loaded in LoadContent is relative to the Content root set here.
        /// </summary>
        public JumpingGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Many coordinates below depend on this 800 by 600 back buffer, such as the 400 centre
            // line and the 600 bottom edge.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.ApplyChanges();
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Starts at the menu. Reset has not run yet, so the play fields keep their defaults
            // until the first game starts.
            GameState = GameStates.Menu;
            MenuOptionIndex = 0;
            

            // The player is created before any run exists so that Reset can reposition it.
            thePlayer = new Player();
            thePlayer.Texture = Content.Load<Texture2D>("player");

            // Starts empty, so the submit check rejects it until a name is typed.
            HighScoreName = "";

            MessageText = "";
            MessageColor = Color.White;
            MessageTimeLength = 0.0f;
            MessageTimer = 0.0f;


            Background = Content.Load<Texture2D>("background");

            // The platform textures are stored on the PlatformTextures type rather than on this
            // class, where the platform types created later can reach them.
            PlatformTextures.Normal = Content.Load<Texture2D>("Platforms/normal");
            PlatformTextures.Disappear = Content.Load<Texture2D>("Platforms/disappear");
            PlatformTextures.Moving = Content.Load<Texture2D>("Platforms/moving");
            PlatformTextures.Spring = Content.Load<Texture2D>("Platforms/spring");
            VisualizationBar = Content.Load<Texture2D>("bar");

            // The combo sprite sits at a fixed screen point and is drawn without the camera
            // offset. Reset makes it transparent until a combo happens.
            ComboSprite = new Sprite(Content.Load<Texture2D>("combo"));
            ComboSprite.Position = new Vector2(400, 180);
            //Sounds

            SmallClick = Content.Load<SoundEffect>("Sounds/small_click");
            SmallClick2 = Content.Load<SoundEffect>("Sounds/small_click2");
            BigClick = Content.Load<SoundEffect>("Sounds/big_click");
            Bounce = Content.Load<SoundEffect>("Sounds/bounce");
            Pop = Content.Load<SoundEffect>("Sounds/pop");
            Zing = Content.Load<SoundEffect>("Sounds/zing");
            Ding = Content.Load<SoundEffect>("Sounds/ding");
            Beep = Content.Load<SoundEffect>("Sounds/beep");

            SongMidnightSun = Content.Load<Song>("Sounds/Music/Midnight_Sun");
            SongHandsHigh = Content.Load<Song>("Sounds/Music/Hands_High");

            Credits = Content.Load<Texture2D>("credits");
            OptionsBackground = Content.Load<Texture2D>("options");
            OptionsIndex = 0;

            // These defaults hold only until config.cfg is read at the end of this method.
            proxyName = "";
            proxyPassword = "";
            volumeMusic = 5;
            volumeSoundFX = 5;

            Particles = new List<Sprite>();
            ParticleTexture = Content.Load<Texture2D>("particle");

            MenuTexture = Content.Load<Texture2D>("menu");
            MenuPicker = new Sprite(Content.Load<Texture2D>("menu_option_picker"));

            FontDebug = Content.Load<SpriteFont>("debug");
            FontScore = Content.Load<SpriteFont>("Fonts/score");
            FontEncMsg = Content.Load<SpriteFont>("Fonts/encMsg");
            FontCountdown = Content.Load<SpriteFont>("Fonts/countdown");

            HowToTextures = new Texture2D[3];
            HowToTextures[0] = Content.Load<Texture2D>("howto1");
            HowToTextures[1] = Content.Load<Texture2D>("howto2");
            HowToTextures[2] = Content.Load<Texture2D>("howto3");

            Platforms = new List<Platform>();
            //Load from cfg
            StreamReader sr;
            // Opening the config fails when the file is missing. In that case a default file is
            // written and then reopened: music 5, sound 5, empty proxy name and empty password,
            // one per line.
            try
            {
                sr = new StreamReader("config.cfg");
            }
            catch(Exception e)
            {
                StreamWriter sw = new StreamWriter("config.cfg");
                sw.WriteLine(5);
                sw.WriteLine(5);
                sw.WriteLine("");
                sw.WriteLine("");
                sw.Close();

                sr = new StreamReader("config.cfg");
            }
            // Lines are read in the same order UpdateState_Options writes them. A missing or
            // non-numeric volume line makes int.Parse throw, and nothing here catches it.
            volumeMusic = int.Parse(sr.ReadLine());
            volumeSoundFX = int.Parse(sr.ReadLine());
            proxyName = sr.ReadLine();
            proxyPassword = sr.ReadLine();
            sr.Close();
            // Must come after the config read, because PlaySong applies volumeMusic to
            // MediaPlayer.Volume.
            PlaySong(SongHandsHigh);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // Input.Update runs first, so every state handler below reads this frame's keys.
            Input.Update();
            // Only Menu, Options and Play advance particles, so particles freeze in place while
            // paused, on the post-game screens, in How To and in Credits.
            switch(GameState)
            {
                case GameStates.Menu:
                    UpdateState_Menu();
                    UpdateParticles(gameTime);
                    break;
                case GameStates.Options:
                    UpdateState_Options();
                    UpdateParticles(gameTime);
                    break;
                case GameStates.HowTo:
                    UpdateState_HowTo();
                    break;
                case GameStates.Credits:
                    UpdateState_Credits();
                    break;
                case GameStates.Play:
                    UpdateState_Play();
                    UpdateParticles(gameTime);
                    break;
                case GameStates.Paused:
                    UpdateState_Paused();
                    break;
                case GameStates.SelectPostgame:
                    UpdateState_SelectPostgame();
                    break;
                case GameStates.HighScores:
                    UpdateState_HighScores();
                    break;
                default:
                    throw new Exception("Unkown GameState");
            }

            // Messages fade in every state, so a message flashed during play keeps fading on the
            // next screen.
            UpdateMessage(gameTime);
            base.Update(gameTime);
        }

        /// <summary>
        /// Moves the picker between five rows with Up and Down and acts on Enter. Both arrows are
        /// checked in the same update, so pressing both together leaves the index unchanged unless
        /// it sits at an end.
        /// </summary>
        private void UpdateState_Menu()
        {
            // Saved so the click and particle spray happen only when the row actually changes, not
            // when an arrow is pressed at the top or bottom row.
            int OldOptionIndex = MenuOptionIndex;
            if (Input.KeyPressed(Keys.Up))
            {
                if (MenuOptionIndex > 0)
                    MenuOptionIndex--;
            }
            if (Input.KeyPressed(Keys.Down))
            {
                if (MenuOptionIndex < 4)
                    MenuOptionIndex++;
            }

            // Rows are 75 pixels apart starting at Y 237; for example, row 2 puts the picker at Y
            // 387.
            MenuPicker.Position = new Vector2(165, 237 + MenuOptionIndex * 75);
            if (OldOptionIndex != MenuOptionIndex)
            {
                PlaySoundEffect(SmallClick);
                // Sprays 40 yellow particles from the picker, each moving horizontally at a speed
                // from Rand.Float(20). Low drag lets them keep travelling while they fade.
                for (int i = 0; i < 40; i++)
                {
                    Sprite Particle = new Sprite(ParticleTexture);
                    Particle.Position = MenuPicker.Position;
                    Particle.Color = Color.Yellow;
                    Particle.Velocity = new Vector2(Rand.Float(20), 0);
                    Particle.Tag = "PARTICLE_LOWDRAG";
                    Particles.Add(Particle);
                }
            }

            if(Input.KeyPressed(Keys.Enter))
            {
                // Reset rebuilds the run, so the previous game's platforms, score and combo do not
                // carry over into the new one.
                if(MenuOptionIndex == 0)
                {
                    PlaySoundEffect(BigClick);
                    GameState = GameStates.Play;
                    PlaySong(SongMidnightSun);
                    Reset();
                    //Start Game
                }
                else if (MenuOptionIndex == 1)
                {
                    //How To
                    PlaySoundEffect(BigClick);
                    GameState = GameStates.HowTo;
                    HowToIndex = 0;
                }
                else if (MenuOptionIndex == 2)
                {
                    PlaySoundEffect(BigClick);
                    GameState = GameStates.Options;
                    //Options

                    StreamReader sr;

                    // The config is re-read on entering options, so the screen shows what the file
                    // holds. The same default-file fallback as in LoadContent applies.
                    try
                    {
                        sr = new StreamReader("config.cfg");
                    }
                    catch (Exception e)
                    {
                        StreamWriter sw = new StreamWriter("config.cfg");
                        sw.WriteLine(5);
                        sw.WriteLine(5);
                        sw.WriteLine("");
                        sw.WriteLine("");
                        sw.Close();

                        sr = new StreamReader("config.cfg");
                    }
                    volumeMusic = int.Parse(sr.ReadLine());
                    volumeSoundFX = int.Parse(sr.ReadLine());
                    proxyName = sr.ReadLine();
                    proxyPassword = sr.ReadLine();
                    sr.Close();
                }
                else if (MenuOptionIndex == 3)
                {
                    //Exit game
                    Exit();
                }
                else if (MenuOptionIndex == 4)
                {
                    GameState = GameStates.Credits;
                    PlaySoundEffect(BigClick);
                }
            }
        }

        /// <summary>
        /// Escape saves and leaves, Up and Down choose a row, and the chosen row takes Left and
        /// Right for volumes or typed keys for the proxy name and password. Escape does not return,
        /// so the rest of this method still runs in the same update.
        /// </summary>
        private void UpdateState_Options()
        {
            if (Input.KeyPressed(Keys.Escape))
            {
                PlaySoundEffect(BigClick);
                GameState = GameStates.Menu;
                // Rewrites the whole file with the four values in the order LoadContent reads
                // them. On systems other than Windows, it then sets the file's permissions to read
                // and write for the owner only.
                StreamWriter sw = new StreamWriter("config.cfg");
                if (!OperatingSystem.IsWindows())
                    File.SetUnixFileMode("config.cfg", UnixFileMode.UserRead | UnixFileMode.UserWrite);
                sw.WriteLine(volumeMusic);
                sw.WriteLine(volumeSoundFX);
                sw.WriteLine(proxyName);
                sw.WriteLine(proxyPassword);
                sw.Close();
            }
            // Compared after the arrow handling, so a click and particles play only when the row
            // actually changes.
            int OldIndex = OptionsIndex;
            if (Input.KeyPressed(Keys.Up))
            {
                if (OptionsIndex > 0)
                    OptionsIndex--;
            }
            if (Input.KeyPressed(Keys.Down))
            {
                if (OptionsIndex < 3)
                    OptionsIndex++;
            }

       
            // Offsets added to 200 for each row, because the rows are not evenly spaced: row 0
            // sits at Y 200, row 1 at 240, row 2 at 370 and row 3 at 415.
            float[] Heights = {0,40,170,215 };
            MenuPicker.Position = new Vector2(65, 200 + Heights[OptionsIndex]);
            if(OldIndex != OptionsIndex)
            {
                PlaySoundEffect(SmallClick);
                for (int i = 0; i < 40; i++)
                {
                    Sprite Particle = new Sprite(ParticleTexture);
                    Particle.Position = MenuPicker.Position;
                    Particle.Color = Color.Yellow;
                    Particle.Velocity = new Vector2(Rand.Float(20), 0);
                    Particle.Tag = "PARTICLE_LOWDRAG";
                    Particles.Add(Particle);
                }
            }
            //OPTIONS
            if(OptionsIndex == 0) //Volume - Music
            {
                // Music volume changes go to MediaPlayer at once, so the new level is heard while
                // adjusting; the value stays between 0 and 10.
                if(Input.KeyPressed(Keys.Left))
                {
                    if(volumeMusic > 0)
                    {
                        PlaySoundEffect(SmallClick2);
                        volumeMusic--;
                        //Music set here!
                        MediaPlayer.Volume = volumeMusic / 10.0f;
                    }
                }
                if (Input.KeyPressed(Keys.Right))
                {
                    if(volumeMusic < 10)
                    {
                        PlaySoundEffect(SmallClick2);
                        volumeMusic++;
                        //Music set here!
                        MediaPlayer.Volume = volumeMusic / 10.0f;
                    }
                }
            }
            else if (OptionsIndex == 1) //Volume - Sound effects
            {
                // Sound-effect volume is only stored here. PlaySoundEffect reads it on each call,
                // so the click played in this branch still uses the old level and the next sound
                // uses the new one.
                if (Input.KeyPressed(Keys.Left))
                {
                    if (volumeSoundFX > 0)
                    {
                        PlaySoundEffect(SmallClick2);
                        volumeSoundFX--;
                    }
                }
                if (Input.KeyPressed(Keys.Right))
                {
                    if (volumeSoundFX < 10)
                    {
                        PlaySoundEffect(SmallClick2);
                        volumeSoundFX++;
                    }
                }
            }
            else if(OptionsIndex == 2)
            {
                // Kept to detect whether any key changed the name this update, which decides the
                // click sound. Letters are tested in a fixed keyboard order, so two letters
                // pressed in the same update are appended in that order, not in press order.
                // Without Shift a letter appends in lowercase; with either Shift held it appends
                // in uppercase.
                string temp = proxyName;
                if (Input.KeyPressed(Keys.Q) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "q";
                }
                if (Input.KeyPressed(Keys.W) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "w";
                }
                if (Input.KeyPressed(Keys.E) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "e";
                }
                if (Input.KeyPressed(Keys.R) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "r";
                }
                if (Input.KeyPressed(Keys.T) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "t";
                }
                if (Input.KeyPressed(Keys.Y) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "y";
                }
                if (Input.KeyPressed(Keys.U) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "u";
                }
                if (Input.KeyPressed(Keys.I) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "i";
                }
                if (Input.KeyPressed(Keys.O) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "o";
                }
                if (Input.KeyPressed(Keys.P) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "p";
                }
                if (Input.KeyPressed(Keys.A) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "a";
                }
                if (Input.KeyPressed(Keys.S) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "s";
                }
                if (Input.KeyPressed(Keys.D) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "d";
                }
                if (Input.KeyPressed(Keys.F) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "f";
                }
                if (Input.KeyPressed(Keys.G) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "g";
                }
                if (Input.KeyPressed(Keys.H) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "h";
                }
                if (Input.KeyPressed(Keys.J) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "j";
                }
                if (Input.KeyPressed(Keys.K) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "k";
                }
                if (Input.KeyPressed(Keys.L) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "l";
                }
                if (Input.KeyPressed(Keys.Z) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "z";
                }
                if (Input.KeyPressed(Keys.X) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "x";
                }
                if (Input.KeyPressed(Keys.C) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "c";
                }
                if (Input.KeyPressed(Keys.V) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "v";
                }
                if (Input.KeyPressed(Keys.B) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "b";
                }
                if (Input.KeyPressed(Keys.N) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "n";
                }
                if (Input.KeyPressed(Keys.M) && !(Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "m";
                }
                //Shift sequences
                if (Input.KeyPressed(Keys.Q) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "Q";
                }
                if (Input.KeyPressed(Keys.W) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "W";
                }
                if (Input.KeyPressed(Keys.E) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "E";
                }
                if (Input.KeyPressed(Keys.R) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "R";
                }
                if (Input.KeyPressed(Keys.T) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "T";
                }
                if (Input.KeyPressed(Keys.Y) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "Y";
                }
                if (Input.KeyPressed(Keys.U) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "U";
                }
                if (Input.KeyPressed(Keys.I) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "I";
                }
                if (Input.KeyPressed(Keys.O) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "O";
                }
                if (Input.KeyPressed(Keys.P) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "P";
                }
                if (Input.KeyPressed(Keys.A) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "A";
                }
                if (Input.KeyPressed(Keys.S) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "S";
                }
                if (Input.KeyPressed(Keys.D) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "D";
                }
                if (Input.KeyPressed(Keys.F) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "F";
                }
                if (Input.KeyPressed(Keys.G) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "G";
                }
                if (Input.KeyPressed(Keys.H) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "H";
                }
                if (Input.KeyPressed(Keys.J) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "J";
                }
                if (Input.KeyPressed(Keys.K) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "K";
                }
                if (Input.KeyPressed(Keys.L) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "L";
                }
                if (Input.KeyPressed(Keys.Z) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "Z";
                }
                if (Input.KeyPressed(Keys.X) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "X";
                }
                if (Input.KeyPressed(Keys.C) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "C";
                }
                if (Input.KeyPressed(Keys.V) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "V";
                }
                if (Input.KeyPressed(Keys.B) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "B";
                }
                if (Input.KeyPressed(Keys.N) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "N";
                }
                if (Input.KeyPressed(Keys.M) && (Input.KeyDown(Keys.RightShift) || Input.KeyDown(Keys.LeftShift)))
                {
                    proxyName += "M";
                }
                if(Input.KeyPressed(Keys.Space))
                {
                    proxyName += " ";
                }
                // Backspace removes one character. The empty check keeps Remove from being given
                // index -1, which would throw.
                if (Input.KeyPressed(Keys.Back) && proxyName != "")
                {
                    proxyName = proxyName.Remove(proxyName.Length - 1);
                }
                // Caps the name at 15 characters by dropping anything typed past the limit.
                if (proxyName.Length > 15)
                {
                    proxyName = proxyName.Remove(15);
                }
                if(temp != proxyName)
                {
                    PlaySoundEffect(SmallClick2);
                }
                    
            }
            else if (OptionsIndex == 3)
            {
                // The password field takes only lowercase letters and spaces, ignoring Shift,
                // unlike the name field. It uses the same change check, backspace handling and
                // 15-character cap.
                string temp = proxyPassword;
                if (Input.KeyPressed(Keys.Q))
                {
                    proxyPassword += "q";
                }
                if (Input.KeyPressed(Keys.W))
                {
                    proxyPassword += "w";
                }
                if (Input.KeyPressed(Keys.E))
                {
                    proxyPassword += "e";
                }
                if (Input.KeyPressed(Keys.R))
                {
                    proxyPassword += "r";
                }
                if (Input.KeyPressed(Keys.T))
                {
                    proxyPassword += "t";
                }
                if (Input.KeyPressed(Keys.Y))
                {
                    proxyPassword += "y";
                }
                if (Input.KeyPressed(Keys.U))
                {
                    proxyPassword += "u";
                }
                if (Input.KeyPressed(Keys.I))
                {
                    proxyPassword += "i";
                }
                if (Input.KeyPressed(Keys.O))
                {
                    proxyPassword += "o";
                }
                if (Input.KeyPressed(Keys.P))
                {
                    proxyPassword += "p";
                }
                if (Input.KeyPressed(Keys.A))
                {
                    proxyPassword += "a";
                }
                if (Input.KeyPressed(Keys.S))
                {
                    proxyPassword += "s";
                }
                if (Input.KeyPressed(Keys.D))
                {
                    proxyPassword += "d";
                }
                if (Input.KeyPressed(Keys.F))
                {
                    proxyPassword += "f";
                }
                if (Input.KeyPressed(Keys.G))
                {
                    proxyPassword += "g";
                }
                if (Input.KeyPressed(Keys.H))
                {
                    proxyPassword += "h";
                }
                if (Input.KeyPressed(Keys.J))
                {
                    proxyPassword += "j";
                }
                if (Input.KeyPressed(Keys.K))
                {
                    proxyPassword += "k";
                }
                if (Input.KeyPressed(Keys.L))
                {
                    proxyPassword += "l";
                }
                if (Input.KeyPressed(Keys.Z))
                {
                    proxyPassword += "z";
                }
                if (Input.KeyPressed(Keys.X))
                {
                    proxyPassword += "x";
                }
                if (Input.KeyPressed(Keys.C))
                {
                    proxyPassword += "c";
                }
                if (Input.KeyPressed(Keys.V))
                {
                    proxyPassword += "v";
                }
                if (Input.KeyPressed(Keys.B))
                {
                    proxyPassword += "b";
                }
                if (Input.KeyPressed(Keys.N))
                {
                    proxyPassword += "n";
                }
                if (Input.KeyPressed(Keys.M))
                {
                    proxyPassword += "m";
                }
                if (Input.KeyPressed(Keys.Space))
                {
                    proxyPassword += " ";
                }
                if (Input.KeyPressed(Keys.Back) && proxyPassword != "")
                {
                    proxyPassword = proxyPassword.Remove(proxyPassword.Length - 1);
                }
                if (proxyPassword.Length > 15)
                {
                    proxyPassword = proxyPassword.Remove(15);
                }
                if(temp != proxyPassword)
                {
                    PlaySoundEffect(SmallClick2);
                }

            }
            
        }

        /// <summary>
        /// Pages through the three how-to images. Left on the first page, next on the last page and
        /// Escape all return to the menu.
        /// </summary>
        private void UpdateState_HowTo()
        {
            if(Input.KeyPressed(Keys.Escape))
            {
                PlaySoundEffect(BigClick);
                GameState = GameStates.Menu;                
            }
            // Right, Space and Enter all count as next. They are combined first so a single update
            // moves forward at most one page.
            bool NextPressed = Input.KeyPressed(Keys.Right) || Input.KeyPressed(Keys.Space) || Input.KeyPressed(Keys.Enter);
            if (Input.KeyPressed(Keys.Left))
            {
                if (HowToIndex > 0)
                {
                    PlaySoundEffect(BigClick);
                    HowToIndex--;
                }
                else if (HowToIndex == 0)
                {
                    PlaySoundEffect(BigClick);
                    GameState = GameStates.Menu;
                }
            }
            if (NextPressed)
            {
                if (HowToIndex < 2)
                {
                    PlaySoundEffect(BigClick);
                    HowToIndex++;
                }
                else if (HowToIndex == 2)
                {
                    PlaySoundEffect(BigClick);
                    GameState = GameStates.Menu;
                }
            }
        }
        private void UpdateState_Credits()
        {
            if (Input.KeyPressed(Keys.Escape))
            {
                PlaySoundEffect(BigClick);
                GameState = GameStates.Menu;
            }
        }

        /// <summary>
        /// Runs the countdown first, then either the frozen pre-start branch or the live game. The
        /// countdown drops by a fixed 0.01666666 per update rather than by the frame time, so it
        /// lasts 60 updates.
        /// </summary>
        private void UpdateState_Play()
        {
            // Kept so a countdown word is only triggered while the timer is still moving, not once
            // it rests at 0.
            float Oldtimer = CountdownTimer;
            CountdownTimer -= 0.01666666f;
            if(CountdownTimer < 0)
            {
                CountdownTimer = 0;
            }
            // A word is flashed when the timer lands just past a multiple of 0.33, and the
            // branches pick it from the range: above 0.66 Ready!, between 0.33 and 0.66 Set!,
            // between 0 and 0.33 Go!. Example: from Reset's 1.0, after 20 steps the timer is about
            // 0.667, and 0.667 % 0.33 is about 0.007, so Ready! shows.
            if (CountdownTimer % .33f <= 0.016f && Oldtimer > CountdownTimer)
            {
                if(CountdownTimer > 0.66f)
                {
                    FlashMessage("Ready!", Color.Lime, .33f, FontCountdown);
                    PlaySoundEffect(Beep,0.3f);
                }
                else if(CountdownTimer > 0.33f && CountdownTimer < 0.66f)
                {
                    FlashMessage("Set!", Color.Lime, .33f, FontCountdown);
                    PlaySoundEffect(Beep, 0.3f);
                }
                else if(CountdownTimer > 0f && CountdownTimer < 0.33f)
                {
                    FlashMessage("Go!", Color.Lime, .33f, FontCountdown);
                    PlaySoundEffect(Beep, 0.6f);
                }
            }


            // During the countdown, thePlayer.Update is not called, so the player holds its start
            // position. Platforms still update and bounces are still checked, but Escape and P are
            // not read.
            if(CountdownTimer > 0)
            {
                for (int i = 0; i < Platforms.Count; i++)
                {
                    Platform platform = Platforms[i];

                    platform.Update();

                    // A bounce gives the player an upward velocity from the platform's
                    // BounceValue. This branch subtracts an extra Rand.Float(1); the live branch
                    // does not.
                    if (thePlayer.BouncesOnPlatform(platform))
                    {
                        // Y grows downward, so a velocity between 0 and 2 means the player was
                        // barely falling when it touched the platform.
                        if (thePlayer.Velocity.Y >= 0 && thePlayer.Velocity.Y <= 2)
                        {
                            FlashMessage("Spectacular!", Color.Cyan, .8f, FontEncMsg);
                        }
                        thePlayer.Velocity = new Vector2(thePlayer.Velocity.X, -platform.BounceValue - Rand.Float(1));

                        platform.OnPlayerContact(thePlayer);

                        if (platform is PlatformNormal)
                        {
                            BurstParticles(300, 5, Color.Cyan, thePlayer.Position);
                        }
                        else if (platform is PlatformDisappear)
                        {
                            BurstParticles(300, 5, Color.Pink, thePlayer.Position);
                        }
                        else if (platform is PlatformMoving)
                        {
                            BurstParticles(300, 5, Color.Orange, thePlayer.Position);
                        }
                        else if (platform is PlatformSpring)
                        {
                            BurstParticles(300, 5, Color.Lime, thePlayer.Position);
                        }
                        BurstParticles(100, 30, Color.Cyan, thePlayer.Position);

                        FlashCurrentScore();
                    }
                    // Platforms more than 300 units below the player are dropped (350 in the live
                    // branch). Removing at i and stepping i back keeps the loop from skipping the
                    // element that slides into slot i.
                    if (platform.Position.Y - thePlayer.Position.Y > 300)
                    {
                        Platforms.RemoveAt(i);
                        i--;
                    }
                    else if (platform.EraseMe)
                    {
                        Platforms.RemoveAt(i);
                        i--;
                    }
                }
                CameraHeight = thePlayer.Position.Y - 300;
            }
            else
            {
                // Escape abandons the run, restarts the menu song and clears particles, because
                // DrawState_Menu would draw their world positions as screen positions. The return
                // skips the rest of the play update.
                if (Input.KeyPressed(Keys.Escape))
                {
                    PlaySoundEffect(BigClick);
                    MediaPlayer.Stop();
                    PlaySong(SongHandsHigh);
                    Particles.Clear();
                    GameState = GameStates.Menu;
                    return;
                }
                // P switches to Paused, but the rest of this update still runs, so the game
                // advances one more step before freezing.
                if (Input.KeyPressed(Keys.P))
                {
                    GameState = GameStates.Paused;
                }
                thePlayer.Update();

                // Adds the next band once the player's Y is no more than 500 below UpperBound.
                // Example: after Reset, UpperBound is -1000, so a player at Y -500 or higher meets
                // the test. This adds platforms between -2000 and -1050 and moves UpperBound to
                // -2000. Only one band is added per update.
                if (thePlayer.Position.Y - 500 <= UpperBound)
                {
                    GenerateNewPlatforms();
                }
                // The flashing score copies fade by 0.02 per update, so a full flash lasts about
                // 50 updates; the 0.01 floor keeps the alpha from going negative.
                ScoreFontFlashAlpha -= 0.02f;
                if (ScoreFontFlashAlpha <= 0)
                {
                    ScoreFontFlashAlpha = 0.01f;
                }
                ScoreFontFlashScale += 0.08f;

                // The combo sprite's alpha is kept in its Color. It is read back as a 0 to 1
                // value, faded by 0.02 and written again, with a 0.01 floor that leaves it nearly
                // invisible.
                float ComboSpriteAlpha = ComboSprite.Color.A / 255.0f;
                ComboSpriteAlpha -= 0.02f;
                if (ComboSpriteAlpha <= 0)
                {
                    ComboSpriteAlpha = 0.01f;
                }
                ComboSprite.Color = new Color(Color.White, ComboSpriteAlpha);

                ComboSpriteScale += 0.02f;
                if (ComboSpriteScale > 2)
                {
                    ComboSpriteScale = 2;
                }


                // Trail particles start at the player, move opposite to it at half its speed, and
                // use low drag.
                if (Rand.Int(100) <= 30)
                {
                    Sprite Particle = new Sprite(ParticleTexture);
                    Particle.Color = Color.LightBlue;
                    Particle.Position = thePlayer.Position;
                    Particle.Velocity = -thePlayer.Velocity * 0.5f;
                    Particle.Tag = "PARTICLE_LOWDRAG";
                    Particles.Add(Particle);
                }
                // Raises the score only when the current height beats the best so far. Example: at
                // Y -1500 the height is 1001, which replaces a score of 900.
                if (-thePlayer.Position.Y - 499 > CurrentScore)
                {
                    CurrentScore = -(int)thePlayer.Position.Y - 499;
                }
                // The run ends once the player is more than 800 below its best height. Example:
                // with a score of 1001, the test holds when -Y - 499 drops below 201, that is Y
                // greater than -700. The state changes here, but the update carries on to its end,
                // and both sounds play at pitch -0.5.
                if (-thePlayer.Position.Y - 499 < CurrentScore - 800)
                {
                    PlaySoundEffect(Zing, -0.5f);
                    PlaySoundEffect(BigClick, -0.5f);
                    GameState = GameStates.SelectPostgame;
                }

                CameraHeight = thePlayer.Position.Y - 300;

                for (int i = 0; i < Platforms.Count; i++)
                {
                    Platform platform = Platforms[i];

                    platform.Update();

                    if (thePlayer.BouncesOnPlatform(platform))
                    {
                        if (thePlayer.Velocity.Y >= 0 && thePlayer.Velocity.Y <= 2)
                        {
                            FlashMessage("Spectacular!", Color.Cyan, .8f, FontEncMsg);
                        }
                        // Unlike the countdown branch, the upward velocity is exactly the
                        // platform's BounceValue.
                        thePlayer.Velocity = new Vector2(thePlayer.Velocity.X, -platform.BounceValue);

                        // OnPlayerContact runs after the velocity is set, so any velocity change a
                        // platform makes there wins over the value above.
                        platform.OnPlayerContact(thePlayer);

                        if (platform is PlatformNormal)
                        {
                            BurstParticles(300, 5, Color.Cyan, thePlayer.Position);
                        }
                        else if (platform is PlatformDisappear)
                        {
                            BurstParticles(300, 5, Color.Pink, thePlayer.Position);
                        }
                        else if (platform is PlatformMoving)
                        {
                            BurstParticles(300, 5, Color.Orange, thePlayer.Position);
                        }
                        else if (platform is PlatformSpring)
                        {
                            BurstParticles(300, 5, Color.Lime, thePlayer.Position);
                        }
                        // The bounce makes two bursts: 300 slow particles coloured by platform
                        // type, then 200 faster cyan ones (100 during the countdown).
                        BurstParticles(200, 30, Color.Cyan, thePlayer.Position);

                        FlashCurrentScore();

                        // Every platform type plays Bounce and Pop; springs play Zing where the
                        // others play SmallClick2.
                        if (platform is PlatformNormal)
                        {
                            PlaySoundEffect(Bounce);
                            PlaySoundEffect(Pop);
                            PlaySoundEffect(SmallClick2);

                        }
                        else if (platform is PlatformDisappear)
                        {
                            PlaySoundEffect(Bounce);
                            PlaySoundEffect(Pop);
                            PlaySoundEffect(SmallClick2);

                        }
                        else if (platform is PlatformMoving)
                        {
                            PlaySoundEffect(Bounce);
                            PlaySoundEffect(Pop);
                            PlaySoundEffect(SmallClick2);
                        }
                        else if (platform is PlatformSpring)
                        {
                            PlaySoundEffect(Bounce);
                            PlaySoundEffect(Pop);
                            PlaySoundEffect(Zing);
                        }

                        // A combo continues when this platform has the same runtime type as the
                        // last one, even if it is a different platform. The ding pitch uses the
                        // count before the increment, capped at 1.0, the top of SoundEffect's
                        // pitch range. Example: the second same-type bounce in a row plays pitch
                        // 0, sets ComboCount to 1 and adds -2 to the vertical velocity; the third
                        // plays 0.1, sets 2 and adds -4.
                        if (LastPlatform != null && LastPlatform.GetType() == platform.GetType())
                        {
                            float temp = ComboCount * 0.1f;
                            if (temp > 1.0f)
                                temp = 1.0f;
                            PlaySoundEffect(Ding, temp);
                            ComboCount++;
                            FlashCombo();
                            thePlayer.Velocity += new Vector2(0, -2 * ComboCount);
                        }
                        else
                        {
                            // A different platform type breaks the combo; the count returns to 0
                            // without flashing the sprite.
                            ComboCount = 0;
                        }

                        // Recorded after the comparison, so the next bounce is compared with this
                        // platform.
                        LastPlatform = platform;
                    }
                    // The live branch keeps platforms up to 350 units below the player before
                    // dropping them, using the same remove-and-step-back loop.
                    if (platform.Position.Y - thePlayer.Position.Y > 350)
                    {
                        Platforms.RemoveAt(i);
                        i--;
                    }
                    else if (platform.EraseMe)
                    {
                        Platforms.RemoveAt(i);
                        i--;
                    }
                }
                oldPlayerHeight = thePlayer.Position.Y;
            }

        }

        /// <summary>
        /// Only P leaves the pause. FlashMessage is called on every update, which resets its timer,
        /// so PAUSED stays fully opaque while paused and fades over one second after unpausing.
        /// </summary>
        private void UpdateState_Paused()
        {
            if(Input.KeyPressed(Keys.P))
            {
                GameState = GameStates.Play;
            }
            FlashMessage("PAUSED",Color.Lime,1.0f, FontEncMsg);
        }

        /// <summary>
        /// Shown after a fall. Up starts a new run at once. Down clears DidSubmitScore and fetches
        /// the top list before switching to the score screen.
        /// </summary>
        private void UpdateState_SelectPostgame()
        {
            if(Input.KeyPressed(Keys.Up))
            {
                PlaySoundEffect(BigClick);
                GameState = GameStates.Play;
                Reset();
            }
            if (Input.KeyPressed(Keys.Down))
            {
                PlaySoundEffect(BigClick);
                DidSubmitScore = false;
                // This download runs synchronously inside the update, so the game waits for the
                // server's reply. On failure HighScores is left empty and an error message is
                // flashed.
                GetHighScores();
                GameState = GameStates.HighScores;
            }
        }

        /// <summary>
        /// Escape returns to the menu with the menu song, Up starts another run and keeps the
        /// current song, typed letters edit the name, and Enter submits. No branch returns early,
        /// so typing is still processed in the update that leaves the screen.
        /// </summary>
        private void UpdateState_HighScores()
        {
            if(Input.KeyPressed(Keys.Escape))
            {
                PlaySoundEffect(BigClick);
                MediaPlayer.Stop();
                PlaySong(SongHandsHigh);
                GameState = GameStates.Menu;
            }
            if (Input.KeyPressed(Keys.Up))
            {
                GameState = GameStates.Play;
                PlaySoundEffect(BigClick);
                Reset();
            }


            // Same scheme as the options name field, but lowercase letters and spaces only, with
            // Backspace, a 15-character cap and a click on any change.
            string temp = HighScoreName;
            if (Input.KeyPressed(Keys.Q))
            {
                HighScoreName += "q";
            }
            if (Input.KeyPressed(Keys.W))
            {
                HighScoreName += "w";
            }
            if (Input.KeyPressed(Keys.E))
            {
                HighScoreName += "e";
            }
            if (Input.KeyPressed(Keys.R))
            {
                HighScoreName += "r";
            }
            if (Input.KeyPressed(Keys.T))
            {
                HighScoreName += "t";
            }
            if (Input.KeyPressed(Keys.Y))
            {
                HighScoreName += "y";
            }
            if (Input.KeyPressed(Keys.U))
            {
                HighScoreName += "u";
            }
            if (Input.KeyPressed(Keys.I))
            {
                HighScoreName += "i";
            }
            if (Input.KeyPressed(Keys.O))
            {
                HighScoreName += "o";
            }
            if (Input.KeyPressed(Keys.P))
            {
                HighScoreName += "p";
            }
            if (Input.KeyPressed(Keys.A))
            {
                HighScoreName += "a";
            }
            if (Input.KeyPressed(Keys.S))
            {
                HighScoreName += "s";
            }
            if (Input.KeyPressed(Keys.D))
            {
                HighScoreName += "d";
            }
            if (Input.KeyPressed(Keys.F))
            {
                HighScoreName += "f";
            }
            if (Input.KeyPressed(Keys.G))
            {
                HighScoreName += "g";
            }
            if (Input.KeyPressed(Keys.H))
            {
                HighScoreName += "h";
            }
            if (Input.KeyPressed(Keys.J))
            {
                HighScoreName += "j";
            }
            if (Input.KeyPressed(Keys.K))
            {
                HighScoreName += "k";
            }
            if (Input.KeyPressed(Keys.L))
            {
                HighScoreName += "l";
            }
            if (Input.KeyPressed(Keys.Z))
            {
                HighScoreName += "z";
            }
            if (Input.KeyPressed(Keys.X))
            {
                HighScoreName += "x";
            }
            if (Input.KeyPressed(Keys.C))
            {
                HighScoreName += "c";
            }
            if (Input.KeyPressed(Keys.V))
            {
                HighScoreName += "v";
            }
            if (Input.KeyPressed(Keys.B))
            {
                HighScoreName += "b";
            }
            if (Input.KeyPressed(Keys.N))
            {
                HighScoreName += "n";
            }
            if (Input.KeyPressed(Keys.M))
            {
                HighScoreName += "m";
            }
            if (Input.KeyPressed(Keys.Space))
            {
                HighScoreName += " ";
            }
            if (Input.KeyPressed(Keys.Back) && HighScoreName != "")
            {
                HighScoreName = HighScoreName.Remove(HighScoreName.Length - 1);
            }
            if (HighScoreName.Length > 15)
            {
                HighScoreName = HighScoreName.Remove(15);
            }
            if (temp != HighScoreName)
            {
                PlaySoundEffect(SmallClick2);
            }

            // A submit is refused if one already succeeded on this score screen, or if the name is
            // empty or only whitespace. On success the list is replaced with the entries around
            // the new score. On failure, SendScore has already flashed an error and nothing else
            // changes.
            if (Input.KeyPressed(Keys.Enter))
            {
                if (DidSubmitScore)
                {
                    FlashMessage("Already submitted score!", Color.Red, 3, FontEncMsg);
                }
                else
                {
                    if (HighScoreName == "" || HighScoreName.Trim() == "")
                    {
                        FlashMessage("Must enter a name!", Color.Red, 1, FontEncMsg);
                    }
                    else
                    {
                        if(SendScore())
                        {
                            FlashMessage("Score submitted!", Color.Lime, 3, FontEncMsg);
                            DidSubmitScore = true;
                            GetCloseScores();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fades the message linearly over MessageTimeLength seconds by rebuilding its alpha from
        /// the elapsed time. Example: a 0.8-second message is at half alpha after 0.4 seconds.
        /// </summary>
        private void UpdateMessage(GameTime gameTime)
        {
            MessageTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            MessageColor = new Color(MessageColor, 1.0f - MessageTimer / MessageTimeLength);
        }

        /// <summary>
        /// Each update lowers a particle's alpha by 2 and removes the particle once the alpha is 2
        /// or less. Every particle here starts from a named colour with alpha 255, so it lasts 127
        /// updates (255, 253, down to 1). Survivors are slowed by their drag and then moved by
        /// their velocity.
        /// </summary>
        private void UpdateParticles(GameTime gameTime)
        {
            for(int i = 0; i < Particles.Count; i++)
            {
                Sprite Particle = Particles[i];
                Particle.Color = new Color(Particle.Color, (Byte)(Particle.Color.A - 2));
                if(Particle.Color.A <= 2)
                {
                    // Stepping i back after the removal keeps the next particle from being
                    // skipped.
                    Particles.Remove(Particle);
                    i--;
                }
                else
                {
                    // Low drag keeps 99.8 percent of the velocity each update and high drag keeps
                    // 95 percent; any other tag throws.
                    if (Particle.Tag.ToString() == "PARTICLE_LOWDRAG")
                        Particle.Velocity *= 0.998f;
                    else if (Particle.Tag.ToString() == "PARTICLE_HIGHDRAG")
                        Particle.Velocity *= 0.95f;
                    else
                        throw new Exception("Unknown particle tag");
                    Particle.Position += Particle.Velocity;
                }



            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // Deferred sorting draws in call order, so later calls land on top. Non-premultiplied
            // blending makes alpha set through new Color(color, alpha) act as plain transparency
            // for sprites and text.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            switch (GameState)
            {
                case GameStates.Menu:
                    DrawState_Menu();

                    break;
                case GameStates.Options:
                    DrawState_Options(gameTime);

                    break;
                case GameStates.HowTo:
                    DrawState_HowTo();

                    break;
                case GameStates.Credits:
                    spriteBatch.Draw(Credits, Vector2.Zero, Color.White);
                    break;
                case GameStates.Play:
                    DrawState_Play();


                    break;
                case GameStates.Paused:
                    // The overlay states draw the play scene first and then their own text over
                    // it.
                    DrawState_Play();
                    break;
                case GameStates.SelectPostgame:


                    DrawState_Play();
                    DrawState_SelectPostgame();

                    break;
                case GameStates.HighScores:

                    DrawState_Play();
                    DrawState_HighScores(gameTime);

                    break;
                default:
                    throw new Exception("Unkown GameState");
            }
            // Drawn last, so the flash message appears above every state's content.
            DrawMessage();
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// The background is drawn first, then particles and the picker at their raw screen
        /// positions.
        /// </summary>
        private void DrawState_Menu()
        {
            spriteBatch.Draw(MenuTexture, Vector2.Zero, Color.White);
            foreach (Sprite p in Particles)
            {
                DrawSprite(p);
            }
            DrawSprite(MenuPicker);
        }

        /// <summary>
        /// Each volume is drawn as one '|' per step, 15 pixels apart from X 480. The text cursor
        /// blinks by showing during the first half of each second, placed right after the measured
        /// width of the selected field's text.
        /// </summary>
        private void DrawState_Options(GameTime gameTime)
        {
            spriteBatch.Draw(OptionsBackground, Vector2.Zero, Color.White);
            spriteBatch.DrawString(FontDebug, proxyName, new Vector2(435, 360), Color.Lime);
            spriteBatch.DrawString(FontDebug, proxyPassword, new Vector2(435, 402), Color.Lime);
            for(int i = 0; i < volumeMusic;i++)
            {
                spriteBatch.DrawString(FontDebug, "|", new Vector2( 480 + i * 15, 183), Color.White);
            }
            for (int i = 0; i < volumeSoundFX; i++)
            {
                spriteBatch.DrawString(FontDebug, "|", new Vector2(480 + i * 15, 228), Color.White);
            }
            if (OptionsIndex == 2)
            {
                if(gameTime.TotalGameTime.TotalSeconds % 1 <= .5f)
                {
                    spriteBatch.DrawString(FontDebug, "|", new Vector2(435 + FontDebug.MeasureString(proxyName).X, 360), Color.White);
                }
            }
            else if (OptionsIndex == 3)
            {
                if (gameTime.TotalGameTime.TotalSeconds % 1 <= .5f)
                {
                    spriteBatch.DrawString(FontDebug, "|", new Vector2(435 + FontDebug.MeasureString(proxyPassword).X, 402), Color.White);
                }
            }
            foreach (Sprite p in Particles)
            {
                DrawSprite(p);
            }
            DrawSprite(MenuPicker);
        }

        private void DrawState_HowTo()
        {
            spriteBatch.Draw(HowToTextures[HowToIndex], Vector2.Zero, Color.White);
        }

        /// <summary>
        /// Draws the world through the camera offset. The background is at full alpha only in Play
        /// and at half alpha in the overlay states. Then come the music bars, player, platforms and
        /// particles, with score and combo on top at screen positions. Platforms are drawn after
        /// the player, so they cover it where they overlap.
        /// </summary>
        private void DrawState_Play()
        {
            if (GameState == GameStates.Play)
            {
                spriteBatch.Draw(Background, Vector2.Zero, Color.White);
            }
            else
            {
                spriteBatch.Draw(Background, Vector2.Zero, new Color(Color.White, 0.5f));
            }
            DrawVisualization();

            DrawWorldSprite(thePlayer);


            foreach (Platform platform in Platforms)
            {
                DrawWorldSprite(platform);
            }

            foreach (Sprite p in Particles)
            {
                DrawWorldSprite(p);
            }

            // The steady score is centred on X 400 by subtracting half its measured width.
            spriteBatch.DrawString(FontScore, CurrentScore.ToString(), new Vector2(400 - FontScore.MeasureString(CurrentScore.ToString()).X / 2, 10), Color.LightBlue);
            // The two flashing copies use the text's centre as their origin, so scaling grows them
            // around that point; the second copy has half the scale and 80 percent of the alpha.
            spriteBatch.DrawString(FontScore, CurrentScore.ToString(), new Vector2(425 - FontScore.MeasureString(CurrentScore.ToString()).X / 2, 30), new Color(Color.LightBlue, ScoreFontFlashAlpha), 0.0f, new Vector2(FontScore.MeasureString(CurrentScore.ToString()).X / 2, FontScore.MeasureString(CurrentScore.ToString()).Y / 2), ScoreFontFlashScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(FontScore, CurrentScore.ToString(), new Vector2(425 - FontScore.MeasureString(CurrentScore.ToString()).X / 2, 30), new Color(Color.LightBlue, ScoreFontFlashAlpha * 0.8f), 0.0f, new Vector2(FontScore.MeasureString(CurrentScore.ToString()).X / 2, FontScore.MeasureString(CurrentScore.ToString()).Y / 2), ScoreFontFlashScale * 0.5f, SpriteEffects.None, 0);

            DrawSprite(ComboSprite, ComboSpriteScale);
            // The combo count reuses the combo sprite's alpha byte, so the number fades together
            // with the sprite.
            spriteBatch.DrawString(FontCountdown, ComboCount.ToString(), ComboSprite.Position + new Vector2(-10, 0), new Color(Color.Yellow, ComboSprite.Color.A));
        }

        private void DrawState_SelectPostgame()
        {
            // Both lines are centred on X 400 by subtracting half of each string's measured width.
            spriteBatch.DrawString(FontDebug, "Press 'Up' to retry or 'Down' to view online scores and submit your score", new Vector2(400 - FontDebug.MeasureString("Press 'Up' to retry or 'Down' to view online scores and submit your score").X / 2, 400), Color.Cyan);
            spriteBatch.DrawString(FontEncMsg, "You fell!", new Vector2(400 - FontEncMsg.MeasureString("You fell!").X / 2, 200), Color.Red);
        }

        /// <summary>
        /// Rows are 40 pixels apart starting at Y 100, with scores right-aligned at X 600. After a
        /// submit the last row is highlighted. That row is the player's own entry when
        /// GetCloseScores found it, because that method stops reading right after the match.
        /// </summary>
        private void DrawState_HighScores(GameTime gameTime)
        {
            int i = 0;
            foreach (ScoreEntry entry in HighScores)
            {
                if (i == HighScores.Count - 1 && DidSubmitScore)
                {
                    spriteBatch.DrawString(FontDebug, entry.Position.ToString() + ".", new Vector2(160, 100 + i * 40), Color.Yellow);
                    spriteBatch.DrawString(FontDebug, entry.Name, new Vector2(200, 100 + i * 40), Color.Yellow);
                    Vector2 TextLength = FontDebug.MeasureString(entry.Score.ToString());
                    spriteBatch.DrawString(FontDebug, entry.Score.ToString(), new Vector2(600 - TextLength.X, 100 + i * 40), Color.Yellow);
                }
                else
                {
                    spriteBatch.DrawString(FontDebug, entry.Position.ToString() + ".", new Vector2(160, 100 + i * 40), Color.Cyan);
                    spriteBatch.DrawString(FontDebug, entry.Name, new Vector2(200, 100 + i * 40), Color.Cyan);
                    Vector2 TextLength = FontDebug.MeasureString(entry.Score.ToString());
                    spriteBatch.DrawString(FontDebug, entry.Score.ToString(), new Vector2(600 - TextLength.X, 100 + i * 40), Color.Lime);
                }
                i++;
            }
            if (DidSubmitScore)
            {
                spriteBatch.DrawString(FontEncMsg, "Your competition:", new Vector2(400 - FontEncMsg.MeasureString("Your competition:").X / 2, 60), Color.Yellow);
            }
            else
            {
                spriteBatch.DrawString(FontEncMsg, "Top 10 World Scores", new Vector2(400 - FontEncMsg.MeasureString("Top 10 World Scores").X / 2, 60), Color.Yellow);
            }
            spriteBatch.DrawString(FontDebug, "Enter name:", new Vector2(85, 550), Color.White);
            spriteBatch.DrawString(FontDebug, HighScoreName, new Vector2(210, 550), Color.Yellow);
            // Same blinking cursor as in options, shown for the first half of each second after
            // the typed name.
            if (gameTime.TotalGameTime.TotalSeconds % 1 <= .5f)
            {
                spriteBatch.DrawString(FontDebug, "|", new Vector2(207 + FontDebug.MeasureString(HighScoreName).X, 550), Color.White);
            }
            spriteBatch.DrawString(FontDebug, "Press 'Enter' to submit\nPress 'Up' to retry\nPress 'Esc' to exit to menu", new Vector2(590, 530), Color.Orange, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Countdown words are centred on Y 200 and all other messages on Y 300, both centred
        /// horizontally on X 400 from the measured text size.
        /// </summary>
        private void DrawMessage()
        {
            if (MessageFont != null)
            {
                if (MessageFont == FontCountdown)
                {
                    spriteBatch.DrawString(MessageFont, MessageText, new Vector2(400 - MessageFont.MeasureString(MessageText).X / 2, 200 - MessageFont.MeasureString(MessageText).Y / 2), MessageColor);
                }
                else
                    spriteBatch.DrawString(MessageFont, MessageText, new Vector2(400 - MessageFont.MeasureString(MessageText).X / 2, 300 - MessageFont.MeasureString(MessageText).Y / 2), MessageColor);
            }
        }

        /// <summary>
        /// Draws two layers of music bars from MediaPlayer's visualization data. Each of the 50
        /// bars averages five neighbouring frequency values, so bar i covers indices 5i to 5i+4, 0
        /// to 249 in all.
        /// </summary>
        private void DrawVisualization()   
        {
            VisualizationData V = new VisualizationData();
            MediaPlayer.GetVisualizationData(V);
 
            for (int i = 0; i < 50; i++)
            {
                float Magnitude = 0;
                for (int j = i * 5; j < i * 5 + 5; j++)
                {
                    Magnitude += V.Frequencies[j];                    
                }
                Magnitude /= 5;
                // A higher magnitude raises the bar's top edge: magnitude 0.5 draws the first
                // layer from Y 250. Colour runs from blue at bar 0 to nearly pure green at bar 49,
                // and alpha grows with the magnitude.
                spriteBatch.Draw(VisualizationBar, new Vector2(i * 18, 600 - Magnitude * 700), new Color(new Color(0, i / 50.0f, 1 - (i / 50.0f)), Magnitude * 0.2f));
            }
            for (int i = 0; i < 50; i++)
            {
                float Magnitude = 0;
                for (int j = i * 5; j < i * 5 + 5; j++)
                {
                    Magnitude += V.Frequencies[j];
                }
                Magnitude /= 5;
                // The second layer is narrower and shorter, with 15-pixel spacing from X 40 and a
                // height factor of 500, and its alpha factor is three times the first layer's.
                spriteBatch.Draw(VisualizationBar, new Vector2(40 + i * 15, 600 - Magnitude * 500), new Color(new Color(0, i / 50.0f, 1 - (i / 50.0f)), Magnitude * 0.6f));
            }

        }
        /// <summary>
        /// Puts a run back to its start: player at (400, -500) and still, score, camera and combo
        /// cleared, a one-second countdown and a new platform list. UpperBound must be 0 before
        /// GenerateNewPlatforms runs. The extra normal platform 80 units under the player gives it
        /// somewhere to land. Particles and the current song are left as they are.
        /// </summary>
        private void Reset()
        {
            CameraHeight = 0;
            CurrentScore = 0;
            UpperBound = 0;
            CountdownTimer = 1.0f;
            // Fully transparent, so the combo badge stays hidden until the first combo.
            ComboSprite.Color = new Color(Color.White, (byte)0);
            thePlayer.Position = new Vector2(400, -500);
            thePlayer.Velocity = Vector2.Zero;
            Platforms = new List<Platform>();
            GenerateNewPlatforms();
            ComboCount = 0;
            LastPlatform = null;
            ComboSpriteScale = 1.0f;
            Platforms.Add(new PlatformNormal(thePlayer.Position.X, thePlayer.Position.Y + 80));

        }
        /// <summary>
        /// Adds one 1000-unit band of platforms directly above UpperBound, then moves UpperBound up
        /// by 1000. Fewer platforms are made as the run climbs: 20 minus one per 2000 units of
        /// height, never below 5. Example: at UpperBound -10000 the band has 15 platforms, and from
        /// -30000 upward it has 5.
        /// </summary>
        private void GenerateNewPlatforms()
        {
            Random rand = new Random();

            int PlatformCount = 20 - ((int)(-UpperBound / 2000));

            if (PlatformCount < 5)
            {
                PlatformCount = 5;
            }

            for (int i = 0; i < PlatformCount; i++)
            {
                // X is an integer from 0 to 799, anywhere across the screen width.
                float X = rand.Next(800);
                // Platforms are spaced evenly using integer division. With 20 platforms the step
                // is 50, so Y runs from UpperBound - 1000 to UpperBound - 50.
                float Y = UpperBound - 1000 + i * (1000 / PlatformCount);
                // Five equally likely values. Both 1 and 4 give a normal platform, so normal
                // platforms are twice as common as each other type.
                int platformType = rand.Next(5);
                if (platformType == 0)
                {
                    Platforms.Add(new PlatformMoving(X, Y));
                }
                else if (platformType == 1 || platformType == 4)
                {
                    Platforms.Add(new PlatformNormal(X, Y));
                }
                else if (platformType == 2)
                {
                    Platforms.Add(new PlatformDisappear(X, Y));
                }
                else if (platformType == 3)
                {
                    Platforms.Add(new PlatformSpring(X, Y));
                }
            }
            UpperBound -= 1000;

        }
        /// <summary>
        /// The origin is the texture centre, so a sprite's Position marks its centre on screen.
        /// </summary>
        private void DrawSprite(Sprite sprite)
        {
            spriteBatch.Draw(sprite.Texture, sprite.Position, null, sprite.Color, sprite.Rotation, new Vector2(sprite.Texture.Width / 2, sprite.Texture.Height / 2), 1, SpriteEffects.None, 0);
        }
        private void DrawSprite(Sprite sprite, float scale)
        {
            spriteBatch.Draw(sprite.Texture, sprite.Position, null, sprite.Color, sprite.Rotation, new Vector2(sprite.Texture.Width / 2, sprite.Texture.Height / 2), scale, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Converts world Y to screen Y by subtracting CameraHeight. Example: with the player at
        /// -2000 the camera is at -2300, so a platform at -2100 is drawn at screen Y 200.
        /// </summary>
        private void DrawWorldSprite(Sprite sprite)
        {
            Vector2 pos = new Vector2(sprite.Position.X, sprite.Position.Y - CameraHeight);
            spriteBatch.Draw(sprite.Texture, pos, null, sprite.Color, sprite.Rotation, new Vector2(sprite.Texture.Width / 2, sprite.Texture.Height / 2), 1, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Replaces any current message, so only one message shows at a time, and its fade restarts
        /// from full alpha.
        /// </summary>
        private void FlashMessage(string text, Color color, float timeLength, SpriteFont font)
        {
            MessageText = text;
            MessageColor = color;
            MessageTimeLength = timeLength;
            MessageTimer = 0;
            MessageFont = font;
        }
        private void FlashCurrentScore()
        {
            ScoreFontFlashAlpha = 1.0f;
            ScoreFontFlashScale = 1.0f;
        }
        /// <summary>
        /// Shows the combo badge at full alpha and normal size; the play update then fades and
        /// grows it.
        /// </summary>
        private void FlashCombo()
        {
            ComboSprite.Color = new Color(Color.White, 1.0f);
            ComboSpriteScale = 1.0f;
        }
        /// <summary>
        /// Each particle takes an angle and a speed from Rand.Float and moves at that speed along
        /// that angle, using cosine and sine. All particles start at the same point with high drag,
        /// so the burst spreads quickly and slows fast.
        /// </summary>
        private void BurstParticles(int count, float speed, Color color, Vector2 position)
        {

            for (int i = 0; i < count; i++)
            {
                float angle = Rand.Float((float)Math.PI * 2);
                float velToUse = Rand.Float(speed);

                Sprite Particle = new Sprite(ParticleTexture);
                Particle.Velocity = new Vector2(velToUse * (float)Math.Cos(angle), velToUse * (float)Math.Sin(angle));
                Particle.Color = color;
                Particle.Position = position;
                Particle.Tag = "PARTICLE_HIGHDRAG";
                Particles.Add(Particle);
            }
        }
        /// <summary>
        /// Sends the name and score as query parameters through the system proxy, using the proxy
        /// name and password from options as credentials. It returns true when the request and read
        /// finish without an exception. On any exception it flashes a connection error for 10
        /// seconds and returns false.
        /// </summary>
        private bool SendScore()
        {
            WebClient client = new WebClient();
            IWebProxy webProxy = WebRequest.GetSystemWebProxy();
            webProxy.Credentials = new NetworkCredential(proxyName, proxyPassword);
            client.Proxy = webProxy;
            client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
            System.IO.Stream stream = null;
            StreamReader reader;
            String content;
            try
            {
                stream = client.OpenRead("http://scores.example/submitscore.php?name=" + HighScoreName + "&score=" + CurrentScore);
                reader = new StreamReader(stream);
                content = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                if (stream != null)
                    stream.Close();
                FlashMessage("                                       Unable to connect to server!\nIf you are behind a proxy, make sure to set your credentials in the options menu.", Color.Red, 10, FontDebug);
                return false;
            }

            stream.Close();
            reader.Close();
            return true;
        }
        /// <summary>
        /// Replaces HighScores with the server's list. The response holds records separated by '^',
        /// each a name and a score split by '!'. The loop stops one short of the split count, so
        /// the piece after the last '^' is ignored. Example: "aa!120^bb!90^" gives aa at position 1
        /// and bb at position 2.
        /// </summary>
        private void GetHighScores()
        {
            HighScores = new List<ScoreEntry>();
            WebClient client = new WebClient();
            IWebProxy webProxy = WebRequest.GetSystemWebProxy();
            webProxy.Credentials = new NetworkCredential(proxyName, proxyPassword);
            client.Proxy = webProxy;
            client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
            System.IO.Stream stream = null;
            StreamReader reader;
            String content;

            try
            {
                stream = client.OpenRead("http://scores.example/getscores.php");
                reader = new StreamReader(stream);
                content = reader.ReadToEnd();
            }
            catch (Exception)
            {
                if (stream != null)
                    stream.Close();
                FlashMessage("                                       Unable to connect to server!\nIf you are behind a proxy, make sure to set your credentials in the options menu.", Color.Red, 10, FontDebug);
                return;
            }

            stream.Close();
            reader.Close();

            string[] entries = content.Split('^');

            for (int i = 0; i < entries.Length - 1; i++)
            {
                string[] values = entries[i].Split('!');
                // A record without '!' or with a non-numeric score makes the indexing or
                // Int32.Parse throw, and nothing here catches it.
                ScoreEntry entry = new ScoreEntry(values[0], Int32.Parse(values[1]), i + 1);
                HighScores.Add(entry);
            }
        }
        /// <summary>
        /// Replaces HighScores with the server's entries around CurrentScore, in the same record
        /// format as GetHighScores. It stops at the first entry matching the submitted name and
        /// score and keeps at most the ten entries ending with that match. Example: a match at
        /// index 14 gives count 5, so the first five are removed and positions 6 to 15 remain.
        /// </summary>
        private void GetCloseScores()
        {
            HighScores = new List<ScoreEntry>();
            WebClient client = new WebClient();
            IWebProxy webProxy = WebRequest.GetSystemWebProxy();
            webProxy.Credentials = new NetworkCredential(proxyName, proxyPassword);
            client.Proxy = webProxy;
            client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
            System.IO.Stream stream = null;
            StreamReader reader;
            String content;
            try
            {
                stream = client.OpenRead("http://scores.example/getclosescores.php?score=" + CurrentScore);
                reader = new StreamReader(stream);
                content = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                if (stream != null)
                    stream.Close();
                FlashMessage("                                       Unable to connect to server!\nIf you are behind a proxy, make sure to set your credentials in the options menu.", Color.Red, 10, FontDebug);
                return;
            }

            stream.Close();
            reader.Close();

            string[] entries = content.Split('^');
            for (int i = 0; i < entries.Length - 1; i++)
            {
                string[] values = entries[i].Split('!');
                ScoreEntry entry = new ScoreEntry(values[0], Int32.Parse(values[1]), i + 1);
                HighScores.Add(entry);

                // If no entry matches, the loop runs to the end and the whole list is kept.
                if (entry.Name == HighScoreName && entry.Score == CurrentScore)
                {
                    int count = i - 9;
                    if (count <= 0)
                    {
                        return;
                    }
                    else
                    {
                        HighScores.RemoveRange(0, count);
                        return;//Exit method with no errors. Got high scores.
                    }
                }
            }
        }

        /// <summary>
        /// Volume is read from the stored 0 to 10 setting on every call, so a change made in
        /// options applies to the next sound played.
        /// </summary>
        private void PlaySoundEffect(SoundEffect sound)
        {
            sound.Play(volumeSoundFX / 10.0f, 0, 0);
        }
        /// <summary>
        /// The pitch is passed through unchanged. The fall sounds use -0.5 to play lower, and the
        /// combo ding rises with ComboCount.
        /// </summary>
        private void PlaySoundEffect(SoundEffect sound, float pitch)
        {
            sound.Play(volumeSoundFX / 10.0f, pitch, 0);
        }
        /// <summary>
        /// Volume is applied before each song starts, and the song loops until the next PlaySong or
        /// MediaPlayer.Stop.
        /// </summary>
        private void PlaySong(Song song)
        {
            MediaPlayer.Volume = volumeMusic / 10.0f;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(song);
        }
    }
}
