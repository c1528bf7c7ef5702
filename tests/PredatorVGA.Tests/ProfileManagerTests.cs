/*
 * Each test points XDG_DATA_HOME at its own temp folder, empties the static
 * ProfileManager.ProfileLists and calls init, which writes Presets/default.xml and loads it as the
 * only list. Tests then drive the manager and check both the in-memory lists and the XML files.
 * Where saving must be proven, they reload a card's file through a fresh init and SelectVGACard.
 * Because the list store is static and the variable is process-wide, each test clears the store
 * before init, and a test that changes the culture restores it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using ZentaTia.Models;
using ZentaTia.Utilities;

namespace PredatorVGA.Tests
{
    /// <summary>
    /// Tuning presets through ProfileManager, with the app's data folder pointed at a temp folder.
    /// </summary>
    public class ProfileManagerTests : IDisposable
    {
        private readonly string data = Path.Combine(Path.GetTempPath(), "presets-" + Guid.NewGuid().ToString("N"));
        private readonly ProfileManager manager;

        static ProfileManagerTests()
        {
            // Under Mono DisplayCardModel fails to load (its WPF colours); loading it once here
            // lets SelectVGACard compile, its branch for a card without presets left unreached.
            try
            {
                // Only a TypeLoadException is swallowed; any other failure in the static
                // initializer still stops the class.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DisplayCardModel).TypeHandle);
            }
            catch (TypeLoadException)
            {
            }
        }

        public ProfileManagerTests()
        {
            // Set before init so the manager builds its folders under this temp path, which
            // PresetsFile mirrors.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // The store is static, so lists loaded by an earlier test would otherwise remain.
            ProfileManager.ProfileLists.Clear();
            manager = new ProfileManager();
            manager.init();
        }

        public void Dispose()
        {
            Directory.Delete(data, true);
        }

        /// <summary>
        /// For example, "Card A" gives &lt;data&gt;/Alririo/ZentaTia/Presets/Card A.xml.
        /// </summary>
        private string PresetsFile(string name) => Path.Combine(data, "Alririo", "ZentaTia", "Presets", name + ".xml");

        /// <summary>
        /// A card that already has its presets file, a copy of the defaults. (A card without one is
        /// tuned from DisplayCardModel, whose WPF colours do not load under Mono.)
        /// </summary>
        private void SelectCardWithPresets(string card)
        {
            // File.Copy throws when the target exists, so each card name can be used only once per
            // test.
            File.Copy(PresetsFile("default"), PresetsFile(card));
            manager.SelectVGACard(card);
        }

        [Fact]
        public void InitWritesAndLoadsTheDefaultPresetsInEnumOrder()
        {
            var names = new[] { "Default", "Turbo", "Silent", "User Mode" };
            Assert.Equal(names, XDocument.Load(PresetsFile("default")).Root.Elements().Select(e => e.Attribute("name").Value));
            // Single also asserts that init loaded exactly one list.
            ProfileList<UserProfileModel> defaults = ProfileManager.ProfileLists.Single();
            Assert.Equal("Default", defaults.ListName);
            Assert.Equal(names, defaults.List.Select(p => p.ProfileName));
            Assert.Equal(new[] { ProfileMode.Default, ProfileMode.Turbo, ProfileMode.Silent, ProfileMode.CustomUser }, defaults.List.Select(p => p.PFMode).ToArray());
            // Index 1 is Turbo and index 2 is Silent, following the order checked above.
            Assert.Equal(2700, defaults.List[1].CoreBoostClock);
            Assert.Equal(0.9, defaults.List[2].GPUVoltageLimit);
        }

        [Fact]
        public void PresetsWrittenUnderACommaDecimalFormatLoadUnderAPointDecimalOne()
        {
            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Deleting the file makes init write it again, this time under de-DE, where 0.9 is
                // written 0,9.
                File.Delete(PresetsFile("default"));
                ProfileManager.ProfileLists.Clear();
                manager.init();
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                ProfileManager.ProfileLists.Clear();
                // The second init reads that same file under en-US, and the value must still come
                // back as 0.9.
                manager.init();

                Assert.Equal(0.9, ProfileManager.ProfileLists.Single().List[2].GPUVoltageLimit);
            }
            finally
            {
                // Restored so later tests on this thread parse numbers as before.
                CultureInfo.CurrentCulture = before;
            }
        }

        [Fact]
        public void ACreatedProfileIsACustomUserCopyOfItsSourceSavedToTheCardsFile()
        {
            SelectCardWithPresets("Card A");
            UserProfileModel turbo = ProfileManager.Current.List[1];

            manager.CreateNewProfile("Mine", turbo);

            // The source keeps Turbo mode, so the new profile is a copy rather than the source
            // changed in place.
            Assert.Equal(ProfileMode.Turbo, turbo.PFMode);
            // Clearing, re-running init and selecting the card again reloads from disk, which
            // proves Mine was saved to Card A's file.
            ProfileManager.ProfileLists.Clear();
            manager.init();
            manager.SelectVGACard("Card A");
            UserProfileModel mine = ProfileManager.Current.List.Single(p => p.ProfileName == "Mine");
            Assert.Equal(ProfileMode.CustomUser, mine.PFMode);
            Assert.Equal(turbo.CoreBoostClock, mine.CoreBoostClock);
            Assert.Equal(turbo.PowerLimit, mine.PowerLimit);
            Assert.Equal(turbo.AeroBlade, mine.AeroBlade);
            // Four default presets plus Mine.
            Assert.Equal(5, ProfileManager.Current.List.Count);
        }

        [Fact]
        public void RenameAndDeleteReachTheCardsFile()
        {
            SelectCardWithPresets("Card B");
            manager.CreateNewProfile("First", ProfileManager.Current.List[0]);
            manager.CreateNewProfile("Second", ProfileManager.Current.List[0]);

            // These static calls act on the selected card's list, Card B; the second delete of
            // Second returns false because that name is already gone.
            Assert.True(ProfileManager.UpdateProfileName("First", "Renamed"));
            Assert.True(ProfileManager.DeleteProfile("Second"));
            Assert.False(ProfileManager.DeleteProfile("Second"));

            // The renamed profile keeps its place at the end, and Second is missing from the file.
            Assert.Equal(new[] { "Default", "Turbo", "Silent", "User Mode", "Renamed" },
                XDocument.Load(PresetsFile("Card B")).Root.Elements().Select(e => e.Attribute("name").Value));
        }

        [Theory]
        [InlineData("", ProfileManager.ValidName.Null, "名稱不得為空")]
        [InlineData("12345678901234567890123456789012345678901", ProfileManager.ValidName.TooLong, "超過10字")]
        [InlineData("1234567890123456789012345678901234567890", ProfileManager.ValidName.OK, "")]
        [InlineData("a/b", ProfileManager.ValidName.InvalidChar, "\\\\/?:*\"<>|")]
        public void NameRulesGiveTheMatchingMessage(string name, ProfileManager.ValidName expected, string message)
        {
            ProfileManager.ValidName result = ProfileManager.IsValidProfileName(name);

            Assert.Equal(expected, result);
            Assert.Equal(message, ProfileManager.GetProfileNameError(result));
        }
    }
}
