/*
 * A board chip that steps through a list of sprites each time it reacts, either when blasted or
 * when a chip with a different AssetId is destroyed in a neighbouring slot, and destroys itself
 * once it reaches the last sprite. It listens for chip destructions on the event service only
 * while enabled. Each reaction runs DoUpdateRoutine under AutoLocker, and both entry points return
 * early while the chip is locked, so hits arriving during an animation are dropped rather than
 * queued.
 */
using System.Collections;
using System.Collections.Generic;
using Framework.Types;
using Game.Events;
using Game.Fields;
using Game.Services;
using Game.Slots;
using Game.Types;
using UnityEngine;

namespace Game.Chips
{
    public sealed class BoxChip : Chip, IBlastReaction, IChipDestroyHandler
    {
        /// <summary>
        /// Current position in m_spriteList. It must stay below the list's count whenever the list
        /// is non-empty, since UpdateSprite indexes with it directly.
        /// </summary>
        [SerializeField]
        private int m_spriteIndex;

        [SerializeField]
        private List<Sprite> m_spriteList = new List<Sprite>();

        private int SpriteIndex
        {
            get
            {
                return m_spriteIndex;
            }
            set
            {
                m_spriteIndex = value;
            }
        }

        private List<Sprite> SpriteList
        {
            get
            {
                return m_spriteList;
            }
        }

        //---------------------------------------------------------------------
        private void OnDisable()
        {
            IEventServiceProvider eventService = EventServiceProvider;
            // Paired with the AddListener in OnEnable, so a disabled box receives no destruction
            // events.
            eventService.RemoveListener<IChipDestroyHandler>(this);
        }

        //---------------------------------------------------------------------
        private void OnEnable()
        {
            IEventServiceProvider eventService = EventServiceProvider;
            eventService.AddListener<IChipDestroyHandler>(this);
            // Refreshes the sprite so a box enabled with a serialized index shows the matching
            // stage.
            UpdateSprite();
        }

        //---------------------------------------------------------------------
        YieldInstruction IBlastReaction.DoReact()
        {
            // Returns null while locked, so a caller yielding on the result continues at once.
            if (((ILockable)this).IsLocked)
                return null;

            YieldInstruction instruction = DoUpdate();
            return instruction;
        }

        //---------------------------------------------------------------------
        void IChipDestroyHandler.OnChipDestroy(Slot _slot, Chip _chip, EChipDestroyType _chipDestroyType)
        {
            if (((ILockable)this).IsLocked)
            {
                return;
            }

            Field field = Field;
            Slot slot = Slot;
            if (field.IsNear(slot, _slot))
            {
                // Destruction of a neighbouring chip with the same AssetId does not advance this
                // box.
                if (_chip.AssetId == AssetId)
                {
                    return;
                }

                DoUpdate();
            }
        }

        //---------------------------------------------------------------------
        private YieldInstruction DoAnimationBoxChipSpecial0(float _delay = 0f)
        {
            // Both stages use the same 0.5-second animation and differ only in the sound played
            // before them.
            float duration = 0.5f;
            YieldInstruction instruction = TransformExtensions.DoAnimationBoxChipSpecial(Transform, duration, _delay);
            return instruction;
        }

        //---------------------------------------------------------------------
        private YieldInstruction DoAnimationBoxChipSpecial1(float _delay = 0f)
        {
            float duration = 0.5f;
            YieldInstruction instruction = TransformExtensions.DoAnimationBoxChipSpecial(Transform, duration, _delay);
            return instruction;
        }

        //---------------------------------------------------------------------
        private void UpdateSprite()
        {
            SpriteRenderer spriteRenderer = GetSpriteRenderer(0);
            if (spriteRenderer != null)
            {
                List<Sprite> spriteList = SpriteList;
                int spriteCount = spriteList.Count;
                if (spriteCount > 0)
                {
                    int spriteIndex = SpriteIndex;
                    Sprite sprite = spriteList[spriteIndex];
                    spriteRenderer.sprite = sprite;
                }
            }
        }

        //---------------------------------------------------------------------
        private bool UpdateSpriteIndex()
        {
            List<Sprite> spriteList = SpriteList;
            int spriteCount = spriteList.Count;
            if (spriteCount > 0)
            {
                int spriteIndex = SpriteIndex;
                // Advances with wrap-around and reports true on reaching the last index. With 3
                // sprites, 0→1 returns false and 1→2 returns true; with a single sprite, the first
                // call already returns true.
                SpriteIndex = ((spriteIndex + 1) % spriteCount);

                if (SpriteIndex == (spriteCount - 1))
                {
                    return true;
                }
            }

            return false;
        }

        //---------------------------------------------------------------------
        private IEnumerator DoUpdateRoutine()
        {
            IAudioServiceProvider audioService = AudioServiceProvider;

            bool needDestroy = false;
            using (AutoLocker.Create(this))
            {
                bool needDestroyBox = UpdateSpriteIndex();
                if (needDestroyBox)
                {
                    UpdateSprite();

                    audioService.PlayEffect("Chips/BoxChip1");
                    yield return DoAnimationBoxChipSpecial1(0f);

                    // Destruction waits until after the using block, so the lock is released
                    // before the field destroys the chip.
                    needDestroy = true;
                }
                else
                {
                    UpdateSprite();
                    audioService.PlayEffect("Chips/BoxChip0");
                    yield return DoAnimationBoxChipSpecial0(0f);
                }
            }

            if (needDestroy)
            {
                Field field = Field;
                field.DoChipDestroy(this, EChipDestroyType.SELF);

                // Advances once more past the last index, wrapping it back to 0 (2→0 with three
                // sprites).
                UpdateSpriteIndex();
            }
        }

        //---------------------------------------------------------------------
        private YieldInstruction DoUpdate()
        {
            // Starts the routine on this MonoBehaviour and returns the Coroutine, so callers can
            // yield until it ends.
            YieldInstruction instruction = StartCoroutine(DoUpdateRoutine());
            return instruction;
        }
    }
}
