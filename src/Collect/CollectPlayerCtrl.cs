/*
 * Animates the player piece on the grid and tracks whether it is alive and whether an action is
 * still playing. Play sets IsPlaying, shows the placed card through kotonohaViewerCtrl, then
 * either fires an Animator trigger or starts a walk, jump, land or turn that Update moves toward
 * its target over two seconds. Walk and turn use the same from, to and timing fields, so only one
 * motion can be tracked at a time. IsPlaying is cleared by SetAnimationOver, SetAnimatonEnd, Init
 * or the default case; for actions that only fire a trigger, nothing in this class clears it, so
 * SetAnimationOver has to be called from elsewhere.
 */
using TELRIRIX.ProgLink.Common;
using UnityEngine;

namespace TELRIRIX.ProgLink.Collect
{
    public class CollectPlayerCtrl : MonoBehaviour
    {
        public enum ActionId
        {
            None,
            Walk, TurnRight, TurnLeft, Down,
            CantDown, Up, PickUp, PickDown, Stop,
            Defend, Hit, Backflip, Success, Failure, Jump, Land, Die,
            ActingCool
        }


        [SerializeField]
        TELRIRIX.ProgLink.Common.KotonohaViewerCtrl kotonohaViewerCtrl;

        /// <summary>
        /// Set to false only by Failure or Die; Init sets it back for the next run.
        /// </summary>
        bool _isIttoAlive = true;
        /// <summary>
        /// Start and end of the current motion: local positions for walk, jump and land, Euler
        /// angles for turns.
        /// </summary>
        Vector3 _ittoWalkFrom;
        Vector3 _ittoWalkTo;
        /// <summary>
        /// Time.time when the motion began; CalcMoving measures progress from it.
        /// </summary>
        float _ittoWalkStartTime;
        /// <summary>
        /// Distance or angle of the motion; it cancels out in CalcMoving, so every motion takes the
        /// same two seconds whatever its length.
        /// </summary>
        float _ittoWalkJourneyLength;
        float _ittoWalkFracJourney;
        bool _isMovingWalk = false;
        bool _isMovingTurn = false;
        /// <summary>
        /// Marks the current walk as a jump, so Update skips the standing Init trigger when it
        /// ends.
        /// </summary>
        bool _isMovingJump = false;
        public Animator ittoVer4Animator;

        public bool IsIttoAlive { get { return _isIttoAlive; } }
        public bool IsPlaying { get; set; } = false;

        private void Update()
        {
            //移動アニメーション
            if (_isMovingWalk)
            {
                CalcMoving();
                // Vector3.Lerp clamps the fraction to 0..1, so an overshoot on the last frame
                // still lands on _ittoWalkTo.
                this.transform.localPosition = Vector3.Lerp(_ittoWalkFrom, _ittoWalkTo, _ittoWalkFracJourney);
                if (_ittoWalkFracJourney >= 1.0f)
                {
                    _isMovingWalk = false;
                    // IsPlaying is cleared as soon as the target is reached, before the standing
                    // trigger fires.
                    SetAnimationOver("移動");
                    this.transform.localPosition = Vector3.Lerp(_ittoWalkFrom, _ittoWalkTo, 1.0f);
                    if (_isMovingJump)
                    {
                        //_isMovingJump時は勝手に立つ演出は不要なためやめる
                        _isMovingJump = false;
                    }
                    else
                    {
                        ittoVer4Animator.SetTrigger("Init");
                    }
                }
            }

            //回転アニメーション
            if (_isMovingTurn)
            {
                CalcMoving();
                // Angles are interpolated component by component without wrapping; e.g. TurnRight
                // from y 270 goes to 360 by way of 315.
                Vector3 rot = Vector3.Lerp(_ittoWalkFrom, _ittoWalkTo, _ittoWalkFracJourney);
                this.transform.localRotation = Quaternion.Euler(rot);
                if (_ittoWalkFracJourney >= 1.0f)
                {
                    _isMovingTurn = false;
                    SetAnimationOver("回転");
                    this.transform.localRotation = Quaternion.Euler(_ittoWalkTo);
                    //Initトリガーで初期状態に戻す
                    ittoVer4Animator.SetTrigger("Init");
                }
            }
        }

