/*
 * Shows the terms-of-service panel as a popup over the title screen, records the player's
 * agreement and decides what follows it. Show stores who opened the panel and turns the GameObject
 * off and on again. That makes OnEnable reset the scroll position and show the agree and disagree
 * buttons only while the agreement flag for ConfigManager.DateTOS is unset. OnAgree saves that
 * flag, opens name entry when the panel came from the new-game button, then closes through
 * OnClose. Closing blocks this panel's input, gives input back to the title canvas group, and
 * deactivates the object half a second later in HideCanvas.
 */
using System.Text;
using TELRIRIX.ProgLink.Common;
using TELRIRIX.ProgLink.Title;
using Ricimi;
using UnityEngine;
using UnityEngine.UI;

namespace TELRIRIX.ProgLink.Title
{
    public class CanvasTOSCtrl : MonoBehaviour
    {
        /// <summary>
        /// Read only in OnAgree. NewGameButton is the only value with a follow-up step; every other
        /// value just saves agreement and closes.
        /// </summary>
        public enum Launcher
        {
            None,           // 無し
            AppStart,       // アプリ起動時
            NewGameButton,  // 初めからボタン押下
            TOSButton       // 利用規約ボタン押下
        }

        /// <summary>
        /// Input gate for this panel's own controls. It is false from OnClose until HideCanvas
        /// runs, so the buttons under it stop responding during the close delay.
        /// </summary>
        [SerializeField] private CanvasGroup canvasGroup;

        // タイトル　キャンバスグループ
        [SerializeField]
        private CanvasGroup canvasGroupTitle;

        // ポップアップターゲット
        [SerializeField]
        private Popup _popupCtrl;

        // コンテンツオブジェクトトランスフォーム
        [SerializeField]
        private RectTransform rectTransformContent;

        // タイトルキャンバスコントローラ
        [SerializeField]
        private TitleCanvasCtrl titleCanvasCtrl;

        // 利用規約拒否ボタンゲームオブジェクト
        [SerializeField]
        private GameObject objDisagreeButton;

        // 利用規約同意ボタンゲームオブジェクト
        [SerializeField]
        private GameObject objAgreeButton;

        // 起動元
        [HideInInspector] public Launcher launcher;

        // 名前入力画面コントローラー
        [SerializeField] private NameEntryCanvasCtrl nameEntryCanvasCtrl;

        // 利用規約テキスト
        [SerializeField] private Text textTOS;
        
        /// <summary>
        /// Start runs once, after the first OnEnable, so the terms text is built a single time and
        /// kept for every later showing.
        /// </summary>
        private void Start()
        {
            canvasGroup.interactable = true;                    // 操作受付許可
            rectTransformContent.localPosition = Vector3.zero;  // スクロールビュー初期位置
            SetTOS();                                           // 利用規約設置
        }

        /// <summary>
        /// Runs on every activation, including the off-and-on cycle in Show, so each showing starts
        /// at the top of the text and reflects the currently saved agreement.
        /// </summary>
        private void OnEnable()
        {
            canvasGroup.interactable = true;                    // 操作受付許可
            rectTransformContent.localPosition = Vector3.zero;  // スクロールビュー初期位置

            // 利用規約拒否・同意ボタンについて
            objDisagreeButton.SetActive(!SaveDataManager.GetTOSFlag(ConfigManager.DateTOS));
            objAgreeButton.SetActive(!SaveDataManager.GetTOSFlag(ConfigManager.DateTOS));
        }

        // 「閉じる」ボタンを押下した際の処理
        public void OnClose()
        {
            _popupCtrl.Close();                 // ポップアップを閉じる
            // Set after the popup starts closing, so the panel stays visible but unresponsive
            // until HideCanvas runs 0.5 seconds later.
            canvasGroup.interactable = false;   // 操作受付不許可
            // The title screen accepts input again as soon as closing begins, without waiting for
            // the delayed deactivation.
            canvasGroupTitle.interactable = true;   // タイトル画面操作受付許可

            // 呼び出し先を無効化
            Invoke("HideCanvas", 0.5f);
        }

        // ポップアップを閉じキャンバスの表示を消す
        private void HideCanvas()
        {
            // Input is restored before deactivation so the flag never stays false on an inactive
            // panel. Show also calls this directly to force the object off before turning it back
            // on.
            canvasGroup.interactable = true;
            gameObject.SetActive(false);
        }

