using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does what the engine does for the built game and no more: loads the first scene, builds each
    /// scene the scripts load from the list below, runs the frames at a fixed step and turns the
    /// user's input lines, one a frame, into clicks, keys and typing.
    /// </summary>
    public static class Program
    {
        public const float FrameStep = 1f / 30f;

        /// <summary>
        /// The scripts each scene holds: the entry points of its jobs and the managers they look up.
        /// Each goes on a GameObject named after it.
        /// </summary>
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { "Loading", new[] { "SteamManager", "LoadingScene" } },
            { "MainMenuArrangement", new[] {
                "ElvizoConsole", "ElvizoInputManager", "ElvizoMenuRaycaster", "AudioManager", "MusicManager", "WritebackScheduler", "LanguageSelector",
                "ReportedBlacklist", "LeaderboardsManager",
                "MainMenuProfilesSelector", "MainMenuNewProfilePanel", "SplitscreenProfilesManager", "ElvizoInputSettings",
                "MainMenuOptions", "MainMenuOptionsDisplay", "MainMenuOptionsSound", "MainMenuOptionsGameplay",
                "MatchmakingLobby", "MatchmakingGamemodeSettings", "MenuServerBrowser", "MatchmakingInvitePanel", "HopInTutorial",
                "WeeklyChallengeMenuPanel", "ObstacleShopUI", "ObstacleShopDisplayedObstacle", "ObstacleShopBuySure", "MainMenuSkinList", "MainMenuHornList", "PaintShop",
                "MainMenuLootboxes", "MainMenuLootapparat", "SteamInventoryLoader", "SeasonPassSteamInv", "SeasonPassPanel",
                "MainMenuWorkshop", "MainMenuStatsPanel", "MainMenuExpDisplay", "MainmenuConnecting", "GamepadDetectorMainMenu",
                "FileWasCorruptedDialog", "MenuCameraMovement", "MainMenuPlayBlock", "StroppoWeekRewards",
                "Global Volume:UnityEngine.Rendering.Volume" } },
            { "Menu", new[] { "ElvizoConsole", "MainmenuConnecting" } },
            { "Game", new[] {
                "ElvizoConsole", "ElvizoInputManager", "AudioManager", "ServerProgram",
                // Updated before Network: the race elements that Network's state change makes are slid only once started.
                "PlayerCamera/RaceLeaderboard:RaceLeaderboard",
                "Network", "SplitscreenManager",
                "Player:PlayerMovement", "Player:PlayerCheckpointManager", "PlayerCamera:GUIIngame",
                "PlayerCamera/Rig/Main Camera:CameraMovement", "PlayerCamera/Rig/Main Camera:ElvizoMenuRaycaster",
                // The per-player HUD: SplitscreenManager looks these up inside the player's camera rig.
                "PlayerCamera/GamepadCursor:GamepadCursor", "PlayerCamera/BuildingCamera:BuildingCameraPC",
                "PlayerCamera/GUIEscapeMenu:GUIEscapeMenu", "PlayerCamera/GUIPlayerlist:GUIPlayerlist",
                "PlayerCamera/TeamsVote:TeamsVote", "PlayerCamera/RaceResult:RaceResult",
                "PlayerCamera/CreditsManager:CreditsManager", "PlayerCamera/ObstaclePlacerPC:ObstaclePlacerPC",
                "PlayerCamera/MapVoteManager:MapVoteManager", "PlayerCamera/GUIPlayerSpeedText:GUIPlayerSpeedText",
                "PlayerCamera/KillEventsManager:KillEventsManager",
                "PlayersManager", "MapsManager", "ChatManager", "ChatCommands", "AdminCommands", "LeaderboardsManager",
                "BuildingManager", "BuildingManagerRemote", "BuildTimeLeft", "ObstaclesNetworkSender",
                "ObstaclesNetworkReceiver", "ObstacleSelectorPC", "ObstacleEditUI",
                "GUIReadyStateSender", "GUIAllPlayersReadyCountdown", "HostSettings", "GUISkillSelection", "GUIPlayerCubePreviews",
                "SkillBoxManager", "SkillsInstanceManager", "RaceInfo",
                "PointsScreenManager", "AwardsManager", "PodestManager", "GameEndRewards",
                "ExperiencePointsSettings", "PlayerStatsCollector", "GUIIngameVotingMenu",
                "GUITopleftVoting", "WeeklyChallengeManager", "GUIEscapeMenuDullyCheck", "TutorialManager",
                "HighlightsReplayRecorder", "HighlightsDecider", "HighlightsManager", "HighlightsReplayShower",
                "WeatherManager", "CubeGallBomber" } },
        };

        /// <summary>
        /// Prefab fields whose instances the scripts take a component from, with that component.
        /// </summary>
        public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
        {
            { "MainMenuSkinList.skinUIElementPrefab", "MainMenuSkinUIElement" },
            { "MainMenuHornList.prefabHornUIElement", "MainMenuHornUIElement" },
            { "ObstacleShopUI.prefabCategoryButton", "ObstacleShopCategoryButton" },
            { "ObstacleShopUI.prefabObstacleButton", "ObstacleShopObstacleButton" },
            { "ObstacleShopDisplayedObstacle.prefabHexaButton", "ObstacleShopHexaButton" },
            { "MainMenuLootapparat.prefabBallSkin", "LootapparatBallSkin" },
            { "MainMenuLootapparat.prefabBallHorn", "LootapparatBallHorn" },
            { "ElvizoInputSettings.prefabInputElement", "ElvizoInputSettingsElement" },
            { "MainMenuOptions.prefabInputSettings", "ElvizoInputSettings ElvizoAnim" },
            { "SeasonPassPanel.prefabFivePanel", "SeasonPassFivePanel" },
            { "SeasonPassFivePanel.prefabSkinElement", "SeasonPassPrevElSkin" },
            { "SeasonPassFivePanel.prefabHornElement", "SeasonPassPrevElHorn" },
            { "SeasonPassFivePanel.prefabPlayerExpElement", "SeasonPassPrevElPlayerExp" },
            { "SeasonPassFivePanel.prefabObstacleExpElement", "SeasonPassPrevElObstacleExp" },
            { "SeasonPassFivePanel.prefabLootboxElement", "SeasonPassPrevElLootbox" },
            { "SeasonPassFivePanel.prefabEmoteElement", "SeasonPassPrevElEmote" },
            { "MainMenuSkinList.prefabPaintShop", "PaintShopCanvas" },
            { "MatchmakingLobby.prefabLobbyPlayerElement", "LobbyPlayerElement" },
            { "MenuServerBrowser.prefabServerElement", "MenuServerBrowserElement" },
            { "MainMenuLootapparat.prefabUnlockAnim", "SeasonPassUnlockAnim Canvas:Canvas" },
            { "StroppoWeekRewards.prefabUnlockAnim", "SeasonPassUnlockAnim Canvas:Canvas" },
            { "SeasonPassPanel.prefabUnlockAnim", "SeasonPassUnlockAnim Canvas:Canvas" },
            { "MainMenuProfilesSelector.profileElementPrefab", "MainMenuSelectableProfile" },
            { "MainMenuProfilesSelector.newProfileElementPrefab", "MainMenuSelectableProfile" },
            { "MatchmakingGamemodeMap.mapsManagerPrefab", "MapsManager" },
            { "MapsManager.maps", "Map" },
            { "MapsManager.specialMaps", "Map" },
            { "ObstacleSelectorPC.prefabCategoryScrollElement", "ObstacleSelCategoryElement" },
            { "ObstacleSelectorPC.prefabObstacleScrollElement", "ObstacleSelObstacleElement" },
            { "BuildingManager.prefabYetPlacedObstacle", "YetPlacedObstacle" },
            { "ObstaclesNetworkReceiver.prefabFlyDownAnimator", "ObstacleFlyDownAnimator" },
            { "GUISkillSelection.prefabSkillSelectionElement", "GUISkillSelectionElement" },
            { "GUISkillSelection.prefabSkillInfo", "GUISkillInfoPanel" },
            { "SkillBoxManager.boxPrefab", "SkillBox" },
            { "RaceLeaderboard.prefabLeaderboardPlayerElement", "LeaderboardPlayerElement" },
            { "RaceResult.selfGoalPositionPrefab", "RaceResultOwnPosition ElvizoAnim" },
            { "RaceResult.raceResultPlayerElementPrefab", "RaceResultPlayerElement" },
            { "PointsScreenManager.prefabPointsPlayerElement", "PointsScreenPlayerElement ElvizoAnim" },
            { "KillEventsManager.prefabKillEvent", "KillEventElement" },
            { "ChatManager.chatLinePrefab", "TMPro.TextMeshProUGUI" },
            { "GUIPlayerlist.playerElement", "GUIPlayerlistElement" },
            { "PlayersManager.prefabOtherPlayer", "PlayerBase OtherPlayer Rigidbody EmoteHandler PlayerGroundedEffectParticles MeshRenderer" },
            { "SkillMeter.pointPrefab", "MeshRenderer" },
            { "PointsScreenPlayerElement.prefabPointCube", "ElvizoAnim MeshRenderer" },
            { "WeatherObjectsContainer.prefabs", "Transform" },
            // Game scene: entry points
            { "GUIIngame.prefabObstacleShop", "ElvizoAnim UI:ObstacleShopUI Obstacle:ObstacleShopDisplayedObstacle BuySure:ObstacleShopBuySure Back:ObstacleShopBackButton" },
            { "ObstacleShopDisplayedObstacle.textNotEnoughMoney", "ObstacleShopTextNotEnoughMoney Text:TMPro.TextMeshPro" },
            { "HostSettings.prefabObstacleHostSetting", "HostSettingObstacle" },
            { "HostSettings.prefabMapRow", "HostSettingMapRow" },
            { "WeeklyChallengeIngamePanel.seasonPassDropElementSkin", "SeasonPassPrevElSkin" },
            { "WeeklyChallengeIngamePanel.seasonPassDropElementHorn", "SeasonPassPrevElHorn" },
            { "WeeklyChallengeIngamePanel.seasonPassDropElementEmote", "SeasonPassPrevElEmote" },
            { "WeeklyChallengeIngamePanel.seasonPassDropElementLootbox", "SeasonPassPrevElLootbox" },
            { "WeeklyChallengeIngamePanel.seasonPassDropElementObstacleEXPs", "SeasonPassPrevElObstacleExp" },
            { "WeeklyChallengeIngamePanel.seasonPassDropElementPlayerEXPs", "SeasonPassPrevElPlayerExp" },
        };

        /// <summary>
        /// Serialized values that the scripts need other than blank: a width for each ASCII character
        /// of the chat; lists the scene leaves empty; references it or a prefab leaves unset (null, a
        /// prefab holds no scene object); settings a prefab's script holds ("Class.field" of the
        /// script's own class first, then of the declaring one); engine components' fields by the
        /// engine type ("SpriteRenderer.sprite": the sprite it shows).
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>
        {
            { "ChatManager.characterWidths", Enumerable.Repeat(40f, 128).ToArray() },
            // Main menu
            { "ElvizoMenuScrollview.fixElements", new Transform[0] },
            { "MatchmakingGamemodeSwitch.exclusiveSwitch", null },
            { "SeasonPassPrevElSkin.elementType", SeasonPassElementType.SKIN },
            { "SeasonPassPrevElHorn.elementType", SeasonPassElementType.HORN },
            { "SeasonPassPrevElPlayerExp.elementType", SeasonPassElementType.PLAYER_EXP },
            { "SeasonPassPrevElObstacleExp.elementType", SeasonPassElementType.OBSTACLE_EXP },
            { "SeasonPassPrevElLootbox.elementType", SeasonPassElementType.LOOTBOX },
            { "SeasonPassPrevElEmote.elementType", SeasonPassElementType.EMOTE },
            { "PreviewPlayerMover.isTheActualVisiblePlayer", true },
            { "StroppoWeekRewards.stroppoDropElements", new[] { new SeasonPassDropElement(SeasonPassElementType.SKIN, 9, 1), new SeasonPassDropElement(SeasonPassElementType.HORN, 2, 1), new SeasonPassDropElement(SeasonPassElementType.LOOTBOX, 0, 1) } },
            { "Volume.sharedProfile", new UnityEngine.Rendering.VolumeProfile { components = { new UnityEngine.Rendering.Universal.DepthOfField { name = "DepthOfField" } } } },
            { "SpriteRenderer.sprite", Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) },
            // Game scene
            { "Map.playerMovementCamTurning", null },
            { "Map.raceLeaderboard", null },
        };

        /// <summary>
        /// Serialized references to a particular scene object (its path in Scenes): the object itself for
        /// a GameObject field, else its component of the field's type.
        /// </summary>
        static readonly Dictionary<string, string> references = new Dictionary<string, string>
        {
            { "SplitscreenManager.firstPlayerCamera", "PlayerCamera/Rig/Main Camera" },
            { "CameraMovement.player", "Player" },
        };

        /// <summary>
        /// What an object carries beside its script, as the scene file or prefab holds it: keyed by the
        /// script ("Class", its scene object) or by a field ("Class.field", the object placed in it).
        /// Space-separated entries: "Component" on the object itself, "Child/Path:Component" on a child.
        /// </summary>
        public static readonly Dictionary<string, string> Contents = new Dictionary<string, string>
        {
            { "ElvizoMenuRaycaster", "Camera" },
            { "CameraMovement", "Camera" },
            { "PlayerMovement", "Rigidbody BoxCollider PlayerBase EmoteHandler PlayerTouchDetector PlayerGroundedEffectParticles WallStickSoundDetector GroundDetector:PlayerGroundDetector" },
            { "ObstacleEditUI", "ElvizoAnim" },
            { "PointsScreenManager", "ElvizoAnim" },
            { "GameObject", "TMPro.TextMeshPro" },
            // Main menu
            { "MatchmakingLobby.playersAmountButtons", "Button:ElvizoMenuButton" },
            { "ObstacleShopDisplayedObstacle.hexaParent", "ElvizoAnim ElvizoAnimMover" },
            { "FileWasCorruptedDialog", "ElvizoAnim" },
            { "PaintShopCanvas.paintCanvas", "MeshCollider" },
            { "PaintShopBrushSelector.brushButtons", "Sprite:SpriteRenderer" },
            { "MenuCameraMovement.previewPlayerMover", "ElvizoAnim" },
            { "MainMenuLootapparat", "ElvizoAnim" },
            { "SeasonPassUnlockAnim.objectSkinDrop", "MeshRenderer" },
            // Game scene: player, camera rig, map, race HUD
            { "Map.start", "Checkpoint" },
            { "Map.forbiddenZones", "CanonBoostTrigger" },
            { "LeaderboardPlayerElement.sliderObject", "MeshRenderer" },
            { "GUIIngame", "SkillMeter:SkillMeter" },
            { "OtherPlayer.playernameParent", "Name:TMPro.TextMeshPro" },
            // Game scene: entry points
            { "GUISkillSelection.selfAnim", "ElvizoAnimMover" },
            { "WeeklyChallengeManager.menuPanel", "WeeklyChallengeIngamePanel" },
            { "WeeklyChallengeIngamePanel.textTitleJustNow", "ElvizoAnim" },
            { "WeeklyChallengeIngamePanel.textTimeJustNow", "ElvizoAnim" },
            { "WeeklyChallengeIngamePanel.textTimePersonalBest", "ElvizoAnim" },
        };

        static readonly Assembly[] scriptAssemblies = { typeof(LoadingScene).Assembly, typeof(StandInHost).Assembly };

        public static int Main(string[] args)
        {
            return Run(Console.In);
        }

        /// <summary>
        /// Starts with the "Loading" scene and runs frames until quit, the game's own Quit or the end of
        /// the input.
        /// </summary>
        public static int Run(TextReader input)
        {
            Start();
            float waitLeft = 0f;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double due = 0;
            while (!StandInHost.QuitRequested)
            {
                if (waitLeft <= 0f)
                {
                    string line = input.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    waitLeft = Execute(line);
                }
                StandInHost.RunFrame(FrameStep);
                waitLeft -= FrameStep;
                due += FrameStep;
                int ahead = (int)((due - clock.Elapsed.TotalSeconds) * 1000);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
            StandInHost.Quit();
            return 0;
        }

        /// <summary>
        /// Loads the first scene as the built game starts.
        /// </summary>
        public static void Start()
        {
            StandInHost.BuildScene = BuildScene;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }

        /// <summary>
        /// Carries out one input line; returns the seconds to wait before the next.
        /// </summary>
        public static float Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (parts[0])
                {
                    case "click":
                        Click(rest.Split(' '));
                        break;
                    case "key":
                        StandInHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                        break;
                    case "type":
                        TMP_InputField field = SelectedInputField();
                        if (field != null)
                        {
                            field.text += rest;
                        }
                        break;
                    case "wait":
                        return float.Parse(rest, CultureInfo.InvariantCulture);
                    case "quit":
                        StandInHost.QuitRequested = true;
                        break;
                    case "":
                        break;
                    default:
                        Console.WriteLine("Unknown input: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Input '" + line + "' failed: " + (e.InnerException ?? e).Message);
            }
            return 0f;
        }

        /// <summary>
        /// What a UI button bound to Class.Method does: calls it on the scene's object of that class,
        /// or with Class[N].Method on the N-th of them (from 0, in the order the scene made them).
        /// </summary>
        static void Click(string[] words)
        {
            int dot = words[0].LastIndexOf('.');
            string className = words[0].Substring(0, dot);
            int place = 0;
            int bracket = className.IndexOf('[');
            if (bracket >= 0)
            {
                place = int.Parse(className.Substring(bracket + 1, className.Length - bracket - 2));
                className = className.Substring(0, bracket);
            }
            Type type = FindType(className);
            string methodName = words[0].Substring(dot + 1);
            string[] args = words.Skip(1).ToArray();
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            object[] values = method.GetParameters()
                .Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture))
                .ToArray();
            object target = method.IsStatic ? null : UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ElementAt(place);
            string checkbox;
            if (checkboxes.TryGetValue(className + "." + methodName, out checkbox))
            {
                // The handler is bound to the checkbox's checkedChanged: a click flips the box first,
                // and a disabled box takes no click.
                var box = (ElvizoMenuCheckbox)type.GetField(checkbox, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
                if (box.IsDisabled)
                {
                    return;
                }
                box.IsChecked = !box.IsChecked;
            }
            method.Invoke(target, values);
        }

        /// <summary>
        /// Handlers that a prefab binds to a checkbox's checkedChanged, with the field holding that
        /// checkbox.
        /// </summary>
        static readonly Dictionary<string, string> checkboxes = new Dictionary<string, string>
        {
            { "GUISkillSelectionElement.CheckedChanged", "ownCheckbox" },
            { "MainMenuHornUIElement.CheckedChanged", "checkBox" },
        };

        static readonly Dictionary<Type, Component> sceneScripts = new Dictionary<Type, Component>();

        static TMP_InputField SelectedInputField()
        {
            GameObject selected = UnityEngine.EventSystems.EventSystem.current != null ? UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject : null;
            if (selected != null && selected.GetComponent<TMP_InputField>() != null)
            {
                return selected.GetComponent<TMP_InputField>();
            }
            return UnityEngine.Object.FindObjectsOfType<TMP_InputField>().FirstOrDefault(f => f.isFocused);
        }

        static Type FindType(string name)
        {
            return scriptAssemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// Builds a scene as its scene file would: the objects inactive first, their serialized fields
        /// filled, then all activated, so every Awake sees its references.
        /// </summary>
        public static void BuildScene(string sceneName)
        {
            string[] scripts;
            if (!Scenes.TryGetValue(sceneName, out scripts))
            {
                Debug.LogError("No scene named " + sceneName);
                return;
            }
            var objects = new List<GameObject>();
            var placed = new List<KeyValuePair<GameObject, Type>>();
            sceneScripts.Clear();
            sceneObjects.Clear();
            foreach (string entry in scripts)
            {
                // "Parent/Child:Script" puts the script on that object, a plain name on one of its own.
                string script = entry.Substring(entry.IndexOf(':') + 1);
                Type type = FindType(script);
                if (type == null || UnityEngine.Object.FindObjectOfType(type) != null)
                {
                    continue;
                }
                GameObject go = ObjectAt(entry.Split(':')[0], objects);
                sceneScripts[type] = go.AddComponent(type);
                placed.Add(new KeyValuePair<GameObject, Type>(go, type));
            }
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            // What the objects carry beside their scripts is made once every script of the scene is there.
            foreach (KeyValuePair<GameObject, Type> pair in placed)
            {
                Decorate(pair.Key, pair.Value, 0);
            }
            foreach (Component script in sceneScripts.Values.ToList())
            {
                FillFields(script, script.gameObject);
            }
            Wire();
            foreach (GameObject go in objects)
            {
                go.SetActive(true);
            }
        }

        /// <summary>
        /// The scene's object at the path, made (the root inactive) where it is missing.
        /// </summary>
        static GameObject ObjectAt(string path, List<GameObject> roots)
        {
            GameObject go;
            if (!sceneObjects.TryGetValue(path, out go))
            {
                int slash = path.LastIndexOf('/');
                if (slash < 0)
                {
                    go = new GameObject(path);
                    go.SetActive(false);
                    roots.Add(go);
                }
                else
                {
                    go = NewChild(path.Substring(slash + 1), ObjectAt(path.Substring(0, slash), roots));
                }
                if (go.name == "Main Camera")
                {
                    go.tag = "MainCamera";
                }
                sceneObjects[path] = go;
            }
            return go;
        }

        static readonly Dictionary<string, GameObject> sceneObjects = new Dictionary<string, GameObject>();

        /// <summary>
        /// The references and event bindings the scenes make in their files beyond the fields above.
        /// </summary>
        static void Wire()
        {
            foreach (ElvizoConsole console in sceneScripts.Values.OfType<ElvizoConsole>())
            {
                var field = (TMP_InputField)typeof(ElvizoConsole).GetField("inputField", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(console);
                field.onValueChanged.AddListener(text => console.TextChanged());
            }
        }

        /// <summary>
        /// Serialized fields left empty: the scene's managers are found, other project components and
        /// engine objects get a blank object of their own, strings, lists and serializable classes an
        /// empty value, and arrays a few such entries.
        /// </summary>
        static void FillFields(object script, GameObject owner, int depth = 0)
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), true);
                    if (!serialized || field.IsInitOnly)
                    {
                        continue;
                    }
                    string key = t.Name + "." + field.Name;
                    object value;
                    if (values.TryGetValue(script.GetType().Name + "." + field.Name, out value) || values.TryGetValue(key, out value))
                    {
                        field.SetValue(script, value);
                    }
                    else if (field.GetValue(script) == null)
                    {
                        string prefab;
                        string path;
                        if (references.TryGetValue(key, out path) && sceneObjects.ContainsKey(path))
                        {
                            GameObject target = sceneObjects[path];
                            field.SetValue(script, field.FieldType == typeof(GameObject) ? target : (object)target.GetComponent(field.FieldType));
                        }
                        else if (!Prefabs.TryGetValue(key, out prefab))
                        {
                            field.SetValue(script, Placeholder(field.FieldType, key, field.Name, owner, depth));
                        }
                        else if (field.FieldType.IsArray)
                        {
                            field.SetValue(script, Enumerable.Range(0, prefabArrayLength).Select(i => Prefab(key + i, prefab)).ToArray());
                        }
                        else
                        {
                            field.SetValue(script, Prefab(key, prefab));
                        }
                    }
                }
            }
        }

        const int arrayPlaceholders = 5;

        /// <summary>
        /// Arrays the scene fills with more entries than that: the menu camera's positions, read by
        /// the index the menus move it to (up to 9, the paint shop), and the weather manager's, one
        /// for each weather the server picks from (Game's amountOfWeathers).
        /// </summary>
        static readonly Dictionary<string, int> arrayLengths = new Dictionary<string, int>
        {
            { "MenuCameraMovement.cameraPositions", 10 },
            { "MenuCameraMovement.cameraLookatPositions", 10 },
            { "WeatherManager.weatherparticles", 6 },
            { "WeatherManager.dayLights", 6 },
            { "WeatherManager.skyBoxes", 6 },
            { "WeatherManager.postProcessingProfiles", 6 },
            { "WeatherManager.sandBlockMaterials", 6 },
            { "WeatherManager.environmentObjects", 6 },
            { "WeatherManager.environmentSoundNames", 6 },
        };

        /// <summary>
        /// Prefab lists hold one for each map the server picks from (Game's amountOfMaps).
        /// </summary>
        const int prefabArrayLength = 19;

        /// <summary>
        /// A blank value for the field <paramref name="key"/> ("Class.field"), an object named
        /// <paramref name="name"/> under the owner carrying what Contents lists for the field.
        /// </summary>
        static object Placeholder(Type type, string key, string name, GameObject owner, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                int length;
                if (!arrayLengths.TryGetValue(key, out length))
                {
                    length = arrayPlaceholders;
                }
                Array array = Array.CreateInstance(element, length);
                for (int i = 0; i < length && !element.IsValueType; i++)
                {
                    array.SetValue(Placeholder(element, key, name + i, owner, depth), i);
                }
                return array;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(LoadingScene).Assembly)
                {
                    // A scene script's type: in a prefab its own component of that type, else the scene's.
                    bool script = Scenes.Values.Any(list => list.Any(entry => entry.Substring(entry.IndexOf(':') + 1) == type.Name));
                    UnityEngine.Object manager = (script ? carried.LastOrDefault(type.IsInstanceOfType) : null) ?? sceneScripts.Values.FirstOrDefault(type.IsInstanceOfType);
                    if (manager == null && script)
                    {
                        manager = UnityEngine.Object.FindObjectOfType(type);
                    }
                    return manager != null || type.IsAbstract || depth > 3 ? manager : AddFilled(NewChild(name, owner), type, depth, key);
                }
                if (type == typeof(GameObject) || type == typeof(Transform))
                {
                    GameObject placeholder = NewChild(name, owner);
                    Decorate(placeholder, type, depth);
                    AddContents(placeholder, key, depth);
                    return type == typeof(Transform) ? placeholder.transform : (object)placeholder;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return type.IsAbstract ? null : AddFilled(NewChild(name, owner), type, depth, key);
                }
                return typeof(ScriptableObject).IsAssignableFrom(type) ? null : Resources.Load(name, type);
            }
            bool serializable = type.IsSerializable || typeof(IList).IsAssignableFrom(type) || (type.Namespace ?? "").StartsWith("UnityEngine") || (type.BaseType?.Namespace ?? "") == "UnityEngine.Events";
            if (type.IsClass && !type.IsAbstract && serializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object instance = Activator.CreateInstance(type);
                if (type.Assembly == typeof(LoadingScene).Assembly && depth <= 3)
                {
                    // A serializable class of the project holds its own serialized fields.
                    FillFields(instance, owner, depth + 1);
                }
                return instance;
            }
            return null;
        }

        /// <summary>
        /// A blank prefab carrying the components its instances are asked for (a Contents entry).
        /// </summary>
        static GameObject Prefab(string path, string contents)
        {
            GameObject template = Resources.Load<GameObject>("Prefabs/" + path);
            if (template.GetComponents<Component>().Length == 1)
            {
                // The objects the prefab holds are built as part of it, outside the scene.
                StandInHost.BuildPrefab(() => Add(template, contents, 1));
            }
            return template;
        }

        /// <summary>
        /// A blank child object standing for one the scene file holds.
        /// </summary>
        static GameObject NewChild(string name, GameObject owner)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        static Component AddFilled(GameObject go, Type component, int depth, string key = null)
        {
            Decorate(go, component, depth);
            Component added = go.AddComponent(component);
            if (added is MonoBehaviour)
            {
                FillFields(added, go, depth + 1);
            }
            else
            {
                SetEngineValues(added);
            }
            AddContents(go, key, depth);
            return added;
        }

        /// <summary>
        /// Engine components keep their defaults but for the values the scene sets on them.
        /// </summary>
        static void SetEngineValues(Component added)
        {
            foreach (FieldInfo field in added.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value;
                if (values.TryGetValue(added.GetType().Name + "." + field.Name, out value))
                {
                    field.SetValue(added, value);
                }
            }
        }

        static void AddContents(GameObject go, string key, int depth)
        {
            string contents;
            if (key != null && Contents.TryGetValue(key, out contents))
            {
                Add(go, contents, depth);
            }
        }

        /// <summary>
        /// The components of the Contents entries being added: fields of their types get them, as the
        /// references inside one prefab.
        /// </summary>
        static readonly List<Component> carried = new List<Component>();

        /// <summary>
        /// Adds a Contents entry's components to the object and its children, then fills them.
        /// </summary>
        static void Add(GameObject go, string contents, int depth)
        {
            int first = carried.Count;
            foreach (string entry in contents.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = entry.LastIndexOf(':');
                GameObject target = go;
                if (colon >= 0)
                {
                    foreach (string name in entry.Substring(0, colon).Split('/'))
                    {
                        Transform child = target.transform.Cast<Transform>().FirstOrDefault(t => t.name == name);
                        target = child != null ? child.gameObject : NewChild(name, target);
                    }
                }
                string typeName = entry.Substring(colon + 1);
                Type type = FindType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
                if (type != null && target.GetComponent(type) == null)
                {
                    Decorate(target, type, depth);
                    Component added = target.AddComponent(type);
                    if (!(added is MonoBehaviour))
                    {
                        SetEngineValues(added);
                    }
                    carried.Add(added);
                }
            }
            foreach (MonoBehaviour added in carried.Skip(first).OfType<MonoBehaviour>().ToList())
            {
                FillFields(added, added.gameObject, depth + 1);
            }
            carried.RemoveRange(first, carried.Count - first);
        }

        /// <summary>
        /// What an object carries in the scene beside the asked component: a text for objects named as
        /// texts, particles for particle objects, and the Contents of the component.
        /// </summary>
        static void Decorate(GameObject go, Type component, int depth)
        {
            AddContents(go, component.Name, depth);
            if (go.name.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0 && !typeof(TMP_Text).IsAssignableFrom(component))
            {
                go.AddComponent<TextMeshPro>();
            }
            if (go.name.IndexOf("particle", StringComparison.OrdinalIgnoreCase) >= 0 && component != typeof(ParticleSystem))
            {
                go.AddComponent<ParticleSystem>();
            }
        }
    }
}
