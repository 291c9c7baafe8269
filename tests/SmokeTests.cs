using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void SignsIn()
        {
            var game = Game.Start();
            Assert.True(NetworkManager.Instance.HasSession());
            Assert.Equal(500, GameManager.Instance.PlayerGolds);
            System.Console.WriteLine(game.Execute("show MainView"));
        }
    }
}
