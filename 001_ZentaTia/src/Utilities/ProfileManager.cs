/*
 * Keeps GPU tuning profiles as named lists in a static store and saves each list as an XML file in
 * the presets folder. init loads default.xml into a list named Default, first rewriting the file
 * from built-in values when it is missing or its version attribute differs from currentVersion.
 * SelectVGACard then finds, loads or builds a card's list from that template and makes it Current.
 * Create, delete and rename work on Current and rewrite its file through SaveProfiles.
 * SelectVGACard reads the store's backing field directly, so init must run first.
 */
using ZentaTia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Xml.Linq;
using System.IO;
using PredatorVGAUtil;
using ZentaTia.i18n;
using ZentaTia.ViewModel;

namespace ZentaTia.Utilities
{
    public class ProfileManager
    {
        /// <summary>
        /// Full path of default.xml, the file that holds the Default template list.
        /// </summary>
        private string _pfpath;

        public ProfileManager()
        {
            if (!Directory.Exists(AppPathUtility.PresetsFolder))
            {
                Directory.CreateDirectory(AppPathUtility.PresetsFolder);
            }
            _pfpath = Path.Combine(AppPathUtility.PresetsFolder, "default.xml");
        }

        /// <summary>
        /// Every list loaded or built so far, in the order added; once init has run, the first one
        /// is Default, which SelectVGACard copies for new cards.
        /// </summary>
        private static List<ProfileList<UserProfileModel>> _profiles;
        public static List<ProfileList<UserProfileModel>> ProfileLists => _profiles ?? (_profiles = new List<ProfileList<UserProfileModel>>());

        /// <summary>
        /// The list that CreateNewProfile, DeleteProfile, UpdateProfileName and a parameterless
        /// SaveProfiles act on; null until SelectVGACard sets it.
        /// </summary>
        public static ProfileList<UserProfileModel> Current { get; set; }

        public static readonly int ProfileMaxCount = 8;
        public static readonly int StdProfileCount = 3;

        public void ClearPersistProfiles()
        {
        }

        public void init()
        {
            LoadAllProfiles();
        }
        
