/*
 * Builds and damages the virus group for the literacy level. Init clears the group; on the
 * Addition level it places one boss with a 20 HP heart gauge, while other levels get ten small
 * viruses and no gauge. Each KillVirus call starts a two-step timed sequence. After one second a
 * smoke effect appears on a random virus. One second later a hit sound and effect play, and either
 * the boss loses 1 HP or that virus is destroyed. Effects are created as children of this object,
 * alongside the viruses.
 */
using System.Collections;
using TELRIRIX.ProgLink.Challenge;
using UnityEngine;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 識字レベルのウイルスグループを制御するクラス
    /// </summary>
    public class VirusGroupCtrl : MonoBehaviour
    {
        [Header("ウイルスのプレハブ")]
        public GameObject prefabVirus;
        [Header("煙のエフェクト")]
        public GameObject prefabEffect01;
        [Header("衝撃のエフェクト")]
        public GameObject prefabEffect02;
        /// <summary>
        /// HPゲージ
        /// </summary>
        [SerializeField]
        private HeartGageCtrl heartGageCtrl;

        /// <summary>
        /// 識字力レベルのウイルスグループの初期化
        /// </summary>
        public void Init()
        {
            // Earlier viruses and effects under this object are cleared first, so Init can be
            // called again for a new round.
            Common.ProgLinkCommon.DestroyChildren(gameObject);
            if (Common.StageIdManager.NowStageLevel == Common.StageIdManager.StageLevelEnum.Addition)//足し算面
            {
                var obj = Instantiate(prefabVirus, transform);
                obj.name = "VirusBoss";
                obj.transform.localPosition = new Vector3(0f, 0f, 1f);
                obj.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                obj.transform.localScale = Vector3.one;
                // The boss starts animation layer 0 at normalized time 6 and layer 1 at normalized
                // time 3.
                obj.GetComponent<Animator>().Play(0, 0, 6f);
                obj.GetComponent<Animator>().Play(0, 1, 3f);
                heartGageCtrl.SetMaxHP(20);
            }
            else
            {
                // With d = 0.5, the ten positions form a row of four at y = 0 (x = -1.5, -0.5,
                // 0.5, 1.5). Rows of three sit at y = 1 and y = -1 (x = -1, 0, 1).
                float d = 0.5f;
                var list = new System.Collections.Generic.List<Vector3>
            {
                new Vector3(-d * 3, d * 0, 0f),
                new Vector3(-d * 1, d * 0, 0f),
                new Vector3( d * 1, d * 0, 0f),
                new Vector3( d * 3, d * 0, 0f),

                new Vector3(-d * 2, d * 2, 0f),
                new Vector3( d * 0, d * 2, 0f),
                new Vector3( d * 2, d * 2, 0f),

                new Vector3(-d * 2, -d * 2, 0f),
                new Vector3(d * 0, -d * 2, 0f),
                new Vector3(d * 2, -d * 2, 0f),

            };
                int i = 0;
                foreach (var pos in list)
                {
                    var obj = Instantiate(prefabVirus, transform);
                    // Each name carries the two-digit index and the spawn position.
                    obj.name = "Virus" + i.ToString("00") + ":" + pos.ToString();
                    obj.transform.localPosition = pos;
                    obj.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                    obj.transform.localScale = Vector3.one * Random.Range(0.1f, 0.8f);
                    // Random start times on each layer, together with the random scale between 0.1
                    // and 0.8, keep the small viruses from moving in step.
                    obj.GetComponent<Animator>().Play(0, 0, Random.Range(0f, 6f));
                    obj.GetComponent<Animator>().Play(0, 1, Random.Range(0f, 3f));
                    i++;
                }
                // Non-Addition levels have no HP, so the heart gauge is hidden; progress there is
                // the number of viruses left.
                heartGageCtrl.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ウイルスを倒す（ウイルスの数-1）
        /// </summary>
        public void KillVirus()
        {
            // With no children there is nothing to hit, and no timers are started.
            if (transform.childCount <= 0)
            {
                return;
            }
            StartCoroutine(Coroutine(1.0f, () =>
            {
                // The target is chosen once so the smoke, hit effect and removal all use the same
                // child. Only the viruses are candidates, not the effects made under this transform.
                var viruses = new System.Collections.Generic.List<Transform>();
                foreach (Transform child in transform)
                    if (child.GetComponent<Common.NewVirusCtrl>() != null) viruses.Add(child);
                // The pick happens after the first one-second wait, so it sees the children
                // present at that moment.
                var target = viruses[Random.Range(0, viruses.Count)];
                var smoke = Instantiate(prefabEffect01, transform);
                var pos = target.position;
                // The smoke sits at the target's x and y but 2 units below this object's z, and
                // the hit effect later reuses the same point.
                pos.z = transform.position.z - 2f;
                smoke.transform.position = pos;
                smoke.transform.localScale = Vector3.one;
                StartCoroutine(Coroutine(1.0f, () =>
                {
                    // Plays the AudioSource's assigned clip once; the hit lands two seconds after
                    // KillVirus was called.
                    GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
                    var hitEffect = Instantiate(prefabEffect02, pos, Quaternion.identity, transform);
                    hitEffect.transform.localScale = Vector3.one * 0.4f;
                    // On the Addition level the boss is never destroyed here. Each hit shows 1
                    // damage and lowers HP by 1, so the 20 HP set in Init takes 20 hits.
                    if (Common.StageIdManager.NowStageLevel == Common.StageIdManager.StageLevelEnum.Addition)
                    {
                        heartGageCtrl.ShowHitDamageText(1);
                        heartGageCtrl.HP--;
                    }
                    else
                    {
                        Destroy(target.gameObject);
                    }
                }));
            }));
        }

        /// <summary>
        /// ウエイトを制御するコルーチン
        /// </summary>
        /// <param name="waitTime">ウエイト時間</param>
        /// <param name="action">ウエイト後に実行する内容</param>
        /// <returns></returns>
        private IEnumerator Coroutine(float waitTime, System.Action action)
        {
            // WaitForSeconds uses scaled game time, so a lower time scale also delays the smoke
            // and the hit.
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
