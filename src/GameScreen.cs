using System;
using Microsoft.Xna.Framework;

namespace Goblin_Stomp
{
    /// <summary>
    /// A screen is a single layer with its own update and draw logic, stacked with others by the
    /// ScreenManager. It fades on when added and off when it exits, then removes itself.
    /// </summary>
    public abstract class GameScreen
    {
        bool otherScreenHasFocus;

        /// <summary>
        /// A popup does not cover the screens beneath it, so they keep being drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 1 is fully off, 0 is fully on.
        /// </summary>
        public float TransitionPosition { get; private set; } = 1;

        /// <summary>
        /// 255 when fully on, 0 when fully off.
        /// </summary>
        public int TransitionAlpha
        {
            get { return (int)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState { get; private set; } = ScreenState.TransitionOn;

        /// <summary>
        /// Set once the screen is going away for good; it removes itself when its transition is
        /// over.
        /// </summary>
        public bool IsExiting { get; internal set; }

        /// <summary>
        /// True when no other screen has focus and this one is on or coming on.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn ||
                        ScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player whose input the screen reads, or null to accept any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Moves the transition on, or off when covered or exiting. Runs whether or not the screen
        /// has focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenState = ScreenState.TransitionOff;
                else
                    ScreenState = ScreenState.Hidden;
            }
            else
            {
                if (UpdateTransition(gameTime, TransitionOnTime, -1))
                    ScreenState = ScreenState.TransitionOn;
                else
                    ScreenState = ScreenState.Active;
            }
        }

        /// <summary>
        /// Steps the transition position; returns false once it has reached its end.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) ||
                (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only called on the screen that has focus.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Stops the screen's own looping sounds when another screen takes over.
        /// </summary>
        public virtual void CutSounds() { }

        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, it transitions off
        /// first; with no off time it is removed at once.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }
    }
}
