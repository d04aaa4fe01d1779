/*
 * Spawns effect prefabs under this object's parent, places them according to the current stage,
 * and swaps the penguin mesh's material; each method does nothing when its reference is unset.
 */
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    public class ParticleEffectCtrl : MonoBehaviour
    {
        [SerializeField] GameObject prefabEffectBubble;
        [SerializeField] GameObject prefabQuestionBalloon;
        [SerializeField] SkinnedMeshRenderer skinnedMeshRendererPenguin;


        void ShowEffectBubble()
        {
            if (prefabEffectBubble != null) {
                GameObject go = Instantiate(prefabEffectBubble, transform.parent);
                // Only Stage_1_3 gets a fixed local position; on other stages the prefab keeps its
                // own local position under the parent.
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3) {
                    go.transform.localPosition = new Vector3(2.9f, 0.05f, 0.21f);
                }
            }
        }

        void ShowQuestionBalloon()
        {
            if (prefabQuestionBalloon != null) {
                GameObject go = Instantiate(prefabQuestionBalloon, transform.parent);
                // Stage_1_3 places the balloon 1.5 units above this object in world space and
                // Stage_2_3 at a fixed local spot; on any stage the balloon is destroyed 1.75
                // seconds later.
                switch (StageIdManager.NowStageId) {
                    case StageIdManager.StageIdEnum.Stage_1_3:
                        go.transform.position = transform.position + Vector3.up * 1.5f;
                    break;
                    case StageIdManager.StageIdEnum.Stage_2_3:
                        go.transform.localPosition = new Vector3(0, 3.3f, -0.6f);
                    break;
                }

                Destroy(go, 1.75f);
            }
        }

        void ChangeMaterialPenguin(Material material)
        {
            if (skinnedMeshRendererPenguin != null) {
                skinnedMeshRendererPenguin.material = material;
            }
        }
    }
}
