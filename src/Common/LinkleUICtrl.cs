using System.Collections.Generic;
using UnityEngine;

namespace TELRIRIX.ProgLink.Common
{
    /// <summary>
    /// リンクルの吹き出し。SetMessage sets the line for the stage and its result; ShowMessage
    /// opens the balloon with it. The object is found by the tag "LinkleUI".
    /// </summary>
    public class LinkleUICtrl : MonoBehaviour
    {
        /// <summary>
        /// The names follow area, stage kind and result. Collect has Normal, Success, Die and
        /// Special. Combine has Normal, Clear and Miss. Challenge has only Normal, and Demo_1 has
        /// only Normal and Success. Every value needs an entry in Messages, or SetMessage throws.
        /// </summary>
        public enum MessageType
        {
            Demo_1_Normal,
            Demo_1_Success,
            Sand_Collect_Normal,
            Sand_Collect_Success,
            Sand_Collect_Die,
            Sand_Collect_Special,
            Winter_Collect_Normal,
            Winter_Collect_Success,
            Winter_Collect_Die,
            Winter_Collect_Special,
            Green_Collect_Normal,
            Green_Collect_Success,
            Green_Collect_Die,
            Green_Collect_Special,
            Sand_Combine_Normal,
            Sand_Combine_Clear,
            Sand_Combine_Miss,
            Winter_Combine_Normal,
            Winter_Combine_Clear,
            Winter_Combine_Miss,
            Green_Combine_Normal,
            Green_Combine_Clear,
            Green_Combine_Miss,
            Sand_Challenge_Normal,
            Winter_Challenge_Normal,
            Green_Challenge_Normal,
            /// <summary>
            /// StageSelect lines depend on progress (first visit, normal, all cleared), not on an
            /// area.
            /// </summary>
            StageSelect_First,
            StageSelect_Normal,
            StageSelect_Complete,
        }

