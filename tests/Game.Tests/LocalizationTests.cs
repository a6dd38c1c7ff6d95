using System;
using System.IO;
using System.Reflection;
using Game.Editions;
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
            localization.SetString("{shop_buy_money}", () => price.ToString());
            localization.SetStringData("{level_number}", "7");
            Func<string> levelText;

            Assert.Equal("Buy for 30", localization.GetString("finish_lose_btn_buy_moves"));
            price = 45;
            Assert.Equal("Buy for 45", localization.GetString("finish_lose_btn_buy_moves"));
            Assert.True(new StringParser(localization).TryParse("Level {level_number}!", out levelText));
            Assert.Equal("Level 7!", levelText());
        }

        [Fact]
        public void AnUnknownOrClearedKeyGivesTheKeyBackForTheLabelToShow()
        {
            var localization = Add<DefaultLocalizationServiceProvider>();
            localization.SetStringData("{level_best_score}", "120");
            localization.SetString("{level_best_score}", null);

            Assert.Equal("no_such_key", localization.GetString("no_such_key"));
            Assert.Equal("{level_best_score}", localization.GetString("{level_best_score}"));
        }

        [Fact]
        public void ANumberIsFormattedForTheEditionsLanguage()
        {
            using (new TestEdition(m_dataFolder, "de-DE", "\"_isDesktop\":false"))
            {
                var localization = Add<DefaultLocalizationServiceProvider>();

                Assert.Equal("1.234.567,5", 1234567.5.ToString("N1", localization.NumberFormatProvider));
            }
        }
    }

    /// <summary>
    /// An edition as the build ships it (Resources/edition.json and StreamingAssets/game.bin),
    /// read by the game's Edition.LoadEdition; Dispose puts back the edition loaded before.
    /// </summary>
    internal sealed class TestEdition : IDisposable
    {
        private static readonly FieldInfo s_data = typeof(Edition).GetField("m_data", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly object m_previousData = s_data.GetValue(null);

        public TestEdition(string _dataFolder, string _languageCode, string _editionFields)
        {
            string assets = Path.Combine(_dataFolder, "Assets");
            Directory.CreateDirectory(Path.Combine(assets, "Resources"));
            Directory.CreateDirectory(Path.Combine(assets, "StreamingAssets"));
            File.WriteAllText(Path.Combine(assets, "Resources", "edition.json"),
                "{\"listEditionData\":[{\"m_nameEdition\":\"test\",\"_urlName\":\"\"," + _editionFields + "}]}");
            File.WriteAllText(Path.Combine(assets, "StreamingAssets", "game.bin"),
                "{\"edition\":\"test\",\"lang\":\"" + _languageCode + "\"}");

            Application.dataPath = assets;
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
            Application.dataPath = null;
        }

        public void Dispose()
        {
            s_data.SetValue(null, m_previousData);
        }
    }
}
