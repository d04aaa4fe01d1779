/*
 * Holds the penguin's colour and applies it to the eye material. Setting PenguinColor switches the
 * SkinnedMeshRenderer material to materialRed for Red and to materialBlue otherwise.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class PenguinRootCtrl : MonoBehaviour
    {
        public enum PenguinColorType
        {
            Blue,
            Red,
        }

        [SerializeField] private SkinnedMeshRenderer skinnedMeshRenderer;
        [SerializeField] private Material materialBlue;
        [SerializeField] private Material materialRed;

        private PenguinColorType _penguinColor;

        public void Init()
        {
            // Assigned through the property so the blue material is actually applied. The backing
            // field already defaults to Blue, but only the setter touches the renderer.
            PenguinColor = PenguinColorType.Blue;
        }

        public PenguinColorType PenguinColor
        {
            get => _penguinColor;
            set
            {
                _penguinColor = value;
                // 赤色か青色で目のマテリアルを切り替える
                skinnedMeshRenderer.material = _penguinColor == PenguinColorType.Red ? materialRed : materialBlue;
            }
        }
    }
}
