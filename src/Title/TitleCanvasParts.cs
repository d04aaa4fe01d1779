/*
 * Defines three title-screen panels that share SaveDataManager state. ButtonsCtrl restyles the
 * continue button. NameEntryCanvasCtrl checks a typed player name. In Normal mode it saves the
 * name to the first free slot and starts a new game; in Import mode it asks PlayersListCanvasCtrl
 * to write imported data, offering to overwrite a slot whose name matches. PlayersListCanvasCtrl
 * lists saved players for selecting, deleting, exporting or importing. On import it loads export
 * data into playerExportData and opens name entry with the imported name, which later calls back
 * into Import to write the slot. Name entry debounces through its button's interactable flag, and
 * the player list through isLockUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRIRIX.ProgLink;
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
using TELRIRIX.ProgLink.Common;

namespace TELRIRIX.ProgLink.Title
{
    //=====================================================================
    //=====================================================================
    /// <summary>
    /// ボタンコントロールクラス
    /// </summary>
    public class ButtonsCtrl : MonoBehaviour
    {
        //---------------------------------------------
        /// <summary>ゲームを続けるボタン：アニメーションボタン</summary>
        public AnimatedButton animatedButtonContinueGameButton;

        /// <summary>ゲームを続けるボタン：画像</summary>
        public Image imageContinueGameButton;

        /// <summary>ゲームを続けるボタン：文字</summary>
        public Text textContinueGameButton;

        //---------------------------------------------
        /// <summary>
        /// ゲームを続けるボタンの表示を更新する
        /// </summary>
        public void UpdateContinueButton() {
            // Because flag is fixed at true, the continue button is always made interactable and
            // tinted white.
            bool flag = true;
            animatedButtonContinueGameButton.interactable = flag;
            imageContinueGameButton.color = flag ? Color.white : Color.grey;
            textContinueGameButton.color = flag ? Color.white : Color.grey;
        }
    }

    //=====================================================================
    //=====================================================================
    /// <summary>
    /// 名前入力画面クラス
    /// </summary>
    public class NameEntryCanvasCtrl : MonoBehaviour
    {
        //---------------------------------------------
        /// <summary>状態列挙型</summary>
        private enum ModeEnum
        {
            /// <summary>
            /// Show picks Normal for an empty name and Import for a non-empty one, and CheckName
            /// and OnAccept branch on it.
            /// </summary>
            Normal = 0, // 新規作成
            Import, // インポート
        }

        /// <summary>現在の状態</summary>
        private ModeEnum mode;

        /// <summary>プレイヤーID</summary>
        private int overridePlayerId = -1;

        //---------------------------------------------
        /// <summary>ポップアップコントロール</summary>
        public Popup _popupCtrl;

        /// <summary>システムメッセージ</summary>
        [SerializeField]
        private TextMeshProRuby tmprMessage;

        /// <summary>プレイヤーの文字</summary>
        [SerializeField]
        private InputField inputFieldName;

        /// <summary>ボタンのアニメーション</summary>
        [SerializeField]
        private AnimatedButton animatedButton;

        /// <summary>決定画像</summary>
        [SerializeField]
        private Image imageButton;

        /// <summary>決定画像（ボタン有効）</summary>
        [SerializeField]
        private Sprite spriteEnabledButton;

        /// <summary>決定画像（ボタン無効）</summary>
        [SerializeField]
        private Sprite spriteDeisabledButton;

        /// <summary>ゲーム開始画面</summary>
        [SerializeField]
        private TitleCanvasCtrl titleCanvasCtrl;

        /// <summary>確認表示プレハブオブジェクト</summary>
        [SerializeField]
        private GameObject prefabAlertCanvas;

        /// <summary>PlayersListCanvasCtrl</summary>
        [SerializeField]
        private PlayersListCanvasCtrl playersListCanvasCtrl;

        //---------------------------------------------
        /// <summary>
        /// 閉じるアニメーションを表示する
        /// </summary>
        public void CloseAnimaton() {
            // popupコントロールを閉じる
            _popupCtrl.Close();

            // 閉じる処理を呼び出す
            StartCoroutine(Coroutine(
                // StartCoroutineの引数にコールバックを入れる。、
                waitTime: 0.5f,
                action: () => {
                    // オブジェクトを非表示にする
                    CloseInvoke();
                }
            ));
        }

        //---------------------------------------------
        /// <summary>
        /// オブジェクトを非表示にする
        /// </summary>
        private void CloseInvoke() {
            // 入力欄の文字を消す
            inputFieldName.text = "";

            // オブジェクトを非表示にする
            gameObject.SetActive(false);
        }

        //---------------------------------------------
        /// <summary>
        /// 決定ボタンを押したときの処理をする（0.5秒の連打ロック付き）
        /// </summary>
        public void OnAccept() {
            // ボタンロック中ならスルー
            if (!LockAcceptButton500MilliSecond()) {
                // This also returns when CheckName has disabled the button for an invalid name,
                // since the lock helper treats a non-interactable button as locked.
                return;
            }

            // ※デバッグ用
            Debug.Log("OnAccept() mode:" + mode.ToString());

            // インポートの場合は他処理
            if (mode == ModeEnum.Import) {
                // 同名のデータがあるかどうか
                overridePlayerId = SaveDataManager.GetIndexOfPlayerNameAlreadyInUse(inputFieldName.text);

                // ＜あればポップアップする＞
                if (0 <= overridePlayerId) {
                    // 警告オブジェクトを生成して参照を入れる
                    GameObject obj =  Instantiate(prefabAlertCanvas, transform.parent);
                    // The warning is created as a sibling of this panel, so it appears on top
                    // without closing name entry.
                    obj.name = "OverwriteWarning";

                    // 警告オブジェクトを初期化
                    AlertCanvasCtrl alertCanvasCtrl = obj.GetComponent<AlertCanvasCtrl>();
                    // In SelfMade mode, overwriting happens only if Yes is pressed. For example, a
                    // typed name matching slot 2 leaves overridePlayerId at 2, and Yes imports
                    // into slot 2.
                    alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.SelfMade;
                    alertCanvasCtrl.SetInfoText("<r=おな>同</r>じ<r=なまえ>名前</r>のデータがあります。\n<r=うわが>上書</r>きしますか？");
                    alertCanvasCtrl.ShowButton(true);
                    alertCanvasCtrl.SetYesButtonEventHandler(CallImportFunction);

                    // そこからYESならインポートして実行する
                }
                // ＜いなければ新規作成＞
                else {
                    // ＜新規作成可能かどうか＞
                    if (0 <= SaveDataManager.GetEmptyPlayerID()) {
                        // 新規作成する
                        overridePlayerId = -1;
                        // overridePlayerId is reset to -1 first, so Import picks the first empty
                        // slot.
                        CallImportFunction();

                        // プレイヤー選択画面を表示する
                        playersListCanvasCtrl.Show(PlayersListCanvasCtrl.Mode.Select);
                    }
                    // ＜できない＞
                    else {
                        // 警告オブジェクトを生成して参照を入れる
                        GameObject obj =  Instantiate(prefabAlertCanvas, transform.parent);
                        // This branch runs only when no slot matches the name and none is empty,
                        // so nothing is imported.
                        obj.name = "DataFullWarning";

                        // 警告オブジェクトを初期化
                        AlertCanvasCtrl alertCanvasCtrl = obj.GetComponent<AlertCanvasCtrl>();
                        alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.DataFullWarning;
                        alertCanvasCtrl.SetInfoText("データがいっぱいです\n<r=ふよう>不要</r>なデータを\n<r=さくじょ>削除</r>してください");
                        // Name entry stays open behind this button-less warning.
                        alertCanvasCtrl.ShowButton(false);

                        // あとは何もしない
                    }
                }
            }
            // 通常の決定の場合
            else {
                // popupコントロールを閉じる
                _popupCtrl.Close();

                // プレイヤーIDを決める
                ConfigManager.PlayerID = SaveDataManager.GetEmptyPlayerID();

                // プレイヤーの名前を保存する（外部保存）
                if (ConfigManager.PlayerID != -1) {
                    // The popup is closed before PlayerID is chosen, so in both branches the panel
                    // is already closing and CloseInvoke hides it 0.5 seconds later.
                    SaveDataManager.SavePlayerName(
                        ConfigManager.PlayerID, 
                        DateTime.Now, 
                        inputFieldName.text
                    );

                    // ゲームを開始する
                    titleCanvasCtrl.StartNewGame();
                }
                // データがいっぱいですの警告
                else {
                    // データがいっぱいですの警告を出す
                    titleCanvasCtrl.PopupDataFullWarning();
                }

                // 閉じる処理を呼び出す
                StartCoroutine(Coroutine(
                    // StartCoroutineの引数にコールバックを入れる。、
                    waitTime: 0.5f,
                    action: () => {
                        // オブジェクトを非表示にする
                        CloseInvoke();
                    }
                ));
            }
        }

        //---------------------------------------------
        private void CallImportFunction() {
            // 名前を決定する
            // A new slot and an overwritten one both take the typed name, so no two slots end with
            // the same name.
            string playerName = inputFieldName.text;

            // インポートしてプレイヤー選択にする
            playersListCanvasCtrl.Import(overridePlayerId, playerName);

            // 閉じる
            CloseAnimaton();
        }

        //---------------------------------------------
        /// <summary>
        /// 名前をチェックする
        /// </summary>
        public void CheckName() {
            // メッセージ初期化
            tmprMessage.Text = "";

            // 余計な文字消去対策
            inputFieldName.text = inputFieldName.text.Replace(Environment.NewLine, "");

            // 文字チェック
            {
                // ＜使用可能文字＞
                string allowedChars = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわゐゑをんアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヰヱヲン０１２３４５６７８９ぁぃぅぇぉゕゖゃゅょゎっァィゥェォヵヶャュョヮッゔがぎぐげござじずぜぞだぢづでどばびぶべぼヴガギグゲゴザジズゼゾダヂヅデドバビブベボぱぴぷぺぽーパピプペポー";

                // ＜文字ごとに判定＞
                foreach (var c in inputFieldName.text) {
                    // 入力文字が使用可能かフラグ化
                    bool isAllowed = false;
                    // Each typed character is checked by a linear scan of allowedChars, which
                    // stops at the first match.
                    foreach (var allowedChar in allowedChars) {
                        if (c == allowedChar) {
                            isAllowed = true;
                            break;
                        }
                    }

                    // 使用可能でなかった場合
                    if (isAllowed == false) {
                        // The first disallowed character ends the check with an error message, a
                        // disabled sprite and a non-interactable button. The length and duplicate
                        // checks are then skipped.
                        tmprMessage.Text = "<r=しよう>使用</r>できない<r=もじ>文字</r>が ふくまれています";
                        imageButton.sprite = spriteDeisabledButton;
                        animatedButton.interactable = false;
                        return;
                    }
                }
            }

            // 長さ処理
            if (inputFieldName.text.Length <= 0) {
                // An empty field passes the character loop with no iterations, so this check is
                // what disables the button for it, with no error text shown.
                tmprMessage.Text = "";
                imageButton.sprite = spriteDeisabledButton;
                animatedButton.interactable = false;
                return;
            }

            // 使用済みの名前でないか
            if (0 <= SaveDataManager.GetIndexOfPlayerNameAlreadyInUse(inputFieldName.text) &&
                mode == ModeEnum.Normal) {
                // エラーメッセージを表示する
                tmprMessage.Text = "この<r=なまえ>名前</r>は、すでに<r=つか>使</r>われています";
                // Duplicate names are rejected only in Normal mode. In Import mode a matching name
                // is allowed because OnAccept then offers to overwrite that slot.
                imageButton.sprite = spriteDeisabledButton;
                animatedButton.interactable = false;
                return;
            }

            // 確定ボタンを有効にする
            tmprMessage.Text = "";
            // Only a non-empty, fully allowed name reaches here, and in Normal mode it must also
            // be unused.
            imageButton.sprite = spriteEnabledButton;
            animatedButton.interactable = true;
        }

        //---------------------------------------------
        /// <summary>
        /// 名前入力画面を表示する
        /// </summary>
        public void Show(string name="") {
            // 初期化
            mode = (name.Length == 0) ? ModeEnum.Normal : ModeEnum.Import;

            // 名前入力画面を表示する
            gameObject.SetActive(true);

            // 名前を初期化する
            if (inputFieldName.text.CompareTo(name) == 0) {
                // 入力欄の文字を更新しない場合
                CheckName();
            }
            else {
                // 入力欄の文字が変わる場合、リスナーが自動反応する
                inputFieldName.text = name; 
            }
        }

        //---------------------------------------------
        /// <summary>
        /// ボタンを押したときに必ず待機する
        /// </summary>
        /// <returns></returns>
        private bool LockAcceptButton500MilliSecond() {
            // A button that is already non-interactable, whether from an earlier tap or from
            // CheckName, counts as locked.
            if (animatedButton.interactable == false) {
                return false;
            }

            // The button is disabled at once, so a second tap in the same frame is refused.
            animatedButton.interactable = false;
            // The re-enabling coroutine runs on this component and sets interactable back to true
            // after 0.5 seconds.
            StartCoroutine(Coroutine(
                waitTime: 0.5f,
                action: () => {
                    // ボタンを有効化
                    animatedButton.interactable = true;
                }
            ));
            return true;
        }

        //---------------------------------------------
        /// <summary>
        /// ウェイトするメソッド
        /// </summary>
        /// <param name="waitTime"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private IEnumerator Coroutine(float waitTime, Action action) {
            // WaitForSeconds counts scaled game time, so Time.timeScale changes the real length of
            // the wait.
            yield return new WaitForSeconds(waitTime);
            action.Invoke();
            yield break;
        }
    }
    

    //=====================================================================
    //=====================================================================
    /// <summary>
    /// プレイヤー選択画面
    /// </summary>
    public class PlayersListCanvasCtrl : MonoBehaviour
    {
        //---------------------------------------------
        /// <summary>列挙型モード</summary>
        public enum Mode {
            /// <summary>
            /// With None, Show hides all four action buttons, because each one is shown only for
            /// Select or only for Delete.
            /// </summary>
            None,
            Select,
            Delete
        }
        
        //---------------------------------------------
        /// <summary>ポップアップコントロール</summary>
        public Popup _popupCtrl;

        /// <summary>プレイヤーリスト</summary>
        [SerializeField]
        private PlayersListCtrl playersListCtrl;

        /// <summary>削除ボタンのオブジェクト</summary>
        [SerializeField]
        private GameObject objDeleteButton;

        /// <summary>決定ボタンのオブジェクト</summary>
        [SerializeField]
        private GameObject objAcceptButton;

        /// <summary>出力ボタンのオブジェクト</summary>
        [SerializeField]
        private GameObject objExportButton;

        /// <summary>入力ボタンのオブジェクト</summary>
        [SerializeField]
        private GameObject objImportButton;

        /// <summary>ゲーム開始画面</summary>
        [SerializeField]
        private TitleCanvasCtrl titleCanvasCtrl;

        /// <summary>確認表示プレハブオブジェクト</summary>
        [SerializeField]
        private GameObject prefabAlertCanvas;

        /// <summary>UIロック</summary>
        private bool isLockUI;

        /// <summary>プレイヤー編集・インポート画面参照</summary>
        [SerializeField]
        private NameEntryCanvasCtrl nameEntryCanvasCtrl;

        /// <summary>インポート用のデータ</summary>
        private ExportDataManager.PlayerExportData playerExportData = null;

        //---------------------------------------------
        /// <summary>
        /// プレイヤー選択画面を表示する
        /// </summary>
        public void Show(Mode mode) {
            // 表示する
            gameObject.SetActive(true);

            // ロック解除
            isLockUI = false;

            // 各パーツの表示
            objDeleteButton.SetActive(mode == Mode.Delete);
            // Select shows the accept, export and import buttons together, and Delete shows only
            // the delete button.
            objAcceptButton.SetActive(mode == Mode.Select);
            objExportButton.SetActive(mode == Mode.Select);
            objImportButton.SetActive(mode == Mode.Select);

            // プレイヤーリストの初期化と更新
            playersListCtrl.Init(mode);
        }

        //---------------------------------------------
        /// <summary>
        /// 閉じるアニメーションを表示する
        /// </summary>
        public void CloseAnimaton() {
            // popupコントロールを閉じる
            _popupCtrl.Close();

            // 閉じる処理を呼び出す
            Invoke("CloseInvoke", 0.5f);
        }

        //---------------------------------------------
        /// <summary>
        /// オブジェクトを非表示にする
        /// </summary>
        private void CloseInvoke() {
            // オブジェクトを非表示にする
            gameObject.SetActive(false);
        }

        //---------------------------------------------
        /// <summary>
        /// プレイヤー選択画面で決定ボタンを押した場合の処理をする
        /// </summary>
        public void OnAccept() {
            // ロック中なら処理しない
            if (isLockUI) {
                // isLockUI stays true after an accept until Show resets it, so this panel ignores
                // further accepts until it is shown again.
                return;
            }
            // The lock is set before anything else, so a repeated tap cannot start a second
            // continue game.
            isLockUI = true;

            // popupコントロールを閉じる
            _popupCtrl.Close();

            // プレイヤーIDを決める
            ConfigManager.PlayerID = playersListCtrl.GetSelectPlayerID();

            // 閉じる処理を呼び出す
            Invoke("CloseInvoke", 0.5f);

            // ゲームを開始する
            titleCanvasCtrl.StartContinueGame();
        }

        //---------------------------------------------
        /// <summary>
        /// プレイヤーを削除する
        /// </summary>
        public void DeletePlayer() {
            // 選択しているプレイヤーを削除する
            playersListCtrl.DeletePlayer();
            
            // ゲームを続けるボタンの表示を更新
            titleCanvasCtrl.UpdateContinueButton();
        }

        //---------------------------------------------
        /// <summary>
        /// エクスポートボタンを押したときの処理
        /// </summary>
        public void OnExportButton() {
            // UIロック
            if (isLockUI) {
                // Export taps are ignored until the 0.4-second delayed callback clears the lock.
                return;
            }
            isLockUI = true;

            // ボタンを押した光演出と被るので時間差で実行する
            StartCoroutine(Coroutine(
                waitTime: 0.4f,
                action: () => {
                    // The lock is released inside the callback, before the export runs.
                    isLockUI = false;

                    // 選択されているプレイヤーIDを参照
                    int playerId = playersListCtrl.GetSelectPlayerID();
                    // -1 from GetSelectPlayerID means no player is selected, and nothing is
                    // exported.
                    if (playerId != -1) {
                        // エクスポートを実行する
                        ExportDataManager.Export(playerId);
                    }
                }
            ));
        }

        //---------------------------------------------
        /// <summary>
        /// インポートボタンを押したときの処理
        /// </summary>
        public void OnImportButton() {
            // UIロック
            if (isLockUI) {
                return;
            }
            // The same isLockUI flag guards accept, export and import, so only one of them can be
            // pending.
            isLockUI = true;

            // ボタンを押した光演出と被るので時間差で実行する
            StartCoroutine(Coroutine(
                waitTime: 0.4f,
                action: () => {
                    // The free-slot check runs after the delay, so it sees the slot state at that
                    // moment.
                    isLockUI = false;

                    // プレイヤー保存がいっぱいならここでポップアップする
                    if (SaveDataManager.GetEmptyPlayerID() < 0) {
                        // 警告オブジェクトを生成して参照を入れる
                        GameObject obj =  Instantiate(prefabAlertCanvas, transform.parent);
                        obj.name = "DataFullWarning";

                        // 警告オブジェクトを初期化
                        AlertCanvasCtrl alertCanvasCtrl = obj.GetComponent<AlertCanvasCtrl>();
                        alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.DataFullWarning;
                        alertCanvasCtrl.SetInfoText("データがいっぱいです\n<r=ふよう>不要</r>なデータを\n<r=さくじょ>削除</r>してください");
                        // With no free slot, no import data is read and the name entry panel is
                        // not opened.
                        alertCanvasCtrl.ShowButton(false);
                    }
                    // ＜空きがあれば読み込む＞
                    else {
                        // ファイルが壊れている時はエラーになる
                        try {
                            // インポートデータ（中身を空にする）
                            playerExportData = null;

                            // インポートデータを開く
                            playerExportData = ExportDataManager.GetImportData();
                        }
                        catch (ArgumentException ex) {
                            // 警告オブジェクトを生成して参照を入れる
                            GameObject obj =  Instantiate(prefabAlertCanvas, transform.parent);
                            // Only ArgumentException is caught here; other exception types thrown
                            // by GetImportData are not handled in this callback.
                            obj.name = "FileLoadError";

                            // 警告オブジェクトを初期化
                            AlertCanvasCtrl alertCanvasCtrl = obj.GetComponent<AlertCanvasCtrl>();
                            // This reuses the DataFullWarning mode but sets its own header and
                            // message, and shows no buttons.
                            alertCanvasCtrl.PopupMode = AlertCanvasCtrl.PopupModeType.DataFullWarning;
                            alertCanvasCtrl.SetHeaderText("\nエラー");
                            alertCanvasCtrl.SetInfoText("ファイルを<r=ただ>正</r>しく\n<r=よ>読</r>み<r=こ>込</r>めませんでした");
                            // playerExportData was set to null before the read, so after a failed
                            // read it stays null and the name entry panel is not opened.
                            alertCanvasCtrl.ShowButton(false);

		                    // 詳細
		                    Debug.LogWarning(ex.Message);
                        }

                        // 読み込めなかった場合はスルーする
                        if (playerExportData != null) {
                            // 名前入力欄を開く
                            nameEntryCanvasCtrl.Show(playerExportData.name);
                        }
                    }
                }
            ));
        }

        //---------------------------------------------
        /// <summary>
        /// インポートを実行しプレイヤー選択にする
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="playerName"></param>
        public void Import(int playerId, string playerName) {
            // データがないならスルー（エラー対策）
            if (playerExportData == null) {
                // Without loaded data, for example after a failed read, nothing is written and the
                // list is not refreshed.
                return;
            }
            
            // プレイヤーIDを探す
            if (playerId < 0) {
                // A negative ID means a new slot, so the first empty one is used. A non-negative
                // ID, such as 2 from the overwrite prompt, writes into that slot. The
                // Show(Mode.Select) call after importing rebuilds the list and clears isLockUI.
                playerId = SaveDataManager.GetEmptyPlayerID();
            }

            // インポートを実行
            ExportDataManager.Import(playerId, playerExportData, playerName);

            // プレイヤー選択画面を再表示して更新する
            Show(Mode.Select);
        }

        //---------------------------------------------
        /// <summary>
        /// ウェイトするメソッド
        /// </summary>
        /// <param name="waitTime"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private IEnumerator Coroutine(float waitTime, Action action) {
            // Waits waitTime seconds of scaled time on this component, then runs the callback. The
            // export and import handlers use it for their 0.4-second delay.
            yield return new WaitForSeconds(waitTime);
            action.Invoke();
            yield break;
        }
    }
}
