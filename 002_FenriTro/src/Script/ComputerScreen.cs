/*
 * Paints three off-screen computer displays into render targets: a full 1280×720 screen, a
 * 1280×720 help screen and a 512×720 high-score panel. All three share one scrolling tiled
 * background. Update advances that scroll and a circling test point by a fixed amount per call, so
 * motion speed follows the call rate, not elapsed time. Each Render method binds its target,
 * draws, and rebinds the back buffer with SetRenderTarget(null). Callers must therefore call them
 * outside any open SpriteBatch batch and before the frame uses the resulting textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenriTro.Script
{
    public class ComputerScreen
    {
        EscapeEngine escapeEngine;
        public RenderTarget2D ScreenRenderTarget;
        public RenderTarget2D HelpScreenRenderTarget;
        public RenderTarget2D NarrowScreenRenderTarget;
        

        public Texture2D texNoSignal;
        public Texture2D texDisplayMask;
        public Texture2D texBackground;
        public Texture2D testImage;
        public Vector2 testVector;
        public double testRotation;

        private Texture2D texHelpImage;
        private Texture2D mainscreenframe;

        public bool asianLanguage = false;

        public Texture2D chronodashLogo;
        private Texture2D highscoreframe;

        private float scrollX = 0;

        private string hsNames = "";
        private string hsScores = "";
        
        /// <summary>
        /// Rank labels for ten rows. They are drawn in full even when fewer scores exist.
        /// </summary>
        public string highScoreText = "1.\n" +
                                          "2.\n"+
                                          "3.\n"+
                                          "4.\n"+
                                          "5.\n"+
                                          "6.\n"+
                                          "7.\n" +
                                          "8.\n"+
                                          "9.\n"+
                                          "10.\n";

        public ComputerScreen(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            
            // Each target is fixed at its size here and has a 24-bit depth buffer.
            ScreenRenderTarget = new RenderTarget2D(escapeEngine.GraphicsDevice,
                                                   1280, 720,
                                                   false,
                                                   SurfaceFormat.Color,
                                                   DepthFormat.Depth24);

            HelpScreenRenderTarget = new RenderTarget2D(escapeEngine.GraphicsDevice,
                                      1280, 720,
                                      false,
                                      SurfaceFormat.Color,
                                      DepthFormat.Depth24);

            NarrowScreenRenderTarget = new RenderTarget2D(escapeEngine.GraphicsDevice,
                                  512, 720,
                                  false,
                                  SurfaceFormat.Color,
                                  DepthFormat.Depth24);

            texNoSignal = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/NoSignal");
            texDisplayMask = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/1280x720displaymask");
            texBackground = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/Blocks6");
            testImage = escapeEngine.Content.Load<Texture2D>("Levels/LevelGraphics/cuteicon");
            chronodashLogo = escapeEngine.Content.Load<Texture2D>("Menu/chronodash");
            highscoreframe = escapeEngine.Content.Load<Texture2D>("Menu/highscore frame");
            
            texHelpImage = escapeEngine.Content.Load<Texture2D>("Menu/helpscreen1");
            mainscreenframe = escapeEngine.Content.Load<Texture2D>("Menu/mainscreenframe");
      }

        public void Update()
        {
            testRotation += 0.01f;
            // Radius 200 around (512, 232), which is the screen centre (640, 360) moved up and
            // left by 128 on each axis.
            testVector.X = ((float)Math.Sin(testRotation) * 200) + 640 - 128;
            testVector.Y = ((float)-Math.Cos(testRotation) * 200) + 360 - 128;
            scrollX += 0.5f;

            // 768 is the 512-pixel tile drawn at scale 1.5. Wrapping by one tile width keeps the
            // pattern seamless; for example, 768.5 becomes 0.5.
            if (scrollX > 768)
            {
                scrollX -= 768;
            }
        }

        /// <summary>
        /// With scrollX in (0, 768], the three tile copies span from scrollX − 768 (at or below 0)
        /// to scrollX + 1536 (past 1280). The whole 1280-pixel width is always covered, and the
        /// 768-pixel tile height covers 720. The display mask is then stretched over the full
        /// 1280×720 area.
        /// </summary>
        private void RenderMovingTiledBackground()
        {
            escapeEngine.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            escapeEngine.spriteBatch.Draw(texBackground,
                    new Vector2(scrollX, 0),
                    new Rectangle(0, 0, 512, 512),
                    new Color(1, 1, 1, 1f), 0, new Vector2(0, 0), 
                    1.5f, SpriteEffects.None, 0);
            escapeEngine.spriteBatch.Draw(texBackground,
                    new Vector2(scrollX - 512 * 1.5f, 0),
                    new Rectangle(0, 0, 512, 512),
                    new Color(1, 1, 1, 1f), 0, new Vector2(0, 0), 
                    1.5f, SpriteEffects.None, 0);
            escapeEngine.spriteBatch.Draw(texBackground,
                    new Vector2(scrollX + 512 * 1.5f, 0),
                    new Rectangle(0, 0, 512, 512),
                    new Color(1, 1, 1, 1f), 0, new Vector2(0, 0), 
                    1.5f, SpriteEffects.None, 0);
            
                
            escapeEngine.spriteBatch.Draw(texDisplayMask, new Rectangle(0, 0, 1280, 720), new Color(1, 1, 1, 1f));

            escapeEngine.spriteBatch.End();
        }

        public void RenderHelpScreen()
        {           
            escapeEngine.GraphicsDevice.Clear(Color.DarkKhaki);
            escapeEngine.GraphicsDevice.SetRenderTarget(HelpScreenRenderTarget);

            RenderMovingTiledBackground();
            
           
            // NonPremultiplied lets the 0.5 alpha tint draw the frame at straightforward half
            // opacity.
            escapeEngine.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            escapeEngine.spriteBatch.Draw(mainscreenframe, new Rectangle(0, 0, 1280, 720), new Color(1, 1, 1, 0.5f));

            escapeEngine.spriteBatch.Draw(texHelpImage,
                new Vector2(0, 0),
                Color.White);
            // When asianLanguage is set, the welcome line with the player's name is not drawn.
            if (!asianLanguage)
            {
                escapeEngine.spriteBatch.DrawString(escapeEngine.mainMenu.comicFont, "Welcome " + escapeEngine.playerName,
                    new Vector2(30, 30), new Color(255, 97, 0, 255));
            }
            
            escapeEngine.spriteBatch.End();
            
            // The back buffer is rebound so the target's contents can be used as a texture.
            escapeEngine.GraphicsDevice.SetRenderTarget(null);
        }

        public void RenderNarrowScreen()
        {
            escapeEngine.GraphicsDevice.Clear(Color.DarkKhaki);
            escapeEngine.GraphicsDevice.SetRenderTarget(NarrowScreenRenderTarget);

            RenderMovingTiledBackground();


            escapeEngine.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            escapeEngine.spriteBatch.Draw(highscoreframe, new Rectangle(0, 0, 512, 720), new Color(1, 1, 1, 0.5f));

            escapeEngine.spriteBatch.Draw(chronodashLogo,
                new Rectangle(0, 10, 512, 128),
                Color.White);

            // Without a high-score object, only the frame and the logo are drawn.
            if ( escapeEngine.escapeHighscore != null)
            {
                // Both columns are rebuilt from empty on each call, so changed score data shows on
                // the next render. PlayerName and Score are indexed up to data.Count.
                hsNames = "";
                hsScores = "";
                for ( int i = 0; i < escapeEngine.escapeHighscore.data.Count; i++ )
                {
                    // When asianLanguage is set, the names column stays empty while scores are
                    // still listed.
                    if (!asianLanguage)
                        hsNames += escapeEngine.escapeHighscore.data.PlayerName[i] + "\n";
                    hsScores += escapeEngine.escapeHighscore.data.Score[i] + "\n";
                }
            
                
                // The label, name and score columns start at x = 60, 130 and 350 on the same
                // baseline. Every entry ends in "\n", so row i lines up across all three.
                escapeEngine.spriteBatch.DrawString(escapeEngine.mainMenu.comicFont, highScoreText,
                    new Vector2(60, 150), new Color(255,97,0, 255));
                escapeEngine.spriteBatch.DrawString(escapeEngine.mainMenu.comicFont, hsNames,
                    new Vector2(130, 150), new Color(255, 97, 0, 255));
                escapeEngine.spriteBatch.DrawString(escapeEngine.mainMenu.comicFont, hsScores,
                    new Vector2(350, 150), new Color(255, 97, 0, 255));
            
            }


            escapeEngine.spriteBatch.End();

            escapeEngine.GraphicsDevice.SetRenderTarget(null);
        }
            


        /// <summary>
        /// The main screen gets only the scrolled background and mask, with no frame or text.
        /// </summary>
        public void Render()
        {
            escapeEngine.GraphicsDevice.Clear(Color.DarkKhaki);
            escapeEngine.GraphicsDevice.SetRenderTarget(ScreenRenderTarget);
            
            RenderMovingTiledBackground();

            escapeEngine.GraphicsDevice.SetRenderTarget(null);
        }

       
    }
}
