using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// Base class for menus: up and down move the selection, select raises the entry's Selected
    /// event and cancel calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            // The list can be rebuilt shorter (the purchase entry drops out), so the selection is
            // kept inside it.
            if (selectedEntry >= menuEntries.Count)
                selectedEntry = menuEntries.Count - 1;

            // The selection wraps at both ends.
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler form of OnCancel, so an entry's Selected event can close the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Draws the title and the entries, the selected one marked with the moustache. They slide
        /// into place as the screen transitions on and out as it transitions off.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            Vector2 position = new Vector2(640, 250);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Draw(this, position, isSelected);

                if (isSelected)
                {
                    float halfWidth = font.MeasureString(menuEntries[i].Text).X / 2;
                    Texture2D moustache = ScreenManager.Moustache;
                    Vector2 origin = new Vector2(moustache.Width, moustache.Height / 2);

                    spriteBatch.Draw(moustache, new Vector2(position.X - halfWidth - 10, position.Y), null,
                                     new Color(255, 255, 255, TransitionAlpha), 0, origin, 1f, SpriteEffects.None, 0);
                }

                position.Y += menuEntries[i].GetHeight(this);
            }

            Vector2 titlePosition = new Vector2(640, 150);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(25, 14, 3, TransitionAlpha);

            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, 1.25f, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
