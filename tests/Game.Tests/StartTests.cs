/*
 * Drives the game's start from the Boot scene through launch, privacy consent and the login
 * screen, and checks what each step leaves on screen. Every test begins from a fresh world. Boot
 * loads the Boot scene and steps frames until a named screen appears. Tests then click ConsoleView
 * paths and run a few frames so that screen changes land before they assert.
 */
using System.Linq;
using Player;
using TorroNia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: boot scene, launch, privacy consent, login screen (JOBS.md S1–S5, S10, L1, L2).</summary>
    [Collection("engine")]
    public class StartTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset world.
        /// </summary>
        public StartTests() => TestWorld.Reset();

        /// <summary>
        /// Checks a prefix, so "UILogin" matches "UILogin(Clone)" and any name that goes on after
        /// it. TestWorld.Shows instead needs the exact clone name.
        /// </summary>
        static bool Shows(string screen) => ConsoleView.Screens().Any(s => s.name.StartsWith(screen + "(Clone)"));

        static void Boot(string until)
        {
            SceneManager.LoadScene("Boot");
            // On timeout the failure message is the ConsoleView dump, which shows the screens that
            // were up.
            Assert.True(Engine.RunUntil(() => Shows(until), 10), ConsoleView.Show());
        }

        [Fact]
        public void S1_S3_S4_L1_BootLoadsBundlesTheGameSceneAndShowsLaunchThenPrivacy()
        {
            SceneManager.LoadScene("Boot");
            // The result is ignored because the text dump on the next line does the check; the
            // following wait allows up to 10 for the privacy screen.
            Engine.RunUntil(() => Shows("UILaunch"), 2);
            Assert.Contains("UILaunch", ConsoleView.Show());
            Assert.True(Engine.RunUntil(() => Shows("UIPrivacyPolicy"), 10));

            // Once the privacy screen is up, boot has already set the HTTP url, switched loading
            // to bundles with "ui" loaded, and made Game the active scene.
            Assert.Equal("https://api.social.example", SingletonMono<Ma.HTTPMa>.I.url);
            Assert.Equal(TorroNia.PD.ELoadType.AB, ResourcesMa.loadType);
            Assert.Contains("ui", ResourcesMa.abDic.Keys);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("WeiXinSDK").GetComponent<WeiXinSDK>());
            Assert.Equal("正在加载资源", GameObject.Find("UILaunch(Clone)/mHit").GetComponent<UnityEngine.UI.Text>().text);
            // Consent comes before login, so the login screen must not be up yet.
            Assert.False(Shows("UILogin"));
        }

        [Fact]
        public void L2_ConsentIsKeptAndTheNextStartGoesStraightToLogin()
        {
            Boot("UIPrivacyPolicy");
            ConsoleView.Click(ConsoleView.Find("UIPrivacyPolicy/mBtnTextUserProtocol"));
            Engine.Run(2);
            Assert.True(Shows("UIUserProtocol"));
            ConsoleView.Click(ConsoleView.Find("UIUserProtocol/mBack"));
            // Back closed the user protocol, so the second protocol opens alone, as the next two
            // asserts check.
            ConsoleView.Click(ConsoleView.Find("UIPrivacyPolicy/mBtnPrivacyProtocol"));
            Engine.Run(2);
            Assert.True(Shows("UISoftwareProtocol"));
            Assert.False(Shows("UIUserProtocol"));
            ConsoleView.Click(ConsoleView.Find("UISoftwareProtocol/mBack"));
            ConsoleView.Click(ConsoleView.Find("UIPrivacyPolicy/mBtnConfirm"));
            Engine.Run(2);
            // Confirming opens login with a pop and removes both the privacy and launch screens.
            Assert.True(Shows("UILogin") && Shows("UIPop"));
            Assert.False(Shows("UIPrivacyPolicy") || Shows("UILaunch"));

            // keepPrefs keeps the same persistentDataPath, so the consent saved on confirm is read
            // again on the second boot.
            TestWorld.Reset(keepPrefs: true);
            Boot("UILogin");
            Assert.False(Shows("UIPrivacyPolicy"));
        }

        [Fact]
        public void L2_StandingOffQuits()
        {
            Boot("UIPrivacyPolicy");
            ConsoleView.Click(ConsoleView.Find("UIPrivacyPolicy/mBtnStandingOff"));
            // No frames run here, so the quit request is made during the click itself.
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void S5_LoginScreenRefusesWithoutTheTermsAndKeepsTheToggle()
        {
            // Marking consent as given makes boot skip the privacy screen.
            PlayerData.I.PrivacyPolicy = 1;
            Boot("UILogin");
            Engine.Run(3);
            var shown = ConsoleView.Show();
            // No "Comments" pref is saved, so the terms toggle starts off, and the PC and Apple
            // buttons are not listed.
            Assert.Contains("UILogin/mComments [toggle off]", shown);
            Assert.DoesNotContain("mBtnPCLogin", shown);
            Assert.DoesNotContain("mBtnApple", shown);

            ConsoleView.Click(ConsoleView.Find("UILogin/mBtnWeiXin"));
            Engine.Run(1);
            Assert.Contains("== POP \"请先同意服务协议\"", ConsoleView.Show());
            // The refused tap saves no login type.
            Assert.Equal("", PlayerPrefs.GetString("loginType"));
            // After two seconds the pop has gone by itself.
            Engine.RunSeconds(2);
            Assert.DoesNotContain("POP", ConsoleView.Show());

            ConsoleView.Toggle(ConsoleView.Find("UILogin/mComments"), true);
            // Turning the toggle on saves "1" under "Comments", the same key that TestWorld.Start
            // sets for accepted terms.
            Assert.Equal("1", PlayerPrefs.GetString("Comments"));
        }

        [Fact]
        public void UIWaitCircle_ClosesAfterSevenTapsOrTwelveSeconds()
        {
            Boot("UIPrivacyPolicy");
            UIMa.ShowUI(EUI.UIWaitCircle);
            // Six taps leave the wait circle open; the seventh closes it.
            for (int i = 0; i < 6; i++) ConsoleView.Click(ConsoleView.Find("UIWaitCircle"));
            Assert.True(Shows("UIWaitCircle"));
            ConsoleView.Click(ConsoleView.Find("UIWaitCircle"));
            Assert.False(Shows("UIWaitCircle"));

            UIMa.ShowUI(EUI.UIWaitCircle);
            // At 11.5 seconds it is still open; one more second, 12.5 in all, closes it.
            Engine.RunSeconds(11.5f);
            Assert.True(Shows("UIWaitCircle"));
            Engine.RunSeconds(1);
            Assert.False(Shows("UIWaitCircle"));
        }
    }
}
