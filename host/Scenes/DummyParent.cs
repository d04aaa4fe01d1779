using UnityEngine;
using static ProgLinkHost.Build;

namespace ProgLinkHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// DummyParent, the program form's test screen: three buttons that each open a fresh form
        /// with the sample bag, a button that prints the assembled program, and its text.
        /// </summary>
        [Scene("DummyParent")]
        private static void DummyParent()
        {
            GameObject canvas = Obj("DummyParentCanvas");
            var ctrl = canvas.AddComponent<DummyParentCtrl>();
            ctrl.prefabProgramForm = ProgramFormPrefab.ProgramForm();
            ctrl.programText = Text("ProgramText", canvas);
            ctrl.programText.gameObject.Rect(0, -700, 1600, 300);
            Button("CollectButton", canvas, ctrl, "OnCollectButton").gameObject.Rect(-300, 540, 200, 40);
            Button("CombineButton", canvas, ctrl, "OnCombineButton").gameObject.Rect(-100, 540, 200, 40);
            Button("ChallengeButton", canvas, ctrl, "OnChallengeButton").gameObject.Rect(100, 540, 200, 40);
            Button("ShowProgramButton", canvas, ctrl, "OnShowProgram").gameObject.Rect(300, 540, 200, 40);
        }
    }
}