        /// <summary>
        /// Writes default.xml with one profile element per ProfileMode name, in enum declaration
        /// order, and returns how many it wrote. Each starts from the base values below; only
        /// Turbo, Silent and CustomUser change some of them, so any other name, Default included,
        /// keeps the base values with PFMode Default.
        /// </summary>
        private int CreateDefaultProfiles()
        {
            int modecount = 0;
            XDocument doc = new XDocument(
                new XComment("Default Profiles"),
                new XElement(nameof(ProfileItemName.profiles), "")
            );
            var names = Enum.GetNames(typeof(ProfileMode));
            foreach (var name in names)
            {
                // CustomUser is saved under the display name User Mode; every other profile is
                // named after its enum member.
                string profileName = (name == "CustomUser") ? "User Mode" : name;
                XElement row = new XElement(nameof(ProfileItemName.profile),
                    new XAttribute(nameof(ProfileItemName.name), profileName)
                );
                var PFMode = ProfileMode.Default;
                int CoreBoostClock = 2400;
                int MEMBoostClock = 1620;
                double GPUVoltageLimit = 1.0;
                int PowerLimit = 150;
                int TemperatureLimit = 84;
                var TemperatureScale = Temperature_Scale.Celsius;
                var fanSpeed = FanSpeedOption.Auto;
                int AeroBlades = 50;
                int FrostBlades = 50;
                bool LinkSpeed = true;
                switch (name)
                {
                    case "Turbo":
                        PFMode = ProfileMode.Turbo;
                        CoreBoostClock = 2700;
                        GPUVoltageLimit = 1.2;
                        PowerLimit = 200;
                        TemperatureLimit = 94;
                        AeroBlades = 70;
                        FrostBlades = 70;
                        break;
                    case "Silent":
                        PFMode = ProfileMode.Silent;
                        CoreBoostClock = 2400;
                        GPUVoltageLimit = 0.9;
                        AeroBlades = 40;
                        FrostBlades = 40;
                        break;
                    case "CustomUser":
                        PFMode = ProfileMode.CustomUser;
                        break;
                }
                // Enums go in by name (format G) and numbers and booleans as plain text, matching
                // what LoadProfiles parses back.
                row.Add(new XElement("PFMode", PFMode.ToString("G")));                
                row.Add(new XElement("CoreBoostClock", CoreBoostClock.ToString()));
                row.Add(new XElement("MEMBoostClock", MEMBoostClock.ToString()));
                // Written with a decimal point whatever the culture, so the file reads back the
                // same after the user's number format changes.
                row.Add(new XElement("GPUVoltageLimit", GPUVoltageLimit.ToString("G", CultureInfo.InvariantCulture)));
                row.Add(new XElement("PowerLimit", PowerLimit.ToString()));
                row.Add(new XElement("TemperatureLimit", TemperatureLimit.ToString()));
                row.Add(new XElement("TemperatureScale", TemperatureScale.ToString("G")));
                row.Add(new XElement("FanSpeedOption", fanSpeed.ToString("G")));
                row.Add(new XElement("AeroBlade", AeroBlades.ToString()));
                row.Add(new XElement("FrostBlade", FrostBlades.ToString()));
                row.Add(new XElement("LinkSpeed", LinkSpeed.ToString().ToLowerInvariant()));
                doc.Root.Add(row);
                modecount++;
            }
            // The version attribute is what CheckProfileVersion compares on the next start, so
            // changing currentVersion makes older files count as outdated and get regenerated.
            doc.Root.Add(
                new XAttribute("name", "template"),
                new XAttribute("path", _pfpath),
                new XAttribute("version", currentVersion)
            );
            // Replaces any existing default.xml, so edits made to the template file are lost
            // whenever it is regenerated.
            doc.Save(_pfpath);
            return modecount;
        }

