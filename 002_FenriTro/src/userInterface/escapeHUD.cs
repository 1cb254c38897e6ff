/*
 * Draws the player's health overlay. Render returns at once while currentPlayer is null. Otherwise
 * it advances two pulsing orange colours and picks a bar colour and warning text from the player's
 * health. It then draws the background panel, the cropped health bar and its outline in one sprite
 * batch pass. Update does nothing, so all animation state advances only when Render is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FenriTro.Actors;

namespace FenriTro.userInterface
{
    public class escapeHUD
    {
        #region Declarations
        EscapeEngine escapeEngine;
        SpriteBatch spriteBatch;
        SpriteFont spriteFontTitle;
        SpriteFont spriteFont;

        Texture2D tex2D_HealthBackground;
        Texture2D tex2D_HealthBarOutline;
        Texture2D tex2D_Healthbar;
        Color healthBarColor;
        Texture2D tex2D_HexOverlay;

        public BasicActor currentPlayer;
        float textAlpha = 0.0f;
        float textAlphaDelta = 0.0f;
        float textAlpha2 = 0.0f;
        float textAlphaDelta2 = 0.0f;
        #endregion
        public escapeHUD(EscapeEngine escapeEngine)
        {
            this.escapeEngine = escapeEngine;
            spriteBatch = escapeEngine.spriteBatch;

            tex2D_Healthbar = escapeEngine.Content.Load<Texture2D>("interface/healthBarWhite");
            tex2D_HealthBackground = escapeEngine.Content.Load<Texture2D>("interface/interface");
            tex2D_HealthBarOutline = escapeEngine.Content.Load<Texture2D>("interface/health bar outline");
            tex2D_HexOverlay = escapeEngine.Content.Load<Texture2D>("interface/1280x720 distort 7");
            // This replaces the engine's sprite batch assigned above, so drawing uses the main
            // menu's batch and font.
            spriteBatch = escapeEngine.mainMenu.spriteBatch;
            spriteFont = escapeEngine.mainMenu.menuFont;
        }

        public void Update()
        {
        }

        public void Render()
        {
            if (currentPlayer == null)
                return;

            Color effectColor = Color.DarkOrange;
            effectColor.A = (byte)(255 * textAlpha);
            effectColor.R = (byte)(255 * textAlpha);
            effectColor.G = (byte)(140 * textAlpha);
            effectColor.B = (byte)(0 * textAlpha);
            // textAlpha moves in steps of 0.1, so from 0 it climbs to about 1.0 within ten frames,
            // then drops to just under 0.5 and rises again. This gives a fast flicker for the
            // warning text and the bar alpha.
            if (textAlpha < 0.5f)
            {
                textAlphaDelta = 0.1f;
            }
            if (textAlpha > 0.99f)
            {
                textAlphaDelta = -0.1f;
            }
            textAlpha += textAlphaDelta;
            Color effectColor2 = Color.DarkOrange;
            effectColor2.A = (byte)(255 * textAlpha2);
            effectColor2.R = (byte)(255 * textAlpha2);
            effectColor2.G = (byte)(140 * textAlpha2);
            effectColor2.B = (byte)(0 * textAlpha2);
            if (textAlpha2 < 0.5f)
            {
                textAlphaDelta2 = 0.01f;
            }
            if (textAlpha2 > 0.99f)
            {
                textAlphaDelta2 = -0.01f;
            }
            textAlpha2 += textAlphaDelta2;
            spriteBatch.Begin();
            spriteBatch.Draw(tex2D_HealthBackground, new Rectangle(87, 0, 1280, 720), new Color(0.5f, 0.5f, 0.5f, 0.1f));
            // At 80 or more the bar is dark red with "Overcharged!" near the top. From 20 to 79 it
            // is orange. Below 20 it is a darker red with "Critical Battery" near the bottom.
            if (currentPlayer.Health >= 80)
            {
                healthBarColor = new Color(127f / 255, 0f, 0f, textAlpha);
                spriteBatch.DrawString(spriteFont, "Overcharged!", new Vector2(228, 40), effectColor);
            }
            else if (currentPlayer.Health < 80 & currentPlayer.Health >= 20)
            { healthBarColor = new Color(221f / 255, 100f / 255, 0f, textAlpha); }
            else if (currentPlayer.Health < 20)
            {
                healthBarColor = new Color(47f / 255, 0f, 0f, textAlpha);
                spriteBatch.DrawString(spriteFont, "Critical Battery", new Vector2(228, 640), effectColor);
            }
            
            drawHealthBar();
            spriteBatch.Draw(tex2D_HealthBarOutline, new Rectangle(87, 0, 1280, 720), new Color(1f, 1f, 1f, 0.5f));
            spriteBatch.End();
        }

        private void drawHealthBar()
        {
            // Each missing health point removes 6 pixels from the top. At Health 100 the gap is 0
            // and the full 646-pixel bar runs from y 36 to 682. At Health 0 the gap is 600 and
            // only the bottom 46 rows remain. The source rectangle is cropped by the same gap, so
            // the texture is cut rather than squashed.
            int gap = 6 * (100 - currentPlayer.Health);
            spriteBatch.Draw(tex2D_Healthbar, new Rectangle(128, 36 + gap, 33, 646 - gap),
              new Rectangle(0, gap, 33, 646 - gap), healthBarColor);
        }

    }
}
