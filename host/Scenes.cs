using System.Collections.Generic;
using System.Reflection;
using ColorGarden.Communication;
using ColorGarden.TileBuilder;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;
using Game.Scripts.Data;
using Game.Scripts.Game.CustomViews;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using Assets.Scripts;
using AudioManager;
using JellyTools.Appsflyer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Host
{
    /// <summary>
    /// Builds the game's scenes in code, in build order, with the objects that the game's scripts and
    /// the installers expect, and only the values a scene would carry: text assets, shared config
    /// assets, prefabs, URLs and the game server's address.
    /// </summary>
    public static class Scenes
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Register(int port)
        {
            SceneManager.RegisterScene("Init", () => new GameObject("Init").AddComponent<InitSceneEntryPoint>());
            SceneManager.RegisterScene("Loader", BuildLoader);
            SceneManager.RegisterScene("MenuScreen", () => BuildGame(port));
        }

        private static void BuildLoader()
        {
            var localization = new GameObject("Localization").AddComponent<LocalizationManager>();
            localization.EN = Resources.Load<TextAsset>("Localization/EN");
            localization.CN = Resources.Load<TextAsset>("Localization/CN");
            new GameObject("Startup").AddComponent<StartupManager>();
        }

        private static void BuildGame(int port)
        {
            var resources = ScriptableObject.CreateInstance<GameResourcesConfig>();
            var vip = ScriptableObject.CreateInstance<VipSubscriptionConfig>();
            TextAsset gameData = Resources.Load<TextAsset>("GameData");

            var blocks = ScriptableObject.CreateInstance<BlocksLib>();
            blocks.FromJson = Resources.Load<TextAsset>("BlocksLib");
            blocks.DeserializeFromJson();

            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            new GameObject("IronSource").AddComponent<IronSourceManager>();
            new GameObject("Appsflyer").AddComponent<AppsflyerExecuter>();
            var sender = new GameObject("Analytics").AddComponent<AnalyticsEventSender>();
            sender.eventsURL = sender.debugEventURL = $"http://127.0.0.1:{port}/events";

            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            var sound = Add<SoundManager>(canvas);
            Set(sound, "_clips", new List<AudioClip>
            {
                new AudioClip { name = "ButtonClicked" }, new AudioClip { name = "PopupOpen" },
                new AudioClip { name = "PopupClose" }
            });
            var blockManager = Add<BlockManager>(canvas);
            Set(blockManager, "_newFormatBlocks", blocks);
            Set(Prefab(blockManager, "_blockPrefab", prefabs), "_movementCurve",
                new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            Add<TileImageProvider>(canvas);
            var gameLogic = Add<GameLogic>(canvas);
            gameLogic._gameData = gameData;
            gameLogic.WorldsAccess = new[]
            {
                new GameLogic.WorldAccess { Id = "1_OutDoor", JsonAsset = Resources.Load<TextAsset>("Maps/1_OutDoor") },
                new GameLogic.WorldAccess { Id = "2_Farm", JsonAsset = Resources.Load<TextAsset>("Maps/2_Farm") }
            };
            Prefab(Add<TileManager>(canvas), "_tilePrefab", prefabs);
            Add<GameManager>(canvas);
            Add<GameUIManager>(canvas);
            var topPanel = Add<TopPanelView>(canvas);
            Set(topPanel, "_gameResourcesConfig", resources);
            Set(topPanel, "_vipSubscriptionConfig", vip);
            Add<MainUI>(canvas);
            Add<PopupManager>(canvas);
            Add<Tutorial>(canvas);
            Add<Panner>(canvas);
            Add<PinchZoom>(canvas);
            Add<InteractiveButton>(canvas);
            Add<WorldNavigationBar>(canvas);
            Add<CoinsView>(canvas);
            Add<BlockBoxView>(canvas);
            Add<BottomPanelView>(canvas);
            var gallery = Add<GalleryUI>(canvas);
            Prefab(gallery, "_levelButtonPrefab", prefabs);
            var galleryPanel = Get<GameObject>(gallery, "_panel");
            Get<Transform>(gallery, "_gridContainer").SetParent(galleryPanel.transform);
            Get<Button>(gallery, "_closeButton").transform.SetParent(galleryPanel.transform);
            galleryPanel.SetActive(false);
            Add<DebugPanel>(canvas);
            Add<LoadingScreenView>(canvas);
            Add<TileProgressView>(canvas);
            Add<TileBackButtonView>(canvas);
            Prefab(Add<BlockSelectorView>(canvas), "_blockButtonPrefab", prefabs);
            Add<PhotoshootHelper>(canvas);
            Add<MapUnlockEffect>(canvas);
            Add<RateGameView>(canvas, false);
            var terms = Add<TermsPopup>(canvas, false);
            terms.TermsOfServiceURL = "https://example.com/terms";
            terms.PrivacyPolicyURL = "https://example.com/privacy";
            Add<SettingsPopup>(canvas, false);
            Add<SpentEnergyForColorTilePopup>(canvas, false);
            Add<OutOfEnergyPopup>(canvas, false);
            Add<OutOfCoinsPopup>(canvas, false);
            Add<MapUnlockPopup>(canvas, false);
            Add<MapUnlockAnimatedPopup>(canvas, false);
            Add<VipPopup>(canvas, false);
            Add<VipMemberPopup>(canvas, false);
            Add<CheatPopup>(canvas, false);
            Add<CollectHarvestingPopup>(canvas, false);

            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var installer = context.gameObject.AddComponent<GameSceneInstaller>();
            foreach (Transform view in context.transform)
            {
                // The popups and stores bound by id start hidden until they are opened.
                view.gameObject.SetActive(false);
            }
            var dataInstaller = ScriptableObject.CreateInstance<GameDataInstaller>();
            dataInstaller._gameData = gameData;
            var settingsInstaller = ScriptableObject.CreateInstance<GameSettingsInstaller>();
            Set(settingsInstaller, "_gameResourcesConfig", resources);
            Set(settingsInstaller, "_vipSubscriptionConfig", vip);
            var communication = ScriptableObject.CreateInstance<CommunicationSettingsInstaller>();
            communication._communicationSettings.ProdUrlBase = $"http://127.0.0.1:{port}/";
            communication._communicationSettings.PreprodUrlBase = communication._communicationSettings.ProdUrlBase;
            context.Installers = new List<MonoInstaller> { installer };
            context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
            {
                dataInstaller, settingsInstaller, ScriptableObject.CreateInstance<LocalNotificationSettingsInstaller>(),
                communication
            };
            context.gameObject.AddComponent<GameSceneEntryPoint>();
        }

        private static T Add<T>(GameObject parent, bool active = true) where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            gameObject.transform.SetParent(parent.transform);
            gameObject.SetActive(active);
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Sets a serialized field as the scene file would.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, FieldFlags | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the object a prefab field points at out of the scene, under an inactive holder, as a
        /// prefab asset stays outside the scene until it is instantiated.
        /// </summary>
        private static T Get<T>(object owner, string field)
        {
            return (T) owner.GetType().GetField(field, FieldFlags).GetValue(owner);
        }

        private static Component Prefab(Component owner, string field, GameObject holder)
        {
            var prefab = Get<Component>(owner, field);
            prefab.transform.SetParent(holder.transform);
            return prefab;
        }
    }
}
