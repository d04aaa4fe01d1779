using System.Collections.Generic;

namespace TELRIRIX.ProgLink.Literacy
{
    /// <summary>
    /// 問題集を管理するクラス
    /// 問題文、回答案、対応する説明文を管理する
    /// </summary>
    public class QuestionData
    {
        /// <summary>
        /// 問題文
        /// </summary>
        public string question;
        /// <summary>
        /// 回答案
        /// </summary>
        public List<string> choices;
        /// <summary>
        /// 説明文
        /// </summary>
        public List<string> explanation;
        /// <summary>
        /// 正解の回答
        /// </summary>
        public string rightAnswer = "";

        /// <summary>
        /// 3つのデータを登録するコンストラクタ
        /// </summary>
        /// <param name="question">問題文</param>
        /// <param name="choices">回答案</param>
        /// <param name="explanation">対応する説明文</param>
        public QuestionData(string question, List<string> choices, List<string> explanation)
        {
            this.question = question;
            this.choices = choices;
            this.explanation = explanation;
            // The right answer is the first choice as given, stored as a string before any
            // shuffle, so later reordering of the list does not change it. An empty choices list
            // throws here.
            rightAnswer = choices[0];
        }
    }
}