        public void OnAgree()
        {
            // Saved before anything else so that a later OnEnable of this panel hides the agree
            // and disagree buttons.
            SaveDataManager.SetTOSFlag(ConfigManager.DateTOS);  // 利用規約同意済と設定

            // 起動元のボタンにより次の処理を変更
            switch (launcher)
            {
                // Example: starting a new game from the new-game button saves agreement, opens
                // name entry with an empty name, then closes this panel. AppStart, TOSButton and
                // None go straight to closing.
                case Launcher.NewGameButton:
                    // Name entry is shown before OnClose runs, so it appears while this popup is
                    // still closing.
                    nameEntryCanvasCtrl.Show("");  // 名前入力画面の表示
                    break;

                default:
                    break;
            }

            // 画面を閉じる
            OnClose(); 
        }

        // 利用規約表示
        public void Show(Launcher launcher)
        {
            // Stored before the off-and-on cycle so that OnAgree reads the launcher of this
            // showing, not of an earlier one.
            this.launcher = launcher;   // 起動元を登録
            // A hide still pending from OnClose runs now, so it cannot close the panel shown here.
            CancelInvoke("HideCanvas");
            // If the panel is already active, deactivating here and reactivating below fires
            // OnDisable and OnEnable, resetting the scroll position and buttons. If it is
            // inactive, this step only turns input back on.
            HideCanvas();
            gameObject.SetActive(true);
        }

        // 利用規約非表示
        public void Hide()
        {
            // Deactivates at once. Unlike OnClose, it does not close the popup, restore title
            // input or cancel a pending HideCanvas.
            gameObject.SetActive(false);
        }

