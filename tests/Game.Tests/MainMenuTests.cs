using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void TitleMenuShowsItsButtonsAtTheStart()
        {
            using (var play = new Play().Scene("MainMenu", 120))
            {
                Assert.Empty(play.Errors);
                Assert.Equal("NEW GAME", play.Text("TitleScreenMenu/Menu/Buttons/Button1/Label"));
                Assert.Equal("OPTIONS", play.Text("TitleScreenMenu/Menu/Buttons/Button2/Label"));
            }
        }
    }
}
