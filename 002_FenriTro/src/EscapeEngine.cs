/*
 * Runs a first-person timed platforming run as an XNA game on a BEPU physics space: the player
 * starts a countdown by touching a start trigger, collects coins that add time, and stops the
 * clock at an end trigger, which saves a high score. LoadContent builds shared services such as
 * the menu, renderer, managers and an empty physics space. Load_Level1 then fills that space with
 * level meshes, triggers, moving platforms and coins, and it must run before gameplay because
 * UpdateGame and the reset path use the camera, character and coin list it creates. Each Update
 * copies the current input into the previous-state fields and then either drives the menu or steps
 * the game, which is physics first, then platforms, clock, coins and controls. Collision callbacks
 * raised during space.Update move the player back to the stored checkpoint and start the red
 * overlay fade that DrawGame paints last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BEPUphysics;
using BEPUphysicsDemos;
using BEPUphysicsDemos.AlternateMovement.Character;
using BEPUphysics.Collidables;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.DataStructures;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;
using BEPUphysics.NarrowPhaseSystems;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using BEPUphysics.Paths;
using BEPUphysics.Paths.PathFollowing;
using ChaseCameraSample;
using BEPUphysics.CollisionRuleManagement;

namespace FenriTro
{
    /// <summary>
    /// Game root. All gameplay state lives in these fields and is shared by the update, draw and
    /// collision-callback methods below.
    /// </summary>
    public class EscapeEngine : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public GameTime gameTime;
        //Here's the physics space itself.
        public Space space;
        public Camera Camera;
        public CharacterControllerInput character;
        public EscapeEngineRenderer escapeEngineRenderer;

        
        //Score Menu
        bool bPlayClockRunning = false;
        /// <summary>
        /// Time left on the run clock, in milliseconds (15000 = 15 s). It only decreases while
        /// bPlayClockRunning, it is clamped at 0, and collected coins add to it.
        /// </summary>
        public double playCountDown = 15000;
        public string playerName = "Unknown";

        public Lights.SpotLight flashLight;

        private SpriteFont font;

        public Map.BasicLevel currentLevel;
        public Map.BasicLevel nextLevel;

        public Actors.BasicActor playerActor;
        public Actors.ActorManager actorManager;
        public Actors.BulletManager bulletManager;
        public Model testGunModel;
        public Model testSwordModel;

        /// <summary>
        /// The chase camera and the two offsets below are only used by UpdateChaseCameraTarget in
        /// this class; the playable camera is Camera.
        /// </summary>
        public ChaseCamera chaseCam = new ChaseCamera();
        Vector3 heroCameraOffset = new Vector3(0.0f, 700.0f, -540.0f);
        Vector3 duploCameraOffset = new Vector3(0.0f, 220.0f, -340.0f);
        public Model spotShadow;
        /// <summary>
        /// Filled in LoadContent so that drawSpotShadow darkens what is already on screen instead
        /// of drawing over it.
        /// </summary>
        BlendState shadowBlendState = new BlendState();

        public Menu.MainMenu mainMenu;

        /// <summary>
        /// Selects whether Update and Draw run the menu or the game. UpdateGame sets it when the
        /// pad disconnects or Start is pressed.
        /// </summary>
        public bool bMenuMode = true;
        Menu.EscapeClock escapeClock;

        public Actors.BasicVibrator vibrator;
        public bool bRidingEdward = false;

        /// <summary>
        /// A time pickup read from coinpositions.txt. value is added directly to playCountDown, so
        /// it is in milliseconds, and collected stays true until Reset_Level1 clears it.
        /// </summary>
        public class EscapeTimeCoin
        {
            public Vector3 position;
            public float value;
            public String name;
            public bool collected;

        }

        /// <summary>
        /// Flashlight time values. respawnFlashLightTime is captured at each checkpoint save and
        /// copied back into currentFlashLightTime by LavaCollisionDetected.
        /// </summary>
        public double initialFlashLightTime = 100000.0;
        public double currentFlashLightTime = 100000.0;
        public double respawnFlashLightTime = 100000.0;
        /// <summary>
        /// Total unpaused game time in milliseconds. Unlike playCountDown it ignores whether the
        /// run clock is running.
        /// </summary>
        public double playTimeInMilliseconds = 0;

        public Script.ComputerScreen computerScreen;
        OcclusionQuery occlusionQuery;

        //Highscores
        public Highscore.EscapeHighscore2 escapeHighscore;

        /// <summary>
        /// Triggers (detector boxes and platforms) and static level meshes. Load_Level1 disables
        /// broad-phase pairs between the two groups, so triggers never generate pairs against level
        /// geometry.
        /// </summary>
        CollisionGroup triggers = new CollisionGroup();
        CollisionGroup levelGeometry = new CollisionGroup();

        /// <summary>
        /// Volume applied to the in-game music instance each Update. Update recomputes it from
        /// playCountDown while the clock runs.
        /// </summary>
        float musicVolumePlayTime = 0.0f;

        private Texture2D texKite;
        private Texture2D texTombstone;
        private Texture2D texHealthbar;
        private Texture2D texHealthbag;
        private Texture2D texBullet9mm;
        private Model mPill;
        private SoundEffect pillSound;

        /// <summary>
        /// Raises the coin test point 2.5 units above the physics body position before the 4-unit
        /// pickup distance is measured.
        /// </summary>
        Vector3 coinPickupOffset = new Vector3(0.0f, 2.5f, 0.0f);

        public SoundEffect soundFootstep;
        public SoundEffect soundGrunt;
        public SoundEffect soundRaceStart;
        public SoundEffect soundRaceEnd;

        /// <summary>
        /// Sprint budget in milliseconds, capped at 2000. UpdateControls spends it at full rate
        /// while the left trigger is held and refills it at half rate otherwise.
        /// </summary>
        double dSprintTime = 2000;

        public SoundEffect soundLavaDeath;
        /// <summary>
        /// Checkpoint restored by the lava, platform and level collision handlers and by the
        /// shoulder-button respawn. Along with respawnPitch and respawnYaw it is overwritten by the
        /// X-button checkpoint.
        /// </summary>
        public Vector3 respawnPosition;

        public float respawnPitch;
        public float respawnYaw;

        /// <summary>
        /// Seconds of simulated time used to evaluate every platform path. It grows by the fixed
        /// physics step, not by wall time.
        /// </summary>
        private double pathTime;

        public List<EscapeMovingPlatform> escapePlatforms;
        public List<EscapeTimeCoin> escapeCoins;

        /// <summary>
        /// Previous and current input snapshots. Update shifts current into previous before
        /// polling, so comparing the two detects a press on the frame it happens.
        /// </summary>
        public GamePadState lastGamepadState;
        public GamePadState currentGamepadState;
        KeyboardState currentKeyboardState;
        KeyboardState previousKeyboardState;
        MouseState currentMouseState;
        MouseState previousMouseState;

        Model testWeapon;

        private Vector3 playerCameraLook = new Vector3();
        private float playerLookX;
        private float playerLookY;

        private float textAlpha, textAlphaDelta;
        private float lookSpeed = 0.5f;

        private int fpsCount;
        private int fpsCurrent;
        private double fpsLastCheck;

        private float distanceTraveled;
        private Vector3 lastPlayerPosition;

        private string sTrialModeText = "Press Y to Buy Now!";

        /// <summary>
        /// Footstep spacing in world units. A step sound plays once the accumulated ground distance
        /// exceeds footsteprate + lastFootstep (6 + 0 = 6).
        /// </summary>
        private double footsteprate = 6.0;
        private double lastFootstep = 0.0;
        /// <summary>
        /// Opacity of the full-screen death overlay. InitiateLavaDeath sets it to 1 and
        /// DrawLavaDeath fades it out.
        /// </summary>
        private float lavaDeathAlpha;
        private Texture2D texLavaDeath;

        public EscapeEngine()
        {
            graphics = new GraphicsDeviceManager(this);
            // The Xbox 360 build ran on the HiDef profile (an XNA project setting); the occlusion
            // query made in LoadContent needs it.
            graphics.GraphicsProfile = GraphicsProfile.HiDef;
            Content.RootDirectory = "Content";
            
        }

        /// <summary>
        /// Sets up a 1280x720 windowed back buffer and a fixed 30 Hz update. That rate matches the
        /// physics step set in Load_Level1.
        /// </summary>
        protected override void Initialize()
        {
            Components.Add(new GamerServicesComponent(this));
            graphics.IsFullScreen = false;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = false;
            // 30hz update cycle.
            this.IsFixedTimeStep = true;
            // 333333 ticks is 33.3333 ms, which is 1/30 s. Fixed time step makes XNA call Update
            // at this interval and catch up with extra Updates when frames run slow.
            this.TargetElapsedTime = System.TimeSpan.FromTicks(333333); 
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth16;
            graphics.ApplyChanges();
            base.Initialize();
        }

        /// <summary>
        /// Creates the long-lived services in dependency order. The renderer and the empty space
        /// must exist before a level loader adds models, lights and collidables to them, and
        /// mainMenu must exist before the first Update reads its controlling player index.
        /// </summary>
        protected override void LoadContent()
        {

            spriteBatch = new SpriteBatch(GraphicsDevice);
            occlusionQuery = new OcclusionQuery(graphics.GraphicsDevice);
            mainMenu = new Menu.MainMenu(this);
            mainMenu.LoadMenu();
            font = Content.Load<SpriteFont>("Fonts/font");
            actorManager = new Actors.ActorManager(this);
            bulletManager = new Actors.BulletManager(this);
            mPill = Content.Load<Model>("characters/pill/battery1");
            pillSound = Content.Load<SoundEffect>("characters/pill/UI_Misc07");
            spotShadow = this.Content.Load<Model>("characters/Spot Shadow/spotshadow");
            // With ReverseSubtract the result is destination × (1 − source alpha) minus source ×
            // (1 − destination alpha), so shadow pixels subtract from the colour already on
            // screen.
            shadowBlendState.ColorSourceBlend = Blend.InverseDestinationAlpha;
            shadowBlendState.ColorDestinationBlend = Blend.InverseSourceAlpha;
            shadowBlendState.ColorBlendFunction = BlendFunction.ReverseSubtract;

            shadowBlendState.AlphaSourceBlend = Blend.InverseDestinationAlpha;
            shadowBlendState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            shadowBlendState.AlphaBlendFunction = BlendFunction.ReverseSubtract;
            
            // Seeds the previous pad state so the first frame's edge checks do not compare against
            // a default state.
            lastGamepadState = GamePad.GetState(PlayerIndex.One);
            
            headsUpDisplay = new userInterface.escapeHUD(this);
            escapeClock = new Menu.EscapeClock(this);
            vibrator = new Actors.BasicVibrator(this);
            texBullet9mm = this.Content.Load<Texture2D>("HUD/9mmLugerBullet");

            escapeEngineRenderer = new EscapeEngineRenderer(this);

            computerScreen = new Script.ComputerScreen(this);

            space = new Space();
            texLavaDeath = Content.Load<Texture2D>("HUD/LavaDeath");
            soundFootstep = Content.Load<SoundEffect>("Audio/Sounds/Footstep_Concrete_05");
            soundGrunt = Content.Load<SoundEffect>("Audio/Sounds/Footstep_Concrete_04");
            soundRaceEnd = Content.Load<SoundEffect>("Audio/Sounds/victory");
            soundRaceStart = Content.Load<SoundEffect>("Audio/Sounds/race start");
            soundLavaDeath = Content.Load<SoundEffect>("Audio/Sounds/lava laugh");
        }


        /// <summary>
        /// Clears the actor manager first and then adds a fresh actor typed "Hero", so playerActor
        /// always refers to the newest hero.
        /// </summary>
        public void SpawnPlayer()
        {
            Clear_Level();
            playerActor = new Actors.BasicActor(this);
            playerActor.setActorType(actorManager.getActorTypeByName("Hero"));
            playerActor.Name = "Hero";
            actorManager.addNewActor(playerActor);
        }

        public void Clear_Level()
        {
            actorManager.ClearActors();
        }

        /// <summary>
        /// Copies the reference only. Afterwards currentLevel and nextLevel point at the same level
        /// object.
        /// </summary>
        public void Activate_Next_Level()
        {
            currentLevel = nextLevel;
        }

        /// <summary>
        /// Restarts a run without reloading: 15 s on the clock, clock stopped, every coin available
        /// again, and the player placed at the start point with zero velocity and a level camera.
        /// The stored checkpoint orientation and flashlight time are left as they were.
        /// </summary>
        public void Reset_Level1()
        {
            playCountDown = 15000.0;
            bPlayClockRunning = false;

            foreach (EscapeTimeCoin coin in escapeCoins)
            {
                coin.collected = false;
            }

            respawnPosition = new Vector3(-420, 35.0f, 345.0f);
            Camera.Pitch = 0.0f;
            Camera.Yaw = 0.0f;
            character.CharacterController.Body.Position = respawnPosition;
            character.CharacterController.Body.LinearVelocity = new Vector3();
            character.CharacterController.fallingDeath = false;

        }

        /// <summary>
        /// Builds the level the first time. When the caller's variable already holds a level it
        /// only calls Reset_Level1. Because level is passed by ref, the new BasicLevel is written
        /// back into the caller's field. This method must complete before Reset_Level1 is used,
        /// since the reset touches escapeCoins, Camera and character.
        /// </summary>
        public void Load_Level1(ref Map.BasicLevel level)
        {
            if (level != null)
            {
                Reset_Level1();
                return;
            }

            // Highscores are loaded only on the first build, which EndDetectorCollisionDetected
            // later relies on when it saves.
            escapeHighscore = new Highscore.EscapeHighscore2(this, "highscores.dat");
            escapeHighscore.LoadHighScores();

            playCountDown = 15000.0;
            level = new Map.BasicLevel();
            level.escapeEngine = this;
            level.levelFolder = "Content/Levels/RD2 Test Level 1/";
            escapeEngineRenderer.models.Add(Content.Load<Model>("Levels/LevelGraphics/fulllevel"));
            escapeEngineRenderer.ReadLights("Content/Levels/LevelGraphics/lights.txt");
            flashLight = escapeEngineRenderer.AddFlashLight();

            level.testBox = Content.Load<Model>("testBox");
            level.readforcefields();
            level.scriptManager = new Script.EscapeEngineScriptManager(this);
            level.readScriptEvents("Content/Levels/LevelGraphics/ChronodashScripts.txt");
            level.SetupButtonHelpers();
            SpawnPlayer();


            //The ConfigurationHelper.ApplyHighStabilitySettings initializes the space for you
            //but it's good to do all your physics configuration in one place.
            ConfigurationHelper.ApplyHighStabilitySettings(space);
            // 1/30 s per physics step, matching TargetElapsedTime, so one space.Update per game
            // Update advances physics by one frame.
            space.TimeStepSettings.TimeStepDuration = 0.033333335f;

            // 1000 / 10 is integer arithmetic and passes 100. The projection uses a 45° field of
            // view, a 1280/720 ≈ 1.78 aspect ratio, and clip planes at 0.1 and 200 units.
            Camera = new Camera(
                Vector3.Zero,
                1000 / 10, 0, 0,
                Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                    (float)graphics.PreferredBackBufferWidth / (float)graphics.PreferredBackBufferHeight,
                    .1f, 200));

            // The character controller is constructed after the camera and space are ready because
            // it takes both.
            character = new CharacterControllerInput(space, Camera);
            character.CharacterController.Body.Tag = "player1";
            respawnPosition = new Vector3(-420, 35.0f, 345.0f);
            character.Camera.Position = respawnPosition;
            character.Camera.UseMovementControls = false;
            character.StandingCameraOffset = 4f;
            character.CrouchingCameraOffset = 2f;
            character.CharacterController.HorizontalMotionConstraint.Speed = 17.5f;
            character.UseCameraSmoothing = true;
            character.Activate();
            space.ForceUpdater.Gravity = new Vector3(0.0f, -29.81f, 0.0f);
            CollisionGroupPair levelTriggerPair = new CollisionGroupPair(levelGeometry, triggers);
            // NoBroadPhase between the two groups keeps platforms and detector boxes from ever
            // being paired with the static meshes.
            CollisionRules.CollisionGroupRules.Add(levelTriggerPair, CollisionRule.NoBroadPhase);

            Vector3[] vertices;
            int[] indices;
            
            Model gm = Content.Load<Model>("Levels/LevelGraphics/GeoMenu ALT3");
            TriangleMesh.GetVerticesAndIndicesFromModel(gm, out vertices, out indices);
            StaticMesh mesh = new BEPUphysics.Collidables.StaticMesh(vertices, indices,
                new AffineTransform(Vector3.Zero));
            // Solid level surfaces report their first contact with any collidable to
            // LevelCollisionDetected, which handles falling death and injury.
            mesh.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<StaticMesh>(LevelCollisionDetected);
            mesh.CollisionRules.Group = levelGeometry;
            space.Add(mesh);

            gm = Content.Load<Model>("Levels/LevelGraphics/invisibleBridgesData");
            TriangleMesh.GetVerticesAndIndicesFromModel(gm, out vertices, out indices);
            mesh = new BEPUphysics.Collidables.StaticMesh(vertices, indices,
                new AffineTransform(Vector3.Zero));
            mesh.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<StaticMesh>(LevelCollisionDetected);
            mesh.CollisionRules.Group = levelGeometry;
            space.Add(mesh);

            gm = Content.Load<Model>("Levels/LevelGraphics/lava");
            TriangleMesh.GetVerticesAndIndicesFromModel(gm, out vertices, out indices);
            mesh = new BEPUphysics.Collidables.StaticMesh(vertices, indices,
                new AffineTransform(Vector3.Zero));
            // The lava surface sends first contacts to LavaCollisionDetected, which respawns at
            // the checkpoint.
            mesh.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<StaticMesh>(LavaCollisionDetected);
            mesh.CollisionRules.Group = levelGeometry;
            space.Add(mesh);

            Box redetector_box;
            // Start trigger: a 20 × 5 × 20 box. NoSolver with the character body means the contact
            // is detected and raises the event, but the player is not pushed out.
            redetector_box = new Box(new Vector3(-390, 15.0f, 300), 20, 5, 20);
            redetector_box.CollisionInformation.CollisionRules.Group = triggers;
            redetector_box.CollisionInformation.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(StartDetectorCollisionDetected);
            space.Add(redetector_box);
            CollisionRules.AddRule(character.CharacterController.Body, redetector_box, CollisionRule.NoSolver);

            // End trigger: a thinner 20 × 2.5 × 20 box placed 35 units higher than the start
            // trigger. Its first contact stops the clock and saves the high score.
            redetector_box = new Box(new Vector3(-450, 50.0f, 300), 20, 2.5f, 20);
            redetector_box.CollisionInformation.CollisionRules.Group = triggers;
            redetector_box.CollisionInformation.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(EndDetectorCollisionDetected);
            space.Add(redetector_box);
            CollisionRules.AddRule(character.CharacterController.Body, redetector_box, CollisionRule.NoSolver);

            // Platforms and coins are read last because they need the space, the triggers group
            // and the renderer's platform model.
            importPlatforms("Content/Levels/LevelGraphics/platforms.txt");
            importTimeCoins("Content/Levels/LevelGraphics/coinpositions.txt");

            //Tell the space that it can use threads if it wants to.

            space.ThreadManager.AddThread(delegate
            {
                // Each added worker thread pins itself to the processor index in its array, here 3
                // and then 5.
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });
            }, null);
            space.ThreadManager.AddThread(delegate
            {
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 5 });
            }, null);
        }

        /// <summary>
        /// An alternate, lighter loader. It always builds a new level, uses GeoMenu ALT3 both as
        /// the drawn model and as its one collision mesh, applies medium-high stability settings,
        /// and adds three pinned worker threads (1, 3, 5). It creates no lava, detectors, coins,
        /// highscores or player actor, and it does not set the time step.
        /// </summary>
        public void Load_Level_RD2_Test_Level_1(ref Map.BasicLevel level)
        {
            level = new Map.BasicLevel();
            level.escapeEngine = this;
            level.levelFolder = "Content/Levels/RD2 Test Level 1/";
            escapeEngineRenderer.models.Add(Content.Load<Model>("Levels/LevelGraphics/GeoMenu ALT3"));
            escapeEngineRenderer.ReadLights("Content/Levels/LevelGraphics/lights.txt");
            flashLight = escapeEngineRenderer.AddFlashLight();

            level.testBox = Content.Load<Model>("testBox");
            level.readforcefields();
            level.scriptManager = new Script.EscapeEngineScriptManager(this);
            level.readScriptEvents();
            level.SetupButtonHelpers();


            //The ConfigurationHelper.ApplyHighStabilitySettings initializes the space for you
            //but it's good to do all your physics configuration in one place.
            ConfigurationHelper.ApplyMediumHighStabilitySettings(space);

            //That 'geoMenu' came from the copy code on the XNA Wiki.  It's a model loaded using the Content pipeline.
            Vector3[] vertices;
            int[] indices;
            Model gm = Content.Load<Model>("Levels/LevelGraphics/GeoMenu ALT3");
            TriangleMesh.GetVerticesAndIndicesFromModel(gm, out vertices, out indices);
            StaticMesh mesh = new BEPUphysics.Collidables.StaticMesh(vertices, indices,
                new AffineTransform(Vector3.Zero));
            space.Add(mesh);

            Camera = new Camera(
                Vector3.Zero,
                1000 / 10, 0, 0,
                Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                    (float)graphics.PreferredBackBufferWidth / (float)graphics.PreferredBackBufferHeight,
                    .1f, 200));

            character = new CharacterControllerInput(space, Camera);
            respawnPosition = new Vector3(-420, 35.0f, 330.0f);
            character.Camera.Position = respawnPosition;
            character.Camera.UseMovementControls = false;
            character.StandingCameraOffset = 4f;
            character.CrouchingCameraOffset = 2f;
            character.CharacterController.HorizontalMotionConstraint.Speed = 17.5f;
            character.UseCameraSmoothing = true;
            character.Activate();
            space.ForceUpdater.Gravity = new Vector3(0.0f, -29.81f, 0.0f);
            importPlatforms("Content/Levels/LevelGraphics/platforms.txt");
            //Tell the space that it can use threads if it wants to.
            space.ThreadManager.AddThread(delegate
            {
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 1 });
            }, null);
            space.ThreadManager.AddThread(delegate
            {
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });
            }, null);
            space.ThreadManager.AddThread(delegate
            {
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 5 });
            }, null);
        }

        /// <summary>
        /// Reads a comma-separated file, skipping empty lines and lines that begin with "//". One
        /// script object is constructed per remaining line.
        /// </summary>
        void importScriptEvents(String filePath)
        {
            string s = null;
            using StreamReader sr = new StreamReader(filePath);

            while ((s = sr.ReadLine()) != null)
            {
                if (s != "")
                {
                    if (s.Substring(0, 2) != "//")
                    {
                        String[] words = s.Split(',');
                        Script.EscapeEngineScript newEvent = new Script.EscapeEngineScript(filePath, this);
                    }
                }
            }

        }
        /// <summary>
        /// Replaces escapeCoins with the entries of a comma-separated file. Each line is name,
        /// value, x, y, z, and empty lines and "//" lines are skipped. For example,
        /// "c1,5000,10,2,3" adds a 5-second coin at (10, 2, 3).
        /// </summary>
        void importTimeCoins(String filePath)
        {
            string s = null;
            using StreamReader sr = new StreamReader(filePath);

            escapeCoins = new List<EscapeTimeCoin>();

            while ((s = sr.ReadLine()) != null)
            {
                if (s != "")
                {
                    if (s.Substring(0, 2) != "//")
                    {
                        String[] words = s.Split(',');
                        EscapeTimeCoin timeCoin = new EscapeTimeCoin();
                        timeCoin.name = words[0];
                        timeCoin.value = floatParse(words[1]);
                        timeCoin.position = new Vector3(floatParse(words[2]), floatParse(words[3]), floatParse(words[4]));
                        escapeCoins.Add(timeCoin);
                    }
                }
            }

        }
        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads as one and a half whatever the
        /// machine's locale uses as a decimal separator.
        /// </summary>
        float floatParse(String inputString)
        {
            return Convert.ToSingle(inputString, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Replaces escapePlatforms with one moving platform per data line, skipping empty and "//"
        /// lines. Fields 1–3 give the start point and fields 4–6 the end point, and field 0 is not
        /// read.
        /// </summary>
        void importPlatforms(String filePath)
        {
            string s = null;
            using StreamReader sr = new StreamReader(filePath);

            escapePlatforms = new List<EscapeMovingPlatform>();

            while ((s = sr.ReadLine()) != null)
            {
                if (s != "")
                {
                    if (s.Substring(0, 2) != "//")
                    {
                        String[] words = s.Split(',');

                        //Create platform Path
                        LinearInterpolationCurve3D platformPath = new LinearInterpolationCurve3D();
                        // Mirror at both ends makes times outside 0–6 reflect back into the curve,
                        // so the platform shuttles back and forth every 12 s instead of jumping
                        // back to the start.
                        platformPath.PreLoop = CurveEndpointBehavior.Mirror;
                        platformPath.PostLoop = CurveEndpointBehavior.Mirror;

                        Vector3 startPos = new Vector3(floatParse(words[1]), floatParse(words[2]), floatParse(words[3]));
                        Vector3 endPos = new Vector3(floatParse(words[4]), floatParse(words[5]), floatParse(words[6]));


                        // Key times in seconds. The platform holds at the start from 0 to 0.5,
                        // moves linearly until 5.5, then holds at the end until 6. For example,
                        // pathTime 3.0 is halfway between 0.5 and 5.5, giving the midpoint, and
                        // pathTime 7 mirrors to 5, which is 90% of the way toward the end.
                        platformPath.ControlPoints.Add(0, startPos);
                        platformPath.ControlPoints.Add(.5f, startPos);

                        platformPath.ControlPoints.Add(5.5f, endPos);
                        platformPath.ControlPoints.Add(6, endPos);

                        //Create path following platform entity
                        Box platform = new Box(Vector3.Zero, 10, 0, 10);

                        platform.CollisionInformation.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(PlatformCollisionDetected);

                        //Create entity mover.
                        EntityMover mover = new EntityMover(platform);
                        // Placed in the triggers group so the platform never pairs with the static
                        // level meshes.
                        platform.CollisionInformation.CollisionRules.Group = triggers;
                        space.Add(mover);
                        space.Add(platform);

                        escapePlatforms.Add(new EscapeMovingPlatform(platformPath, mover, escapeEngineRenderer.platformModel));
                    }
                }
            }

        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Input is shifted before it is polled, so lastGamepadState always holds the previous
        /// Update's state. The pad is read for the player index the menu selected.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            this.gameTime = gameTime;

            lastGamepadState = currentGamepadState;
            previousKeyboardState = currentKeyboardState;
            previousMouseState = currentMouseState;

            currentGamepadState = GamePad.GetState(mainMenu.identifyControler.controllingPlayer);
            currentKeyboardState = Keyboard.GetState();
            currentMouseState = Mouse.GetState();
            vibrator.Update(gameTime);

            if (bMenuMode)
            {
                mainMenu.Update();
                // Only one music instance is audible at a time: in menu mode the play music is
                // muted and the menu music follows the menu's volume setting.
                mainMenu.playMusicSoundEffectInstance.Volume = 0.0f;
                mainMenu.menuMusicSoundEffectInstance.Volume = mainMenu.musicVolume;
            }
            else
            {
                UpdateGame();
                if (!bPlayClockRunning)
                {
                    musicVolumePlayTime = 0.0f;
                }
                else
                {
                    // Later checks override earlier ones, so the lowest matching threshold wins.
                    // For example, 12000 ms matches < 45000 through < 15000 and ends at 0.8, and
                    // exactly 0 (the clamp value) silences it. At 45000 ms or more none match and
                    // the previous volume stays.
                    if (playCountDown < 45000.0) musicVolumePlayTime = 0.1f;
                    if (playCountDown < 40000.0) musicVolumePlayTime = 0.2f;
                    if (playCountDown < 35000.0) musicVolumePlayTime = 0.3f;
                    if (playCountDown < 30000.0) musicVolumePlayTime = 0.5f;
                    if (playCountDown < 25000.0) musicVolumePlayTime = 0.6f;
                    if (playCountDown < 20000.0) musicVolumePlayTime = 0.7f;
                    if (playCountDown < 15000.0) musicVolumePlayTime = 0.8f;
                    if (playCountDown < 10000.0) musicVolumePlayTime = 0.9f;
                    if (playCountDown < 5000.0) musicVolumePlayTime = 1.0f;
                    if (playCountDown == 0.0) musicVolumePlayTime = 0.0f;
                }
                mainMenu.menuMusicSoundEffectInstance.Volume = 0.0f;
                mainMenu.playMusicSoundEffectInstance.Volume = musicVolumePlayTime;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Returns false when there is no signed-in gamer at that index; otherwise returns the
        /// gamer's purchase privilege.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            if (gamer == null)
            {
                return false;
            }

            return gamer.Privileges.AllowPurchaseContent;
        }
        /// <summary>
        /// Shows seconds with two decimals. Leading spaces keep shorter numbers right-aligned, and
        /// the colour moves from white (above about 100 s) to orange (10–100 s) to red. For
        /// example, 12500 ms draws " 12.50" in orange, and anything at or below 0 draws "  0.00".
        /// </summary>
        void DrawCountDownClock()
        {
            spriteBatch.Begin();
            if (playCountDown / 1000.0 > 99.9999f)
            {
                spriteBatch.DrawString(mainMenu.menuFontTitle, ((float)playCountDown / 1000.0f).ToString("0.00"), new Vector2(350.0f, 10.0f), Color.White);
            }
            else if (playCountDown / 1000.0 > 9.99999f)
            {
                spriteBatch.DrawString(mainMenu.menuFontTitle, " " + ((float)playCountDown / 1000.0f).ToString("0.00"), new Vector2(350.0f, 10.0f), Color.Orange);
            }
            else if (playCountDown / 1000.0 > 0.0)
            {
                spriteBatch.DrawString(mainMenu.menuFontTitle, "  " + ((float)playCountDown / 1000.0f).ToString("0.00"), new Vector2(350.0f, 10.0f), Color.Red);
            }
            else
            {
                spriteBatch.DrawString(mainMenu.menuFontTitle, "  0.00", new Vector2(350.0f, 10.0f), Color.Red);
            }
            
            spriteBatch.End();
        }
        void DrawMenu()
        {
            mainMenu.Render();
        }
        /// <summary>
        /// One gameplay frame. space.Update advances physics by the fixed 1/30 s step and raises
        /// the collision callbacks. Platforms are then retargeted for the new pathTime, and the
        /// countdown, coins, pause checks, bullets, scripts, controls and actors follow. Setting
        /// bMenuMode here does not stop the rest of this frame; it takes effect on the next Update.
        /// </summary>
        private void UpdateGame()
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            character.Update(dt, previousKeyboardState, currentKeyboardState, lastGamepadState, currentGamepadState);
            Camera.Update(dt, currentKeyboardState, currentGamepadState);
            space.Update();
            UpdateFootsteps();
            pathTime += space.TimeStepSettings.TimeStepDuration;
            foreach (EscapeMovingPlatform platform in escapePlatforms)
            {
                platform.Update(pathTime);

            }

            if (bPlayClockRunning)
            {
                // Uses real elapsed milliseconds, about 33.3 per Update at 30 Hz, and clamps at
                // zero so the display and the music check for 0 stay consistent.
                playCountDown -= (gameTime.ElapsedGameTime.TotalMilliseconds);
                if (playCountDown < 0.0)
                {
                    playCountDown = 0.0;
                }
            }
            TestCoins();
            if (!currentGamepadState.IsConnected)
            {
                bMenuMode = true;
                mainMenu.currentMenuMode = Menu.MainMenu.menuModeEnum.Pause;
            }

            playTimeInMilliseconds += gameTime.ElapsedGameTime.TotalMilliseconds;

            if (currentGamepadState.Buttons.Start == ButtonState.Pressed)
            {
                bMenuMode = true;
            }

            
            bulletManager.Update(gameTime);

            currentLevel.scriptManager.Update();
            UpdateControls();
            actorManager.updateActors(gameTime);
        }

        /// <summary>
        /// Collects every uncollected coin within 4 units of the raised player point, adding its
        /// value to the clock. More than one coin can be taken in a single frame.
        /// </summary>
        void TestCoins()
        {
            foreach (EscapeTimeCoin coin in escapeCoins)
            {
                if (!coin.collected)
                {
                    if (Vector3.Distance(coin.position, character.CharacterController.Body.Position + coinPickupOffset) < 4.0f)
                    {
                        coin.collected = true;
                        playCountDown += coin.value;
                        pillSound.Play();
                    }
                }
            }
        }
        /// <summary>
        /// Applies pad actions after physics for this frame. Pitch is clamped to ±80° after
        /// Camera.Update has already applied this frame's look input.
        /// </summary>
        void UpdateControls()
        {
            float rightX = currentGamepadState.ThumbSticks.Right.X;
            float leftY = currentGamepadState.ThumbSticks.Left.Y;
            
            float cameraPitchInDegrees = MathHelper.ToDegrees(Camera.Pitch);
            if (cameraPitchInDegrees > 80f)
            {
                Camera.Pitch = MathHelper.ToRadians(80f);
            }
            if (cameraPitchInDegrees < -80f)
            {
                Camera.Pitch = MathHelper.ToRadians(-80f);
            }

            // X on its press frame saves a checkpoint (flashlight time, view angles, and position
            // 3 units above the body), but only while the character stands on support.
            if (lastGamepadState.Buttons.X == ButtonState.Released && currentGamepadState.Buttons.X == ButtonState.Pressed)
            {
                if (character.CharacterController.SupportFinder.HasSupport)
                {
                    respawnFlashLightTime = currentFlashLightTime;
                    respawnYaw = Camera.Yaw;
                    respawnPitch = Camera.Pitch;
                    respawnPosition = character.CharacterController.Body.Position + new Vector3(0.0f, 3.0f, 0.0f);
                }
            }

            if (lastGamepadState.Buttons.Y == ButtonState.Released && currentGamepadState.Buttons.Y == ButtonState.Pressed)
            {
                if (flashLight.getIntensity() > 0.0f)
                {
                    flashLight.setIntensity(0.0f);
                }
                else
                {
                    flashLight.setIntensity(1.0f);
                }
            }

            // Reads the previous frame's shoulder buttons, so the respawn repeats on every frame
            // both are held.
            if (lastGamepadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                lastGamepadState.Buttons.RightShoulder == ButtonState.Pressed)
            {

                character.CharacterController.Body.Position = respawnPosition;
                character.CharacterController.Body.LinearVelocity = new Vector3();
                character.CharacterController.fallingDeath = false;
            }

            // While the trigger is held, sprint speed is 25.5 until the budget runs out. At 30 Hz,
            // Milliseconds is 33 per frame, so 2000 ms lasts about 61 frames (about 2 s) and can
            // end slightly negative. Releasing refills at 33 / 2 = 16 (integer division) per
            // frame, so a full refill takes about 125 frames, a little over 4 s.
            if (lastGamepadState.Triggers.Left > 0.5f)
            {
                if (dSprintTime > 0.0)
                {
                    character.CharacterController.HorizontalMotionConstraint.Speed = 25.5f;
                    dSprintTime -= gameTime.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    character.CharacterController.HorizontalMotionConstraint.Speed = 17.5f;
                }
            }
            else
            {
                character.CharacterController.HorizontalMotionConstraint.Speed = 17.5f;
                dSprintTime += gameTime.ElapsedGameTime.Milliseconds / 2;
                if (dSprintTime > 2000.0)
                {
                    dSprintTime = 2000.0;
                }
            }
        }
        
        /// <summary>
        /// Does nothing without a player actor. The direction (sin(−d), 0, −cos(−d)) already has
        /// length 1; for d = 0 it is (0, 0, −1).
        /// </summary>
        public void UpdateChaseCameraTarget()
        {
            
            if (playerActor == null)
            {
                return;
            }

            chaseCam.playerLookPosition = playerCameraLook;
            chaseCam.ChasePosition = playerActor.Position;
            chaseCam.ChaseDirection = new Vector3((float)Math.Sin(-playerActor.Direction), 0, (float)-Math.Cos(-playerActor.Direction));
            
            chaseCam.ChaseDirection.Normalize();
            chaseCam.Up = Vector3.Up;
        }

        void AdjustCameraTarget()
        {
        }
        /// <summary>
        /// The computer screens are updated and rendered into their own targets every frame, in
        /// both modes, before the main pass, so DrawGame can hand the finished targets to the
        /// deferred renderer.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            computerScreen.Update();
            computerScreen.Render();
            computerScreen.RenderHelpScreen();
            computerScreen.RenderNarrowScreen();

            if (bMenuMode)
            {
                DrawMenu();
            }
            else
            {
                DrawGame();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// The flashlight is moved to the camera and aimed along its forward vector before the
        /// scene renders. The clock and lava overlay are drawn afterwards so they sit on top of the
        /// scene.
        /// </summary>
        private void DrawGame()
        {
            escapeEngineRenderer.deferredRenderer.TEX2Dcomputerscreen2 = computerScreen.HelpScreenRenderTarget;
            escapeEngineRenderer.deferredRenderer.TEX2Dcomputerscreen3 = computerScreen.NarrowScreenRenderTarget;
            flashLight.setPosition(this.Camera.Position);
            flashLight.setDirection(Camera.WorldMatrix.Forward);
            escapeEngineRenderer.Render(gameTime, this.Camera.ViewMatrix, this.Camera.ProjectionMatrix, this.Camera.Position);

            
            // Once more than 1000 ms have passed since the last sample, the frame count is latched
            // into fpsCurrent and the counter restarts.
            if (fpsLastCheck + 1000.0 < gameTime.TotalGameTime.TotalMilliseconds)
            {
                fpsLastCheck = gameTime.TotalGameTime.TotalMilliseconds;
                fpsCurrent = fpsCount;
                fpsCount = 0;
            }
            fpsCount++;
            headsUpDisplay.currentPlayer = playerActor;
            escapeClock.DrawTime(playCountDown);

            DrawLavaDeath();
        }
        void drawPlayerWeapons()
        {
        }

        /// <summary>
        /// The two health bar strips are drawn rotated 90° about (0, 32), so the horizontal texture
        /// rows appear as vertical bars at the left edge.
        /// </summary>
        void drawHealthIndicator()
        {
            spriteBatch.Begin();
            spriteBatch.Draw(texHealthbar, new Vector2(0f, 0f), new Rectangle(0, 0, 200, 32), Color.White, MathHelper.ToRadians(90f), new Vector2(0f, 32f), 1f, SpriteEffects.None, 1f);
            spriteBatch.Draw(texHealthbar, new Vector2(0f, 0f), new Rectangle(0, 32, 480, 32), Color.White, MathHelper.ToRadians(90f), new Vector2(0f, 32f), 1f, SpriteEffects.None, 1f);
            spriteBatch.Draw(texHealthbag, new Vector2(672f, 240f), new Rectangle(0, 0, 256, 256), Color.White, MathHelper.ToRadians(0f), new Vector2(128f, 128f), 1f, SpriteEffects.None, 1f);
            spriteBatch.Draw(texTombstone, new Vector2(32f, 448f), new Rectangle(0, 0, 64, 64), Color.White, MathHelper.ToRadians(0f), new Vector2(32f, 32f), 1f, SpriteEffects.None, 1f);
            spriteBatch.Draw(texKite, new Vector2(32f, 32f), new Rectangle(0, 0, 64, 64), Color.White, MathHelper.ToRadians(0f), new Vector2(32f, 32f), 1f, SpriteEffects.None, 1f);
            spriteBatch.End();
        }
        /// <summary>
        /// Draws every mesh of the shadow model with world matrix m and the current camera, using
        /// the reverse-subtract blend on the device.
        /// </summary>
        void drawSpotShadow(Matrix m)
        {
            for (int i_Mesh = 0; i_Mesh < spotShadow.Meshes.Count; i_Mesh++)
            {
                ModelMesh mesh = spotShadow.Meshes[i_Mesh];
                foreach (BasicEffect e in mesh.Effects)
                {
                    ConfigureEffectLighting(e);
                    e.GraphicsDevice.BlendState = shadowBlendState;
                    ConfigureEffectMatrices(e, m, Camera.ViewMatrix, Camera.ProjectionMatrix);
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// Any active pill within 50 units of the player actor is deactivated, adds 4 health capped
        /// at 100, and spawns a pickup effect 25 units above the pill.
        /// </summary>
        void testPills()
        {
            foreach (Map.BasicPill pill in currentLevel.pills)
            {
                if (pill.active)
                {
                    if (Vector3.Distance(pill.location, playerActor.Position) < 50.0)
                    {
                        pill.active = false;
                        playerActor.Health += 4;
                        if (playerActor.Health > 100)
                        {
                            playerActor.Health = 100;
                        }
                        bulletManager.pSystem_AddPillPickUp(pill.location + new Vector3(0, 25.0f, 0));
                        pillSound.Play();
                    }
                }
                
            }
        }
        void ConfigureEffectMatrices(IEffectMatrices effect, Matrix world, Matrix view, Matrix projection)
        {
            effect.World = world;
            effect.View = view;
            effect.Projection = projection;
        }
        void ConfigureEffectLighting(IEffectLights effect)
        {
            effect.EnableDefaultLighting();
            effect.DirectionalLight0.Enabled = true;
            effect.DirectionalLight1.Enabled = true;
            effect.DirectionalLight2.Enabled = true;
        }
        void disableLighting(IEffectLights effect)
        {
            effect.LightingEnabled = false;
        }

        /// <summary>
        /// Counts distance only while the character is on support and the left stick is off centre.
        /// lastPlayerPosition is refreshed only under those conditions, so the first step after a
        /// jump or standstill also counts the distance covered meanwhile.
        /// </summary>
        private void UpdateFootsteps()
        {
            if (character.CharacterController.SupportFinder.HasSupport)
            {
                if (currentGamepadState.ThumbSticks.Left.Y != 0 | currentGamepadState.ThumbSticks.Left.X != 0)
                {
                    distanceTraveled += Vector3.Distance(lastPlayerPosition, character.CharacterController.Body.Position);
                    if ((footsteprate + lastFootstep) < distanceTraveled)
                    {
                        soundFootstep.Play(0.5f, 0.0f, 0.0f);
                        distanceTraveled = 0.0f;
                    }
                    lastPlayerPosition = character.CharacterController.Body.Position;
                }
            }
	    }

        /// <summary>
        /// Called every game frame. Opacity falls by 0.0005 per elapsed millisecond, so a full
        /// overlay fades out in 2000 ms (about 0.0165 per 33 ms frame) and then stays at 0.
        /// NonPremultiplied blending lets that alpha scale the texture, and the rectangle covers
        /// the whole 1280 × 720 back buffer.
        /// </summary>
        void DrawLavaDeath()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            lavaDeathAlpha -= (gameTime.ElapsedGameTime.Milliseconds * 0.0005f);
            if (lavaDeathAlpha < 0.0f)
            {
                lavaDeathAlpha = 0.0f;
            }
            spriteBatch.Draw(texLavaDeath, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, lavaDeathAlpha));
            spriteBatch.End();
        }
        void InitiateLavaDeath()
        {
            this.lavaDeathAlpha = 1.0f;
        }
	    /// <summary>
	    /// Fires on the first contact of any collidable with the lava mesh; the other collidable is
	    /// not examined. It restores the whole checkpoint, including flashlight time, and plays the
	    /// death sound and overlay.
	    /// </summary>
	    public void LavaCollisionDetected(StaticMesh sender, Collidable other, CollidablePairHandler collisionPair) 
        {
            currentFlashLightTime = respawnFlashLightTime;
            Camera.Yaw = respawnYaw;
            Camera.Pitch = respawnPitch;
            character.CharacterController.Body.Position = respawnPosition;
            character.CharacterController.Body.LinearVelocity = new Vector3();
            character.CharacterController.fallingDeath = false;
            soundLavaDeath.Play();
            InitiateLavaDeath();
	    }

        /// <summary>
        /// Pairs a path with the mover that follows it. The model is only stored here for whoever
        /// renders the platforms.
        /// </summary>
        public class EscapeMovingPlatform
        {
            public Path<Vector3> path;
            public EntityMover mover;
            public Model model;

            public EscapeMovingPlatform(Path<Vector3> path, EntityMover mover, Model model)
            {
                this.path = path;
                this.mover = mover;
                this.model = model;
            }

            /// <summary>
            /// Only sets where the mover should be at pathTime; the mover pulls the platform there
            /// during the next space.Update.
            /// </summary>
            public void Update(double pathTime)
            {
                mover.TargetPosition = path.Evaluate(pathTime);
            }


        }

	    /// <summary>
	    /// Landing on a platform after a fatal fall respawns at the checkpoint and clears both fall
	    /// flags, so the injury block below is skipped. Flashlight time is not restored here,
	    /// unlike the lava handler. An injury alone only flashes the overlay.
	    /// </summary>
	    public void PlatformCollisionDetected(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, Collidable other, 
            CollidablePairHandler collisionPair) {
        
            if (character.CharacterController.fallingDeath == true)
            {
                Camera.Yaw = respawnYaw;
                Camera.Pitch = respawnPitch;
                character.CharacterController.Body.Position = respawnPosition;
                character.CharacterController.Body.LinearVelocity = new Vector3();
                character.CharacterController.fallingDeath = false;
                character.CharacterController.fallingInjury = false;
                InitiateLavaDeath();
                soundLavaDeath.Play();
            }

            if (character.CharacterController.fallingInjury == true)
            {
                InitiateLavaDeath();
                character.CharacterController.fallingInjury = false;
            }
	    }

        /// <summary>
        /// Same logic for solid level surfaces, except the death branch leaves fallingInjury set.
        /// When both flags are set the overlay is started twice and the grunt plays as well.
        /// </summary>
        public void LevelCollisionDetected(StaticMesh sender, Collidable other, CollidablePairHandler collisionPair)
        {

            if (character.CharacterController.fallingDeath == true)
            {
                Camera.Yaw = respawnYaw;
                Camera.Pitch = respawnPitch;
                character.CharacterController.Body.Position = respawnPosition;
                character.CharacterController.Body.LinearVelocity = new Vector3();
                character.CharacterController.fallingDeath = false;
                InitiateLavaDeath();
            }

            if (character.CharacterController.fallingInjury == true)
            {
                InitiateLavaDeath();
                character.CharacterController.fallingInjury = false;
                soundGrunt.Play();
            }
        }

        /// <summary>
        /// Each new contact with the start box starts, or keeps running, the clock and plays the
        /// start sound. The remaining time is not reset.
        /// </summary>
        public void StartDetectorCollisionDetected(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, Collidable other, CollidablePairHandler collisionPair)
        {
            bPlayClockRunning = true;
            soundRaceStart.Play();
        }
        /// <summary>
        /// Stops the clock and saves the high score. escapeHighscore exists only after
        /// Load_Level1's first full build.
        /// </summary>
        public void EndDetectorCollisionDetected(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, Collidable other, CollidablePairHandler collisionPair)
        {
            bPlayClockRunning = false;
            soundRaceEnd.Play();
            escapeHighscore.SaveHighScore();
        }

        userInterface.escapeHUD headsUpDisplay;

        /// <summary>
        /// Ends the XNA game loop via Game.Exit.
        /// </summary>
        public void Quit()
        {
            base.Exit();
        }
    }
}
