/*
 * Shows the ten-row high score table as a popup. It either lets the player type a name for a new
 * qualifying score, or, when opened with a negative kill count, offers to reset or clear the
 * table. Update drives a per-frame sequence once the transition is complete: load scores from the
 * storage device, decide whether the kills earn a place, fill the 15-character name buffer, and
 * save when a save has been requested. Loading and saving share one device-selection flow that
 * polls the Guide's asynchronous selector across frames. Any storage failure falls back to the
 * built-in default table, and NoDevice stays set from then on. Draw picks what to show from the
 * same flags: a loading message, the plain table, or the table with a gap and the editable name
 * row.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace Goblin_Stomp
{
    class HighScoreScreen : GameScreen
    {
      /// <summary>
      /// Set when the storage selector is shown and cleared when its result is ended, so the
      /// per-frame load or save calls poll the same request instead of opening a new selector each
      /// frame.
      /// </summary>
      bool GettingDevice;
      bool HSDataLoaded;
      /// <summary>
      /// These three flags advance in order: NeedsEntry says the kills rank, NeedsEntryChecked
      /// stops the ranking test from running again, and EntryInitiated marks the name buffer as
      /// filled, so input is not read into it before then.
      /// </summary>
      bool NeedsEntry;
      bool NeedsEntryChecked;
      bool EntryInitiated;
      /// <summary>
      /// Latches true once no usable device is found; load and save then only rebuild the default
      /// table, and the reset and clear prompts and their buttons are no longer offered.
      /// </summary>
      bool NoDevice;
      /// <summary>
      /// Set by reset, clear and accepted entries; Update calls SaveHighScores on every active
      /// frame while it stays true, including frames spent waiting on the selector. It is cleared
      /// on a successful write or on any storage failure.
      /// </summary>
      bool SaveReqested;
      /// <summary>
      /// Holds exactly 15 editable slots while a name is entered; AcceptEntry shrinks it when it
      /// trims trailing spaces.
      /// </summary>
      char[] EntryName;

        /// <summary>
        /// Handle of the pending storage selector request, or null when none is outstanding.
        /// </summary>
        private IAsyncResult result;
        private StorageContainer HSContainer;
        private string HSFilename = "HighScores.hsf";
        private HighScoreData HSData;
        private Texture2D Scroll;
        private SignedInGamer controllingGamer;

      /// <summary>
      /// A negative value means view-only mode: no ranking check, and reset and clear are available
      /// instead of name entry.
      /// </summary>
      int PlayerKills;
      /// <summary>
      /// Table row (0 to 9) that the new score takes, as set by CheckNeedsEntry.
      /// </summary>
      int NewSpotIndex;
      /// <summary>
      /// Cursor slot in EntryName, kept in 0 to 14 by wrapping in EntryUpdate.
      /// </summary>
      int EntryCharIndex;
      string PlayerName;

        public HighScoreScreen(ref StorageDevice device, int kills, Texture2D Background)
        {
            // Viewing the table from a menu (negative kills) uses quick 0.2 second fades; arriving
            // with a score uses a slower one-second fade-in.
            if (kills < 0)
            {
                TransitionOnTime = TimeSpan.FromSeconds(0.2);
                TransitionOffTime = TimeSpan.FromSeconds(0.2);
            }
            else
            {
                TransitionOnTime = TimeSpan.FromSeconds(1.0);
                TransitionOffTime = TimeSpan.FromSeconds(0.5);
            }

            this.IsPopup = true;
            this.Scroll = Background;
            this.HSDataLoaded = false;
            this.NeedsEntry = false;
            this.NeedsEntryChecked = false;
            this.EntryInitiated = false;
            this.NoDevice = false;
            this.GettingDevice = false;
            this.SaveReqested = false;

            this.PlayerKills = kills;
            // Placeholder buffer; Update replaces it with the padded player name before entry
            // begins.
            this.EntryName = new char[15];
        }

        public override void HandleInput(InputState input)
        {
          PlayerIndex player;

          //Cancel unless a name entry is open
          if (input.IsMenuCancel(ControllingPlayer, out player) && !NeedsEntry)
          {
            // Cancel is ignored while NeedsEntry is true, so a qualifying player leaves only by
            // accepting a name.
            OnCancel(player);
          }

          //Inkoke and update entry area if entry is open
          if (EntryInitiated && NeedsEntry)
          {
            // Requires EntryInitiated so that input never edits the buffer before Update has
            // filled and padded it.
            EntryUpdate(input);
          }

          //reset or clear scores when viewing without a score, not in Trial Mode and with a device
          if (PlayerKills < 0 && !Guide.IsTrialMode && !NoDevice)
          {
            // Only in view-only mode; during name entry the same clear and accept buttons edit the
            // name instead. Each button opens a confirmation box, and the table changes only in
            // the Accepted handler.
            if (input.IsEntryClear(ControllingPlayer.Value)) //reset if X is pressed
            {
              MessageBoxScreen HSClearSceDoUQuittedMe = new MessageBoxScreen("Are you sure you want to \nreset to default high scores?");
              HSClearSceDoUQuittedMe.Accepted += ResetHighScores;
              ScreenManager.AddScreen(HSClearSceDoUQuittedMe, player);
            }
            if (input.IsEntryAccept(ControllingPlayer.Value)) //CLEAR THEM ALL!
            {
              MessageBoxScreen HSClearSceDoUQuittedMe = new MessageBoxScreen("Are you sure you want \nto clear high scores?");
              HSClearSceDoUQuittedMe.Accepted += ClearHighScores;
              ScreenManager.AddScreen(HSClearSceDoUQuittedMe, player);
            }


          }

        }


        /// <summary>
        /// Closes the high score screen.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
          // ExitScreen starts the transition off rather than removing the screen immediately.
          ExitScreen();
        }


        /// <summary>
        /// Event handler that closes the high score screen.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
          OnCancel(e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
          // Runs first so IsActive and TransitionAlpha reflect this frame before the checks below
          // rely on them.
          base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

          //if the screen is active and the transition is over and HSData has not been loaded, load it.
          if (IsActive && TransitionAlpha == 255 && !HSDataLoaded)
          {
            // Called on every fully visible frame until HSDataLoaded is set, because choosing a
            // device can take several frames of polling.
            LoadHighScores();
          }

          if (IsActive && TransitionAlpha == 255 && HSDataLoaded && !NeedsEntryChecked && PlayerKills >= 0)
          {
            // Runs once per screen, and only when a score was passed in; in trial mode the result
            // is overridden so no name can be entered or saved.
            CheckNeedsEntry();

            if (Guide.IsTrialMode)
            {
              NeedsEntry = false;
            }

            NeedsEntryChecked = true;


          }

          if (IsActive && TransitionAlpha == 255 && NeedsEntry && !EntryInitiated)
          {
            // Seeds the name from the controlling player's gamertag, or from a fixed fallback name
            // when that player is not signed in.
            controllingGamer = Gamer.SignedInGamers[ControllingPlayer.Value];

            if (controllingGamer != null)
            {
              PlayerName = controllingGamer.Gamertag;
            }
            else
            {
              PlayerName = "Chap Scaliwag";
            }

            // ToCharArray replaces the 15-slot buffer with one sized to the name.
            EntryName = PlayerName.ToCharArray();
            EntryCharIndex = 0;
         
            // Names shorter than 15 are padded with spaces to the fixed 15 slots that the cursor
            // and AcceptEntry index into. Every name is then uppercased to the characters that the
            // entry steps through.
            if (EntryName.Length < 15)
            {
              int GoldfishPoo = EntryName.Length;
              Array.Resize(ref EntryName, 15);

              for (int j = GoldfishPoo; j < 15; j++)
              {
                EntryName[j] = ' ';
              }
            }

            for (int i = 0; i < 15; i++)
            {
              EntryName[i] = Char.ToUpper(EntryName[i]);
            }


            EntryInitiated = true;
          }

          if (IsActive && TransitionAlpha == 255 && SaveReqested)
          {
            // Stays on every frame while the request is pending. Because a confirmation box takes
            // focus, IsActive makes a reset or clear save wait until that box closes.
            SaveHighScores();
          }


        }

        public override void Draw(GameTime gameTime)
        {
          base.Draw(gameTime);

          SpriteBatch batch = ScreenManager.SpriteBatch;
          // White tint whose alpha follows the transition, so the scroll fades in and out with the
          // screen.
          Color FadeTrans = new Color(255, 255, 255, TransitionAlpha);

          // Dims the screens underneath to two thirds of the current transition alpha.
          ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

          batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

          // Drawn at x 620 with its origin at x 620 and a horizontal scale of 1.15, so the texture
          // widens evenly around that line.
          batch.Draw(Scroll, new Vector2(620, 0), null, FadeTrans, 0, new Vector2(620, 0), new Vector2(1.15f, 1), SpriteEffects.None, 1);


          // With a score, the table shows either the entry layout or the table plus the score or a
          // trial notice. Without one, it shows the table plus the reset buttons only when a
          // device exists. Until loading finishes, only a loading message appears.
          if (HSDataLoaded == true && PlayerKills >= 0)
          {
            if (NeedsEntry == false)
            {
              DrawCurrentHS(batch);
              if (Guide.IsTrialMode)
              {
                DrawTrial(batch);
              }
              else
              {
                DrawYouatBottom(batch);
              }
            }
            else
            {
              DrawOthersforEntry(batch);
              DrawEntry(batch);
            }
          }
          else if (HSDataLoaded == true)
          {
            if (Guide.IsTrialMode)
            {
              DrawCurrentHS(batch);
              DrawTrial(batch);
            }
            else
            {
              DrawCurrentHS(batch);
              if (NoDevice == false)
              {
                DrawResetButtons(batch);
              }                            
            }
          }
          else
          {
            batch.DrawString(ScreenManager.Font, "Loading...", new Vector2(550, 300), new Color(0, 0, 0, TransitionAlpha));
          }

          batch.End();
        }

        

        //Method to erase and create blank high score data with defaults
        public void CreateDefault()
        {
            // Rows are filled in descending score order, which CheckNeedsEntry relies on when it
            // takes the first lower score as the new rank.
            HSData = new HighScoreData(10);

            HSData.PlayerName[0] = "OLD TROLL KING";
            HSData.Level[0] = 1;
            HSData.Score[0] = 4761;

            HSData.PlayerName[1] = "QRT";
            HSData.Level[1] = 1;
            HSData.Score[1] = 1225;

            HSData.PlayerName[2] = "COUSIN FIZZ";
            HSData.Level[2] = 1;
            HSData.Score[2] = 1025;

            HSData.PlayerName[3] = "POOKIE";
            HSData.Level[3] = 1;
            HSData.Score[3] = 920;

            HSData.PlayerName[4] = "DOOGYMUFF";
            HSData.Level[4] = 1;
            HSData.Score[4] = 517;

            HSData.PlayerName[5] = "KOOZYBEAR";
            HSData.Level[5] = 1;
            HSData.Score[5] = 319;

            HSData.PlayerName[6] = "MDDYBTS";
            HSData.Level[6] = 1;
            HSData.Score[6] = 317;

            HSData.PlayerName[7] = "STINKERBELLE";
            HSData.Level[7] = 1;
            HSData.Score[7] = 122;

            HSData.PlayerName[8] = "PIPSQUEAK";
            HSData.Level[8] = 1;
            HSData.Score[8] = 61;

            HSData.PlayerName[9] = "WUV";
            HSData.Level[9] = 1;
            HSData.Score[9] = 13;
        }

        //Method to erase and create completely blank high scores.
        public void CreateBlank()
        {
            // Every row is set to 0 points, so any positive kill count ranks first after a clear.
            HSData = new HighScoreData(10);

            for (int i = 0; i < HSData.Count; i++)
            {
              HSData.PlayerName[i] = "NOBODY";
              HSData.Score[i] = 0;
              HSData.Level[i] = 1;
            }
        }

        //method to load high score data
        public void LoadHighScores()
        {
          // Taken when no connected device exists yet and none has been ruled out; otherwise the
          // else branch either reads the file or, with NoDevice set, builds defaults.
          if ((!CheckDevice() && !NoDevice))//disconnected and doesn't know it.
          {
            if (!Guide.IsVisible && !GettingDevice)
            {
              //ask the guide for a storage device
              result = Guide.BeginShowStorageDeviceSelector(65536, 0, null, null);
              // The selector is requested only when the Guide is not already open and no request
              // is pending; later frames reach the polling block below.
              GettingDevice = true; //this will be set to false once the device is chosen
            }

            if (result != null)
            {
              if (result.IsCompleted == true)
              {
                //this device is chosen
                ScreenManager.Device = Guide.EndShowStorageDeviceSelector(result);
                // After EndShowStorageDeviceSelector stores the chosen device, the next call finds
                // CheckDevice true and takes the file branch.
                GettingDevice = false; //we are no longer waiting on the guide to choose the region.
                result = null; //so now we need to recreate the 'result'

                if (!CheckDevice())
                {
                  //no device was chosen, use defaults
                  CreateDefault();
                  // A cancelled or disconnected choice ends loading with the default table and
                  // rules out both name entry and further device requests.
                  HSDataLoaded = true;
                  NeedsEntry = false;
                  NeedsEntryChecked = true;
                  NoDevice = true;
                }                
              }
            }
          }
          else//OR is possibley connected!!!!!
          {
            if (NoDevice == false)//IF No Device is flase AND the Device has been chosen
            {
              //open the container, get our files going, etc from the valid device.
              try
              {
                // Opens the container named "High Scores" on the chosen device; the score file
                // lives at HSFilename inside that container's path.
                HSContainer = ScreenManager.Device.OpenContainer("High Scores");
                string filename = Path.Combine(HSContainer.Path, HSFilename);

                if (!File.Exists(filename)) //if the Score data doesn't exist, make some defaults.
                {
                  CreateDefault();

                  //Save Default
                  using (FileStream fileStream = File.Open(filename, FileMode.Create))
                  {
                    // A missing file is created from the default table so later loads and saves
                    // find it.
                    fileStream.SetLength(0);
                    try
                    {
                      XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                      serializer.Serialize(fileStream, HSData);
                    }
                    finally
                    {
                      fileStream.Close();
                    }
                  }
                }
                else
                {
                  //Load Existing
                  using (FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read))
                  {
                    // Deserializes the whole table; the XmlSerializer is rebuilt on each load and
                    // save.
                    try
                    {
                      XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                      HSData = (HighScoreData)serializer.Deserialize(fileStream);
                    }
                    finally
                    {
                      fileStream.Close();
                    }
                  }
                }

                // Set only after the read or write above finishes without an exception.
                HSDataLoaded = true;
              }
              catch (StorageDeviceNotConnectedException)
              {
                // Either exception leaves the default table in place and skips name entry, but
                // unlike the selector path it does not set NoDevice, so a later save still tries
                // the device.
                CreateDefault();
                HSDataLoaded = true;
                NeedsEntry = false;
                NeedsEntryChecked = true;
              }
              catch (InvalidOperationException) //in an invalid state.....
              {
                CreateDefault();
                HSDataLoaded = true;
                NeedsEntry = false;
                NeedsEntryChecked = true;
              }
              finally
              {
                // The container is closed on the error paths too.
                if (HSContainer != null)
                  HSContainer.Dispose();
              }
            }
            else //no device available, use defaults
            {
              // Reached once NoDevice is set; the stored file is never read again for this screen.
              CreateDefault();
              HSDataLoaded = true;
              NeedsEntry = false;
              NeedsEntryChecked = true;
            }

          }
        }

        //method to write/save high score data
        public void SaveHighScores()
        {
          // Uses the same per-frame selector flow as LoadHighScores; SaveReqested stays true while
          // the selector is pending, so Update keeps calling in to poll it.
          if (!NoDevice && !CheckDevice())
          {
            if (!Guide.IsVisible && !GettingDevice)
            {
              //ask the guide for a storage device
              result = Guide.BeginShowStorageDeviceSelector(65536, 0, null, null);
              GettingDevice = true; //this will be set to false once the device is chosen
            }

            if (result != null)
            {
              if (result.IsCompleted == true)
              {
                //this device is chosen
                ScreenManager.Device = Guide.EndShowStorageDeviceSelector(result);
                GettingDevice = false; //we are no longer waiting on the guide to choose the region.
                result = null; //so now we need to recreate the 'result'

                if (!CheckDevice())
                {
                  //no device was chosen, use defaults
                  CreateDefault();
                  HSDataLoaded = true;
                  NeedsEntry = false;
                  NeedsEntryChecked = true;
                  NoDevice = true;
                }
              }
            }
          }
          else//OR is possibley connected!!!!!
          {
            if (NoDevice == false)//IF No Device is flase AND the Device has been chosen
            {
              //open the container, get our files going, etc from the valid device.
              try
              {
                HSContainer = ScreenManager.Device.OpenContainer("High Scores");
                string filename = Path.Combine(HSContainer.Path, HSFilename);

                //Save Existing
                using (FileStream fileStream = File.Open(filename, FileMode.OpenOrCreate))
                {
                  // OpenOrCreate alone would leave the tail of a longer old file after shorter
                  // XML, so the length is reset to 0 before writing.
                  fileStream.SetLength(0);
                  try
                  {
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                    serializer.Serialize(fileStream, HSData);
                  }
                  finally
                  {
                    fileStream.Close();
                  }
                }

                // Clearing the request stops Update from writing again on later frames.
                SaveReqested = false;
              }
              catch (StorageDeviceNotConnectedException)
              {
                // A failed save replaces the in-memory table with the defaults and sets NoDevice,
                // so nothing further is written for this screen.
                CreateDefault();
                HSDataLoaded = true;
                NeedsEntry = false;
                NeedsEntryChecked = true;
                NoDevice = true;
                SaveReqested = false;
              }
              catch (InvalidOperationException) //in an invalid state.....
              {
                CreateDefault();
                HSDataLoaded = true;
                NeedsEntry = false;
                NeedsEntryChecked = true;
                NoDevice = true;
                SaveReqested = false;
              }
              finally
              {
                // The container is closed on the error paths too.
                if (HSContainer != null)
                  HSContainer.Dispose();
              }
            }
            else //no device available, use defaults
            {
              CreateDefault();
              HSDataLoaded = true;
              NeedsEntry = false;
              NeedsEntryChecked = true;
              NoDevice = true;
              SaveReqested = false;
            }

          }
        }

      private void ResetHighScores(object sender, PlayerIndexEventArgs e)
        {
          // Runs from the confirmation box; the new table is shown at once and written by the next
          // active Update.
          CreateDefault();
          SaveReqested = true;
        }

      private void ClearHighScores(object sender, PlayerIndexEventArgs e)
        {
          CreateBlank();
          SaveReqested = true;
        }

      public void AcceptEntry()
      {
        // Entered stays null when every slot is a space, which selects the fallback name below.
        String Entered = null;
        bool lastCheck = false;
        // Scans backwards and truncates at each trailing space until the first non-space
        // character. For example, "BOB" plus twelve spaces is resized step by step down to length
        // 3.
        for (int i = 14; i >= 0 && lastCheck == false; i--) //find the last character to remove spaces.
        {
          if (EntryName[i] == ' ')
          {
            Array.Resize(ref EntryName, i);
          }
          else
          {
            lastCheck = true;
          }
        }

        for (int i = 0; i < EntryName.Length; i++)
        {
          Entered = Entered + EntryName[i];
        }

        if (Entered == null)
        {
          Entered = "CHAP SCALIWAG";
        }

        //re-arrange high scores.

        for (int i = 9; i > NewSpotIndex; i--)
        {
          // Moves rows NewSpotIndex to 8 down one place, overwriting row 9, so the lowest old
          // score drops off. For example, with NewSpotIndex 3, row 8 goes to 9 and so on until row
          // 3 goes to 4.
          HSData.PlayerName[i] = HSData.PlayerName[i - 1];
          HSData.Score[i] = HSData.Score[i - 1];
        }

        HSData.PlayerName[NewSpotIndex] = Entered;
        HSData.Score[NewSpotIndex] = PlayerKills;

        // The save happens on the next active Update; clearing NeedsEntry switches Draw back to
        // the normal table and allows cancel again.
        SaveReqested = true;
        
        NeedsEntry = false;
      }




      private bool CheckDevice()
      {
        // True only when a device has been chosen and is still connected; a null device counts as
        // not connected.
        if (ScreenManager.Device == null)
        {
          return false;
        }
        else
        {
          if (ScreenManager.Device.IsConnected)
          {
            return true;
          }
          else
          {
            return false;
          }
        }
      }


      public void DrawCurrentHS(SpriteBatch batch)
      {
        // The title is centred on x 620 by using half its measured size as the origin.
        Vector2 originscale = new Vector2((ScreenManager.Font.MeasureString("Fantastic Stompers").X / 2), (ScreenManager.Font.MeasureString("Fantastic Stompers").Y / 2));
        batch.DrawString(ScreenManager.Font, "Fantastic Stompers", new Vector2(620, 110), new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1.15f, SpriteEffects.None, 0.25f);

        Vector2 place = new Vector2(620, 160);

        for (int i = 0; i < HSData.Count; i++)
        {
          // Dot leaders fill a 580-pixel row: with a 200-pixel name, a 60-pixel score and 10-pixel
          // dots, (580 − 200 − 60) / 10 gives 32 dots. A negative length gives no dots.
          int length = 580 - (int)ScreenManager.plainfont.MeasureString(HSData.PlayerName[i]).X - (int)ScreenManager.plainfont.MeasureString(HSData.Score[i].ToString()).X;
          int numberofDots = (int)(length / ScreenManager.plainfont.MeasureString(".").X);

          string stringitem = (i + 1).ToString() + ". ";

          stringitem = stringitem + HSData.PlayerName[i];
          for (int j = 0; j < numberofDots; j++)
          {
            stringitem = stringitem + ".";
          }

          stringitem = stringitem + HSData.Score[i].ToString();

          originscale = new Vector2((ScreenManager.plainfont.MeasureString(stringitem).X / 2), (ScreenManager.plainfont.MeasureString(stringitem).Y / 2));
          batch.DrawString(ScreenManager.plainfont, stringitem, place, new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1f, SpriteEffects.None, 0.25f);

          // Each row is centred on x 620 and moves down by its own measured height, starting at y
          // 160.
          place.Y = place.Y + ScreenManager.plainfont.MeasureString(stringitem).Y;
        }

        batch.Draw(ScreenManager.HSExitButton, new Vector2(30, 500), new Color(0,0,0,TransitionAlpha));
        


      }

      public void DrawYouatBottom(SpriteBatch batch)
      {
        Vector2 originscale = new Vector2((ScreenManager.plainfont.MeasureString("Your Score:").X / 2), (ScreenManager.plainfont.MeasureString("Your Score:").Y / 2));
        batch.DrawString(ScreenManager.plainfont, "Your Score:", new Vector2(620, 580), new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1.15f, SpriteEffects.None, 0.25f);

        string YourScore = PlayerKills.ToString();
        originscale = new Vector2((ScreenManager.plainfont.MeasureString(YourScore).X / 2), (ScreenManager.plainfont.MeasureString(YourScore).Y / 2));
        batch.DrawString(ScreenManager.plainfont, YourScore, new Vector2(620, 615), new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1f, SpriteEffects.None, 0.25f);
      }

      public void DrawTrial(SpriteBatch batch)
      {
        string TrialMode = "Buy the Full Version to save High Scores";

        Vector2 originscale = new Vector2((ScreenManager.plainfont.MeasureString(TrialMode).X / 2), (ScreenManager.plainfont.MeasureString(TrialMode).Y / 2));
        batch.DrawString(ScreenManager.plainfont, TrialMode, new Vector2(620, 582), new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1.05f, SpriteEffects.None, 0.25f);
      }

      public void DrawResetButtons(SpriteBatch batch)
      {
        batch.Draw(ScreenManager.HSResetButtons, new Vector2(-20, 500), new Color(0, 0, 0, TransitionAlpha));
      }
      #region Entry Area


      public void DrawOthersforEntry(SpriteBatch batch)
      {
        // Lays out the table as it will look after AcceptEntry. Rows above NewSpotIndex keep their
        // place, the new row is left blank for DrawEntry, and rows below show the previous row's
        // data with their new rank.
        Vector2 originscale = new Vector2((ScreenManager.Font.MeasureString("Fantastic Stompers").X / 2), (ScreenManager.Font.MeasureString("Fantastic Stompers").Y / 2));
        batch.DrawString(ScreenManager.Font, "Fantastic Stompers", new Vector2(620, 110), new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1.15f, SpriteEffects.None, 0.25f);

        Vector2 place = new Vector2(620, 160);

        for (int i = 0; i < HSData.Count; i++)
        {
          if (i < NewSpotIndex)
          {
          int length = 580 - (int)ScreenManager.plainfont.MeasureString(HSData.PlayerName[i]).X - (int)ScreenManager.plainfont.MeasureString(HSData.Score[i].ToString()).X;
          int numberofDots = (int)(length / ScreenManager.plainfont.MeasureString(".").X);

          string stringitem = (i + 1).ToString() + ". ";

          stringitem = stringitem + HSData.PlayerName[i];
          for (int j = 0; j < numberofDots; j++)
          {
            stringitem = stringitem + ".";
          }

          stringitem = stringitem + HSData.Score[i].ToString();

          originscale = new Vector2((ScreenManager.plainfont.MeasureString(stringitem).X / 2), (ScreenManager.plainfont.MeasureString(stringitem).Y / 2));
          batch.DrawString(ScreenManager.plainfont, stringitem, place, new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1f, SpriteEffects.None, 0.25f);

          place.Y = place.Y + ScreenManager.plainfont.MeasureString(stringitem).Y;
          }
          else if (i == NewSpotIndex)
          {
            // The blank slot is two text lines tall to leave space for the selection arrows above
            // and below the name.
            place.Y = place.Y + ScreenManager.plainfont.MeasureString("poop!").Y*2;
          }
          else
          {
            // Reads row i−1, so the old row 9 is never drawn, matching the row that AcceptEntry
            // discards.
            int length = 580 - (int)ScreenManager.plainfont.MeasureString(HSData.PlayerName[i-1]).X - (int)ScreenManager.plainfont.MeasureString(HSData.Score[i-1].ToString()).X;
            int numberofDots = (int)(length / ScreenManager.plainfont.MeasureString(".").X);

            string stringitem = (i + 1).ToString() + ". ";

            stringitem = stringitem + HSData.PlayerName[i-1];
            for (int j = 0; j < numberofDots; j++)
            {
              stringitem = stringitem + ".";
            }

            stringitem = stringitem + HSData.Score[i-1].ToString();

            originscale = new Vector2((ScreenManager.plainfont.MeasureString(stringitem).X / 2), (ScreenManager.plainfont.MeasureString(stringitem).Y / 2));
            batch.DrawString(ScreenManager.plainfont, stringitem, place, new Color(0, 0, 0, TransitionAlpha), 0, originscale, 1f, SpriteEffects.None, 0.25f);

            place.Y = place.Y + ScreenManager.plainfont.MeasureString(stringitem).Y;
          }
        }

      }

        public void DrawEntry(SpriteBatch batch)
        {
          // Places the name left-aligned at x 335 on the row for NewSpotIndex, using the font's
          // line height from a sample string as the row step.
          Vector2 place = new Vector2(335, 160 + NewSpotIndex * ScreenManager.plainfont.MeasureString("cock!").Y);
          string stringitem = null;
          for (int i = 0; i < EntryName.Length; i++)
          {
            stringitem = stringitem + EntryName[i];
          }

          batch.DrawString(ScreenManager.plainfont, stringitem, place, new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero, 1f, SpriteEffects.None, 0.25f);

            stringitem = null;
            for (int i = 0; i <= EntryCharIndex; i++)
            {
              stringitem = stringitem + EntryName[i];
            }

            // Measures the text up to and including the cursor character and then subtracts half
            // that character's width, which gives the x centre of the selected character.
            place.X = 335 + ScreenManager.plainfont.MeasureString(stringitem).X*1 - ScreenManager.plainfont.MeasureString(EntryName[EntryCharIndex] + "").X * 1 / 2;

            // One arrow sits above the character, with its origin at its bottom centre; a
            // vertically flipped copy sits one line height lower, less 4 pixels, below it.
            batch.Draw(ScreenManager.SelectionArrow, place, null, new Color(0, 0, 0, TransitionAlpha), 0, new Vector2(15, 15), 1, SpriteEffects.None, 0.25f);//VERTICAL
            place.Y = place.Y + ((ScreenManager.plainfont.MeasureString("Eat Butt!").Y * 1) - 4);
            batch.Draw(ScreenManager.SelectionArrow, place, null, new Color(0, 0, 0, TransitionAlpha), 0, new Vector2(15, 0), 1, SpriteEffects.FlipVertically, 0.25f);


          // The rank number sits at x 285, left of the name.
          Vector2 place2 = new Vector2(285, 160 + NewSpotIndex * ScreenManager.plainfont.MeasureString("cock!").Y);
          batch.DrawString(ScreenManager.plainfont, (NewSpotIndex+1).ToString() + ".", place2, new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero, 1f, SpriteEffects.None, 0.25f);

          Vector2 place3 = new Vector2(955, 160 + NewSpotIndex * ScreenManager.plainfont.MeasureString("cock!").Y);
          // Using the score's full width as the origin right-aligns the kill count at x 955.
          Vector2 pface = new Vector2(ScreenManager.plainfont.MeasureString(PlayerKills.ToString()).X, 0);
          batch.DrawString(ScreenManager.plainfont, PlayerKills.ToString(), place3, new Color(0, 0, 0, TransitionAlpha), 0, pface, 1f, SpriteEffects.None, 0.25f);

          batch.Draw(ScreenManager.EntryButtons, new Vector2(0,510), new Color(0,0,0,TransitionAlpha));
        }




        /// <summary>
        /// Checks to see if the list of positions and names are gucci for entry.
        /// </summary>
        public void CheckNeedsEntry()
        {
          // Scans from the top and stops at the first row whose score is strictly lower than the
          // kills. For example, with 1025 at row 2 and 920 at row 3, 1000 kills gives NewSpotIndex
          // 3, while a tie with a row does not take that place.
          NeedsEntry = false; //initialize
          for(int i = 0; i < HSData.Count; i++)
          {
            if (PlayerKills > HSData.Score[i])
            {
              NeedsEntry = true;
              NewSpotIndex = i;

              return;
            }
           

          }
        }


        /// <summary>
        /// Handles input for the entry
        /// </summary>
        /// <param name="input"></param>
        private void EntryUpdate(InputState input)
        {
          // Left and right wrap the cursor across slots 0 to 14. Up and down step the character
          // code by one and then pass it through the skip tables, so only the allowed characters
          // are reachable.
          int carbon;

          if (input.IsEntryLeft(ControllingPlayer.Value)) //LEFT
          {
            EntryCharIndex--;
            if(EntryCharIndex < 0)
            {
              EntryCharIndex = 14;
            }
          }
          if (input.IsEntryRight(ControllingPlayer.Value))//RIGHT
          {
            EntryCharIndex++;
            if(EntryCharIndex > 14)
            {
              EntryCharIndex = 0;
            }
          }
          if (input.IsMenuUp(ControllingPlayer.Value))//UP
          {
            carbon = EntryName[EntryCharIndex] + 1;
            carbon = CharGoingUpCheck(carbon);

            EntryName[EntryCharIndex] = (char)carbon; 
          }
          if (input.IsMenuDown(ControllingPlayer.Value))//DOWN
          {
            carbon = EntryName[EntryCharIndex] - 1;
            carbon = CharGoingDownCheck(carbon);
            EntryName[EntryCharIndex] = (char)carbon;
          }
          if (input.IsEntryClear(ControllingPlayer.Value))//CLEAR
          {
            // Blanks every slot and returns the cursor to the first slot, without leaving entry.
            for (int i = 0; i < EntryName.Length; i++)
            {
              EntryName[i] = ' ';
            }
            EntryCharIndex = 0;
          }
          if (input.IsEntryAccept(ControllingPlayer.Value))//right trig or enter
          {
            AcceptEntry();
         }

        }

        #region behold, THE BUTTCRACK

        /// <summary>
        /// Going up, the cycle is space, !, ?, ., ', 0 to 9, A to Z, then back to space. For
        /// example, '9' (57) plus one is 58, which maps to 65 'A', and 'Z' (90) plus one is 91,
        /// which maps to 32, a space.
        /// </summary>
        private int CharGoingUpCheck(int charnum)
        {
          //34 " ---> 63 ?
          // 64 @ -->46 .
          // 47 / -->39 '
          // 40 ( -->48 0
          //58 :  --> 65 A
          //91 [ --> 32 ' ' (blank space)

          if (charnum == 34)
          {
            return 63;
          }

          if (charnum == 64)
          {
            return 46;
          }

          if (charnum == 47)
          {
            return 39;
          }

          if (charnum == 40)
          {
            return 48;
          }

          if (charnum == 58)
          {
            return 65;
          }

          if (charnum == 91)
          {
            return 32;
          }


          

          return charnum;
        }

        /// <summary>
        /// This is the reverse of CharGoingUpCheck's cycle. For example, a space (32) minus one is
        /// 31, which maps to 90 'Z', and '0' (48) minus one is 47, which maps to 39 '.
        /// </summary>
        private int CharGoingDownCheck(int charnum)
        {
          //31  ------>90 Z
          // 64 @ -->57 9
          // 47 / -->39 '
          // 38 & -->46 .
          // 45 - -->63 ?
          // 62 > --> 33 !
          if (charnum == 31)
          {
            return 90;
          }

          if (charnum == 64)
          {
            return 57;
          }

          if (charnum == 47)
          {
            return 39;
          }

          if (charnum == 38)
          {
            return 46;
          }

          if (charnum == 45)
          {
            return 63;
          }

          if (charnum == 62)
          {
            return 33;
          }

          return charnum;
        }
        #endregion

      #endregion

    }
}
