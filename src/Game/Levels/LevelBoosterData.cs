using System;

namespace Game.Levels
{
    /// <summary>
    /// Представляет класс, хранящий информацию о бонусном бустере уровня.
    /// </summary>
    [Serializable]
    public sealed class LevelBoosterData
    {
        public LevelBoosterData()
        {
        }

        /// <summary>
        /// Parses the "Id;Uses" form that ToString writes; a null string throws from Split. Fields
        /// after the second are ignored.
        /// </summary>
        public LevelBoosterData(string _formatedString)
        {
            char[] separator = ";".ToCharArray();
            string[] splitStrings = _formatedString.Split(separator);

            // Split always yields at least one element, so a string with no ';' becomes just the
            // booster id with zero free uses.
            if(splitStrings.Length > 0)
            {
                BoosterId = splitStrings[0];
            }
            if(splitStrings.Length > 1)
            {
                int intValue = 0;

                // A non-numeric count such as "Hammer;x" falls back to zero free uses instead of
                // throwing.
                if(Int32.TryParse(splitStrings[1], out intValue))
                {
                    FreeUsesAtStart = intValue;
                }
                else
                {
                    FreeUsesAtStart = 0;
                }
            }
        }

        /// <summary>
        /// Получает или задаёт идентификатор бустера.
        /// </summary>
        /// <value>Идентификатор бустера.</value>
        public string BoosterId
        {
            get { return m_boosterId; }
            set { m_boosterId = value; }
        }

        /// <summary>
        /// Получает или задаёт количество бесплатных использований бустера в начале уровня.
        /// </summary>
        /// <value>Количество бесплатных использований.</value>
        public int FreeUsesAtStart
        {
            get { return m_freeUsesAtStart; }
            set { m_freeUsesAtStart = value; }
        }

        /// <summary>
        /// Produces the "Id;Uses" form read back by the string constructor, e.g. "Hammer;2".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0};{1}", this.BoosterId, this.FreeUsesAtStart);
        }

        private string m_boosterId;

        private int m_freeUsesAtStart;
    }
}
