using TELRIRIX.ProgLink.Ending;
using UnityEngine;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>Ending: the message naming the player and the button back to the title.</summary>
        [Scene("Ending")]
        private static void Ending()
        {
            GameObject canvas = Obj("EndingCanvas");
            var ending = canvas.AddComponent<EndingUICtrl>();
            GameObject panel = Obj("EndingPanel", canvas);
            ending.Set("tmprMessage", Ruby("EndingMessage", panel))
                .Set("prefabSceneSwitchFader", Prefabs.Fader());
            Button("TitleButton", panel, ending, "OnClose");
        }
    }
}
