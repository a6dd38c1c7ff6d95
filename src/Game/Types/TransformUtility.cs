/*
 * Builds DOTween tweens and sequences for chip and box animations and returns their
 * WaitForCompletion instruction, so a coroutine can wait on them. Several builders split _duration
 * into 25%/50%/25% phases that overshoot one way, then the other, and then settle. The guarded
 * builders return null for a non-positive duration; in that case the conveyor-0 move snaps
 * straight to its target. The teleport, conveyor-1 and shuffle builders have no such guard. Reset
 * puts local position, rotation and scale back to their defaults.
 */
namespace Game.Types {
  using DG.Tweening;

  using UnityEngine;

  public static class TransformUtility {
    public static YieldInstruction DoAnimationBoxChipSpecial(Transform _transform,
                                                             float     _duration,
                                                             float     _delay) {
      // Example: _duration 1 gives phases of 0.25, 0.5 and 0.25 s. The box turns to z 22.5° while
      // moving to local y 0.2, then to -22.5° at y -0.2, and ends at zero rotation at the local
      // origin. The targets are absolute, so any x or z offset is lost.
      if (_duration > 0f) {
        float[] durations  = new float[] { _duration * .25f, _duration * .5f, _duration * .25f };
        Vector3[] positions = new Vector3[] { new Vector3(0f, 20f / 100f), new Vector3(0f, -20f / 100f), new Vector3(0f, 0f) };
        Vector3[] rotations = new Vector3[] { new Vector3(0f, 0f, 22.5f), new Vector3(0f, 0f, -22.5f), new Vector3(0f, 0f) };

        // DORotate targets world rotation, while DOLocalMove targets position relative to the
        // parent.
        Tweener[] tweeners = new Tweener[] {
          _transform.DORotate(rotations[0], durations[0]),
          _transform.DORotate(rotations[1], durations[1]),
          _transform.DORotate(rotations[2], durations[2]),
          _transform.DOLocalMove(positions[0], durations[0]),
          _transform.DOLocalMove(positions[1], durations[1]),
          _transform.DOLocalMove(positions[2], durations[2])
        };

        Sequence sequence = DOTween.Sequence();

        // Append starts each phase after the previous one ends, and Join runs the matching move
        // alongside that rotation, so each phase tilts and moves together.
        sequence.Append(tweeners[0]).Join(tweeners[3]);
        sequence.Append(tweeners[1]).Join(tweeners[4]);
        sequence.Append(tweeners[2]).Join(tweeners[5]);

        if (_delay > 0f) {
          sequence.SetDelay(_delay);
        }

        return sequence.WaitForCompletion();
      }

      return null;
    }

    public static YieldInstruction DoAnimationChipGenerate(Transform _transform,
                                                           float     _duration,
                                                           float     _delay) {
      if (_duration > 0f) {
        // The chip is placed one unit above its resting local position and then slides down
        // linearly to where it already was.
        const float offset = 1f;
        Vector3 position0 = _transform.localPosition + offset * Vector3.up;
        Vector3 position1 = _transform.localPosition;

        // Moving to the raised start before tweening is what makes the drop visible; without it
        // the tween would go from rest to rest.
        _transform.localPosition = position0;

        var tweener = _transform.DOLocalMove(position1, _duration).SetEase(Ease.Linear);

        if (_delay > 0f) {
          tweener = tweener.SetDelay(_delay);
        }

        return tweener.WaitForCompletion();
      }

      return null;
    }

    public static YieldInstruction DoAnimationChipMoveByTeleportSlot(Transform _transform,
                                                                     Vector3   _endPosition,
                                                                     float     _duration,
                                                                     float     _delay) {
      var sequence = DOTween.Sequence().SetDelay(_delay);

      // The chip shrinks to zero over half the duration, jumps in world space with a zero-length
      // DOMove, then grows back over the other half. Example: _duration 0.4 gives 0.2 s each way.
      // The final scale is uniform 1, not the scale the chip had before.
      sequence.Append(_transform.DOScale(0f, .5f * _duration));
      sequence.Append(_transform.DOMove(_endPosition, 0f));
      sequence.Append(_transform.DOScale(1f, .5f * _duration));

      return sequence.WaitForCompletion();
    }

