/*
 * Restores player lives over time, keeping its count and the lost-life timestamp in the profile
 * service. On each OnUpdate, a full life count resets the timer and flags it for a rebuild.
 * Otherwise a flagged timer is rebuilt by SetTimer from the time elapsed since TimeLiveLost, then
 * advanced by the frame time. When the timer fills, a life is added and TimeLiveLost either moves
 * on by one cooldown or is cleared at the maximum. ProfileServiceProvider must be assigned before
 * OnUpdate or SetTimer run.
 */
using System;
using UnityEngine;
using Game.Editions;
using Game.Services;
using Framework.Types;

namespace Game
{
    /// <summary>
    /// Представляет класс менеджера хитов (жизней) игрока.
    /// </summary>
    [Serializable]
    public sealed class LivesManager
    {
        /// <summary>
        /// Получает количество секунд, через которое хит восстановится.
        /// </summary>
        /// <value>Количество секунд, через которое хит восстановится.</value>
        public int Cooldown
        {
            get
            {
                // The minutes from edition data become seconds, e.g. 30 becomes 1800. A nonzero
                // inspector value is kept, and while edition data is missing the value stays 0 and
                // is retried on the next access.
                if(m_cooldown == 0 && Edition.HasData)
                {
                    m_cooldown = Edition.Data.LiveCooldown * 60;   
                }

                return m_cooldown;
            }
        }

        /// <summary>
        /// Получает таймер.
        /// </summary>
        /// <value>Таймер.</value>
        public Timer CooldownTimer
        {
            get { return m_cooldownTimer; }
        }

        public IProfileServiceProvider ProfileServiceProvider { get; set; }

        public void OnApplicationPause(bool _pause)
        {
            if(_pause == false)
            {
                // Real time passed during the pause, so the next OnUpdate rebuilds the timer from
                // the stored timestamp instead of continuing the frame-counted progress.
                isTimerNeedUpdate = true;
            }
        }

        public void OnUpdate(float _deltaTime)
        {
            // Если жизни максимальны.
            if(this.ProfileServiceProvider.IsLivesMax)
            {
                this.CooldownTimer.Reset();
                // Keeping the flag set means that, once a life is lost, the timer starts from
                // TimeLiveLost rather than from stale progress.
                this.isTimerNeedUpdate = true;

                return;
            }

            // Если надо обновить таймер.
            if(this.isTimerNeedUpdate)
            {
                this.CooldownTimer.Reset();
                this.SetTimer();
            }

            this.CooldownTimer.Update(_deltaTime);

            if(this.CooldownTimer.IsFull)
            {
                // Добавляем жизнь.
                this.Lives++;
                this.CooldownTimer.Reset();

                // Если жизни максимальны.
                if(this.ProfileServiceProvider.IsLivesMax)
                {
                    // 0 marks that no restoration is pending.
                    this.ProfileServiceProvider.TimeLiveLost = 0L;
                }
                else
                {
                    int cooldown = this.Cooldown;
                    long ticks = TimeSpan.FromSeconds(this.Cooldown).Ticks;
                    // Advancing the timestamp by exactly one cooldown, rather than setting it to
                    // now, keeps any time already elapsed beyond this life counted toward the next
                    // one.
                    this.ProfileServiceProvider.TimeLiveLost += ticks;
                }

                isTimerNeedUpdate = true;
            }
        }

        public void SetTimer()
        {
            // Elapsed time since the last lost life, in DateTime ticks, so TimeLiveLost must hold
            // ticks of the same local clock.
            long ticks = DateTime.Now.Ticks - this.ProfileServiceProvider.TimeLiveLost;
            double totalSeconds = TimeSpan.FromTicks(ticks).TotalSeconds;
            int cooldown = this.Cooldown;
            // Remaining seconds, floored at 0. For example, a cooldown of 1800 with 600 elapsed
            // gives 1200, and 2000 elapsed gives 0.
            float value2 = totalSeconds > cooldown ? 0f : (float)(cooldown - totalSeconds);

            // Считаем прогресс таймера.
            Timer timer = this.CooldownTimer;

            timer.MaxValue = value2;
            timer.MinValue = 0f;
            timer.Clamp();

            isTimerNeedUpdate = false;
        }

        private int Lives
        {
            get { return ProfileServiceProvider.Lives; }
            set { ProfileServiceProvider.Lives = value; }
        }

        /// <summary>
        /// Количество секунд, через которое хит восстановится.
        /// </summary>
        [SerializeField]
        [Range(0, 3600)]
        private int m_cooldown;
        [SerializeField]
        private Framework.Types.Timer m_cooldownTimer = new Framework.Types.Timer();
        private bool isTimerNeedUpdate = true;
    }
}
