/*
 * Builds a canvas holding a ResultUITest component and two buttons that call its PopSuccess and
 * PopFailed methods.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>ResultUITest, the result popup's test screen: PopSuccessButton and PopFailedButton each show a fresh popup.</summary>
        [Scene("ResultUITest")]
        private static void ResultUITest()
        {
            GameObject canvas = Obj("ResultUITestCanvas");
            var test = canvas.AddComponent<ResultUITest>();
            // This is the same result popup prefab that StageUI.Build gives to each stage's
            // StageUICtrl, so the test covers the stage's own popup.
            test.publicResultUI = StageUI.ResultPrefab();
            // The two buttons sit at x -200 and x 200 on the same row.
            Button("PopSuccessButton", canvas, test, "PopSuccess").gameObject.Rect(-200, 450, 200, 60);
            Button("PopFailedButton", canvas, test, "PopFailed").gameObject.Rect(200, 450, 200, 60);
        }
    }
}
