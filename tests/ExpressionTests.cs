using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class ExpressionTests : IDisposable
    {
        public void Dispose()
        {
            TestWorld.CleanUp();
        }

        /// <summary>
        /// A script returns all its values; only strings are formatted, and only a first value of
        /// true counts as success.
        /// </summary>
        [Fact]
        public void AScriptReturnsItsValues()
        {
            TestCore.Started();
            TestWorld.Restart();
            ExpressionComponent.Evaluation evaluation = new ExpressionComponent { expression = "return 1 + 2, 'sum', true" }.EvaluateExpression(null, null);

            Assert.True(evaluation.isValid);
            Assert.False(evaluation.success);
            Assert.Equal(new object[] { 3.0, "sum\n", true }, evaluation.result);
            Assert.True(new ExpressionComponent { expression = "return true" }.EvaluateExpression(null, null).success);
        }

        /// <summary>
        /// An empty text takes the default value; a long one is cut to maxChars with the
        /// truncation mark; a split drops empty parts; every line ends with a newline.
        /// </summary>
        [Fact]
        public void TextsAreFormatted()
        {
            Assert.Equal("none\n", new ExpressionComponent { defaultValue = "none" }.ApplyFormatting(""));
            Assert.Equal("a\nb\n", new ExpressionComponent { regexSplit = "," }.ApplyFormatting("a,,b"));
            Assert.Equal("streak...\n", new ExpressionComponent { maxChars = 6 }.ApplyFormatting("streak of three"));
        }

        /// <summary>
        /// A script error is reported with its line, and with the script console on it shows there.
        /// </summary>
        [Fact]
        public void AScriptErrorGivesItsLineInTheConsole()
        {
            TestCore.Started();
            TestWorld.Restart();
            Ui.Run(() =>
            {
                ExpressionComponent.InitializeDebug();
                try
                {
                    ExpressionComponent.Evaluation evaluation = new ExpressionComponent { expression = "local a = 1\nreturn a.b" }.EvaluateExpression(null, null);

                    Assert.Contains("chunk.lua:(2,", evaluation.exception.Message);
                    Assert.Equal(new object[] { null }, evaluation.result);
                    Assert.Contains("Exception: chunk.lua:(2,", ExpressionComponent.debugConsole.textBox.Text);
                }
                finally
                {
                    ExpressionComponent.ShutdownDebug();
                }
            });
        }

        /// <summary>
        /// The menu's text, colour, font and image scripts run over the user's options when its
        /// panel is built for the overlay, and their values make the textures it gets.
        /// </summary>
        [Fact]
        public async Task DynamicScriptsMakeWhatTheOverlayGets()
        {
            Core core = await TestWorld.Start();
            using (StandInGame game = StandInGame.Start(core))
            {
                var menu = (MenuComponents)GlobalVariables.componentManager.GetComponent(TestPackages.TestMenu);
                game.Send("reset");
                string panel = game.WaitFor("panel 1 of menu " + menu.menuID + ": show");
                Assert.True(panel.Contains("textures 256x64 64x64"), panel);

                MenuElement.MenuItem title = menu.GetElementByName("title").content.Single();
                Assert.Equal("Sample #3\n", title.libraryItem.finishedEvaluation.result[0]);
                Assert.Equal(Color.Gold.ToArgb(), ((XmlColor)title.dynamicColor.expressions.finishedEvaluation.result[0]).ToColor().ToArgb());
                Assert.Equal(12f, ((XmlFont)title.dynamicFont.expressions.finishedEvaluation.result[0]).font.Size);
                Assert.Equal(64, ((Bitmap)((MenuWindow)menu.GetElementByName("logo")).dynamicImages.expressions.finishedEvaluation.result[0]).Width);
            }
        }
    }
}
