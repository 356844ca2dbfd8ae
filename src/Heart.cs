using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Goblin_Stomp
{
    /// <summary>
    /// The heart pickup. One floats over the street each time the kills reach a further hundred,
    /// high enough that the avatar must jump for it; taking it takes one bite back.
    /// </summary>
    public class Heart
    {
        public Vector2 screenPos;       //the point on the street the heart floats over
        public float height;            //how far above that point it floats
        public bool Out;                //is a heart waiting to be taken?
        int LastHundred;                //the last hundred of kills seen
        Rectangle WanderArea;
        Random HeartRand;
        Texture2D HeartTexture;
        SoundBank soundBank;

        public Heart(ref Random RandGen, Rectangle WanderArea)
        {
            HeartRand = RandGen;
            this.WanderArea = WanderArea;
            Out = false;
            LastHundred = 0;
        }

        public void Load(ContentManager content, SoundBank MainSoundBank)
        {
            HeartTexture = content.Load<Texture2D>("Heart");
            soundBank = MainSoundBank;
        }

        /// <summary>
        /// Bites is shared with the goblins and the screen, so a pickup lowers the one count they
        /// all read.
        /// </summary>
        public void UpdateFrame(int Kills, Vector2 AvatarPos, Vector2 JumpHeight, ref int[] Bites, int Tallness)
        {
            // A hundred reached while a heart is still out brings no second one.
            if (Kills / 100 > LastHundred)
            {
                LastHundred = Kills / 100;
                if (!Out)
                {
                    screenPos = new Vector2((float)(HeartRand.NextDouble() * WanderArea.Width + WanderArea.Left),
                                            (float)(HeartRand.NextDouble() * WanderArea.Height + WanderArea.Top));
                    height = Tallness + 50;
                    Out = true;
                }
            }

            // The feet must stand near the point and the top of the head must reach the heart.
            if (Out && Math.Abs(AvatarPos.X - screenPos.X) <= 40 && Math.Abs(AvatarPos.Y - screenPos.Y) <= 30
                && JumpHeight.Y + Tallness >= height)
            {
                Out = false;
                if (Bites[0] > 0)
                    Bites[0]--;
                soundBank.PlayCue("Heart");
            }
        }

        public void DrawFrame(SpriteBatch batch)
        {
            if (Out)
            {
                Vector2 origin = new Vector2(HeartTexture.Width / 2, HeartTexture.Height / 2);
                batch.Draw(HeartTexture, new Vector2(screenPos.X, screenPos.Y - height), null, Color.White, 0f,
                    origin, 1f, SpriteEffects.None, screenPos.Y / 1080f);
            }
        }
    }
}
