/*
 * Extension methods that let the chip and box animations and Reset be called directly on a
 * Transform. Each one passes its arguments unchanged to the TransformUtility method of the same
 * name, so all DOTween setup, duration guards and null returns live there. The returned
 * YieldInstruction is meant to be yielded in a coroutine to wait for the animation. Callers must
 * allow for null, which several of the animations return when the duration is not positive.
 */
namespace Game.Types {
  using DG.Tweening;

  using UnityEngine;

  public static class TransformExtensions {
    /// <summary>
    /// Returns null when _duration is not positive. Yielding that in a Unity coroutine only waits
    /// one frame and plays no animation.
    /// </summary>
    public static YieldInstruction DoAnimationBoxChipSpecial(this Transform _instance,
                                                             float _duration,
                                                             float _delay) {
      return TransformUtility.DoAnimationBoxChipSpecial(_instance, _duration, _delay);
    }

    public static YieldInstruction DoAnimationChipGenerate(this Transform _instance,
                                                           float _duration,
                                                           float _delay) {
      return TransformUtility.DoAnimationChipGenerate(_instance, _duration, _delay);
    }

    /// <summary>
    /// This has no duration guard in the utility, so a sequence is always built, even for a zero
    /// duration.
    /// </summary>
    public static YieldInstruction DoAnimationChipMoveByTeleportSlot(this Transform _instance,
                                                                     Vector3 _endPosition,
                                                                     float _duration,
                                                                     float _delay) {
      return TransformUtility.DoAnimationChipMoveByTeleportSlot(_instance, _endPosition, _duration, _delay);
    }

    public static YieldInstruction DoAnimationChipMoveByConveyorSlot0(this Transform _instance,
                                                                      Vector3 _endPosition,
                                                                      float _duration,
                                                                      float _delay) {
      return TransformUtility.DoAnimationChipMoveByConveyorSlot0(_instance, _endPosition, _duration, _delay);
    }

    public static YieldInstruction DoAnimationChipMoveByConveyorSlot1(this Transform _instance,
                                                                      Vector3 _endPosition,
                                                                      float _duration,
                                                                      float _delay) {
      return TransformUtility.DoAnimationChipMoveByConveyorSlot1(_instance, _endPosition, _duration, _delay);
    }

    /// <summary>
    /// The begin and end shuffle variants build identical path tweens. Only the _path the caller
    /// supplies tells them apart.
    /// </summary>
    public static YieldInstruction DoAnimationChipShuffleBegin(this Transform _instance,
                                                               Vector3[] _path,
                                                               float _duration,
                                                               float _delay) {
      return TransformUtility.DoAnimationChipShuffleBegin(_instance, _path, _duration, _delay);
    }

    public static YieldInstruction DoAnimationChipShuffleEnd(this Transform _instance,
                                                             Vector3[] _path,
                                                             float _duration,
                                                             float _delay) {
      return TransformUtility.DoAnimationChipShuffleEnd(_instance, _path, _duration, _delay);
    }

    /// <summary>
    /// Only this wrapper gives _delay a default of zero. The sequence it starts loops indefinitely,
    /// so it does not complete on its own.
    /// </summary>
    public static YieldInstruction DoAnimationChipSolution(this Transform _instance,
                                                           float _duration,
                                                           float _delay = 0f) {
      return TransformUtility.DoAnimationChipSolution(_instance, _duration, _delay);
    }

    /// <summary>
    /// Restores local origin, identity rotation and unit scale, clearing whatever an animation left
    /// on the transform.
    /// </summary>
    public static void Reset(this Transform _instance) {
      TransformUtility.Reset(_instance);
    }
  }
}
