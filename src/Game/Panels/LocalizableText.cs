/*
 * Sets the required Text component to the localized string for a configured key once, at Start.
 */
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Panels
{
    [RequireComponent(typeof(Text))]
    public sealed class LocalizableText : AComponent
    {
        #region Fields

        [SerializeField] private string m_key;

        #endregion

        #region Properties

        private string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        #endregion

        #region Unity functions

        private void Start()
        {
            OnValidate();

            Text.text = LocalizationServiceProvider.GetString(Key);
        }

        /// <summary>
        /// Removes every space from the key, so "menu title" becomes "menutitle"; Start runs this
        /// too, so the key is cleaned before lookup.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            if (string.IsNullOrEmpty(Key))
            {
                return;
            }

            Key = Key.Replace(" ", string.Empty);
        }

        #endregion
    }
}
