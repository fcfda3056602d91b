/*
 * Runs settings, sound, terms localization, the cheat and debug popups and vibration against the
 * booted game. Most of these tests use a save started twice, so the second start is a relaunch.
 * The cheat test needs a game server of its own: the static Server field starts one on Port during
 * the class's static initialization, while the other lobby tests use GameBoot.ServerPort. Tests
 * that open the debug panel set Debug.isDebugBuild to true and put it back to false as their last
 * step.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AudioManager;
using Game.Scripts.Data;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using ToolShed.Android.OS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Jobs 12, 13, 14 and 18: settings and sound, cheat popup and debug panel, localization, vibration.
    /// </summary>
    public class SettingsCheatLocalizationTests
    {
        private const int Port = 5189;
        private static readonly Task Server = GameServer.Program.Main(new[] { Port.ToString() });

        private static string StartLobby(int port = GameBoot.ServerPort)
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: port);
            // The second start on the same save is a relaunch.
            GameBoot.Start(save, port: port);
            return save;
        }

        private static bool Played(string clip)
        {
            // Searches the played lists of every AudioSource on the SoundManager, so any clip
            // played earlier in the test counts.
            return UnityEngine.Object.FindObjectOfType<SoundManager>().GetComponents<AudioSource>()
                .Any(source => source.Played.Any(played => played.name == clip));
        }

        private static InputField Input(string name)
        {
            return GameBoot.Find(name).GetComponent<InputField>();
        }

        private static void Type(string input, string text)
        {
            // Sets the text only; whether it is stored depends on the button tapped afterwards.
            Input(input).text = text;
        }

        [Fact]
        public void SoundToggleIsKeptAcrossLaunchesAndButtonsAndRateUsPlayTheirSounds()
        {
            string save = StartLobby();
            GameBoot.Tap("_settingsButton");
            GameBoot.Tap("_soundButton");
            // Turning the sound off sets the listener volume to 0, and the tap still plays the
            // click sound.
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(Played("ButtonClicked"));

            // The volume is put back by hand so the relaunch has to restore the muted setting
            // itself.
            AudioListener.volume = 1f;
            GameBoot.Start(save);
            Assert.Equal(0f, AudioListener.volume);
            GameBoot.Tap("_settingsButton");
            Assert.Equal(0f, AudioListener.volume);
            // The settings popup shows the off state through the button's sprite.
            Assert.Equal("SoundOff", GameBoot.Find("_soundButtonImage").GetComponent<Image>().sprite.name);

            UnityEngine.Object.FindObjectOfType<SettingsPopup>().ShowRateUsPopup();
            // Opening the rate popup closes the settings popup.
            Assert.Null(GameBoot.Find("SettingsPopup"));
            Assert.True(Played("PopupOpen"));
            GameBoot.Tap("_rateButton");
            Assert.Null(GameBoot.Find("_popup"));
            Assert.True(Played("PopupClose"));
            Assert.Equal("https://example.com/store", Application.OpenedUrls.Last());
            Assert.True(PlayerProgression.GetPlayerProgress().RateUsAppeared);
        }

        [Theory]
        [InlineData(SystemLanguage.ChineseSimplified, "同意", "_privacyPolicyCN", "_privacyPolicy")]
        [InlineData(SystemLanguage.English, "Agree", "_privacyPolicy", "_privacyPolicyCN")]
        public void TermsAreShownInTheSystemLanguage(SystemLanguage language, string agree, string link, string otherLink)
        {
            // Launch, not Start, so the terms screen stays open to be inspected.
            GameBoot.Launch(GameBoot.NewSave(), language);
            GameBoot.Until(() => GameBoot.Find("_agreeButton") != null);

            Assert.Equal(agree, GameBoot.Find("_agreeButton").transform.Find("Text").GetComponent<TMPro.TMP_Text>().text);
            // Only the privacy link of the matching language is present.
            Assert.Null(GameBoot.Find(otherLink));
            GameBoot.Tap(link);
            Assert.Equal("https://example.com/privacy", Application.OpenedUrls.Last());
            // A missing key gives the fallback text rather than the key itself.
            Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("missing"));
        }

        [Fact]
        public void CheatValuesAreWrittenOnSubmitOnlyAndDebugButtonsAct()
        {
            Debug.isDebugBuild = true;
            // The server started by the static field must still be running.
            Assert.False(Server.IsFaulted);
            StartLobby(Port);
            GameResourcesConfig config = TopPanelView.instance.GameResourcesConfig;
            double coins = GameManager.instance.GetPaidCoinsAmount();
            GameBoot.Tap("_debugButton");
            GameBoot.Tap("_coinsButton");
            // The debug panel's coins button adds 1000.
            Assert.Equal(coins + 1000, GameManager.instance.GetPaidCoinsAmount());

            GameBoot.Tap("_expButton");
            Type("_energyRespawnTime", "0.5");
            // Closing the cheat popup keeps the stored period of 0.01, not the 0.5 just typed.
            GameBoot.Tap("_closeButton");
            Assert.Equal(0.01f, config.EnergyTimerPeriod);

            GameBoot.Tap("_expButton");
            // Reopened, the field shows the stored value again.
            Assert.Equal("0.01", Input("_energyRespawnTime").text);
            Type("_energyRespawnTime", "0.5");
            Type("_startNewUserCoins", "900");
            GameBoot.Tap("_submitButton");
            Assert.Null(GameBoot.Find("CheatPopup"));
            Assert.Equal(0.5f, config.EnergyTimerPeriod);
            Assert.Equal(900, config.StartCoinsForNewUsers);

            TopPanelView.instance.OnEnergyRewarded(0);
            // With a period of 0.5, the next refill lies 29 to 30 minutes ahead, so the period is
            // read in hours.
            TimeSpan period = GameManager.instance.GetBlockEnergy().UpdateDate - DateTime.Now;
            Assert.InRange(period.TotalMinutes, 29, 30);

            // Reset starts a new game as a first launch does, keeping the cheat values; it does not
            // take the progress that the server keeps, which it asks for meanwhile.
            var errors = new StringWriter();
            // Errors written during the reset and its exchange with the server are captured, and
            // they must be empty.
            Console.SetError(errors);
            GameBoot.Tap("_resetButton");
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            // Half a second of real time for the server's answer, then frames run again.
            Thread.Sleep(500);
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
            Assert.Equal("", errors.ToString());
            // The coins equal the 900 submitted as the new-user start value.
            Assert.Equal(900, GameManager.instance.GetPaidCoinsAmount());
            Assert.Equal(config.StartEnergy, GameManager.instance.GetBlockEnergy().Amount);
            Debug.isDebugBuild = false;
        }

        [Fact]
        public void ProxyAddressIsRestoredAtTheNextLaunchUntilCleared()
        {
            Debug.isDebugBuild = true;
            string save = StartLobby();
            GameBoot.Tap("_debugButton");
            Type("_proxyAddress", "127.0.0.1");
            // After a relaunch on the same save, the typed value comes back in the field.
            GameBoot.Start(save);
            GameBoot.Tap("_debugButton");
            Assert.Equal("127.0.0.1", Input("_proxyAddress").text);

            // A cleared field is stored too, so the next launch shows it empty.
            Type("_proxyAddress", "");
            GameBoot.Start(save);
            GameBoot.Tap("_debugButton");
            Assert.Equal("", Input("_proxyAddress").text);
            Debug.isDebugBuild = false;
        }

        [Fact]
        public void VibrationReachesTheDeviceOfThePlatformWithItsStrength()
        {
            Application.platform = RuntimePlatform.IPhonePlayer;
            // On iPhone, strength 0.5 gives a medium impact and 0.9 a heavy one.
            DeviceVibration.Vibrate(0.5f);
            Assert.Equal(iOSHapticFeedback.iOSFeedbackType.ImpactMedium, iOSHapticFeedback.LastTriggered);
            DeviceVibration.Vibrate(0.9f);
            Assert.Equal(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy, iOSHapticFeedback.LastTriggered);

            // Read beforehand so the Android call is checked as exactly one more vibration.
            int count = Vibrator.Count;
            Application.platform = RuntimePlatform.Android;
            DeviceVibration.Vibrate(0.5f);
            // Strength 0.5 reaches the Android vibrator as amplitude 128.
            Assert.Equal(128, Vibrator.LastAmplitude);
            Assert.Equal(count + 1, Vibrator.Count);
        }
    }
}
