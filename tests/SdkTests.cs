/*
 * Checks that ad and SDK calls made in C# reach the Android activity, seen in captured output as
 * "currentActivity: name(args)" lines. Also checks the button flags set by native callbacks, that
 * SDK_Manager, PlayerData and AudioManager stay single across a trip back to the lobby, and that
 * the splash hider calls HideSplash and then removes itself.
 */
using System.Linq;
using Xunit;
using Object = UnityEngine.Object;

namespace LegendaryKart.Tests
{
    public class SdkTests : GameTest
    {
        [Fact]
        public void EveryCallReachesTheActivityAsTheJavaMethodOfTheSameName()
        {
            // Each C# call must show up under its Java method name. sendEvent passes its argument
            // unchanged, and starting a race closes the banner.
            var ad = Object.FindObjectsOfType<ADManager>().Single();
            var calls = Capture(() =>
            {
                ad.ShowBanner(); ad.CloseBanner(); ad.ShowNative(); ad.ShowNativeHall(); ad.ShowVideoStatic(); ad.ShowInsert(); ad.OnPressBack();
                var sdk = SDK_Manager.instance;
                sdk.GetModuleFlag(); sdk.Login(); sdk.SendEvent("level_start"); sdk.PayPlatform("order1", "coins", "", 6, 1);
            });
            foreach (var method in new[] { "showBannerStatic", "closeBannerStatic", "showNativeStatic", "showNativeHallStatic", "showVideoStatic",
                "showInsertStatic", "onPressBack", "getModuleFlag", "login", "sendEvent", "payPlatform" })
                Assert.Contains($"currentActivity: {method}(", calls);
            Assert.Contains("currentActivity: sendEvent(level_start)", calls);

            Assert.Contains("currentActivity: closeBannerStatic()", Run("click Start", "click Go"));
        }

        [Fact]
        public void TheNativeSideSetsAndClearsTheAdButtonFlags()
        {
            var sdk = SDK_Manager.instance;
            // "1" sets both flags even when padded with spaces, as in " 1 ", and "2" clears them.
            sdk.IsShowADButton("1");
            sdk.IsADButton(" 1 ");
            Assert.True(sdk.IsShow && sdk.IsVideoBtn);
            sdk.IsShowADButton("2");
            sdk.IsADButton("2");
            Assert.False(sdk.IsShow || sdk.IsVideoBtn);
        }

        [Fact]
        public void OnlyTheFirstSdkManagerLivesOn()
        {
            var first = SDK_Manager.instance;
            // A full trip into a race and back reloads the lobby scene, which must not leave a
            // second copy of any of these objects.
            Run("click Start", "click Go", "wait 0.1", "click Next", "click Next", "click Next", "wait 3.2", "click Pause", "click Lobby", "wait 0.1");
            Assert.Same(first, Object.FindObjectsOfType<SDK_Manager>().Single());
            Assert.Same(first, SDK_Manager.instance);
            Assert.Single(Object.FindObjectsOfType<PlayerData>());
            Assert.Single(Object.FindObjectsOfType<AudioManager>());
        }

        [Fact]
        public void TheSplashIsHiddenHalfASecondAfterStartEvenAcrossASceneLoad()
        {
            // HideSplash is called within 0.6 seconds of pressing Go, and afterwards no
            // HideSlaphForAndroid object remains.
            Assert.Contains("currentActivity: HideSplash()", Run("click Start", "click Go", "wait 0.6"));
            Assert.Empty(Object.FindObjectsOfType<HideSlaphForAndroid>());
        }
    }
}
