using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Goblin_Stomp.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartShowsTheLogoThenTheMenuOverItsBackground()
        {
            using (GameHost host = new GameHost())
            {
                Assert.Equal(1280, host.Get(() => host.Game.GraphicsDevice.Viewport.Width));
                Assert.IsType<LogoScreen>(host.Get(() => host.Top));
                Assert.True(host.Get(() => host.Manager.MMBackground.IsPlaying || host.Manager.MMBackground.IsStopped));

                host.WaitFor<MainMenuScreen>(10);
                Assert.IsType<BackgroundScreen>(host.Get(() => host.Manager.GetScreens()[0]));
            }
        }
    }
}
