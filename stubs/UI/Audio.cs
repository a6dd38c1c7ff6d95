// Stand-in for UnityEngine.Audio: an AudioMixer that holds its exposed parameters as plain state.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        #region Fields
        private Dictionary<string, float> m_parameters;
        #endregion

        #region Methods
        /// <summary>
        /// Sets the exposed parameter; a name set once is exposed from then on.
        /// </summary>
        public bool SetFloat(string _name, float _value)
        {
            if (m_parameters == null)
            {
                m_parameters = new Dictionary<string, float>();
            }

            m_parameters[_name] = _value;
            return true;
        }

        /// <summary>
        /// Reads the exposed parameter; false (and 0) for a name never set.
        /// </summary>
        public bool GetFloat(string _name, out float _value)
        {
            _value = 0f;
            return m_parameters != null && m_parameters.TryGetValue(_name, out _value);
        }
        #endregion
    }
}