        /// <summary>
        /// アニメーションオーバー
        /// </summary>
        public void SetAnimationOver(string name)
        {
            // Public so other classes can end actions that only fire a trigger; Update calls it
            // when a walk or turn finishes.
            IsPlaying = false;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="ittoPosRot">プレイヤーの位置角度(z:2=奥、4=左、6=右、8=正面)</param>
        public void Init(Vector3Int ittoPosRot)
        {
            // x and y of ittoPosRot become local x and z at a fixed height of 0.5; z carries the
            // facing code.
            this.transform.localPosition = new Vector3(ittoPosRot.x, 0.5f, ittoPosRot.y);
            // A code that matches none of the four directions leaves the current rotation as it
            // was.
            switch (ittoPosRot.z)
            {
                case (int)IttoPlayer.MoveDirCode.South:
                    this.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    break;
                case (int)IttoPlayer.MoveDirCode.West:
                    this.transform.localRotation = Quaternion.Euler(0, -90, 0);
                    break;
                case (int)IttoPlayer.MoveDirCode.East:
                    this.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    break;
                case (int)IttoPlayer.MoveDirCode.North:
                    this.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
            // Stops any motion in progress so Update no longer moves the piece, and revives it for
            // the next run.
            _isMovingWalk = false;
            _isMovingTurn = false;
            _isMovingJump = false;
            _isIttoAlive = true;

            IsPlaying = false;

            // Resets the Animator, then stops the AudioSource on the same object so no sound from
            // the previous run keeps playing.
            ittoVer4Animator.SetTrigger("Init");

			//効果音を消す
            ittoVer4Animator.GetComponent<AudioSource>().Stop();
        }

        /// <summary>
        /// 指定のアニメーションを再生する
        /// </summary>
        public void Play(ActionId actionId, string textOrder)
        {
            // Set first, so anything polling IsPlaying sees the piece as busy from this call on.
            IsPlaying = true;

            // CantDown, Stop and None show the card with an X mark; Success, Failure and Die show
            // no card.
            switch (actionId)
            {
                case ActionId.CantDown:  //下に何もないので何もできない
                case ActionId.Stop:      //前に何かがあるので、進めない
                case ActionId.None:
                    ShowOrder(textOrder, true);
                    break;
                case ActionId.Walk:
                case ActionId.TurnRight:
                case ActionId.TurnLeft:
                case ActionId.Down:
                case ActionId.Up:
                case ActionId.PickUp:
                case ActionId.PickDown:
                case ActionId.Defend:
                case ActionId.Hit:
                case ActionId.Backflip:
                case ActionId.Jump:
                case ActionId.Land:
                case ActionId.ActingCool:
                    ShowOrder(textOrder);
                    break;
            }

            switch (actionId)
            {
                case ActionId.None:
                    // None has no animation, so a 2 second Invoke stands in for one before
                    // IsPlaying is cleared.
                    Invoke("SetAnimatonEnd", 2f);
                    break;
                case ActionId.Walk:
                    Walk();
                    break;
                case ActionId.TurnRight:
                    TurnRight();
                    break;
                case ActionId.TurnLeft:
                    TurnLeft();
                    break;
                case ActionId.Down:  //1段下に降りる
                // CantDown plays the same squat as Down; only the X mark on the card tells them
                // apart.
                case ActionId.CantDown:
                    ittoVer4Animator.SetTrigger("Squat");
                    break;
                case ActionId.Up:  //1段上がる
                    ittoVer4Animator.SetTrigger("StandUp");
                    break;
                case ActionId.PickUp:  //立ったまま前を拾う
                    ittoVer4Animator.SetTrigger("PickUp_Stand");
                    break;
                case ActionId.PickDown: //かがんで前を拾う
                    ittoVer4Animator.SetTrigger("PickUp_Squat");
                    break;
                case ActionId.Stop:
                    ittoVer4Animator.SetTrigger("HitWall");
                    break;
                case ActionId.Defend:
                    ittoVer4Animator.SetTrigger("Hit");
                    break;
                case ActionId.Hit:
                    ittoVer4Animator.SetTrigger("Attack");
                    break;
                case ActionId.Backflip:
                    ittoVer4Animator.SetTrigger("Backflip");
                    break;
                case ActionId.Jump:
                    Jump();
                    break;
                case ActionId.Land:
                    Land();
                    break;
                case ActionId.Success:
                    ittoVer4Animator.SetTrigger("Clear");
                    break;
                case ActionId.Failure:
                    ittoVer4Animator.SetTrigger("Fail");
                    _isIttoAlive = false;
                    break;
                case ActionId.Die:
                    ittoVer4Animator.SetTrigger("Fail");
                    _isIttoAlive = false;
                    break;
                case ActionId.ActingCool:
                    ittoVer4Animator.SetTrigger("ActingCool");
                    break;
                // Reached only by values outside the enum, since each named ActionId has its own
                // case; it clears IsPlaying at once.
                default:
                    IsPlaying = false;
                    break;
            }
        }

        /// <summary>
        /// アニメーション終了
        /// </summary>
        void SetAnimatonEnd()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// 前に進む
        /// </summary>
        void Walk()
        {
            _ittoWalkFrom = this.transform.localPosition;
            // The target is one unit ahead: world forward converted into the parent's local space,
            // the frame localPosition uses.
            _ittoWalkTo = _ittoWalkFrom + this.transform.parent.InverseTransformDirection(this.transform.forward);
            _ittoWalkJourneyLength = Vector3.Distance(_ittoWalkFrom, _ittoWalkTo);
            _ittoWalkStartTime = Time.time;
            _isMovingWalk = true;
            ittoVer4Animator.SetTrigger("Walk");
        }

        /// <summary>
        /// 跳ぶ
        /// </summary>
        void Jump()
        {
            _ittoWalkFrom = this.transform.localPosition;
            // World up is added before converting, so a jump moves one unit forward and one up, a
            // distance of about 1.414.
            _ittoWalkTo = _ittoWalkFrom + this.transform.parent.InverseTransformDirection(this.transform.forward + Vector3. up);
            _ittoWalkJourneyLength = Vector3.Distance(_ittoWalkFrom, _ittoWalkTo);
            _ittoWalkStartTime = Time.time;
            _isMovingWalk = true;
            _isMovingJump = true;
            ittoVer4Animator.SetTrigger("Jump");
        }

        /// <summary>
        /// 着地
        /// </summary>
        void Land()
        {
            _ittoWalkFrom = this.transform.localPosition;
            // One unit forward and one down; _isMovingJump stays false, so a landing ends with the
            // standing Init trigger.
            _ittoWalkTo = _ittoWalkFrom + this.transform.parent.InverseTransformDirection(this.transform.forward + Vector3.down);
            _ittoWalkJourneyLength = Vector3.Distance(_ittoWalkFrom, _ittoWalkTo);
            _ittoWalkStartTime = Time.time;
            _isMovingWalk = true;
            ittoVer4Animator.SetTrigger("Land");
        }

        /// <summary>
        /// 右に回転
        /// </summary>
        void TurnRight()
        {
            _ittoWalkFrom = this.transform.localRotation.eulerAngles;
            _ittoWalkTo = _ittoWalkFrom;
            _ittoWalkTo.y += 90;
            // The angle between forward and right is 90, so every turn has the same length.
            _ittoWalkJourneyLength = Vector3.Angle(this.transform.forward, this.transform.right);
            _ittoWalkStartTime = Time.time;
            _isMovingTurn = true;
            ittoVer4Animator.SetTrigger("Turn");
        }

        /// <summary>
        /// 左に回転
        /// </summary>
        void TurnLeft()
        {
            _ittoWalkFrom = this.transform.localRotation.eulerAngles;
            _ittoWalkTo = _ittoWalkFrom;
            _ittoWalkTo.y -= 90;
            _ittoWalkJourneyLength = Vector3.Angle(this.transform.forward, this.transform.right * -1);
            _ittoWalkStartTime = Time.time;
            _isMovingTurn = true;
            ittoVer4Animator.SetTrigger("Turn");
        }

        /// <summary>
        /// アニメーション時間計算
        /// </summary>
        void CalcMoving()
        {
            // Every motion lasts 2 seconds: speed is length / 2, so the fraction is elapsed / 2;
            // after 0.5 s a walk is 0.25 of the way.
            float interval = 2f;
            float speed = _ittoWalkJourneyLength / interval;
            float distCovered = (Time.time - _ittoWalkStartTime) * speed;
            _ittoWalkFracJourney = distCovered / _ittoWalkJourneyLength;
        }

        /// <summary>
        /// 置かれたカードの表示
        /// </summary>
        void ShowOrder(string text, bool isShowX = false)
        {
            // isShowX is true only for CantDown, Stop and None, as chosen in Play.
            kotonohaViewerCtrl.ShowOrder(text, isShowX);
        }
    }
}