        // 利用規約テキスト設定
        private void SetTOS()
        {
            // Builds the whole text in one StringBuilder. Each AppendLine adds the platform
            // newline, and AppendLine("") adds a blank line between sections.
            var textTemp = new StringBuilder();
            textTemp.AppendLine("プログリンク利用規約");
            textTemp.AppendLine("");
            textTemp.AppendLine("本利用規約（プログリンク利用規約）は、株式会社アクメ（以下「TELRIRIX」といいます。）が提供する「プログリンク」（以下「本サービス」といいます。）の利用条件について定めた書面です。本サービスを利用されるお客様は、本利用規約の内容に同意いただいたものとみなします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第1条（目的）");
            textTemp.AppendLine("1.本書は、SCCが提供する本サービスを、お客様が利用する際の条件を定めています。");
            textTemp.AppendLine("2.本書記載の条件は、お客様が本サービスのソフトウェア及び関連書籍をダウンロードした時または関連書籍を");
            textTemp.AppendLine("　購入した時のいずれかより、お客様とSCCの間に適用されます。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第2条（定義）");
            textTemp.AppendLine("本書において利用する用語は、それぞれ以下各号の意味で利用します。");
            textTemp.AppendLine("　　(1) 「本利用規約」は、本サービスを利用するための全ての条件を定めた書面です。");
            textTemp.AppendLine("　　(2) 「本サービス」は、ソフトウェア及び関連書籍で構成されます。");
            textTemp.AppendLine("　　(3) 「お客様」とは、有償無償に関わらず、「本サービス」を利用する全ての教育機関、団体、法人、個人を");
            textTemp.AppendLine("　　　　いいます。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第3条（本サービスの利用条件）");
            textTemp.AppendLine("1.SCCは、本サービスの利用条件を以下のとおり定めています。");
            textTemp.AppendLine("　　(1) お客様には日本国内における譲渡不能で非独占的な使用権のみ設定され、本サービス及びその一切の派生物に");
            textTemp.AppendLine("　　　　係る著作権、特許権その他の知的財産権はお客様に対して設定、付与されません。");
            textTemp.AppendLine("　　(2) お客様は、本サービスを自己の責任と費用負担において自己利用の範囲で使用することができますが、");
            textTemp.AppendLine("　　　　自己利用の範囲を超えた複製複写及び再配布は禁止します。");
            textTemp.AppendLine("　　(3) 本サービスの利用に係る一切の費用はお客様がご負担するものとします。");
            textTemp.AppendLine("　　(4) お客様が著作権法第35条に定める教育機関である場合、SCCは同法の範囲を超えた利用は許可しません。");
            textTemp.AppendLine("　　　　本号については「改正著作権法第35条運用指針」に則り解釈されるものとします。");
            textTemp.AppendLine("2.本利用規約は、SCCが必要と判断する場合、あらかじめお客様に通知することなく、いつでも変更することが");
            textTemp.AppendLine("　できるものとします。なお、本サービスを利用中のお客様は、SCCによる本利用規約の変更が公開された時点で、");
            textTemp.AppendLine("　意思表示の確認なく変更された本利用規約に従うものとします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第4条（無保証）");
            textTemp.AppendLine("1.SCCがお客様へ提供する本サービスは、SCCがその時点で保有している最新の状態で提供しますが、お客様の");
            textTemp.AppendLine("　利用目的への適合性、バグ等の不具合がないことは保証されません。");
            textTemp.AppendLine("2.お客様が本サービスの利用に関連してデータの破損その他何らかの損害を被った場合であっても、SCCは一切の");
            textTemp.AppendLine("　責任を負いません。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第5条（禁止事項）");
            textTemp.AppendLine("お客様は、本サービスの利用にあたり第 3 条の定めに加え、以下の行為を行わないものとします。");
            textTemp.AppendLine("　　(1) ソフトウェア及びコンテンツのリバースエンジニアリング、逆コンパイル、逆アセンブルとこれらの試行");
            textTemp.AppendLine("　　(2) 営利目的の有無に関わらず、お客様以外の第三者への利用許諾または提供（譲渡、転貸、担保提供を含むが");
            textTemp.AppendLine("　　　　これに限らない）及び頒布、送信（自動公衆送信、送信可能化を含む）");
            textTemp.AppendLine("　　(3) 本サービスに掲示されている著作権・商標権等の表示をSCCの許可なく削除または変更すること");
            textTemp.AppendLine("　　(4) 本サービスまたは関連するサービス、ネットワークに対する不正なアクセス及びこれを試みること");
            textTemp.AppendLine("　　(5) 本サービスまたは関連するサービス、ネットワークに対する攻撃とこれに類する行為");
            textTemp.AppendLine("　　(6) その他、SCCが不適切と認める行為");
            textTemp.AppendLine("");
            textTemp.AppendLine("第6条（知的財産権）");
            textTemp.AppendLine("本書に基づきSCCが提供する本サービスに関する一切の著作物に関する著作権（著作権法第27条及び第28条の権利を含みます。）、工業所有権、アイデア、ノウハウ等の知的財産権は、SCC及びSCCに許諾権を与えるその他の使用許諾者に帰属します。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第7条（秘密情報の保護）");
            textTemp.AppendLine("1.いずれかの当事者も、相手方の書面による承諾なく、本サービスに関連して知り得た相手方固有の技術上、");
            textTemp.AppendLine("　販売上その他業務上の秘密（以下「秘密情報」といいます。）を、第三者に対して開示、提供及び漏洩しては");
            textTemp.AppendLine("　なりません。");
            textTemp.AppendLine("2.前項に関わらず、いずれかの当事者も、裁判所の決定、行政機関等の命令・指示等により秘密情報の開示を");
            textTemp.AppendLine("　要求された場合または法令等に定める場合は、情報を提供した当事者の事前の承諾を得たうえで必要な範囲内と");
            textTemp.AppendLine("　認められる部分のみを開示することができます。");
            textTemp.AppendLine("3.第 1 項の規定に関わらず、次の各号のいずれかに該当する情報は秘密情報から除外するものとします。");
            textTemp.AppendLine("　　(1) 開示の時点で既に公知のもの、または開示後情報を受領した当事者の責によらずして公知となったもの");
            textTemp.AppendLine("　　(2) 開示の時点で既に相手方が保有しているもの");
            textTemp.AppendLine("　　(3) 第三者から秘密保持義務を負うことなく正当に入手したもの");
            textTemp.AppendLine("　　(4) 相手方からの開示以降に開発されたもので、相手方からの情報によらないもの");
            textTemp.AppendLine("");
            textTemp.AppendLine("第8条（個人情報の保護と利用）");
            textTemp.AppendLine("1.本書において個人情報とは、本サービスを利用されるお客様がご購入の際に購入サイトを運営する事業者へ届け");
            textTemp.AppendLine("　出た氏名、メールアドレス、住所等の情報をいいます。");
            textTemp.AppendLine("2.SCCは、お客様の個人情報は一切取得しません。お客様の個人情報は購入サイトを運営する事業者の個人情報保護");
            textTemp.AppendLine("　に係る規約、方針等によって保護されるものとし、SCCは一切関知しません。お客様の何らかの申し出、苦情等は");
            textTemp.AppendLine("　購入サイトを運営する事業者に連絡いただき、双方の協議で解決するものとします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第9条（協議）");
            textTemp.AppendLine("本サービス及び本利用規約の内容に関してお客様とSCCの間で疑義が生じた場合、各当事者は誠意をもって協議のうえ解決するものとします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第10条（合意管轄）");
            textTemp.AppendLine("お客様とSCCの間で訴訟の必要が生じた場合、東京地方裁判所を第一審の専属的合意管轄裁判所とします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第11条（準拠法）");
            textTemp.AppendLine("本利用規約に関する準拠法は、日本法とします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("第12条（本サービス提供の休止、変更等）");
            textTemp.AppendLine("SCCはお客様の承諾およびお客様への通知なしに、本サービス提供の一時休止または終了、本サービスの内容変更および改変等を行うことができるものとします。");
            textTemp.AppendLine("");
            textTemp.AppendLine("動作環境");
            textTemp.AppendLine("iOS 15 / iPadOS 15 以上、 Android 12 以上、 Windows 10、 Windows 11(23H2)");
            textTemp.AppendLine("※Windows 端末は64bit版のみとなります。");
            textTemp.AppendLine("※スマートフォンでもご利用いただけますが、操作の行いやすさを考えますと、画面の大きなタブレット端末でのご利用をお勧めします。");
            textTemp.AppendLine("※画面比率が極端に横長の機種では、一部の画面でデザインが崩れる可能性がございますが、学習には問題なくお使いいただけます。");
            textTemp.AppendLine("・iOSは、Apple Inc.のOS名称です。IOS は、米国及びその他の国における Cisco Systems,Inc.の商標");
            textTemp.AppendLine("　または登録商標であり、ライセンスに基づいて使用されています。");
            textTemp.AppendLine("・iPadOSは、米国およびその他の国で登録されたApple Inc.の商標です。");
            textTemp.AppendLine("・Android は Google LLC の商標です。");
            textTemp.AppendLine("・Windows は、米国 Microsoft Corporation の、米国およびその他の国における商標または登録商標です。");
            textTemp.AppendLine("");
            textTemp.AppendLine("");
            textTemp.AppendLine("本学習アプリ及び学習テキスト、ワークシートには以下より許諾されたコンテンツが含まれています。");
            textTemp.AppendLine("・自家製フォント工房 ： http://mplus-fonts.osdn.jp/about2.html");
            textTemp.AppendLine("　　　　　　　　　　 　 https://licenses.opensource.jp/OFL-1.1/OFL-1.1.html");
            textTemp.AppendLine("・Flode illustration ： http://flode-design.com");
            textTemp.AppendLine("・無料効果音で遊ぼう！ ： https://sound-effects.example/welcome.html");
            textTemp.AppendLine("・イラストAC ： https://www.ac-illust.com/main/terms.php");
            textTemp.AppendLine("・いらすとや ： https://www.irasutoya.com/p/terms.html");
            textTemp.AppendLine("・看護roo! ： https://www.kango-roo.com/ki/guide/ ");
            textTemp.AppendLine("・プログリンクで使用している AssetStore（運営者：Unity Technologies）のコンテンツの利用は運営者の");
            textTemp.AppendLine("　利用規約により制限されていることをご了解ください。利用規約：https://unity3d.com/legal/as_terms");
            textTemp.AppendLine("");
            textTemp.AppendLine("");
            // The leading full-width spaces push the closing word toward the right. How far it
            // moves depends on the width and font of the Text component.
            textTemp.AppendLine("　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　以上");
            // Within this class, only this assignment sets textTOS, and it runs once from Start.
            textTOS.text = textTemp.ToString();
        }
    }
}
