/*
 * Checks the localization service's lookups and number format. Values set under a key, as fixed
 * text or as a function, fill both templates from its table and templates given to a StringParser.
 * The number format follows the language named in a game.bin file under StreamingAssets, and the
 * runtime-initialize methods run again after that file is written.
 */
using System;
using System.IO;
using Game.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public sealed class LocalizationTests : SceneTest
    {
        [Fact]
        public void StringParserFillsATableTemplateAndATemplateOfItsOwnFromSetStringValues()
        {
            var localization = Add<DefaultLocalizationServiceProvider>();
            int price = 30;
            // A function rather than text: it is called on each lookup, so changing price from 30
            // to 45 changes the result.
            localization.SetString("{shop_buy_money}", () => price.ToString());
            localization.SetStringData("{level_number}", "7");
            Func<string> levelText;

            Assert.Equal("Buy for 30", localization.GetString("finish_lose_btn_buy_moves"));
            price = 45;
            Assert.Equal("Buy for 45", localization.GetString("finish_lose_btn_buy_moves"));
            // The parser fills a template that is not in the table, taking {level_number} from the
            // value set above.
            Assert.True(new StringParser(localization).TryParse("Level {level_number}!", out levelText));
            Assert.Equal("Level 7!", levelText());
        }

        [Fact]
        public void AnUnknownOrClearedKeyGivesTheKeyBackForTheLabelToShow()
        {
            var localization = Add<DefaultLocalizationServiceProvider>();
            localization.SetStringData("{level_best_score}", "120");
            // Setting null clears the earlier value, so a lookup gives the key itself back.
            localization.SetString("{level_best_score}", null);

            Assert.Equal("no_such_key", localization.GetString("no_such_key"));
            Assert.Equal("{level_best_score}", localization.GetString("{level_best_score}"));
        }

        /// <summary>
        /// The edition's language comes from game.bin, which names the shipped edition and its language.
        /// </summary>
        [Fact]
        public void ANumberIsFormattedForTheEditionsLanguage()
        {
            string streamingAssets = Path.Combine(m_dataFolder, "StreamingAssets");
            Directory.CreateDirectory(streamingAssets);
            File.WriteAllText(Path.Combine(streamingAssets, "game.bin"), "{\"edition\":\"mobile\",\"lang\":\"de-DE\"}");
            Application.streamingAssetsPath = streamingAssets;
            // Run again so that startup reads the game.bin just written.
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            try
            {
                var localization = Add<DefaultLocalizationServiceProvider>();

                // de-DE groups thousands with dots and uses a comma as the decimal mark, so
                // 1234567.5 with N1 becomes 1.234.567,5.
                Assert.Equal("1.234.567,5", 1234567.5.ToString("N1", localization.NumberFormatProvider));
            }
            finally
            {
                // Clears the path and runs initialization again so that later tests do not keep
                // the de-DE language.
                Application.streamingAssetsPath = null;
                EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            }
        }
    }
}
