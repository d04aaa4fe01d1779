using TELRIRIX.ProgLink.Opening;
using UnityEngine;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Opening: the story canvas with its skip button. The opening clip plays on load and ends
        /// with LoadStageTutorial, as skipping does.
        /// </summary>
        [Scene("Opening")]
        private static void Opening()
        {
            GameObject canvas = Obj("OpeningCanvas");
            var opening = canvas.AddComponent<OpeningUICtrl>();
            GameObject panel = Obj("OpeningPanel", canvas);
            opening.Set("animatedButton", AnimatedButton("SkipButton", panel, opening, "OnSkipButton"))
                .Set("prefabSceneSwitchFader", Prefabs.Fader());
            canvas.Animator().AddClip("Opening", 30f, (30f, "LoadStageTutorial", null)).Play("Opening");
        }
    }
}