        // Collect_Normal is also the line after a won challenge (so it tells the area's quest, not the
        // road), and Collect_Special after a lost one.
        private static readonly Dictionary<MessageType, string> Messages = new Dictionary<MessageType, string>
        {
            { MessageType.Demo_1_Normal, "コトノハを<r=なら>並</r>べて、イットをゴールまでつれていこう！" },
            { MessageType.Demo_1_Success, "ゴールできたね！つぎは<r=ほんとう>本当</r>のステージにちょうせんしよう！" },
            { MessageType.Sand_Collect_Normal, "イットといっしょに、バイキンからふしぎの<r=み>実</r>を<r=と>取</r>りもどそう！" },
            { MessageType.Sand_Collect_Success, "やったね！ふしぎの<r=み>実</r>を<r=と>取</r>りもどしてゴールできたよ！" },
            { MessageType.Sand_Collect_Die, "ざんねん！コトノハの<r=なら>並</r>びをみなおして、もういちどやってみよう！" },
            { MessageType.Sand_Collect_Special, "まけちゃった…。あいての<r=うご>動</r>きをよく<r=み>見</r>て、コトノハを<r=なら>並</r>べなおそう！" },
            { MessageType.Winter_Collect_Normal, "<r=どく>毒</r>の<r=み>実</r>には<r=き>気</r>をつけて、バイキンからふしぎの<r=み>実</r>を<r=と>取</r>りもどそう！" },
            { MessageType.Winter_Collect_Success, "すごい！<r=ゆき>雪</r>の<r=みち>道</r>をぬけてゴールできたよ！" },
            { MessageType.Winter_Collect_Die, "ざんねん！<r=どく>毒</r>の<r=み>実</r>や<r=あな>穴</r>をよけるように、コトノハを<r=なら>並</r>べなおそう！" },
            { MessageType.Winter_Collect_Special, "まけちゃった…。あいての<r=て>手</r>をよく<r=み>見</r>て、もういちどちょうせんしよう！" },
            { MessageType.Green_Collect_Normal, "[もし]や[くり<r=かえ>返</r>し]も<r=つか>使</r>って、バイキンからふしぎの<r=み>実</r>を<r=と>取</r>りもどそう！" },
            { MessageType.Green_Collect_Success, "やったね！<r=みどり>緑</r>の<r=みち>道</r>をぬけてゴールできたよ！" },
            { MessageType.Green_Collect_Die, "ざんねん！<r=どく>毒</r>の<r=み>実</r>や<r=あな>穴</r>に<r=き>気</r>をつけて、もういちどやってみよう！" },
            { MessageType.Green_Collect_Special, "まけちゃった…。カードのえらびかたと[もし]のコトノハをみなおそう！" },
            { MessageType.Sand_Combine_Normal, "ねこずきんが<r=おし>教</r>える<r=いろ>色</r>と<r=すうじ>数字</r>のとおりに、ふしぎの<r=み>実</r>を<r=あか>赤</r>と<r=あお>青</r>の<r=だい>台</r>にふりわけよう！" },
            { MessageType.Sand_Combine_Clear, "やったね！<r=あか>赤</r>と<r=あお>青</r>の<r=だい>台</r>がそろったよ！" },
            { MessageType.Sand_Combine_Miss, "ざんねん！<r=だい>台</r>にのせる<r=み>実</r>の<r=いろ>色</r>と<r=すうじ>数字</r>をみなおそう！" },
            { MessageType.Winter_Combine_Normal, "ふしぎの<r=み>実</r>をタップして<r=わ>分</r>けてから、<r=すうじ>数字</r>のとおりに<r=だい>台</r>へのせよう！" },
            { MessageType.Winter_Combine_Clear, "すごい！<r=すうじ>数字</r>どおりに<r=だい>台</r>がそろったよ！" },
            { MessageType.Winter_Combine_Miss, "ざんねん！<r=み>実</r>の<r=わ>分</r>けかたと<r=すうじ>数字</r>をみなおそう！" },
            { MessageType.Green_Combine_Normal, "よごれた<r=み>実</r>はみがいてから、<r=だい>台</r>にふりわけよう！" },
            { MessageType.Green_Combine_Clear, "やったね！ピカピカの<r=み>実</r>で<r=だい>台</r>がそろったよ！" },
            { MessageType.Green_Combine_Miss, "ざんねん！みがくコトノハと<r=だい>台</r>にのせる<r=じゅんばん>順番</r>をみなおそう！" },
            { MessageType.Sand_Challenge_Normal, "クモの<r=うご>動</r>きにあわせて、コトノハを<r=なら>並</r>べよう！" },
            { MessageType.Winter_Challenge_Normal, "ペンギンとじゃんけん！ハンマーとヘルメットをうまく<r=つか>使</r>おう！" },
            { MessageType.Green_Challenge_Normal, "カードをえらんで、[もし]のコトノハでオオカミの<r=こうげき>攻撃</r>にそなえよう！" },
            { MessageType.StageSelect_First, "ようこそ！まずはカラカラ<r=かいどう>街道</r>をえらんで、ぼうけんをはじめよう！" },
            { MessageType.StageSelect_Normal, "つぎのステージをえらんでね。クリアするとあたらしいステージがひらくよ！" },
            { MessageType.StageSelect_Complete, "すべてのステージをクリアしたね！すごい！" },
        };

        /// <summary>吹き出し</summary>
        public GameObject objBalloon;

        /// <summary>メッセージ</summary>
        public TextMeshProRuby textMeshProRuby;

        /// <summary>
        /// メッセージをセットする（表示はしない）
        /// </summary>
        public void SetMessage(MessageType messageType)
        {
            // The dictionary indexer throws KeyNotFoundException for a value with no entry. The
            // <r=...>...</r> tags are passed to TextMeshProRuby unchanged, so the text is stored
            // with its ruby markup.
            textMeshProRuby.Text = Messages[messageType];
        }

        /// <summary>
        /// セットしたメッセージを表示する
        /// </summary>
        public void ShowMessage()
        {
            // This only opens the balloon. It shows whatever text was set last, or the component's
            // own text if SetMessage was never called.
            objBalloon.SetActive(true);
        }

        /// <summary>
        /// メッセージをセットして表示する
        /// </summary>
        public void ShowMessage(MessageType messageType)
        {
            // The text is set before the balloon is activated, so it opens on the new line and not
            // the previous one.
            SetMessage(messageType);
            ShowMessage();
        }
    }
}
