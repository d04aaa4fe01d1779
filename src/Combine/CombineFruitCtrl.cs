/*
 * Drives one fruit object in the combine stage. Assigning FruitInfo refreshes the number label and
 * the red or blue material, and a tap asks the InputUnitCtrl two levels up to split the fruit.
 * Once a take or put move is started, Update moves the fruit toward a target over one second. Both
 * moves share _startPosition, _targetPosition and rate, and a running take move is handled before
 * any put move in a frame.
 */
using TELRIRIX.ProgLink.Common;

using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Combine
{
    public class CombineFruitCtrl : MonoBehaviour
    {
        private FruitInfo _fruitInfo;
        public FruitInfo FruitInfo
        {
            get { return _fruitInfo; }
            // The value must be non-null, since the setter reads its Number and Color right away;
            // a color of None leaves the renderer with no material.
            set { 
                _fruitInfo = value;

                textMeshFruitNumber.text = FruitInfo.Number.ToString();
                switch (_fruitInfo.Color)
                {
                    case FruitIdManager.FruitColor.Red:
                        meshRendererFruit.material = materialFruitRed;
                        break;
                    case FruitIdManager.FruitColor.Blue:
                        meshRendererFruit.material = materialFruitBlue;
                        break;
                    default:
                        meshRendererFruit.material = null;
                        break;
                }
            }
        }

        [SerializeField]
        public Material materialFruitRed;
        [SerializeField]
        public Material materialFruitBlue;
        [SerializeField]
        public Animator animatorItem;


        private GameObject deleteTarget;

        private InputUnitCtrl inputUnitCtrl;


        /// <summary>
        /// Looks up InputUnitCtrl on the grandparent transform, so the fruit must sit two levels
        /// below it; without that component the tap does nothing.
        /// </summary>
        public void OnClickInputUnitItem(CombineFruitCtrl tapFruit)
        {
            inputUnitCtrl = transform.parent.parent.GetComponent<InputUnitCtrl>();
            if (inputUnitCtrl == null)
            {
                return;
            }

            // Remembers the first table child whose Id matches the tapped fruit; every child of
            // items is expected to carry a CombineFruitCtrl, because its FruitInfo is read without
            // a null check.
            foreach (Transform item in inputUnitCtrl.items.transform)
            {
                CombineFruitCtrl itemFruitCtrl = item.GetComponent<CombineFruitCtrl>();
                if (tapFruit.FruitInfo.Id == itemFruitCtrl.FruitInfo.Id)
                {
                    deleteTarget = item.gameObject;
                    break;
                }
            }

            int targetItemNumber = tapFruit.FruitInfo.Number;
            if (CanDivision(targetItemNumber))
            {
                // Passes this fruit's own GameObject, not tapFruit's, together with the number to
                // split.
                inputUnitCtrl.DivisionItem(targetItemNumber, transform.gameObject);
            }
            else
            {
                Debug.Log("これ以上分割できないふしぎの実です：" + targetItemNumber);
            }
        }

        /// <summary>
        /// Holds for any number of 2 or more: 1 gives 1/2 = 0 and is rejected, 2 gives 1 and
        /// passes, and negative numbers fail both tests.
        /// </summary>
        private bool CanDivision(int itemNumber)
        {
            if (0 < (itemNumber / 2) && 0 < itemNumber)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 取得アニメーション開始
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="targetPosition"></param>
        public void StartTakeAnimation(Vector3 startPosition, Vector3 targetPosition)
        {
            // The move starts from where the fruit is now, whatever startPosition is passed.
            _startPosition = transform.position;
            _targetPosition = targetPosition;
            _isPlay = true;
        }

        /// <summary>
        /// Same set-up as StartTakeAnimation, but Update follows Slerp instead of Lerp for this
        /// move.
        /// </summary>
        public void StartPutFruitAnimation(Vector3 startPosition, Vector3 targetPosition)
        {
            _startPosition = transform.position;
            _targetPosition = targetPosition;
            _isPlayPutFruit = true;
        }

        private Vector3 _startPosition;
        private Vector3 _targetPosition;
        private bool _isPlay;
        private bool _isPlayPutFruit;

        [SerializeField]
        public TextMesh textMeshFruitNumber;

        [SerializeField]
        public MeshRenderer meshRendererFruit;

        [SerializeField]
        public FruitDustCtrl fruitDustCtrl;

        private void Start()
        {
            //汚れている表示はステージ3-2のみ有効。
            fruitDustCtrl.gameObject.SetActive(StageIdManager.NowStageId == StageIdManager.StageIdEnum.Stage_3_2);
        }

        /// <summary>
        /// Elapsed seconds of the current move, shared by both moves and reset to 0 when one
        /// finishes, so each move lasts one second.
        /// </summary>
        private float rate;

        void Update()
        {
            // While _isPlay is set the method returns here, so the put branch is skipped for that
            // frame.
            if (_isPlay)
            {
                // 経過時間を加算
                rate += Time.deltaTime;

                // 保管位置を計算
                if (1.0f <= rate)
                {
                    // At a rate of 1 or more the fruit is snapped exactly onto the target and the
                    // move ends.
                    transform.position = Vector3.Lerp(
                        _startPosition, _targetPosition, 1.0f);
                    _isPlay = false;
                    rate = 0f;
                }
                else
                {
                    // Below 1 the rate is the fraction of the way travelled, so a rate of 0.25
                    // puts the fruit a quarter of the way from start to target.
                    transform.position = Vector3.Lerp(
                    _startPosition, _targetPosition, rate);
                }

                return;
            }

            if (_isPlayPutFruit)
            {
                // 経過時間を加算
                rate += Time.deltaTime;

                // 保管位置を計算
                if (1.0f <= rate)
                {
                    // Slerp treats both positions as vectors from the world origin, so the path
                    // arcs around that origin rather than running straight.
                    transform.position = Vector3.Slerp(
                        _startPosition, _targetPosition, 1.0f);
                    _isPlayPutFruit = false;
                    rate = 0f;
                }
                else
                {
                    transform.position = Vector3.Slerp(
                    _startPosition, _targetPosition, rate);
                }
            }
        }

        public void Lock(bool isLock)
        {
            // Locking disables the SphereCollider so the fruit stops receiving collider hits; this
            // object must have that component.
            this.GetComponent<SphereCollider>().enabled = !isLock;
        }

        /// <summary>
        /// 実を弾ませるアニメーション再生。
        /// </summary>
        public void PopFruit()
        {
            animatorItem.SetTrigger("Pop");
        }

        /// <summary>
        /// 特別な汚れている表示を削除する。
        /// </summary>
        public void HideFruitDust()
        {
            // Clearing the flag on the shared FruitInfo instance makes the change visible to every
            // holder of that same object.
            _fruitInfo.IsDirty = false;
            fruitDustCtrl.HideFruitDust();
        }
    }
}
