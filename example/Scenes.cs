/*
 * Builds the game's assets and scenes in code. Register first creates the shared assets (sound and
 * mission configs, sprites, persistent system prefabs, one spawner config per game mode and the
 * GameFactory with its prefabs), then registers one builder per scene with Engine. Each builder
 * makes a camera and a scene initializer and wires new UI objects and the shared prefabs into its
 * fields. Small helpers create GameObjects, components, sprites and assets, and Set writes private
 * serialized fields by reflection. CreateAssets must run before any builder, because the builders
 * read _factory, the prefabs and Modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game;
using Game.MissionTrackerSystem;
using Game.Player;
using Game.Player.Input;
using Game.Player.Shield;
using Game.ScoreSystem;
using Game.Targets;
using Game.Targets.SpawningSystem;
using GameOrb;
using Initialization;
using Menu;
using PlayArea;
using TMPro;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Utils.Cameras;

namespace Example {
    /// What Unity's scene files, prefabs and settings assets hold: built in code, with their field values set
    /// before the objects wake.
    public static class Scenes {
        /// <summary>
        /// Filled once by CreateAssets and shared by every scene build.
        /// </summary>
        public static SoundConfig SoundConfig;
        public static AllMissionsConfig Missions;
        /// <summary>
        /// One spawner config per game mode, in menu button order; Modes[0] is the Game scene's
        /// default.
        /// </summary>
        public static TargetSpawnerConfig[] Modes;

        /// <summary>
        /// Created once in CreateAssets and reused by every scene build, so rebuilding a scene
        /// makes no new copies of these.
        /// </summary>
        private static GameFactory _factory;
        private static SoundSystem _soundSystemPrefab;
        private static MissionTrackerSystem _missionTrackerPrefab;
        private static MissionListEntry _missionEntryPrefab;
        private static Sprite _audioOn, _audioOff;

        public static void Register() {
            CreateAssets();
            Engine.AddScene("Init", BuildInit);
            Engine.AddScene("Menu", BuildMenu);
            Engine.AddScene("Game", BuildGame);
        }

        private static void CreateAssets() {
            SoundConfig = Asset<SoundConfig>("SoundConfig");
            // One clip per ClipIdentifier value, each AudioClip named after its id, so every id
            // has a clip.
            SoundConfig.SoundClips = Enum.GetValues<ClipIdentifier>()
                .Select(id => new SoundSystem.SoundClip { Id = id, Clip = new AudioClip { name = id.ToString() } }).ToList();
            Missions = Asset<AllMissionsConfig>("AllMissions");
            // Missions 0 to 2 have RequiredMissionId -1; mission 3 requires mission 0.
            Missions.MissionDatas = new List<MissionData> {
                Mission(0, "Score 100 points in one game", -1, MissionTrackedDataType.Score, 100),
                Mission(1, "Break 5 targets in one game", -1, MissionTrackedDataType.Target, 5),
                Mission(2, "Finish a game", -1, MissionTrackedDataType.Death, 1),
                Mission(3, "Score 300 points in one game", 0, MissionTrackedDataType.Score, 300)
            };

            _audioOn = Sprite("AudioOn", 64);
            _audioOff = Sprite("AudioOff", 64);

            var sound = Root("SoundSystem", out _soundSystemPrefab);
            // The sound and mission systems both set DisposeOnSceneSwitch false; the tracker also
            // gets its private _dontDestroyOnLoad field set through reflection.
            _soundSystemPrefab.DisposeOnSceneSwitch = false;
            _soundSystemPrefab.Config = SoundConfig;
            _soundSystemPrefab.MusicPlayer = Child<AudioSource>("MusicPlayer", sound);
            _soundSystemPrefab.ShieldPlayer = Child<AudioSource>("ShieldPlayer", sound);

            Root("MissionTrackerSystem", out _missionTrackerPrefab);
            _missionTrackerPrefab.DisposeOnSceneSwitch = false;
            _missionTrackerPrefab.Config = Missions;
            Set(_missionTrackerPrefab, "_dontDestroyOnLoad", true);

            // The entry prefab serves both the menu's missions panel and the game-over completed
            // list: a CanvasGroup for fading plus title text and checker image children.
            var entry = Root("MissionEntry", out _missionEntryPrefab);
            _missionEntryPrefab.Fader = entry.AddComponent<CanvasGroup>();
            _missionEntryPrefab.TitleText = Child<TextMeshProUGUI>("MissionTitle", entry);
            _missionEntryPrefab.Checker = Child<Image>("MissionChecker", entry);

            // Classic uses round targets worth 10 and player health; Cubes uses cube targets worth
            // 20 and loses at the target cap; Soft uses trigger targets worth 5 that scale out,
            // loses on a missed target and raises ScaleTime from 0.5 to 2. The rules lambda runs
            // last in Mode, so it overrides the defaults.
            Modes = new[] {
                Mode("Classic", Target<RoundTarget>("Round", 10, false), 3, 0.5f, 8, "Your health ran out!", m => m.UsePlayerHealth = true),
                Mode("Cubes", Target<CubeTarget>("Cube", 20, false), 2, 1f, 6, "Too many targets!", m => m.LoseIfTargetMaxReached = true),
                Mode("Soft", Target<RoundTargetSoft>("Soft", 5, true), 3, 0.25f, 8, "A target got away!", m => {
                    m.ScaleOut = true;
                    m.LoseIfTargetMissed = true;
                    m.ScaleTime = 2;
                })
            };

            // The factory's prefabs are built here, once, for the Game scene's initializer to use.
            _factory = Asset<GameFactory>("GameFactory");
            _factory.BordersPrefab = Borders();
            // Root stores the new TargetSpawner component straight into the factory field through
            // out; the spawner gets no other setup.
            Root("TargetSpawner", out _factory.SpawnerPrefab);
            _factory.ScoreManagerPrefab = ScoreManager();
            _factory.GameOverPanelPrefab = GameOverPanel();
            _factory.PlayerPrefab = Player();
            _factory.OrbPrefab = Orb();
        }

        private static void BuildInit() {
            // The Init scene holds only a camera and an initializer that carries the two
            // persistent system prefabs.
            var camera = MainCamera();
            Root("InitSceneInitializer", out InitSceneInitializer initializer);
            initializer.MainCamera = camera;
            initializer.SoundSystemPrefab = _soundSystemPrefab;
            initializer.MissionTrackerSystemPrefab = _missionTrackerPrefab;
        }

        private static void BuildMenu() {
            MainCamera();
            // The menu initializer gets no fields, so the discard drops the component.
            Root("MenuSceneInitializer", out MenuSceneInitializer _);

            var modes = Root("GameModeSelection", out GameModeSelection selection);
            selection.Canvas = modes.AddComponent<Canvas>();
            selection.TitleText = Text("Title", modes, "ORB");
            // One button per mode, named by its UniqueId, so "click Cubes" selects the Cubes
            // config.
            selection.Buttons = Modes.Select(mode => new GameModeSelection.GameModeButton { Config = mode, SelectionButton = Button(mode.UniqueId, modes) }).ToList();

            var missions = Root("MissionsPanel", out MissionsPanel panel);
            panel.Canvas = missions.AddComponent<Canvas>();
            panel.MissionListEntryPrefab = _missionEntryPrefab;
            panel.OpenCloseButton = Button("Missions", missions);
            // Mission entries are listed under PanelRoot, the same object the panel shows and
            // hides.
            panel.PanelRoot = new GameObject("MissionsPanelRoot");
            panel.PanelRoot.transform.SetParent(missions.transform);
            panel.MissionListContent = panel.PanelRoot.transform;
            panel.CloseButton = Button("MissionsClose", missions);

            Settings();
        }

        private static void BuildGame() {
            var camera = MainCamera();
            // Only the Game scene's camera gets a GameCamera component.
            camera.gameObject.AddComponent<GameCamera>();

            Root("GameSceneInitializer", out GameSceneInitializer initializer);
            var loading = new GameObject("Loading");
            // The canvas, loading text and factory are private fields, so they go through Set; the
            // loading canvas starts disabled.
            Set(initializer, "_canvas", Disabled(loading.AddComponent<Canvas>()));
            Set(initializer, "_loadingText", Text("LoadingText", loading, ""));
            Set(initializer, "_gameFactory", _factory);
            initializer.DefaultSpawnerConfig = Modes[0];

            var gui = new GameObject("Gui");
            // The GUI canvas starts disabled, so the health, combo and draw-limit images under it
            // stay hidden until the canvas is enabled.
            initializer.GuiCanvas = Disabled(gui.AddComponent<Canvas>());

            // Health, combo and draw limit each get three indicators numbered 1 to 3; health bars
            // start green, the first of the three health colours.
            var health = Child<HealthSystem>("HealthSystem", gui);
            health.FirstColor = Color.green;
            health.SecondColor = new Color(1, 0.92f, 0.016f);
            health.ThirdColor = Color.red;
            health.HealthIndicators = Enumerable.Range(1, 3).Select(i => new HealthSystem.HealthIndicator {
                Bar = Image("HealthBar" + i, gui, Color.green), Icon = Image("HealthIcon" + i, gui, Color.white)
            }).ToList();
            var combo = Child<ComboSystem>("ComboSystem", gui);
            combo.ComboIndicators = Enumerable.Range(1, 3).Select(i => Image("Combo" + i, gui, Color.white)).ToList();
            var drawLimit = Child<DrawLimitSystem>("DrawLimitSystem", gui);
            drawLimit.DrawLimitBars = Enumerable.Range(1, 3).Select(i => Image("DrawBar" + i, gui, Color.cyan)).ToList();
            var notice = Child<ScoreNoticeSystem>("ScoreNoticeSystem", gui);
            notice.Camera = camera;
            notice.NoticeOffset = new Vector2(0, 0.5f);
            notice.ScoreText = Text("ScoreNotice", gui, "");
            initializer.HealthSystem = health;
            initializer.ComboSystem = combo;
            initializer.DrawLimitSystem = drawLimit;
            initializer.ScoreNoticeSystem = notice;

            var tutorial = Root("Tutorial", out TutorialPanel tutorialPanel);
            tutorialPanel.Canvas = tutorial.AddComponent<Canvas>();
            tutorialPanel.PanelRoot = new GameObject("TutorialRoot");
            tutorialPanel.PanelRoot.transform.SetParent(tutorial.transform);
            tutorialPanel.Fader = tutorialPanel.PanelRoot.AddComponent<CanvasGroup>();
            // The text and line image sit under PanelRoot, so the Fader on PanelRoot fades both
            // together.
            tutorialPanel.TutorialText = Text("TutorialText", tutorialPanel.PanelRoot, "Draw shields with your finger to keep the orb in play");
            tutorialPanel.LineImage = Image("TutorialLine", tutorialPanel.PanelRoot, Color.white);
            // The close button sits on the tutorial root, outside PanelRoot.
            tutorialPanel.CloseButton = Button("TutorialClose", tutorial);
            initializer.TutorialPanel = tutorialPanel;

            // The Menu and Game scenes each build their own settings panel.
            Settings();
        }

        /// <summary>
        /// Open and close buttons sit on the panel root, and the sound, music, menu and confirm
        /// controls sit under PanelRoot with the two toggle icons.
        /// </summary>
        private static void Settings() {
            var settings = Root("SettingsPanel", out SettingsPanel panel);
            panel.Canvas = settings.AddComponent<Canvas>();
            panel.OpenCloseButton = Button("Settings", settings);
            panel.CloseButton = Button("SettingsClose", settings);
            panel.PanelRoot = new GameObject("SettingsPanelRoot");
            panel.PanelRoot.transform.SetParent(settings.transform);
            panel.SoundToggle = Button("SoundToggle", panel.PanelRoot);
            panel.MusicToggle = Button("MusicToggle", panel.PanelRoot);
            panel.SoundIcon = Image("SoundIcon", panel.PanelRoot, Color.white);
            panel.MusicIcon = Image("MusicIcon", panel.PanelRoot, Color.white);
            panel.MenuButton = Button("SettingsMenu", panel.PanelRoot);
            // The menu label is a child of the menu button and starts empty.
            panel.MenuText = Text("SettingsMenuText", panel.MenuButton.gameObject, "");
            panel.ConfirmationButton = Button("SettingsConfirm", panel.PanelRoot);
            // The confirm button starts inactive.
            panel.ConfirmationButton.gameObject.SetActive(false);
            // Both audio sprites are shared by every settings panel built.
            panel.AudioOn = _audioOn;
            panel.AudioOff = _audioOff;
        }

        /// <summary>
        /// Four walls share one 100-pixel sprite, and each has a Collider2D and starts inactive.
        /// The bottom wall is tagged Health and carries the player's Health component; the rest are
        /// tagged Wall.
        /// </summary>
        private static AreaBorders Borders() {
            var root = Root("Borders", out AreaBorders borders);
            var sprite = Sprite("Border", 100);
            SpriteRenderer Border(string name, string tag) {
                var border = Child<SpriteRenderer>(name, root);
                border.sprite = sprite;
                border.gameObject.tag = tag;
                border.gameObject.AddComponent<Collider2D>();
                border.gameObject.SetActive(false);
                return border;
            }

            borders.BorderTop = Border("BorderTop", "Wall");
            borders.BorderBottom = Border("BorderBottom", "Health");
            borders.BorderLeft = Border("BorderLeft", "Wall");
            borders.BorderRight = Border("BorderRight", "Wall");
            borders.PlayerHealth = borders.BorderBottom.gameObject.AddComponent<Health>();
            return borders;
        }

        private static ScoreManager ScoreManager() {
            var root = Root("ScoreManager", out ScoreManager score);
            score.Canvas = root.AddComponent<Canvas>();
            score.ScoreDisplay = Text("Score", root, "");
            score.HighScoreDisplay = Text("HighScore", root, "");
            return score;
        }

        private static GameOverPanel GameOverPanel() {
            var root = Root("GameOverPanel", out GameOverPanel panel);
            root.AddComponent<Canvas>();
            // KillScreen starts fully transparent (Color.clear), and BackgroundFade starts black.
            panel.KillScreen = Image("KillScreen", root, Color.clear);
            panel.BackgroundFade = Image("BackgroundFade", root, Color.black);
            panel.PanelRoot = new GameObject("GameOverRoot");
            panel.PanelRoot.transform.SetParent(root.transform);
            var content = panel.PanelRoot;
            panel.PanelTitleText = Text("GameOverTitle", content, "Game over");
            panel.LoseConditionText = Text("LoseCondition", content, "");
            panel.CurrentScore = Text("FinalScore", content, "");
            panel.HighScoreText = Text("NewHighScore", content, "New highscore!");
            panel.MissionsCompleteText = Text("MissionsComplete", content, "Missions completed");
            panel.MissionCompleteListEntryPrefab = _missionEntryPrefab;
            // The completed-missions list is a plain transform under PanelRoot.
            panel.MissionCompleteListContent = new GameObject("CompletedList").transform;
            panel.MissionCompleteListContent.SetParent(content.transform);
            panel.RestartButton = Button("Restart", content);
            panel.MenuButton = Button("Menu", content);
            return panel;
        }

        private static PlayerManager Player() {
            var root = Root("Player", out PlayerManager player);
            // TouchInput reads the Input touch state that Program's touch and release commands
            // set.
            player.Input = root.AddComponent<TouchInput>();

            // The shield is its own root, not a child of the player, and the player keeps it only
            // as ShieldPrefab.
            var shieldRoot = Root("Shield", out PlayerShield shield);
            shieldRoot.tag = "Shield";
            shield.Config = Asset<PlayerShieldConfig>("ShieldConfig");
            // The active line is cyan at both ends and the inactive line is half-transparent
            // white; MaxLength is 4.
            shield.Config.Gradient = new Gradient { startColor = Color.cyan, endColor = Color.cyan };
            shield.Config.InactiveGradient = new Gradient { startColor = new Color(1, 1, 1, 0.5f), endColor = new Color(1, 1, 1, 0.5f) };
            shield.Config.MaxLength = 4;
            // The line renderer, edge collider and cast effect are private fields, so they go
            // through Set.
            Set(shield, "_lineRenderer", shieldRoot.AddComponent<LineRenderer>());
            Set(shield, "_lineCollider", shieldRoot.AddComponent<EdgeCollider2D>());
            Set(shield, "_castEffect", Child<ParticleSystem>("CastEffect", shieldRoot));
            player.ShieldPrefab = shield;
            return player;
        }

        private static Orb Orb() {
            var root = Root("Orb", out Orb orb);
            // The Orb tag is what Program's hit command searches for.
            root.tag = "Orb";
            orb.Config = Asset<OrbConfig>("OrbConfig");
            orb.CurveAmount = 0.1f;
            orb.SpriteRenderer = Child<SpriteRenderer>("OrbSprite", root);
            orb.SpriteRenderer.sprite = Sprite("Orb", 50);
            orb.Trail = Child<OrbTrail>("OrbTrail", root);
            // The trail child holds exactly one TrailRenderer.
            orb.Trail.Trails = new[] { orb.Trail.gameObject.AddComponent<TrailRenderer>() };
            orb.Rigidbody = root.AddComponent<Rigidbody2D>();
            orb.Particles = root.AddComponent<ParticleSystem>();
            root.AddComponent<Collider2D>();
            return orb;
        }

        /// <summary>
        /// Creates one target prefab of type T tagged Target. Its config asset, named name +
        /// "Config", gets its sprite and score through Set, and the renderer then reads the sprite
        /// back via Config.Sprite, so Set must run first. A true trigger flag (Soft mode) makes the
        /// collider a trigger.
        /// </summary>
        private static Target Target<T>(string name, int score, bool trigger) where T : Target, new() {
            var root = Root(name + "Target", out T target);
            root.tag = "Target";
            target.Config = Asset<TargetConfig>(name + "Config");
            Set(target.Config, "_sprite", Sprite(name, 100));
            Set(target.Config, "_score", score);
            target.SpriteRenderer = Child<SpriteRenderer>(name, root);
            target.SpriteRenderer.sprite = target.Config.Sprite;
            target.Particles = root.AddComponent<ParticleSystem>();
            target.Collider = root.AddComponent<Collider2D>();
            target.Collider.isTrigger = trigger;
            return target;
        }

        /// <summary>
        /// Every mode starts with difficulty 1 and scales targets in over 0.5; rules runs after
        /// these defaults and may overwrite them.
        /// </summary>
        private static TargetSpawnerConfig Mode(string id, Target prefab, int starting, float rate, int max, string loseCondition, Action<TargetSpawnerConfig> rules) {
            var mode = Asset<TargetSpawnerConfig>(id);
            mode.UniqueId = id;
            mode.TargetPrefab = prefab;
            mode.Difficulty = 1;
            mode.StartingTargets = starting;
            mode.SpawnRate = rate;
            mode.MaxTargets = max;
            mode.ScaleIn = true;
            mode.ScaleTime = 0.5f;
            mode.LoseCondition = loseCondition;
            rules(mode);
            return mode;
        }

        /// <summary>
        /// Title and Description share one text, each mission rewards 10, and its single tracked
        /// variable is met once the value is at least target, e.g. Score ≥ 100.
        /// </summary>
        private static MissionData Mission(int id, string description, int required, MissionTrackedDataType type, int target) {
            return new MissionData {
                Id = id, Title = description, Description = description, RequiredMissionId = required, RewardValue = 10,
                TrackedVariables = new List<MissionDataVariable> {
                    new MissionDataVariable { DataType = type, Operator = OperatorType.MoreEquals, TargetValue = target }
                }
            };
        }

        private static Camera MainCamera() {
            // Every scene builds its own camera tagged MainCamera at z -10 with orthographic size
            // 10.
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 0, -10);
            var camera = go.AddComponent<Camera>();
            camera.orthographicSize = 10;
            return camera;
        }

        /// <summary>
        /// Creates a parentless GameObject with a new component T, returning the object and passing
        /// the component out.
        /// </summary>
        private static GameObject Root<T>(string name, out T component) where T : Component, new() {
            var go = new GameObject(name);
            component = go.AddComponent<T>();
            return go;
        }

        private static T Child<T>(string name, GameObject parent) where T : Component, new() {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        private static TextMeshProUGUI Text(string name, GameObject parent, string text) {
            var label = Child<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        private static Image Image(string name, GameObject parent, Color color) {
            var image = Child<Image>(name, parent);
            image.color = color;
            return image;
        }

        /// <summary>
        /// Every button is a ButtonImproved, returned typed as Button.
        /// </summary>
        private static Button Button(string name, GameObject parent) => Child<ButtonImproved>(name, parent);

        private static Canvas Disabled(Canvas canvas) {
            canvas.enabled = false;
            return canvas;
        }

        /// <summary>
        /// A square sprite, e.g. Sprite("Orb", 50) has the rect (0, 0, 50, 50).
        /// </summary>
        private static Sprite Sprite(string name, float size) => new Sprite { name = name, rect = new Rect(0, 0, size, size) };

        private static T Asset<T>(string name) where T : ScriptableObject, new() {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// Sets a serialized private field, as Unity's deserializer does.
        private static void Set(object target, string field, object value) {
            // Walks from the runtime type through each base class, because DeclaredOnly with
            // NonPublic only sees one level at a time. It stops at the first field with that name;
            // a name found nowhere leaves the target unchanged without an error.
            for (var type = target.GetType(); type != null; type = type.BaseType) {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null) {
                    info.SetValue(target, value);
                    return;
                }
            }
        }
    }
}
