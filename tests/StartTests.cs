/*
 * Starts the shared game from the "game" collection and checks its window size, its update rate
 * and that every asset listed in assets.tsv loads. Each tab-separated row gives a content type and
 * an asset name, and the header row is skipped.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace FenriTro.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartOpens1280x720At30UpdatesAndLoadsEveryAsset()
        {
            game.Do(() =>
            {
                Assert.Equal(1280, game.Engine.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, game.Engine.GraphicsDevice.PresentationParameters.BackBufferHeight);
                // Rounding 1 / TargetElapsedTime keeps small floating-point error from making 30
                // updates a second read as 29.
                Assert.Equal(30, (int)Math.Round(1 / game.Engine.TargetElapsedTime.TotalSeconds));
                Assert.NotNull(game.Engine.mainMenu.menuMusicSoundEffectInstance);
                string assets = Path.Combine(AppContext.BaseDirectory, "assets.tsv");
                foreach (string line in File.ReadAllLines(assets))
                {
                    string[] fields = line.Split('\t');
                    if (fields[0] == "type")
                        continue;
                    // The first column chooses the content type and the second is the asset name
                    // passed to Load; any type not named here is loaded as a CpuSkinnedModel.
                    object asset = fields[0] switch
                    {
                        "Texture2D" => game.Engine.Content.Load<Texture2D>(fields[1]),
                        "SoundEffect" => game.Engine.Content.Load<SoundEffect>(fields[1]),
                        "SpriteFont" => game.Engine.Content.Load<SpriteFont>(fields[1]),
                        "Model" => game.Engine.Content.Load<Model>(fields[1]),
                        "Effect" => game.Engine.Content.Load<Effect>(fields[1]),
                        _ => game.Engine.Content.Load<CpuSkinningDataTypes.CpuSkinnedModel>(fields[1]),
                    };
                    Assert.NotNull(asset);
                }
            });
        }
    }
}
