/*
 * Keeps a fixed list of twelve achievements and shows one as a timed on-screen notice. The
 * constructor fills the list. setActiveAchievement finds an entry by case-insensitive title and
 * hands it to the displayAchievement, which fades its title and description in and then out.
 * activeDisplayAchievement is never assigned in this class, so it must be set from outside before
 * setActiveAchievement is called, or that call throws NullReferenceException.
 * RenderAchievementNotice draws nothing while the field is still null.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FenriTro.Menu
{
    public class achievementsMenu
    {
        EscapeEngine escapeEngine;
        public Texture2D achievementSheet;

        /// <summary>
        /// Every entry uses the same 128x128 rectangle at the sheet's origin. The unlocked flag
        /// starts false for all of them.
        /// </summary>
        public List<achievement> achievementList = new List<achievement>();
        public achievement selectedAchievement;
        public displayAchievement activeDisplayAchievement;

        public achievementsMenu(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            LoadAchievementList();
        }

        public void LoadAchievementList()
        {
            // All bad achievements with no need for achievement sheets, yey!
            achievementList.Add(new achievement
                ("Crossed the First Threshhold",
                "You are playing the most despraved robot game ever.",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Coupling with Edward",
                "Where do you end? Where does Edward begin?",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Killing Mr Clean",
                "He isn't so clean anymore.",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Viewed the Credits",
                "Building a better, more masculine tomorrow.",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Bought the Game",
                "Like buying the farm, but for people who really want to live.",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Completed Level 1",
                "Thursday comes before Friday!",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Completed Level 2",
                "Saturday comes after Friday!",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Completed Level 3",
                "Fun Fun Fun Fun!",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Your first Kill",
                "Who's the target drone now?",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Five kills and Counting",
                "If you were a fighter pilot, you would be an ace.",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Ten Kills",
                "They are bluring together, can you remeber all of their faces?",
                new Rectangle(0, 0, 128, 128)));

            achievementList.Add(new achievement
                ("Twenty Kills",
                "You had better call Guinness, or get a Guinness, or something.",
                new Rectangle(0, 0, 128, 128)));
        }

        /// <summary>
        /// Compares lowercased titles. With several matches, each one restarts the notice and the
        /// last one wins. With no match, the current notice is left unchanged.
        /// </summary>
        public void setActiveAchievement(string achievementTitle)
        {
            foreach (achievement a in achievementList)
            {
                if (a.title.ToLower() == achievementTitle.ToLower())
                {
                    activeDisplayAchievement.changeCurrentAchievement(a);
                }
            }
        }

        public void Update()
        {
            UpdateDPad();
        }

        /// <summary>
        /// Each check is an edge test: the button was released last frame and is pressed now. A
        /// held button therefore counts once, not on every frame.
        /// </summary>
        private void UpdateDPad()
        {
            if (escapeEngine.lastGamepadState.DPad.Up == ButtonState.Released &&
               escapeEngine.currentGamepadState.DPad.Up == ButtonState.Pressed)
            {
            }

            if (escapeEngine.lastGamepadState.DPad.Down == ButtonState.Released &&
               escapeEngine.currentGamepadState.DPad.Down == ButtonState.Pressed)
            {
            }

            if (escapeEngine.lastGamepadState.DPad.Left == ButtonState.Released &&
               escapeEngine.currentGamepadState.DPad.Left == ButtonState.Pressed)
            {
            }

            if (escapeEngine.lastGamepadState.DPad.Right == ButtonState.Released &&
               escapeEngine.currentGamepadState.DPad.Right == ButtonState.Pressed)
            {
            }
        }

        public void RenderAchievementsList()
        {
            foreach (achievement a in achievementList)
            {
            }
        }

        public void RenderAchievementNotice()
        {
            if (activeDisplayAchievement != null)
            {
                activeDisplayAchievement.Render();
            }
        }
    }

    public class achievement
    {
        public string title;
        public string description;
        public Rectangle rect;
        public bool unlocked;

        public achievement(string title, string description, Rectangle rect)
        {
            this.title = title;
            this.description = description;
            this.rect = rect;
        }
    }

    public class displayAchievement
    {
        achievement activeAchievement;
        SpriteFont textFont;

        /// <summary>
        /// Total game time in milliseconds when the current notice started. Both fade phases are
        /// measured from it.
        /// </summary>
        double achievementDisplayStart;
        /// <summary>
        /// Opacity gained or lost per elapsed millisecond. At 0.01, a full fade takes about 100 ms.
        /// </summary>
        float achievementFadeRate = .01f;
        float currentAchievementOpacity = 0;
        /// <summary>
        /// Milliseconds after the display start at which fading in stops and fading out begins.
        /// </summary>
        double achievementFadeStart = 9000;
        
        GameTime gameTime;

        EscapeEngine escapeEngine;

        public displayAchievement(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            textFont = escapeEngine.mainMenu.menuFont;
            // Render reads all timing from this stored GameTime reference. The fade only advances
            // if the engine keeps updating this same instance.
            gameTime = escapeEngine.gameTime;
            achievementDisplayStart = gameTime.TotalGameTime.TotalMilliseconds;
        }

        public void changeCurrentAchievement(achievement myAchievement)
        {
            activeAchievement = myAchievement;

            // Restarts the timer and opacity, so a new notice always fades in from zero rather
            // than from the previous notice's level.
            achievementDisplayStart = gameTime.TotalGameTime.TotalMilliseconds;
            currentAchievementOpacity = 0;
        }

        public void Render()
        {
            // Increase or decrease Opacity depending on amount of AchievementDisplayTime.
            if (gameTime.TotalGameTime.TotalMilliseconds < achievementDisplayStart + achievementFadeStart)
            {
                if (currentAchievementOpacity < 1)
                {
                    currentAchievementOpacity += achievementFadeRate * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                }
            }
            else if (gameTime.TotalGameTime.TotalMilliseconds > achievementDisplayStart + achievementFadeStart)
            {
                if (currentAchievementOpacity > 0)
                {
                    currentAchievementOpacity -= achievementFadeRate * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                }
            }

            // Opens its own Begin/End pair, so it must be called while the engine's sprite batch
            // is not already inside another Begin.
            escapeEngine.spriteBatch.Begin();
            // activeAchievement must be set by changeCurrentAchievement first, or these reads
            // throw. Multiplying each colour by the opacity fades the text.
            escapeEngine.spriteBatch.DrawString(textFont, activeAchievement.title, new Vector2(250, 600), Color.DarkOrange * currentAchievementOpacity);
            escapeEngine.spriteBatch.DrawString(textFont, activeAchievement.description, new Vector2(250, 630), Color.White * currentAchievementOpacity);
            escapeEngine.spriteBatch.End();
        }
    }
}
