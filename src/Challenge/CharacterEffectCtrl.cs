/*
 * Creates and removes visual effects around a character: one charge effect kept as a single live
 * clone, a bite effect that also shakes the camera when asked, and the treasure chest's
 * visibility. PlayAccumulate and StopEffectCharge share cloneAccumulate, so repeated plays leave
 * at most one clone until a stop clears it.
 */
using TELRIRIX.ProgLink.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Challenge
{
    public class CharacterEffectCtrl : MonoBehaviour
    {
        public GameObject prefabAccumulate;
        /// <summary>
        /// The live charge clone; null means none is playing, which both PlayAccumulate and
        /// StopEffectCharge test.
        /// </summary>
        GameObject cloneAccumulate;

        public GameObject prefabBiteEffect;

        public GameObject objTreasure;

        [SerializeField]
        Transform transformSpider;

        /// <summary>
        /// 溜めエフェクト再生
        /// </summary>
        public void PlayAccumulate()
        {
            if (cloneAccumulate == null)
            {
                cloneAccumulate = GameObject.Instantiate(prefabAccumulate, transform);
            }
        }

        /// <summary>
        /// 溜めエフェクト停止
        /// </summary>
        public void StopEffectCharge()
        {
            if (cloneAccumulate != null)
            {
                GameObject.Destroy(cloneAccumulate);
                // Clearing the reference lets the next PlayAccumulate create a new clone.
                cloneAccumulate = null;
            }
        }

        /// <summary>
        /// 噛みエフェクト再生
        /// </summary>
        public void PlayBittenEffect(bool isCameraWork)
        {
            // Each call creates a new clone under this transform, and this class keeps no
            // reference to it.
            GameObject cloneBiteEffect = GameObject.Instantiate(prefabBiteEffect, transform);
            if (transformSpider != null)
            {
                // Only on Stage_1_3 is the effect moved to the spider, half a unit along world
                // forward from it.
                if (StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_1_3)
                {
                    cloneBiteEffect.transform.position = transformSpider.position + Vector3.forward * 0.5f;
                }
            }
            if (isCameraWork)
            {
                Camera.main.GetComponent<Animator>().SetTrigger("CameraShake");
            }
        }

        IEnumerator Coroutine(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// 宝箱の表示
        /// </summary>
        /// <param name="isShowMap"></param>
        public void ShowTreasureChest(bool isShowMap)
        {
            objTreasure.SetActive(isShowMap);
            // Showing fires Pop and hiding fires Init, after SetActive has applied the visibility.
            objTreasure.GetComponent<Animator>().SetTrigger(isShowMap ? "Pop" : "Init");
        }
    }
}
