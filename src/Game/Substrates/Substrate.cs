using Framework.Types;
using UnityEngine;

namespace Game.Substrates
{
    /// <summary>
    /// Класс базовой подложки.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class Substrate : Entity
    {
        #region Fields
		
		/// <summary>
		/// Количество очков, необходимое для уничтожения подложки.
		/// </summary>
        [SerializeField]
        private Int32Value m_points;
		
		/// <summary>
		/// Слот подложки.
		/// </summary>
		[SerializeField]
		private Game.Slots.Slot m_slot;

        #endregion
        #region Properties
		
		/// <summary>
		/// Количество очков, необходимое для уничтожения подложки.
		/// </summary>
        public Int32Value Points
        {
            get
            {
                return m_points;
            }
        }
		
		/// <summary>
		/// Слот подложки.
		/// </summary>
		public Game.Slots.Slot Slot
		{
			get
			{
				return m_slot;
			}
			set
			{
				m_slot = value;
			}
		}
		
        #endregion
        #region Methods
		
		/// <summary>
		/// Метод выполняет инициализацию компонента.
		/// </summary>
		public override void Initialize()
		{
            // Слот подложки.
            Game.Slots.Slot _slot = this.GetComponentInParent<Game.Slots.Slot>();
            // The slot comes from the parent hierarchy; without a Slot parent this stays null and
            // FluidSubstrate then never matches a destroyed chip.
            this.Slot = _slot;
		}
		
		#region Animation
		
        /// <summary>
        /// Fixed length of the fade-in, in seconds.
        /// </summary>
        public float AnimationSubstrateCreateDuration
        {
            get
            {
                return 0.5f;
            }
        }
		
		/// <summary>
		/// Метод запускает анимацию создания подложки.
		/// </summary>
		public YieldInstruction DoAnimationSubstrateCreate(float _delay = 0.0f)
		{
            // Длительность анимации.
            float _duration = this.AnimationSubstrateCreateDuration;
			// Fade from fully transparent to opaque; with the default delay of 0 it starts at
			// once.
			return this.DoAnimationColorA(0.0f, 1.0f, _duration, _delay);
		}
		
		#endregion
		
        #endregion
    }
}
