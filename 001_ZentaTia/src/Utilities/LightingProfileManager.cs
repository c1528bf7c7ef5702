/*
 * Keeps lists of lighting profiles for each card in memory and saves each list as an XML file in
 * the presets folder. The static ProfileLists collection holds every loaded list, and init loads
 * the built-in Default list from lighting.xml first. SelectVGACard then points Current at a card's
 * list, either loading it from "<name>_Light.xml" or copying the first list as a template. The
 * create, store, delete, rename and get methods all act on Current, and the ones that change it
 * call SaveProfiles, which rewrites the card's file from memory. So init must run before
 * SelectVGACard, and SelectVGACard must run before any edit.
 */
using ZentaTia.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace ZentaTia.Utilities
{
    public class LightingProfileManager
    {
        public static readonly int ProfileMaxCount = 8;
        private string _pfpath =null;
        static string currentVersion = "0.9";
        /// <summary>
        /// Shared by every instance and null until first read through ProfileLists, which creates
        /// it empty. SelectVGACard and SaveProfiles use this field directly, so they rely on init
        /// having already filled it.
        /// </summary>
        private static List<ProfileList<UserLightingProfileModel>> _profiles = null;
        public static List<ProfileList<UserLightingProfileModel>> ProfileLists
        {
            get
            {
                return _profiles ?? ( _profiles = new List<ProfileList<UserLightingProfileModel>>());
            }
        }
        /// <summary>
        /// The list that all edit methods work on. Only SelectVGACard sets it here, so it stays
        /// null until a card has been selected.
        /// </summary>
        public static ProfileList<UserLightingProfileModel> Current { get; set; } 

        /// <summary>
        /// Creates the presets folder before any profile file is read or written there. _pfpath
        /// always names lighting.xml, the file that holds the default set.
        /// </summary>
        public LightingProfileManager()
        {
            // Check folder exist
            if (!Directory.Exists(PredatorVGAUtil.AppPathUtility.PresetsFolder))
                Directory.CreateDirectory(PredatorVGAUtil.AppPathUtility.PresetsFolder);
            _pfpath = Path.Combine(PredatorVGAUtil.AppPathUtility.PresetsFolder, "lighting.xml");
        }

        public void ClearPersistProfiles()
        {
        }

        public void init()
        {
            LoadAllProfiles();
        }

        /// <summary>
        /// Writes a new lighting.xml, replacing any existing file, with one profile per
        /// LightingProfileMode name in declaration order, and returns how many profiles it wrote.
        /// </summary>
        private int CreateDefaultProfiles()
        {
            int result = 0;
            XDocument doc = new XDocument( new XComment("Default Profiles"),
                new XElement("profiles",""));
            // Read profile mode to seed defaults
            foreach(var mode in Enum.GetNames(typeof(LightingProfileMode))){
                // Create profile element
                XElement profileElement = new XElement("profile",
                    // add "name" attribute
                    new XAttribute("name", mode)
                );

                // Every seeded profile gets the same values whatever its name: PFMode Default,
                // zone sync on, the Logo zone, the effect "Risen", and the effect defaults read
                // below.
                LightingProfileMode tPFMode = LightingProfileMode.Default;
                bool tZoneSync = true;
                ZoneType tZoneSelect = ZoneType.Logo;
                string tEffect = "Risen";

                DisplayCardModel.GetEffectDefault(DisplayCardModel.AreaType.All, 1, out int tSpeed, out int tDuration, out int tBrightness, out int tDirection, out System.Windows.Media.Color tColor);

                // This is a break, not a continue, so the loop ends at CustomUser and neither that
                // mode nor any name declared after it gets a default profile. If CustomUser were
                // the third name, the file would hold two profiles.
                if(mode == "CustomUser")
                    break;
                // Append element to current profile

                profileElement.Add(new XElement("PFMode", tPFMode.ToString("G")));
                profileElement.Add(new XElement("ZoneSync", tZoneSync.ToString().ToLowerInvariant()));
                profileElement.Add(new XElement("ZoneSelect", tZoneSelect.ToString()));
                // Color.ToString writes the #AARRGGBB form that ColorConverter.ConvertFromString
                // reads back in LoadProfiles.
                profileElement.Add(new XElement("SyncColor", tColor.ToString()));
                profileElement.Add(new XElement("LogoColor", tColor.ToString()));
                profileElement.Add(new XElement("AeroBladeColor", tColor.ToString()));
                profileElement.Add(new XElement("FrostBladeColor", tColor.ToString()));
                profileElement.Add(new XElement("SyncEffect", tEffect));
                profileElement.Add(new XElement("LogoEffect", tEffect));
                profileElement.Add(new XElement("AeroBladeEffect", tEffect));
                profileElement.Add(new XElement("FrostBladeEffect", tEffect));
                // Writes four numbered sets, one per zone index 0..3. Element names are 1-based,
                // so i = 0 writes Brightness1, Speed1, Duration1 and Direction1.
                for (int i = 0; i < 4; i++)
                {
                    profileElement.Add(new XElement(string.Format("Brightness{0}", i + 1), tBrightness.ToString()));
                    profileElement.Add(new XElement(string.Format("Speed{0}", i + 1), tSpeed.ToString()));
                    profileElement.Add(new XElement(string.Format("Duration{0}", i + 1), tDuration.ToString()));
                    profileElement.Add(new XElement(string.Format("Direction{0}", i + 1), tDirection.ToString()));
                }

                // Append to root
                doc.Root.Add(profileElement);
                result++;
            }

            // Save profiles
            doc.Root.Add(
                // add "name" attribute
                new XAttribute("name", "template"),
                // add "path" attribute
                new XAttribute("path", _pfpath),
                // add "version" attribute
                new XAttribute("version", currentVersion)
            );
            doc.Save(_pfpath);
            return result;
        }

        /// <summary>
        /// Returns true only when the root's version attribute equals currentVersion. A missing
        /// attribute reads as null and counts as a mismatch. The whole file is loaded to read this
        /// one attribute, and a malformed file throws from XDocument.Load.
        /// </summary>
        bool CheckProfileVersion(string profilePath)
        {
            // Load profiles
            XDocument doc = XDocument.Load(profilePath);
            string profilesVersion = doc.Root.Attribute("version")?.Value;
            // check current & default
            if (profilesVersion != currentVersion){
                return false;
            }
            return true;
        }
        enum ProfileItemName
        {
            profiles,
            profile,
            name,
            path,
            version
        };

        /// <summary>
        /// Reads every child of the root as a profile, appends a new ProfileList named listName to
        /// ProfileLists, and returns the number of children. When the root has no children, no list
        /// is added. Every value goes through a strict parser, so a missing element gives null and
        /// Enum.Parse, bool.Parse, int.Parse or the color converter throws. The list is then left
        /// holding only the profiles read before the failure.
        /// </summary>
        private int LoadProfiles(string profilePath, string listName)
        {
            int result = 0;
            // Load profiles
            XDocument doc = XDocument.Load(profilePath);

            //Find the node of "profile" 
            result = doc.Root.Elements().Count();
            if (doc != null && result>0)
            {
                var profileList = new ProfileList<UserLightingProfileModel> { };
                // The list is registered before its items are read. This keeps the first list
                // loaded, the Default set from init, at index 0, where SelectVGACard takes its
                // template.
                ProfileLists.Add(profileList);
                //Assign list struct
                profileList.ListName = listName;
                profileList.ListPath = profilePath;

                // Find all profile elements in all profilelist
                foreach (var profile in doc.Root.Elements())
                {
                    // Slot 0 is Sync, 1 Logo, 2 AeroBlade and 3 FrostBlade, which is the order
                    // SaveProfiles writes. The index initializers write into arrays the model
                    // already holds, so each needs at least four slots.
                    var item = new UserLightingProfileModel
                    {
                        ProfileName = profile.Attribute("name")?.Value,
                        PFMode = (LightingProfileMode)Enum.Parse(typeof(LightingProfileMode), profile.Element("PFMode")?.Value),
                        ZoneSync = bool.Parse(profile.Element("ZoneSync")?.Value),
                        ZoneSelect = (ZoneType)Enum.Parse(typeof(ZoneType), profile.Element("ZoneSelect")?.Value),
                        EffectColor = {
                            [0] = (System.Windows.Media.Color)ColorConverter.ConvertFromString(profile.Element("SyncColor")?.Value),
                            [1] = (System.Windows.Media.Color)ColorConverter.ConvertFromString(profile.Element("LogoColor")?.Value),
                            [2] = (System.Windows.Media.Color)ColorConverter.ConvertFromString(profile.Element("AeroBladeColor")?.Value),
                            [3] = (System.Windows.Media.Color)ColorConverter.ConvertFromString(profile.Element("FrostBladeColor")?.Value)
                        },
                        Effect = {
                            [0] = profile.Element("SyncEffect")?.Value,
                            [1] = profile.Element("LogoEffect")?.Value,
                            [2] = profile.Element("AeroBladeEffect")?.Value,
                            [3] = profile.Element("FrostBladeEffect")?.Value,
                        }
                    };

                    // Assign Brightness , Speed , Duration and Direction
                    for (int i = 0; i < 4; i++)
                    {
                        item.Brightness[i] = int.Parse(profile.Element(string.Format("Brightness{0}",i+1))?.Value);
                        item.Speed[i] = int.Parse(profile.Element(string.Format("Speed{0}", i + 1))?.Value);
                        item.Duration[i] = int.Parse(profile.Element(string.Format("Duration{0}", i + 1))?.Value);
                        item.Direction[i] = int.Parse(profile.Element(string.Format("Direction{0}", i + 1))?.Value);
                    }
                    profileList.List.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds lighting.xml when it is missing or has another version, then loads it as the
        /// list named Default. A rebuilt file drops whatever profiles the old one held.
        /// </summary>
        private int LoadAllProfiles()
        {
            //If no file then create
            if (!File.Exists(_pfpath)){
                CreateDefaultProfiles();
            }
            else if(!CheckProfileVersion(_pfpath)){
                CreateDefaultProfiles();
            }

            return LoadProfiles(_pfpath, "Default");
        }

        /// <summary>
        /// Adds a profile to Current under the given name and saves it. Every field set here is
        /// reset to the same defaults CreateDefaultProfiles seeds, except PFMode, which becomes
        /// CustomUser, so the clone contributes only fields not touched here. The name is not
        /// checked against existing ones, and the method returns true whenever it does not throw.
        /// </summary>
        public bool CreateNewProfile(string strProfileName, UserLightingProfileModel currentProfile)
        {
            ProfileList<UserLightingProfileModel> cp = Current;
            var item = (UserLightingProfileModel)currentProfile.Clone();
            item.ProfileName = strProfileName;
            item.PFMode = LightingProfileMode.CustomUser;
            item.ZoneSync = true;
            item.ZoneSelect = ZoneType.Logo;
            string effect = "Risen";
            DisplayCardModel.GetEffectDefault(DisplayCardModel.AreaType.All, 1, out int speed, out int duration, out int brightness, out int direction, out System.Windows.Media.Color color);
            for (int i = 0; i < 4; i++)
            {
                item.Effect[i] = effect;
                item.EffectColor[i] = color;
                item.Brightness[i] = brightness;
                item.Speed[i] = speed;
                item.Duration[i] = duration;
                item.Direction[i] = direction;
            }
            cp.List.Add(item);
            SaveProfiles();
            return true;        
        }

        /// <summary>
        /// Replaces the first entry in Current that has the same ProfileName. If that entry already
        /// Equals the incoming one, nothing is written. Returns false only when no name matches,
        /// and in that case the profile is not added.
        /// </summary>
        public static bool StoreProfile(UserLightingProfileModel currentProfile)
        {
            ProfileList<UserLightingProfileModel> cp = Current;
            for (int i=0; i<cp.List.Count();i++){
                if(cp.List[i].ProfileName == currentProfile.ProfileName){
                    if(cp.List[i].Equals(currentProfile))
                        return true;
                    // The caller's object itself goes into the list, so later changes the caller
                    // makes to it also change the stored profile.
                    cp.List[i] = currentProfile;
                    SaveProfiles();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first entry with that name and saves. Returning right after Remove ends the
        /// foreach before the changed list is enumerated again.
        /// </summary>
        public static bool DeleteProfile(string strProfileName)
        {
            ProfileList<UserLightingProfileModel> profilelist = Current;

            foreach(var profile in profilelist.List)
            {
                if (profile.ProfileName == strProfileName)
                {
                    profilelist.List.Remove(profile);
                    // Save profilelist
                    SaveProfiles();
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Renames only the first match. The new name is not checked, so two profiles can end up
        /// sharing it, and lookups by name then find the earlier one.
        /// </summary>
        public static bool UpdateProfileName(string strProfileName, string strNewProfileName)
        {

            foreach (var profile in Current.List)
            {
                if (profile.ProfileName == strProfileName)
                {
                    // Update Profile name
                    profile.ProfileName = strNewProfileName;
                    // Save profilelist
                    SaveProfiles();
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Returns the first profile with that name, or otherwise the list's first profile. On an
        /// empty list, First throws InvalidOperationException.
        /// </summary>
        public static UserLightingProfileModel GetProfile(string strProfileName)
        {
            ProfileList<UserLightingProfileModel> profilelist =Current;
            foreach (var profile in profilelist.List)
            {
                if (profile.ProfileName == strProfileName)
                {
                    // Return profile
                    return profile;
                }
            }
            return profilelist.List.First();
        }

        /// <summary>
        /// Makes strVGAName's list Current. A list already in memory is reused. Otherwise the
        /// card's file is loaded if it exists and has the current version; if not, the list at
        /// index 0 is copied through GeneralUtility.Clone under the card's name. For a card named
        /// "A", the file looked for is "A_Light.xml" in the presets folder.
        /// </summary>
        public void SelectVGACard(string strVGAName)
        {
            // Find profile in List from Name
            var result = _profiles.Where(item => item.ListName == strVGAName);
            if (result.Count()==0)
            {
                // use path to find profiles
                var profilepath = Path.Combine(PredatorVGAUtil.AppPathUtility.PresetsFolder, string.Format("{0}_Light.xml", strVGAName));
                // Load Profile From file
                if (!File.Exists(profilepath) || !CheckProfileVersion(profilepath))
                {
                    // profile not exist , create new profile from template
                    var pl = new ProfileList<UserLightingProfileModel> { };
                    // The copied list exists only in memory until a later SaveProfiles writes it
                    // to profilepath.
                    pl.List.AddRange(GeneralUtility.Clone<UserLightingProfileModel>(_profiles.First().List));
                    //assign profile name
                    pl.ListName = strVGAName;
                    pl.ListPath = profilepath;
                    ProfileLists.Add(pl);
                    Current = pl;
                    return;
                }
                else{
                    // LoadProfiles adds a list only when the file holds at least one profile, and
                    // the First call below needs that list.
                    LoadProfiles(profilepath, strVGAName);
                    // Update profile again
                    result = _profiles.Where(item => item.ListName == strVGAName);
                    Current = result.First();
                    return;
                }
            }
            else{
                Current = result.First();
            }
 
        }

        public void OpenProfileFolder()
        {
            // Process for open profile folder
            Process.Start(PredatorVGAUtil.AppPathUtility.PresetsFolder);
        }

        /// <summary>
        /// Rewrites the whole file for one list, named strVGAName or, when that is null,
        /// ProfileManager.Current's list name, as "&lt;name&gt;_Light.xml". Only the first list
        /// with that name is written, and nothing is saved when no list matches. Because the _Light
        /// suffix is always added, saving the Default list writes Default_Light.xml rather than
        /// lighting.xml.
        /// </summary>
        public static void SaveProfiles(string strVGAName = null)
        {
            // Save all user profiles

            // Save Profiles for current Active VGA
            // Profile Name should as VGAName
            var profilename = strVGAName ?? ProfileManager.Current.ListName;
            var profilepath = Path.Combine(PredatorVGAUtil.AppPathUtility.PresetsFolder, string.Format("{0}_Light.xml", profilename));
            Serilog.Log.Logger.Information("Save Profiles: {0}_Light.xml", profilename);
            XDocument doc = new XDocument(new XComment(string.Format("{0} profiles", profilename)),
                new XElement("profiles", ""));
            // select the sameVGA profile
            var VGAProfileList = _profiles.Where(item => item.ListName == profilename).ToList();

            // Uses the same root attributes as the template, so CheckProfileVersion accepts this
            // file when SelectVGACard loads it later.
            if (VGAProfileList.Count > 0)
            {
                doc.Root.Add(
                // add "name" attribute
                new XAttribute("name", profilename),
                // add "path" attribute
                new XAttribute("path", profilepath),
                // add "version" attribute
                new XAttribute("version", currentVersion)
                );

                // Save profiles
                foreach (var profile in VGAProfileList.First().List)
                {
                    // Create profile element
                    XElement profileElement = new XElement("profile",
                        // add "name" attribute
                        new XAttribute("name", profile.ProfileName)
                    );

                    // Uses the same element names and order as CreateDefaultProfiles, so
                    // LoadProfiles can read files written by either method.
                    profileElement.Add(new XElement("PFMode", profile.PFMode.ToString("G")));
                    profileElement.Add(new XElement("ZoneSync", profile.ZoneSync.ToString().ToLowerInvariant()));
                    profileElement.Add(new XElement("ZoneSelect", profile.ZoneSelect.ToString()));
                    profileElement.Add(new XElement("SyncColor", profile.EffectColor[0].ToString()));
                    profileElement.Add(new XElement("LogoColor", profile.EffectColor[1].ToString()));
                    profileElement.Add(new XElement("AeroBladeColor", profile.EffectColor[2].ToString()));
                    profileElement.Add(new XElement("FrostBladeColor", profile.EffectColor[3].ToString()));
                    profileElement.Add(new XElement("SyncEffect", profile.Effect[0]));
                    profileElement.Add(new XElement("LogoEffect", profile.Effect[1]));
                    profileElement.Add(new XElement("AeroBladeEffect", profile.Effect[2]));
                    profileElement.Add(new XElement("FrostBladeEffect", profile.Effect[3]));
                    for (int i = 0; i < 4; i++)
                    {
                        profileElement.Add(new XElement(string.Format("Brightness{0}", i + 1), profile.Brightness[i].ToString()));
                        profileElement.Add(new XElement(string.Format("Speed{0}", i + 1), profile.Speed[i].ToString()));
                        profileElement.Add(new XElement(string.Format("Duration{0}", i + 1), profile.Duration[i].ToString()));
                        profileElement.Add(new XElement(string.Format("Direction{0}", i + 1), profile.Direction[i].ToString()));
                    }

                    // Append to root
                    doc.Root.Add(profileElement);
                }
                doc.Save(profilepath);
            }
        }
    }
}
