using System;
using System.Linq;
using CytaTro.Utils;
using Xunit;

namespace MelteNex.Tests
{
    public class PasswordGeneratorTests
    {
        [Fact]
        public void SimpleSettingsGiveRequestedLengthFromLowerCaseAndDigitsOnly()
        {
            var settings = new RoyalPasswordGeneratorSettings
            {
                Length = 300,
                IncludeUpperCaseLetters = false,
                IncludeDigits = true,
                IncludeSymbols = false,
                AvoidAmbiguousCharacters = true,
            };

            string password = new RoyalPasswordGenerator(settings).Generate();

            Assert.Equal(300, password.Length);
            Assert.All(password, c => Assert.True(char.IsAsciiLetterLower(c) || char.IsAsciiDigit(c), $"unexpected '{c}'"));
            Assert.Contains(password, char.IsAsciiDigit);
            Assert.Contains(password, char.IsAsciiLetterLower);
            Assert.DoesNotContain(password, c => "lo01".Contains(c));
        }

        [Fact]
        public void ComplexSettingsHonourEachCharacterClass()
        {
            var upperAndSymbols = new RoyalPasswordGeneratorSettingsComplex(300, false, true, false, true, false);
            string password = new RoyalPasswordGenerator(upperAndSymbols).Generate();

            Assert.Equal(300, password.Length);
            Assert.Contains(password, char.IsAsciiLetterUpper);
            Assert.Contains(password, c => !char.IsLetterOrDigit(c));
            Assert.DoesNotContain(password, c => char.IsAsciiLetterLower(c) || char.IsAsciiDigit(c));
            Assert.Contains(password, c => "IO".Contains(c));

            var custom = new RoyalPasswordGeneratorSettingsComplex(6, "", "", "7", "");
            Assert.Equal("777777", new RoyalPasswordGenerator(custom).Generate());
        }

        [Fact]
        public void WordListsLoadFromEmbeddedResources()
        {
            string[] english = ZXCVBNDictionaries.English.Split('\n');
            Assert.Contains("the", english);
            Assert.Contains("mary", ZXCVBNDictionaries.FemaleNames.Split('\n'));
            Assert.Contains("james", ZXCVBNDictionaries.MaleNames.Split('\n'));
            Assert.Contains("password", ZXCVBNDictionaries.Passwords.Split('\n'));
            Assert.Contains("smith", ZXCVBNDictionaries.Surnames.Split('\n'));
            Assert.Equal(string.Empty, ZXCVBNDictionaries.AdjacencyGraphs);
        }
    }
}
