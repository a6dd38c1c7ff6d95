using UnityEngine;

namespace Game
{
    /// <summary>
    /// Класс констант для <see cref="Animator"/>.
    /// </summary>
    public static class AnimatorConstants 
	{
        /// <summary>
        /// Идентификатор параметра состояния 'Alarm' вычисленный по хэш-сумме.
        /// </summary>
        public static readonly int HASH_ALARM = Animator.StringToHash("Alarm");

        /// <summary>
        /// Идентификатор параметра состояния 'Click' вычисленный по хэш-сумме для UI-элементов.
        /// </summary>
        public static readonly int HASH_CLICK_0 = Animator.StringToHash("Click0");

        /// <summary>
        /// Идентификатор параметра состояния 'Click' вычисленный по хэш-сумме для UI-элементов.
        /// </summary>
        public static readonly int HASH_CLICK_1 = Animator.StringToHash("Click1");

        /// <summary>
        /// Идентификатор параметра состояния 'Click' вычисленный по хэш-сумме для UI-элементов.
        /// </summary>
        public static readonly int HASH_CLICK_2 = Animator.StringToHash("Click2");

        /// <summary>
        /// Идентификатор параметра состояния 'Hide' вычисленный по хэш-сумме.
        /// </summary>
        public static readonly int HASH_HIDE = Animator.StringToHash("Hide");

        /// <summary>
        /// Идентификатор параметра состояния 'Recieve' вычисленный по хэш-сумме.
        /// </summary>
        public static readonly int HASH_RECIEVE = Animator.StringToHash("Recieve");

        /// <summary>
        /// Идентификатор параметра состояния 'RecivedCount' вычисленный по хэш-сумме.
        /// </summary>
        public static readonly int HASH_RECIVED_COUNT = Animator.StringToHash("RecivedCount");

        /// <summary>
        /// Идентификатор параметра состояния 'Show' вычисленный по хэш-сумме.
        /// </summary>
        public static readonly int HASH_SHOW = Animator.StringToHash("Show");
	}
}
