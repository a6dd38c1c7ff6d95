/*
 * A component that gives a GameObject an id and a Bundle of data. The bundle is created on first
 * access when none was assigned, and two Metadata instances compare equal when both their ids and
 * their bundles are equal.
 */
using System;
using UnityEngine;
using Framework.Types;

namespace Game
{
    /// <summary>
    /// Класс метаданных.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class Metadata : MonoBehaviour
    {
        /// <summary>
        /// Получает или задаёт идентификатор.
        /// </summary>
        /// <value>Идентификатор.</value>
        public string Id { get { return m_id; } set { m_id = value; } }

        /// <summary>
        /// Получает или задаёт контейнер информации.
        /// </summary>
        /// <value>Контейнер информации.</value>
        public Bundle Bundle { get { return m_bundle ?? (m_bundle = new Bundle()); } set { m_bundle = value; } }

        public override bool Equals(object _object)
        {
            // The type test also returns false for null.
            if(_object is Metadata == false)
            {
                return false;
            }

            Metadata metadata = _object as Metadata;

            if(this.Id != metadata.Id)
            {
                return false;
            }

            // Reading Bundle on both sides creates an empty bundle wherever one was missing, so
            // this comparison can allocate.
            if(this.Bundle.Equals(metadata.Bundle) == false)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        [SerializeField]
        [Tooltip("Идентификатор.")]
        private string m_id;
        /// <summary>
        /// Контейнер данных.
        /// </summary>
        [SerializeField]
        [Tooltip("Объект Bundle.")]
        private Bundle m_bundle;
    }
}