        private static string currentVersion = "0.93";
        /// <summary>
        /// Exact string comparison: a missing version attribute yields null, which never matches,
        /// so such a file counts as outdated. A malformed file makes XDocument.Load throw.
        /// </summary>
        private bool CheckProfileVersion(string profilePath)
        {
            XDocument doc = XDocument.Load(profilePath);
            var version = doc.Root.Attribute("version")?.Value;
            if (version != currentVersion)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Through nameof, member names give the root, row and name attribute written by
        /// CreateDefaultProfiles and the name attribute read by LoadProfiles, so renaming a member
        /// changes the file format.
        /// </summary>
        private enum ProfileItemName
        {
            profiles,
            profile,
            name,
            path,
            version
        }

        /// <summary>
        /// Reads every child of the root as one profile into a new list called listName, appends
        /// that list to the store, and returns the number of children; with none, nothing is added
        /// and 0 comes back. A missing element or unparsable value makes the matching Parse call
        /// throw.
        /// </summary>
        private int LoadProfiles(string profilePath, string listName)
        {
            int profileCount = 0;
            XDocument doc = XDocument.Load(profilePath);
            profileCount = doc.Root.Elements().Count();
            if (doc != null && profileCount > 0)
            {
                var plist = new ProfileList<UserProfileModel>();
                ProfileLists.Add(plist);
                plist.ListName = listName;
                plist.ListPath = profilePath;
                foreach (var item in doc.Root.Elements())
                {
                    var profile = new UserProfileModel
                    {
                        ProfileName = item.Attribute(nameof(ProfileItemName.name))?.Value,
                        PFMode = (ProfileMode)Enum.Parse(typeof(ProfileMode), item.Element("PFMode")?.Value),
                        CoreBoostClock = int.Parse(item.Element("CoreBoostClock")?.Value),
                        MEMBoostClock = int.Parse(item.Element("MEMBoostClock")?.Value),
                        // Files written before under a comma-decimal culture hold a comma.
                        GPUVoltageLimit = double.Parse(item.Element("GPUVoltageLimit")?.Value.Replace(',', '.'), CultureInfo.InvariantCulture),
                        PowerLimit = int.Parse(item.Element("PowerLimit")?.Value),
                        TemperatureLimit = int.Parse(item.Element("TemperatureLimit")?.Value),
                        TemperatureScale = (Temperature_Scale)Enum.Parse(typeof(Temperature_Scale), item.Element("TemperatureScale")?.Value),
                        FanSpeedOption = (FanSpeedOption)Enum.Parse(typeof(FanSpeedOption), item.Element("FanSpeedOption")?.Value),
                        AeroBlade = int.Parse(item.Element("AeroBlade")?.Value),
                        FrostBlade = int.Parse(item.Element("FrostBlade")?.Value),
                        LinkSpeed = bool.Parse(item.Element("LinkSpeed")?.Value),
                    };
                    plist.List.Add(profile);
                }

            }
            return profileCount;
        }
                     
        /// <summary>
        /// Regenerates default.xml when it is missing or outdated, then loads it as the Default
        /// list; a current file is loaded as it stands, keeping any edits in it. Returns the
        /// profile count from LoadProfiles.
        /// </summary>
        private int LoadAllProfiles()
        {
            if (!File.Exists(_pfpath))
            {
                CreateDefaultProfiles();
            }
            else
            {
                if (!CheckProfileVersion(_pfpath)) CreateDefaultProfiles();
            }
            return LoadProfiles(_pfpath, "Default");
        }

        /// <summary>
        /// Appends a clone of currentProfile to Current, renamed and marked CustomUser, then saves
        /// Current's file; the name is not validated or de-duplicated here, and the result is
        /// always true.
        /// </summary>
        public bool CreateNewProfile(string strProfileName, UserProfileModel currentProfile)
        {
            ProfileList<UserProfileModel> currentList = Current;
            UserProfileModel profile = currentProfile.Clone() as UserProfileModel;
            profile.ProfileName = strProfileName;
            profile.PFMode = ProfileMode.CustomUser;
            currentList.List.Add(profile);
            SaveProfiles();
            return true;
        }
        /// <summary>
        /// Removes the first profile in Current whose name matches exactly, case included, and
        /// saves; returning straight after Remove keeps the foreach from moving on over the changed
        /// list. No match returns false and writes nothing.
        /// </summary>
        public static bool DeleteProfile(string strProfileName)
        {
            ProfileList<UserProfileModel> currentList = Current;
            foreach (UserProfileModel profile in currentList.List)
            {
                if (profile.ProfileName == strProfileName)
                {
                    currentList.List.Remove(profile);
                    SaveProfiles();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Renames only the first exact match, so with duplicate names the others keep the old
        /// name; saves and returns true, or returns false with nothing written.
        /// </summary>
        public static bool UpdateProfileName(string strProfileName, string strNewProfileName)
        {
            ProfileList<UserProfileModel> currentList = Current;
            foreach (UserProfileModel profile in currentList.List)
            {
                if (profile.ProfileName == strProfileName)
                {
                    profile.ProfileName = strNewProfileName;
                    SaveProfiles();
                    return true;
                }
            }
            return false;
        }

        public enum ValidName
        {
            OK,
            Null,
            TooLong,
            InvalidChar
        }
        /// <summary>
        /// Checks in order and reports the first failure: empty, over 40 characters, then any of
        /// the characters Windows forbids in file names. e.g. a 41-character name with a colon
        /// gives TooLong, and "a:b" gives InvalidChar. A null name throws on Length.
        /// </summary>
        public static ValidName IsValidProfileName(string Name)
        {
            if (Name.Length < 1)
                return ValidName.Null;
            if (Name.Length > 40)
                return ValidName.TooLong;
            char[] invalid = { '/', '\\', ':', '*', '"', '<', '>', '|', '?' };
            foreach (char ch in invalid)
                if (Name.Contains(ch))
                    return ValidName.InvalidChar;
            return ValidName.OK;
        }
        /// <summary>
        /// Maps each failure to its message from Strings in TranslationSource's current culture; OK
        /// gives an empty string.
        /// </summary>
        public static string GetProfileNameError(ValidName vn)
        {
            if (vn == ValidName.InvalidChar)
            {
                return Strings.ResourceManager.GetString("PROF_INVALIDCHAR", TranslationSource.Instance.CurrentCulture);
            }
            else if (vn == ValidName.TooLong)
            {
                return Strings.ResourceManager.GetString("PROF_TOOLONG", TranslationSource.Instance.CurrentCulture);
            }
            else if (vn == ValidName.Null)
            {
                return Strings.ResourceManager.GetString("PROF_EMPTY", TranslationSource.Instance.CurrentCulture);
            }

            return "";
        }

        /// <summary>
        /// Makes the list named strVGAName Current, by the first case that applies: one already in
        /// the store; a fresh copy of the template when the card's file is missing or outdated;
        /// otherwise the list loaded from that file. A fresh copy stays in memory only until
        /// SaveProfiles writes it.
        /// </summary>
        public void SelectVGACard(string strVGAName)
        {
            // Reads the backing field, not ProfileLists, so this throws if nothing has created the
            // store yet.
            var profiles = ProfileManager._profiles.Where(item => item.ListName == strVGAName).ToList();
            if (profiles.Count() == 0)
            {
                string profilePath = Path.Combine(AppPathUtility.PresetsFolder, $"{strVGAName}.xml");
                if (!File.Exists(profilePath) || !CheckProfileVersion(profilePath))
                {
                    var defProfiles = new ProfileList<UserProfileModel>();
                    // The first list in the store serves as template, Default when init ran first;
                    // each item is copied through its Clone method.
                    defProfiles.List.AddRange(ProfileManager._profiles.First().List.Clone());
                    defProfiles.ListName = strVGAName;
                    defProfiles.ListPath = profilePath;
                    ProfileManager.ProfileLists.Add(defProfiles);

                    Current = defProfiles;
                    
                    DisplayCardModel dcm = DisplayCardModel.DisplayCards.Find(ci => { return ci.Description == strVGAName; });
                    // Card limits replace the template values only when DisplayCards has an entry
                    // whose Description equals the card name. Entry 1 gets power 235 and blades
                    // 70, entry 2 the card minimums with power 160 and blades 40, and entry 3
                    // copies entry 0; the list needs at least four profiles.
                    if (dcm != null)
                    {
                        defProfiles.List[0].CoreBoostClock = (int)dcm.GPUFreqDefault;
                        defProfiles.List[1].CoreBoostClock = (int)dcm.GPUFreqDefault;
                        defProfiles.List[2].CoreBoostClock = (int)dcm.GPUFreqMin;
                        defProfiles.List[3].CoreBoostClock = defProfiles.List[0].CoreBoostClock;
                        defProfiles.List[0].GPUVoltageLimit = dcm.GPUVoltageDefault;
                        defProfiles.List[1].GPUVoltageLimit = dcm.GPUVoltageDefault;
                        defProfiles.List[2].GPUVoltageLimit = dcm.GPUVoltageMin;
                        defProfiles.List[3].GPUVoltageLimit = defProfiles.List[0].GPUVoltageLimit;
                        defProfiles.List[0].PowerLimit = 210;
                        defProfiles.List[1].PowerLimit = 235;
                        defProfiles.List[2].PowerLimit = 160;
                        defProfiles.List[3].PowerLimit = defProfiles.List[0].PowerLimit;
                        defProfiles.List[0].TemperatureLimit = (int)dcm.TemperatureDefault;
                        defProfiles.List[1].TemperatureLimit = (int)dcm.TemperatureDefault;
                        // Puts the limit two fifths of the way from the maximum down to the
                        // minimum, e.g. max 90, min 60 gives 90 - 30 * 2 / 5 = 78; the cast drops
                        // any fraction, so max 91 gives 78.6 and then 78.
                        defProfiles.List[2].TemperatureLimit = (int)(dcm.TemperatureMax - (dcm.TemperatureMax - dcm.TemperatureMin) * 2.0 / 5.0);
                        defProfiles.List[3].TemperatureLimit = defProfiles.List[0].TemperatureLimit;
                        defProfiles.List[0].AeroBlade = defProfiles.List[0].FrostBlade = 50;
                        defProfiles.List[1].AeroBlade = defProfiles.List[1].FrostBlade = 70;
                        defProfiles.List[2].AeroBlade = defProfiles.List[2].FrostBlade = 40;
                        defProfiles.List[3].AeroBlade = defProfiles.List[3].FrostBlade = 50;
                        defProfiles.List[0].LinkSpeed = defProfiles.List[1].LinkSpeed = defProfiles.List[2].LinkSpeed = defProfiles.List[3].LinkSpeed = true;
                        defProfiles.List[0].FanSpeedOption = defProfiles.List[1].FanSpeedOption = defProfiles.List[2].FanSpeedOption = defProfiles.List[3].FanSpeedOption = FanSpeedOption.Auto;
                    }
                }
                else
                {
                    // LoadProfiles appends the new list to the store, so it is looked up again by
                    // name to take it as Current.
                    LoadProfiles(profilePath, strVGAName);
                    profiles = ProfileManager._profiles.Where(item => item.ListName == strVGAName).ToList();
                    Current = profiles.First();
                }
            }
            else
            {
                Current = profiles.First();
            }
        }

        public void OpenProfileFolder() => Process.Start(AppPathUtility.PresetsFolder);
        
        /// <summary>
        /// Rewrites &lt;name&gt;.xml in the presets folder for the first list called strVGAName, or
        /// Current's name when none is given, in the same layout and invariant decimal format
        /// CreateDefaultProfiles uses. The file is replaced whole, so removed profiles disappear
        /// from disk; if no list has that name, nothing is written.
        /// </summary>
        public static void SaveProfiles(string strVGAName = null)
        {
            string profilename = strVGAName == null ? Current.ListName : strVGAName;
            string profilepath = Path.Combine(AppPathUtility.PresetsFolder, $"{profilename}.xml");
            XDocument doc = new XDocument(
                new XComment($"{profilename} profiles"),
                new XElement("profiles", "")
            );
            var profileslist = _profiles.Where(item => item.ListName == profilename).ToList();
            if (profileslist.Count() > 0)
            {
                doc.Root.Add(
                    new XAttribute("name", profilename),
                    new XAttribute("path", profilepath),
                    new XAttribute("version", currentVersion)
                );
                foreach (var item in profileslist.First().List)
                {
                    XElement row = new XElement("profile",
                        new XAttribute("name", item.ProfileName),
                        new XElement("PFMode", item.PFMode.ToString("G")),
                        new XElement("CoreBoostClock", item.CoreBoostClock.ToString()),
                        new XElement("MEMBoostClock", item.MEMBoostClock.ToString()),
                        new XElement("GPUVoltageLimit", item.GPUVoltageLimit.ToString("G", CultureInfo.InvariantCulture)),
                        new XElement("PowerLimit", item.PowerLimit.ToString()),
                        new XElement("TemperatureLimit", item.TemperatureLimit.ToString()),
                        new XElement("TemperatureScale", item.TemperatureScale.ToString("G")),
                        new XElement("FanSpeedOption", item.FanSpeedOption.ToString("G")),
                        new XElement("AeroBlade", item.AeroBlade.ToString()),
                        new XElement("FrostBlade", item.FrostBlade.ToString()),
                        new XElement("LinkSpeed", item.LinkSpeed.ToString().ToLowerInvariant())                        
                    );
                    doc.Root.Add(row);
                }
                doc.Save(profilepath);
            }
        }
    }
}
