/*
 * Holds the serializable list of named player profiles and the name of the last selected one.
 * Every lookup goes through TryFindProfile, an exact name match that create, delete, select and
 * CurrentProfile all use. The selected Profile object is not serialized, so after loading,
 * CurrentProfile rebuilds it from the stored name on first access. IsProfileNameValid is a
 * separate check that CreateNewProfile does not call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Profiles
{
    [Serializable]
    public class ProfilesContainer
    {
        #region Fields

        [SerializeField]
        private string m_lastSelectedProfileName;

        [SerializeField]
        private List<Profile> m_profiles = new List<Profile>();

        /// <summary>
        /// Private and without SerializeField, so Unity does not save it; after loading it is null
        /// until CurrentProfile or SetSelectedProfile sets it.
        /// </summary>
        private Profile m_currentProfile;

        #endregion // Fields
    

        #region Properties

        public string LastSelectedProfileName
        {
            get { return m_lastSelectedProfileName; }
        }


        public int ProfilesCount
        {
            get
            {
                var profiles = Profiles;
                return profiles.Count;
            }
        }


        public string[] AllProfileNames
        {
            get
            {
                var profiles = Profiles;
                var profileCount = profiles.Count;
                var allProfileNames = new string[profileCount];
                for (var i = 0; i < profileCount; i++)
                {
                    allProfileNames[i] = profiles[i].Name;
                }

                return allProfileNames;
            }
        }


        public Profile CurrentProfile
        {
            get
            {
                // If the stored name matches no profile, this stays null and the search runs again
                // on every access.
                if (m_currentProfile == null)
                {
                    if (TryFindProfile(LastSelectedProfileName, out m_currentProfile))
                    {
                        return m_currentProfile;
                    }
                }

                return m_currentProfile;
            }
        }


        #endregion

        // === PROPERTIES ================================================================

        #region Private propeties

        private List<Profile> Profiles
        {
            get { return m_profiles; }
        }

        #endregion

        // === PROPERTIES ================================================================


        #region Public methods

        public bool IsProfileNameValid(string _profileName, int _maxProfileNameLength = 20)
        {
            // A valid name is non-empty, contains only letters or digits, and is at most the given
            // length. For example, "Player1" passes, "Player 1" fails on the space, and a
            // 21-character name fails with the default limit of 20.
            if (string.IsNullOrEmpty(_profileName))
            {
                return false;
            }

            var profileNameLength = _profileName.Length;

            for (var i = 0; i < profileNameLength; i++)
            {
                char c = _profileName[i];

                // char.IsLetterOrDigit also accepts non-Latin letters and digits.
                if (!char.IsLetterOrDigit(c))
                {
                    return false;
                }
            }

            return profileNameLength <= _maxProfileNameLength;
        }


        public bool IsProfileNameAlreadyExists(string _profileName)
        {
            // Null or empty names are reported as not existing.
            if (string.IsNullOrEmpty(_profileName))
            {
                return false;
            }

            Profile profile = null;

            var isProfileNameFound = TryFindProfile(_profileName, out profile);
            return isProfileNameFound;
        }


        public bool CreateNewProfile(string _profileName)
        {
            // Only uniqueness is checked here; the name rules in IsProfileNameValid are not
            // applied.
            var isProfileNameAlreadyExists = IsProfileNameAlreadyExists(_profileName);

            if (!isProfileNameAlreadyExists)
            {
                var profiles = Profiles;
                var profile = new Profile(_profileName);
                profiles.Add(profile);

                return true;
            }

            return false;
        }


        public bool DeleteProfile(string _profileName)
        {
            Profile profile = null;

            // m_currentProfile and m_lastSelectedProfileName are not changed here, even when the
            // deleted profile is the selected one.
            if (TryFindProfile(_profileName, out profile))
            {
                var profiles = Profiles;

                if (profiles.Remove(profile))
                {
                    return true;
                }
            }

            return false;
        }


        public bool SetSelectedProfile(string _profileName)
        {
            // Null or empty clears the selection and the stored name, yet still returns false.
            if (string.IsNullOrEmpty(_profileName))
            {
                m_currentProfile = null;
                m_lastSelectedProfileName = string.Empty;

                return false;
            }

            Profile profile = null;

            if (TryFindProfile(_profileName, out profile))
            {
                m_currentProfile = profile;
                m_lastSelectedProfileName = profile.Name;

                return true;
            }

            // An unknown name leaves the previous selection as it was.
            return false;
        }

        #endregion

        // === Public methods ============================================================


        #region Private methods

        private bool TryFindProfile(string _profileName, out Profile _profile)
        {
            // Linear search using case-sensitive string equality; the first profile with a
            // matching name wins.
            _profile = null;

            var profiles = Profiles;
            var profileCount = profiles.Count;

            for (var i = 0; i < profileCount; i++)
            {
                var profile = profiles[i];

                if (profile.Name == _profileName)
                {
                    _profile = profile;
                    return true;
                }
            }


            return false;
        }

        #endregion
    }
}
