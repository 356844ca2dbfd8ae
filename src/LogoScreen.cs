/*
 * Shows a logo image for a fixed time at start-up. Update adds each frame's elapsed seconds to
 * currenttime; once 3.5 seconds have passed, it exits and loads the background and main menu
 * screens. Draw fades the image with the screen's transition alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Goblin_Stomp
{
    class LogoScreen : GameScreen
    {
        private Texture2D LogoPic;
        ScreenManager screenmanager;

        bool takingoff=false;
        float waittime=3.5f;
        float currenttime=0;

        public LogoScreen(ScreenManager screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            screenmanager=screenManager;
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            LogoPic=content.Load<Texture2D>("ZALNEBEX Logo Screen");

            // Starts the menu music, held by the screen manager, so it is already playing when the
            // main menu loads; MainMenuScreen only starts it if it is not playing.
            screenmanager.MMBackground.Play();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if(IsActive)
            {
                float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
                currenttime+=elapsedTime;

                // takingoff makes the exit and load happen only once, even though time keeps
                // adding up on later frames.
                if(currenttime>=waittime && !takingoff)
                {
                    takingoff=true;
                    ExitScreen();
                    LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                }
                    
            }

        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Alpha follows TransitionAlpha, so the logo fades in and out over the 0.5 second
            // transitions.
            Color tintColor = new Color(255, 255, 255, TransitionAlpha);
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle viewrect = new Rectangle(0, 0, viewport.Width, viewport.Height);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            
            spriteBatch.Draw(LogoPic, viewrect, tintColor);
            
            spriteBatch.End();
        }
    }
}
