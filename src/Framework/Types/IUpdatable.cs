/*
 * Contract for objects that report a pending update and run it, returning a Unity yield
 * instruction.
 */
namespace Framework.Types {
  using UnityEngine;

  public interface IUpdatable {
    bool NeedUpdate { get; }

    YieldInstruction DoUpdate();
  }
}
