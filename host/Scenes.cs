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
            // The game scene references one asset of each config, so their edits last for the whole run.
            var resources = ScriptableObject.CreateInstance<GameResourcesConfig>();
            var vip = ScriptableObject.CreateInstance<VipSubscriptionConfig>();
            SceneManager.RegisterScene("MenuScreen", () => BuildGame(port, resources, vip));
        }

        private static void BuildLoader()
        {
            var localization = new GameObject("Localization").AddComponent<LocalizationManager>();
            localization.EN = Resources.Load<TextAsset>("Localization/EN");
            localization.CN = Resources.Load<TextAsset>("Localization/CN");
            new GameObject("Startup").AddComponent<StartupManager>();
        }

        private static void BuildGame(int port, GameResourcesConfig resources, VipSubscriptionConfig vip)
        {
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
            sender.ipURL = $"http://127.0.0.1:{port}/ip";
            sender.gameID = "ColorGarden";
            sender.UseAmazonSQS = false;
            Set(sender, "_timeout", 10f);
            Set(sender, "_maxRetryAmount", 2);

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
            // Tile images draw the uncoloured blocks with the grey "on" material, the coloured ones with "off".
            var tileImages = Add<TileImageProvider>(canvas);
            Set(tileImages, "GrayScaleMaterialOn", new Material(Shader.Find("GrayScale")) { name = "GrayScaleOn" });
            Set(tileImages, "GrayScaleMaterialOff", new Material(Shader.Find("GrayScale")) { name = "GrayScaleOff" });
            var gameLogic = Add<GameLogic>(canvas);
            gameLogic._gameData = gameData;
            gameLogic.WorldsAccess = new[]
            {
                new GameLogic.WorldAccess { Id = "1_OutDoor", JsonAsset = Resources.Load<TextAsset>("Maps/1_OutDoor") },
                new GameLogic.WorldAccess { Id = "2_Farm", JsonAsset = Resources.Load<TextAsset>("Maps/2_Farm") }
            };
            Prefab(Add<TileManager>(canvas), "_tilePrefab", prefabs);
            Add<GameManager>(canvas);
            var gameUI = Add<GameUIManager>(canvas);
            Get<ShareButton>(gameUI, "_shareButton").gameObject.SetActive(false);
            // The level-up text fades in and out with its label.
            var levelUp = Get<UIAppearance>(gameUI, "_levelUpTextAppearance");
            Set(levelUp, "_useFade", true);
            levelUp.gameObject.AddComponent<Assets.Scripts.UI.TextAdapter>();
            var topPanel = Add<TopPanelView>(canvas);
            Set(topPanel, "_gameResourcesConfig", resources);
            Set(topPanel, "_vipSubscriptionConfig", vip);
            // The tutorial's screen blocker shows only while the tutorial guides the player.
            Add<MainUI>(canvas).TutorialBlocker.gameObject.SetActive(false);
            Add<PopupManager>(canvas);
            Add<Tutorial>(canvas);
            // The panner drags the world map and the pinch zoom scales the scene's canvas; each uses the other.
            var panner = Add<Panner>(canvas);
            var zoom = Add<PinchZoom>(canvas);
            Link(panner, "_target", Get<RectTransform>(canvas.GetComponentInChildren<TileManager>(), "_tileContainer"));
            Link(panner, "_canvasZoom", zoom);
            Link(zoom, "_panner", panner);
            Link(zoom, "canvas", canvas.GetComponent<Canvas>());
            Add<InteractiveButton>(canvas);
            // The gallery's spot for the navigation bar lies apart from the bar, lower on the screen.
            Transform checkpoint = Get<Transform>(Add<WorldNavigationBar>(canvas), "_checkpoint");
            checkpoint.SetParent(canvas.transform);
            checkpoint.localPosition = new Vector3(0f, -400f, 0f);
            // The collect timer and the collect button sit in the two states the coins view switches.
            var coins = Add<CoinsView>(canvas);
            Get<Component>(coins, "_collectTimerText").transform.SetParent(Get<GameObject>(coins, "_timerState").transform);
            Get<Component>(coins, "_collectButton").transform.SetParent(Get<GameObject>(coins, "_collectState").transform);
            Get<Component>(coins, "_readyToCollectCoinsAmount").transform.SetParent(Get<GameObject>(coins, "_collectState").transform);
            Add<BlockBoxView>(canvas);
            Add<BottomPanelView>(canvas);
            var gallery = Add<GalleryUI>(canvas);
            var levelStars = Get<StarComponent>(Prefab(gallery, "_levelButtonPrefab", prefabs), "_starComponent");
            Set(levelStars, "_starView", new[] { Add<StarView>(levelStars.gameObject),
                Add<StarView>(levelStars.gameObject), Add<StarView>(levelStars.gameObject) });
            var galleryPanel = Get<GameObject>(gallery, "_panel");
            Get<Transform>(gallery, "_gridContainer").SetParent(galleryPanel.transform);
            Get<Button>(gallery, "_closeButton").transform.SetParent(galleryPanel.transform);
            galleryPanel.SetActive(false);
            var debugPanel = Add<DebugPanel>(canvas, false);
            foreach (string control in new[] { "_adsButton", "_resetButton", "_coinsButton", "_energyButton", "_vipButton", "_expButton", "_adsBtnText", "_proxyAddress" })
            {
                // The panel's controls sit in its foldout, which the debug button opens.
                Get<Component>(debugPanel, control).transform.SetParent(Get<GameObject>(debugPanel, "_panel").transform);
            }
            Add<LoadingScreenView>(canvas);
            // A tile's progress shows a star per layer, three at most.
            var starComponent = Get<StarComponent>(Add<TileProgressView>(canvas), "_starComponent");
            Set(starComponent, "_starView", new[] { Add<StarView>(starComponent.gameObject),
                Add<StarView>(starComponent.gameObject), Add<StarView>(starComponent.gameObject) });
            Add<TileBackButtonView>(canvas, false);
            // The block button's price label sits in the price container, which free layers hide.
            var blockButton = Prefab(Add<BlockSelectorView>(canvas), "_blockButtonPrefab", prefabs);
            Get<Component>(blockButton, "_priceLabel").transform.SetParent(Get<GameObject>(blockButton, "_priceContainer").transform);
            Add<PhotoshootHelper>(canvas);
            Add<MapUnlockEffect>(canvas);
            RateLayout(Add<RateGameView>(canvas));
            var terms = Add<TermsPopup>(canvas, false);
            terms.TermsOfServiceURL = "https://example.com/terms";
            terms.PrivacyPolicyURL = "https://example.com/privacy";
            TermsLayout(terms);
            SettingsLayout(Add<SettingsPopup>(canvas, false));
            Add<SpentEnergyForColorTilePopup>(canvas, false);
            var outOfEnergy = Add<OutOfEnergyPopup>(canvas, false);
            Set(outOfEnergy, "_onOffSprites", new[] { Resources.Load<Sprite>("Empty Block"), Resources.Load<Sprite>("Empty Block") });
            Get<Button>(outOfEnergy, "_switchButton").gameObject.AddComponent<Image>();
            Add<OutOfCoinsPopup>(canvas, false);
            Add<MapUnlockPopup>(canvas, false);
            Add<MapUnlockAnimatedPopup>(canvas, false);
            Set(Add<VipPopup>(canvas, false), "_vipSubscriptionConfig", vip);
            Add<VipMemberPopup>(canvas, false);
            Add<CheatPopup>(canvas, false);
            Add<CollectHarvestingPopup>(canvas, false);

            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var installer = context.gameObject.AddComponent<GameSceneInstaller>();
            StoreLayout(Get<PurchaseStoreUI>(installer, "_purchaseStore"), vip);
            StoreLayout(Get<PurchaseStoreUI>(installer, "_purchaseVipStore"), vip);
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

        /// <summary>
        /// The store prefab's frames that Setup finds by path (title, VIP frame) and the frame holding
        /// the coins boost label, with the shared VIP config asset.
        /// </summary>
        private static void StoreLayout(PurchaseStoreUI store, VipSubscriptionConfig vip)
        {
            Set(store, "_vipSubscriptionConfig", vip);
            Transform safeArea = Child(Child(store.transform, "Strecher"), "SafeArea");
            Child(safeArea, "Title").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Child(safeArea, "VIPFRame");
            Get<Component>(store, "_coinsPerMinBoostLabel").transform.SetParent(Child(safeArea, "CoinsBoost"));
        }

        /// <summary>
        /// The settings prefab's rows: the sound row with its label, the title, the rate-us row that the
        /// popup hides, and the sound button's off and on sprites.
        /// </summary>
        private static void SettingsLayout(SettingsPopup settings)
        {
            Transform body = Get<Component>(settings, "_body").transform;
            Transform sound = Child(body, "Sound");
            Get<Component>(settings, "_soundButton").transform.SetParent(sound);
            Child(sound, "Text").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Child(Child(body, "Settings"), "Text").gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Get<Component>(settings, "_rateUsButton").transform.SetParent(Child(body, "RateUs"));
            Set(settings, "_soundBtnStates", new List<Sprite> { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" } });
        }

        /// <summary>
        /// The rate-us view stays in the scene with its popup, holding both buttons, hidden until asked for.
        /// </summary>
        private static void RateLayout(RateGameView rate)
        {
            var popup = Get<GameObject>(rate, "_popup");
            Get<Component>(rate, "_rateButton").transform.SetParent(popup.transform);
            Get<Component>(rate, "_laterButton").transform.SetParent(popup.transform);
            popup.SetActive(false);
            Set(rate, "_storeURL", "https://example.com/store");
        }

        /// <summary>
        /// The terms prefab's localized texts and its EN and CN link buttons, each pair shown in its
        /// language.
        /// </summary>
        private static void TermsLayout(TermsPopup terms)
        {
            Child(terms.transform, "Text").gameObject.AddComponent<Assets.Core.HyperEngine.Scripts.Engine.Localization.LocalizedText>().key = "terms";
            Child(Get<Component>(terms, "_agreeButton").transform, "Text").gameObject
                .AddComponent<Assets.Core.HyperEngine.Scripts.Engine.Localization.LocalizedText>().key = "agree";
            foreach (string language in new[] { "EN", "CN" })
            {
                var links = Child(terms.transform, "Links" + language).gameObject.AddComponent<LocalizedGameObject>();
                string suffix = language == "CN" ? "CN" : "";
                links.Language = language;
                links.targets = new[] { Get<Component>(terms, "_privacyPolicy" + suffix).gameObject, Get<Component>(terms, "_termsOfService" + suffix).gameObject };
            }
        }

        private static Transform Child(Transform parent, string name)
        {
            Transform child = new GameObject(name).transform;
            child.SetParent(parent);
            return child;
        }

        /// <summary>
        /// Points a serialized field at another object of the scene, in place of the one filled in for it.
        /// </summary>
        private static void Link(Component owner, string field, Component target)
        {
            UnityEngine.Object.DestroyImmediate(Get<Component>(owner, field).gameObject);
            Set(owner, field, target);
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