    public static YieldInstruction DoAnimationChipMoveByConveyorSlot0(Transform _transform,
                                                                     Vector3   _endPosition,
                                                                     float     _duration,
                                                                     float     _delay) {
      if (_duration > 0f) {
        // This is a linear world-space move. When the duration is not positive, the else branch
        // places the chip at the target at once and returns null.
        var tweener = _transform.DOMove(_endPosition, _duration).SetEase(Ease.Linear);

        if (_delay > 0f) {
          tweener = tweener.SetDelay(_delay);
        }

        return tweener.WaitForCompletion();
      } else {
        _transform.position = _endPosition;
      }

      return null;
    }

    public static YieldInstruction DoAnimationChipMoveByConveyorSlot1(Transform _transform,
                                                                      Vector3   _endPosition,
                                                                      float     _duration,
                                                                      float     _delay) {
      // This builds the same shrink, jump and grow sequence as the teleport move.
      var sequence = DOTween.Sequence().SetDelay(_delay);

      sequence.Append(_transform.DOScale(0f, .5f * _duration));
      sequence.Append(_transform.DOMove(_endPosition, 0f));
      sequence.Append(_transform.DOScale(1f, .5f * _duration));

      return sequence.WaitForCompletion();
    }

    public static YieldInstruction DoAnimationChipShuffleBegin(Transform _transform,
                                                               Vector3[] _path,
                                                               float     _duration,
                                                               float     _delay) {

      // The path starts from the current position and runs through _path as a Catmull-Rom curve,
      // with resolution 10 and OutSine easing.
      var tweener = _transform.DOPath(_path, _duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetEase(Ease.OutSine).SetDelay(_delay);

      return tweener.WaitForCompletion();
    }

    public static YieldInstruction DoAnimationChipShuffleEnd(Transform _transform,
                                                             Vector3[] _path,
                                                             float     _duration,
                                                             float     _delay) {

      var tweener = _transform.DOPath(_path, _duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetEase(Ease.OutSine).SetDelay(_delay);

      return tweener.WaitForCompletion();
    }

    public static YieldInstruction DoAnimationChipSolution(Transform _transform,
                                                           float     _duration,
                                                           float     _delay) {
      if (_duration > 0f) {
        // The scales derive from localScale at call time. Example: a scale of 1 pulses to 1.2,
        // then 0.8, then back to 1. A call made mid-pulse takes the current, distorted scale as
        // its base.
        Vector3[] scales = new Vector3[] { _transform.localScale * 1.2f, _transform.localScale * .8f, _transform.localScale };
        float[]    durations = new float[] { _duration * .25f, _duration * .5f, _duration * .25f };

        Tweener[] tweeners = new Tweener[] {
          _transform.DOScale(scales[0], durations[0]).SetEase(Ease.Linear),
          _transform.DOScale(scales[1], durations[1]).SetEase(Ease.Linear),
          _transform.DOScale(scales[2], durations[2]).SetEase(Ease.Linear)
        };

        // SetLoops(-1) repeats the pulse indefinitely, so the sequence never completes by itself.
        // SetTarget links it to the chip's GameObject, so DOTween calls keyed by that object can
        // stop it.
        Sequence sequence = DOTween.Sequence().SetLoops(-1).SetTarget(_transform.gameObject);

        sequence.Append(tweeners[0]);
        sequence.Append(tweeners[1]);
        sequence.Append(tweeners[2]);

        if (_delay > 0f) {
          sequence.SetDelay(_delay);
        }

        return sequence.WaitForCompletion();
      }

      return null;
    }

    public static void Reset(Transform _transform) {
      _transform.localPosition = Vector3.zero;
      _transform.localRotation = Quaternion.identity;
      _transform.localScale    = Vector3.one;
    }
  }
}
