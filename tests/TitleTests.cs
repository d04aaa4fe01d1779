using TELRIRIX.ProgLink.Common;
using UnityEngine;
using Xunit;

namespace ProgLink.Tests
{
    public class TitleTests : GameTest
    {
        [Fact]
        public void T1_TermsShowOnFirstStartAndAgreeingStoresTheirDate()
        {
            Start("Title");
            Assert.Contains("プログリンク利用規約", Find("TextTOS").GetComponent<UnityEngine.UI.Text>().text);

            // New Game stays gated while the terms are not agreed to.
            Do("click DisagreeButton", "wait 1", "click NewGameButton");
            Assert.True(Find("CanvasTOS").activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("DateTOS", 0));

            Do("click AgreeButton", "wait 1");
            Assert.Equal(ConfigManager.DateTOS, PlayerPrefs.GetInt("DateTOS", 0));
            Assert.True(Find("CanvasNameEntry").activeSelf);
        }
    }
}
