using TELRIRIX.ProgLink.Common;
using UnityEngine;
using UnityEngine.UI;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    /// <summary>The prefabs that several scenes instantiate.</summary>
    public static class Prefabs
    {
        /// <summary>
        /// The scene switch fader. Its fade clips last one second at speed 1 (StartLoadScene sets
        /// the speed from the fade time) and end with the MyDestroy event, which loads the scene
        /// or removes the fader.
        /// </summary>
        public static GameObject Fader() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("SceneSwitchFader");
            g.Animator()
                .AddClip("FadeOutLoadScene", 1f, (1f, "MyDestroy", null))
                .AddClip("FadeIn", 1f, (1f, "MyDestroy", null))
                .AddClip("FadeOut", 1f, (1f, "MyDestroy", null));
            g.AddComponent<SceneSwitchFaderCtrl>()
                .Set("_image", Obj<Image>("FaderImage", g))
                .Set("_textTitle", Text("FaderTitle", g));
            return g;
        });

        /// <summary>The alert popup: header, message, Yes/No, and a close button for message-only alerts.</summary>
        public static GameObject Alert() => EngineLoop.Prefab(() =>
        {
            GameObject g = Obj("AlertCanvas");
            var alert = g.AddComponent<AlertCanvasCtrl>();
            GameObject popup = Obj("AlertPopup", g);
            GameObject yesNo = Obj("YesNoButtons", popup);
            Button("YesButton", yesNo, alert, "OnYesButton");
            Button("NoButton", yesNo, alert, "OnNoButton");
            alert.Set("_popupCtrl", popup.Popup())
                .Set("tmprHeader", Ruby("AlertHeader", popup, "かくにん"))
                .Set("tmprInfo", Ruby("AlertInfo", popup))
                .Set("objYesNoButtons", yesNo)
                .Set("objCloseButton", Button("AlertCloseButton", popup, alert, "OnNoButton", false).gameObject);
            return g;
        });
    }
}
